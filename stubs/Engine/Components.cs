// Stand-in for Unity's built-in components and assets that the scripts use: Animation with its clips
// and events, AudioSource and AudioClip, Sprite, ParticleSystem, BoxCollider2D, GUIStyle, the UI
// controls (UnityEngine.UI: Image, Slider, Button, InputField) and TextMeshPro's text (TMPro).
// Nothing is drawn or heard; each keeps the state that Unity would show or play.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class AnimationClip : Object
    {
        public float length;
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();

        public void AddEvent(AnimationEvent e)
        {
            events.Add(e);
            events.Sort((a, b) => a.time.CompareTo(b.time));
        }
    }

    public class AnimationState
    {
        public float length;
    }

    /// <summary>Plays one clip at a time; its events go to the object's scripts as play time passes, while enabled.</summary>
    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        [NonSerialized] AnimationClip playing;
        [NonSerialized] float playTime;
        [NonSerialized] int nextEvent;

        /// <summary>The clip played last, whether or not it still plays.</summary>
        public string LastClip { get; private set; }

        public bool isPlaying => playing != null;

        public AnimationState this[string clipName] => new AnimationState { length = clips.TryGetValue(clipName, out var c) ? c.length : 0 };

        public void AddClip(AnimationClip newClip, string newName)
        {
            clips[newName] = newClip;
        }

        // A clip that was never made plays as an empty one: no length, no events.
        public bool Play(string clipName)
        {
            playing = clips.TryGetValue(clipName, out var c) ? c : new AnimationClip { name = clipName };
            playTime = 0;
            nextEvent = 0;
            LastClip = clipName;
            return true;
        }

        public void Stop(string clipName)
        {
            if (playing != null && playing.name == clipName) playing = null;
        }

        // Applies the current pose at once; this stand-in animates no property, and sampling sends no events.
        public void Sample() { }

        internal void Advance(float deltaTime)
        {
            if (playing == null || !enabled) return;
            var current = playing;
            playTime += deltaTime;
            while (nextEvent < current.events.Count && current.events[nextEvent].time <= playTime + 1e-5f)
            {
                var e = current.events[nextEvent++];
                gameObject.SendMessage(e.functionName);
                if (playing != current || playTime == 0) return;
            }
            if (playTime >= current.length - 1e-5f && playing == current) playing = null;
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; }
    }

    public class AudioSource : Behaviour
    {
        float level = 1;

        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }

        /// <summary>The sound that PlayOneShot played last.</summary>
        public AudioClip LastOneShot { get; private set; }

        public float volume
        {
            get => level;
            set => level = Math.Clamp(value, 0f, 1f);
        }

        public void Play() => isPlaying = clip != null;

        public void PlayOneShot(AudioClip sound) => LastOneShot = sound;
    }

    public class Sprite : Object { }

    public class GUIStyle { }

    public class ParticleSystem : Component
    {
        [NonSerialized] bool playing;

        public bool isPlaying => playing;
        public void Play() => playing = true;
        public void Stop() => playing = false;
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal bool Overlaps(BoxCollider2D other)
        {
            Vector3 a = transform.position, b = other.transform.position;
            return Math.Abs(a.x - b.x) * 2 < size.x + other.size.x && Math.Abs(a.y - b.y) * 2 < size.y + other.size.y;
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Slider : Behaviour
    {
        public float value;
    }

    public class Button : Behaviour { }

    public class InputField : Behaviour { }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
        public UnityEngine.Color color = UnityEngine.Color.white;
        public bool richText = true;
    }
}
