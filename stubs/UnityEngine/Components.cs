// Stand-in for the engine components and assets that the scripts hold state in: Animator,
// AudioSource/AudioClip, ParticleSystem, Collider2D, Rigidbody2D (moved by Engine each physics
// step), Renderer/Material, Sprite and RuntimeAnimatorController (blank placeholders).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class RuntimeAnimatorController : Object { }

    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public class Material : Object
    {
        private Dictionary<string, float> _floats = new Dictionary<string, float>();

        public void SetFloat(string name, float value) => _floats[name] = value;
        public float GetFloat(string name) => _floats.TryGetValue(name, out var v) ? v : 0f;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        private bool _instanced;

        /// <summary>The renderer's own copy of its material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (!_instanced)
                {
                    sharedMaterial = sharedMaterial is null ? new Material { name = name } : Instantiate(sharedMaterial);
                    _instanced = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                _instanced = true;
            }
        }
    }

    public class SpriteRenderer : Renderer { }

    public class Animator : Behaviour
    {
        private Dictionary<string, object> _parameters = new Dictionary<string, object>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void SetBool(string name, bool value) => _parameters[name] = value;
        public void SetFloat(string name, float value) => _parameters[name] = value;
        public void SetInteger(string name, int value) => _parameters[name] = value;
        /// <summary>A trigger is a bool parameter that stays set.</summary>
        public void SetTrigger(string name) => _parameters[name] = true;
        public bool GetBool(string name) => _parameters.TryGetValue(name, out var v) && v is bool b && b;
        public int GetInteger(string name) => _parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
    }

    /// <summary>Plays for its clip's length (in real time), or until stopped when it loops.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake;
        private bool _playing;
        private float _startedAt;

        public bool isPlaying => _playing && (loop || clip is null || Time.unscaledTime - _startedAt < clip.length);

        public void Play()
        {
            _playing = true;
            _startedAt = Time.unscaledTime;
        }

        public void Stop() => _playing = false;

        private void Awake()
        {
            if (playOnAwake) Play();
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Collider2D : Behaviour { }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
    }
}
