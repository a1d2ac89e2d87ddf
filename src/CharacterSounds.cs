/*
 * Plays the character's audio: score and fail one-shots on request, footsteps started and stopped
 * by CharacterAnimation, and an interaction sound each time the linked Interactable raises
 * Focused.
 */
using System;
using UnityEngine;

public class CharacterSounds : MonoBehaviour {
    // References other MB
    // -------------------------------------------------------------------------
    [SerializeField] Interactable _interactable;

    // Audio components
    // -------------------------------------------------------------------------
    [SerializeField] private AudioSource _interactionSound;

    [SerializeField] private AudioSource _scoreSound;

    [SerializeField] private AudioSource _failSound;
    [SerializeField] private AudioSource _footsteps;

    private void Awake() {
        // The Interactable is optional; without one, no interaction sound is hooked up.
        if (_interactable != null) {
            _interactable.Focused += OnFocusedHandler;
        }
    }

    public void Score() {
        PlayOneShot(_scoreSound);
    }

    public void Fail() {
        PlayOneShot(_failSound);
    }

    public void PlayFootsteps() {
        // Footsteps are optional too, so both footstep calls do nothing when no source is
        // assigned.
        if (_footsteps != null) {
            _footsteps.Play();
        }
    }

    public void StopFootsteps() {
        if (_footsteps != null) {
            _footsteps.Stop();
        }
    }

    private void PlayOneShot(AudioSource sound) {
        Audio.PlaySoundOneShot(sound);
    }

    private void OnFocusedHandler(object sender, EventArgs e) {
        PlayOneShot(_interactionSound);
    }
}
