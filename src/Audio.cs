/*
 * Plays sounds through one scene-wide instance that Awake stores in a static field, so the static
 * methods work only after that Awake has run. A one-shot copies the given source, and the end
 * jingle stops the music before playing.
 */
using UnityEngine;

public class Audio : MonoBehaviour
{
    private static Audio _instance;
    [SerializeField] private AudioSource _music;
    [SerializeField] private AudioSource _end;

    private void Awake()
    {
        _instance = this;
    }

    public static void PlaySoundOneShot(AudioSource source)
    {
        _instance._PlaySound(source);
    }

    public static void PlayEndJingle()
    {
        _instance._PlayEndJingle();
    }

    private void _PlayEndJingle()
    {
        _music.Stop();
        _end.Play();
    }

    private void _PlaySound(AudioSource source)
    {
        if (source == null)
        {
            return;
        }
        // Each call clones the source, so the same sound can overlap itself. Each clone is
        // destroyed once its clip's length has passed.
        var clip = Instantiate(source);
        clip.Play();
        Destroy(clip.gameObject, clip.clip.length);
    }
}
