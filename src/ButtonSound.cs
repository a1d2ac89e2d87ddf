/*
 * Adds this object's click sound to every Button found at Awake, including inactive ones in hidden
 * panels. Buttons created later get no sound.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource))]
public class ButtonSound : MonoBehaviour
{
    private AudioSource _audioSource;

    private void Awake()
    {
        _audioSource = GetComponent<AudioSource>();
        var buttons = FindObjectsOfType<Button>(true);
        foreach (var button in buttons)
            button.onClick.AddListener(() => _audioSource.Play());
    }
}
