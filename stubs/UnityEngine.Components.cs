// Stand-in for the Unity engine's built-in components (not Unity's code): sprites, UI images and
// text, canvas groups, particles, renderers, animators, audio, video and UnityEvents, each holding
// the state the game's scripts set and read. Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Bounds bounds { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { bounds = new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)) };
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>The particles emitted so far by Emit.</summary>
        public int particleCount { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Emit(int count) { particleCount += count; }
        internal override void OnAdded()
        {
            if (GetComponent<Renderer>() == null) gameObject.AddComponent<Renderer>();
        }
    }

    public class Renderer : Component
    {
        public string sortingLayerName = "Default";
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => state == name;
    }

    public class Animator : Behaviour
    {
        string state = "";
        public void Play(string stateName) { state = stateName; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state };
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        /// <summary>Every clip this source has started, in order (the speaker's side of the stand-in).</summary>
        public readonly List<AudioClip> played = new List<AudioClip>();
        bool playing, paused;
        double startedAt, pausedAt, oneShotsEnd;

        public bool isPlaying =>
            (playing && !paused && clip != null && (loop || Engine.now - startedAt < clip.length)) || Engine.now < oneShotsEnd;

        public void Play()
        {
            playing = true; paused = false; startedAt = Engine.now;
            if (clip != null) played.Add(clip);
        }
        public void Stop() { playing = false; paused = false; }
        public void Pause()
        {
            if (!paused) { paused = true; pausedAt = Engine.now; }
        }
        public void UnPause()
        {
            if (paused) { paused = false; startedAt += Engine.now - pausedAt; }
        }
        public void PlayOneShot(AudioClip clip)
        {
            played.Add(clip);
            oneShotsEnd = Math.Max(oneShotsEnd, Engine.now + clip.length);
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1f;
    }

    public class Text : Behaviour
    {
        public string text = "";
    }

    public class ScrollRect : Behaviour { }

    public class Scrollbar : Behaviour
    {
        public float value;
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length { get; private set; }
        /// <summary>Stand-in only: a clip of the given length in seconds.</summary>
        public VideoClip(double length) { this.length = length; }
    }

    public class VideoPlayer : Behaviour
    {
        public VideoClip clip;
        bool playing;
        double startedAt;

        /// <summary>True from Play until Stop, or until the clip has played for its length.</summary>
        public bool isPlaying => playing && clip != null && Engine.now - startedAt < clip.length;
        /// <summary>Nothing to load in the stand-in: a clip is ready at once.</summary>
        public void Prepare() { }
        public void Play() { playing = true; startedAt = Engine.now; }
        public void Stop() { playing = false; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
        internal List<UnityAction> persistent = new List<UnityAction>();
        /// <summary>Counts the listeners set in the scene (persistent), not those added at run time.</summary>
        public int GetPersistentEventCount() => persistent.Count;
    }

    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> runtime = new List<UnityAction>();
        public void AddListener(UnityAction call) => runtime.Add(call);
        public void Invoke()
        {
            foreach (var a in persistent.ToArray()) a();
            foreach (var a in runtime.ToArray()) a();
        }
    }
}

namespace UnityEditor.Events
{
    using UnityEngine.Events;

    /// <summary>How a scene wires a listener that GetPersistentEventCount counts.</summary>
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call) => unityEvent.persistent.Add(call);
    }
}
