// Stand-in for the Unity engine's rendering, animation, particle and audio components: they keep the
// state that the game sets and reads; nothing is drawn, and a sound prints the clip it plays.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class AudioClip : Object { }
    public class Camera : Behaviour { }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, never null, unlike Unity, which returns null for a
        /// shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Texture mainTexture;
        public Material(Shader shader) { name = shader.name; }
        public int passCount => 1;
        public void SetFloat(string property, float value) => floats[property] = value;
        public float GetFloat(string property) => floats.TryGetValue(property, out var v) ? v : 0;
        public bool SetPass(int pass) => true;
        public override string ToString() => name + " (" + string.Join(", ", floats.Select(f => f.Key + "=" + f.Value.ToString("F2"))) + ")";
    }

    public static class GL
    {
        public const int QUADS = 7;
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void LoadIdentity() { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void TexCoord3(float x, float y, float z) { }
        public static void Vertex3(float x, float y, float z) { }
    }

    public static class GUI
    {
        // Stand-in only: the last label drawn, for the host to print.
        public static string lastLabel;
        public static void Label(Rect position, string text) => lastLabel = text;
    }

    public struct AnimatorStateInfo
    {
        private readonly string state;
        public float normalizedTime { get; }
        internal AnimatorStateInfo(string state, float normalizedTime) { this.state = state; this.normalizedTime = normalizedTime; }
        public bool IsName(string name) => state == name;
    }

    public class Animator : Behaviour
    {
        // Seconds that each state takes to play once.
        public float length = 1;
        private string state;
        private float startTime;

        public void Play(string stateName)
        {
            state = stateName;
            startTime = Time.unscaledTime;
        }

        /// <summary>
        /// layerIndex is ignored, and time is counted in unscaled seconds. A Unity Animator in its
        /// default update mode follows scaled time, so here the state still advances when timeScale
        /// is 0.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo(state, (Time.unscaledTime - startTime) / length);
    }

    public class ParticleSystem : Component
    {
        public float duration = 1;
        public bool loop;
        public bool isPlaying { get; private set; }
        public MainModule main => new MainModule { duration = duration, loop = loop };
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        public struct MainModule
        {
            public float duration;
            public bool loop;
        }
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute, loop;

        public void Play()
        {
            if (!mute && !AudioListener.pause && clip != null) Console.WriteLine("(music) " + clip.name);
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (!mute && !AudioListener.pause && oneShot != null) Console.WriteLine("(sound) " + oneShot.name);
        }
    }
}
