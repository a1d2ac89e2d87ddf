/*
 * Queues word notifications through the static Show and displays at most one every 5 seconds,
 * playing the feedbacks and setting the text. The timer keeps running while the queue is empty, so
 * a word added after a quiet spell shows on the next frame.
 */
using System.Collections.Generic;
using ZENTEVO.Model;
using MoreMountains.Feedbacks;
using TMPro;
using UnityEngine;

public class UIWordNotification : MonoBehaviour
{
    [SerializeField] private MMFeedbacks _feedbacks;
    [SerializeField] private TextMeshProUGUI _word;
    private Queue<Word> _words;
    private static UIWordNotification _instance;

    private float _tx;

    private void Awake()
    {
        // Show goes through the most recently awakened instance.
        _instance = this;
        _words = new Queue<Word>();
    }

    private void Update()
    {
        _tx += Time.deltaTime;
        if (_tx >= 5 && _words.Count > 0)
        {
            var word = _words.Dequeue();
            _feedbacks.PlayFeedbacks();
            _word.text = word.Text;
            _tx = 0.0f;
        }
    }

    public static void Show(Word word)
    {
        _instance._Show(word);
    }

    private void _Show(Word word)
    {
        _words.Enqueue(word);
    }
}
