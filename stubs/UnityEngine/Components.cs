// Stand-in for the Unity engine's audio, animation and rendering components (UnityEngine). Nothing
// is heard or drawn: AudioSource writes "sound: <clip>" on the console, Animator keeps its
// parameters, renderers keep their sprite, colour and material. Written from the game's scripts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        bool playing;
        float endTime;

        /// <summary>True from Play until Stop or, unless looping, until the clip's length has passed.</summary>
        public bool isPlaying => playing && (loop || Time.time < endTime);

        public void Play()
        {
            playing = true;
            endTime = Time.time + (clip is null ? 0f : clip.length);
            Console.WriteLine("sound: " + clip?.name);
        }

        public void Stop() => playing = false;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        /// <summary>Stand-in only: the triggers set, in order.</summary>
        public List<string> triggers { get; } = new List<string>();

        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public void SetTrigger(string name) => triggers.Add(name);
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && (bool)v;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) ? (float)v : 0f;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) ? (int)v : 0;
    }

    public sealed class Material
    {
        public Vector2 mainTextureOffset;
    }

    public class Renderer : Component
    {
        Material ownMaterial;

        /// <summary>This renderer's own material.</summary>
        public Material material => ownMaterial ??= new Material();
    }

    public sealed class Sprite : Object
    {
        /// <summary>Host API: a blank placeholder with a size in world units.</summary>
        public Sprite(string name, Vector2 size)
        {
            this.name = name;
            this.size = size;
        }

        internal Vector2 size { get; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public bool flipX;
        public Color color = new Color(1, 1, 1, 1);

        public Bounds bounds => new Bounds { center = transform.position, size = sprite is null ? Vector3.zero : (Vector3)sprite.size };
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class Camera : Behaviour
    {
        /// <summary>The active camera tagged MainCamera.</summary>
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera")
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }
}
