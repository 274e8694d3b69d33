// Stand-in of Unity's renderers, particle system, camera and audio components: they keep their state, nothing is drawn or heard.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material instanceMaterial;

        public bool enabled { get; set; } = true;

        // As in Unity, a renderer always has a material to work on.
        public Material material
        {
            get { return instanceMaterial ?? (instanceMaterial = new Material { name = name + " (Instance)" }); }
            set { instanceMaterial = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public Gradient colorGradient { get; set; } = new Gradient();
        public float time { get; set; } = 5f;

        public void Clear() { }
    }

    public class ParticleSystem : Component
    {
        private Color startColor = Color.white;

        public MainModule main { get { return new MainModule(this); } }

        // A handle onto its particle system, as in Unity.
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public MinMaxGradient startColor { get { return system.startColor; } set { system.startColor = value.color; } }
        }

        public struct MinMaxGradient
        {
            public Color color;

            public MinMaxGradient(Color color) { this.color = color; }

            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }
    }

    public class Camera : Behaviour
    {
        public float farClipPlane { get; set; } = 1000f;
        public float orthographicSize { get; set; } = 5f;

        // The stand-in's screen and world share one coordinate space.
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }

    public class AudioSource : Behaviour
    {
        // Clips are blank placeholders: one played once (or as a one-shot) lasts this long in game time.
        private const double BlankClipLength = 2;

        private float volumeValue = 1f;
        private bool playing;
        private double playEnd;
        private readonly List<(AudioClip clip, double end)> oneShots = new List<(AudioClip, double)>();

        public AudioClip clip { get; set; }
        public bool isPlaying { get { return playing && (loop || Runtime.time < playEnd); } }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float time { get; set; }
        public float volume { get { return volumeValue; } set { volumeValue = Mathf.Clamp01(value); } }

        public void Play() { playing = clip != null; playEnd = Runtime.time + BlankClipLength; }
        public void Pause() { playing = false; }
        public void Stop() { playing = false; time = 0f; }
        public void PlayOneShot(AudioClip clip) { oneShots.Add((clip, Runtime.time + BlankClipLength)); }

        // What it plays now: its clip, then the one-shots not yet over.
        internal IEnumerable<AudioClip> Playing()
        {
            oneShots.RemoveAll(shot => shot.end <= Runtime.time);
            return (isPlaying ? new[] { clip } : new AudioClip[0]).Concat(oneShots.Select(shot => shot.clip));
        }
    }

    public class AudioListener : Behaviour { }
}
