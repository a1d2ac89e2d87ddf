/*
 * Shows a speech bubble that follows a target and reveals its text one letter at a time, then
 * destroys itself after the given duration. Initialize must run before the first Update, because
 * Update reads the target and the text.
 */
using TMPro;
using UnityEngine;

public class DialogueBubble : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _text;
    [SerializeField] private float _charsPerSecond;
    private Transform _target;
    private Vector3 _offset;
    private float _lifetime;
    private float _tx;
    private string _fulltext;

    private string Transparent { get => "#00000000"; }
    private string Normal { get => "#000000ff"; }

    public void Initialize(Vector3 offset, Transform target, string text, float duration)
    {
        _text.text = "";
        _fulltext = text;
        _lifetime = duration;
        _offset = offset;
        _target = target;
    }

    private void Update()
    {
        _tx += Time.deltaTime;
        transform.position = _target.position + _offset;
        // The count is rounded up and capped at the text length. For example, at 20 chars per
        // second and 0.12 s elapsed, 2.4 rounds up to 3 letters shown.
        var shownchars = Mathf.CeilToInt(Mathf.Min(_fulltext.Length, _tx * _charsPerSecond));
        var shown = _fulltext.Substring(0, shownchars);
        var hidden = shownchars < _fulltext.Length ? _fulltext.Substring(shownchars, _fulltext.Length - shownchars) : "";
        // The unrevealed rest is still written, only in a fully transparent colour. This keeps
        // line wrapping and bubble size fixed while letters appear.
        _text.text = "<color=" + Normal + ">" + shown + "</color><color=" + Transparent + ">" + hidden + "</color>";
        if (_tx >= _lifetime)
        {
            Destroy(gameObject);
        }
    }
}
