// Stand-in for Unity's rendering, sound and UI components (UnityEngine, UnityEngine.UI), plain: they
// keep what the scripts set, and an AudioSource prints each clip it plays unless muted.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    public class TrailRenderer : Component
    {
        public float time = 5;
        public Color startColor, endColor;
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class RectTransform : Component
    {
        public Vector2 sizeDelta;
    }

    public class Animator : Behaviour
    {
        HashSet<string> triggers; // made on first use, so that a clone never shares its original's
        public void SetTrigger(string name) => (triggers ??= new HashSet<string>()).Add(name);
        public bool IsSet(string name) => triggers != null && triggers.Contains(name);
    }

    public class AudioSource : Component
    {
        public bool mute;
        public float pitch = 1;
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        public void PlayOneShot(AudioClip clip, float volumeScale) => Sound(clip);

        public void Play()
        {
            isPlaying = true;
            Sound(clip);
        }

        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;

        void Sound(AudioClip c)
        {
            if (!mute) Engine.Print("[sound] " + c?.name);
        }
    }

    /// <summary>Alive until its duration has run since it was enabled.</summary>
    public class ParticleSystem : Component
    {
        public float duration = 1;
        float start;
        void OnEnable() => start = Time.time;
        public bool IsAlive(bool withChildren) => Time.time < start + duration;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}
