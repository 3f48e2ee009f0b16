// A plain stand-in for the Unity engine, written for this project's scripts: textures, meshes,
// renderers, materials, particles, audio and the things a coroutine can wait for. They keep their
// values; nothing is drawn and no sound is played.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        Color[] pixels;

        // A new texture is blank.
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
            Array.Fill(pixels, Color.white);
        }

        public int width { get; }
        public int height { get; }

        // Row by row from the bottom: index = y * width + x.
        public Color[] GetPixels() => (Color[])pixels.Clone();

        public void SetPixels(Color[] colors) => pixels = (Color[])colors.Clone();
    }

    public class Mesh : Object
    {
        Vector3[] vertexArray = new Vector3[0], normalArray = new Vector3[0];

        public Vector3[] vertices
        {
            get => (Vector3[])vertexArray.Clone();
            set => vertexArray = (Vector3[])value.Clone();
        }

        public Vector3[] normals
        {
            get => (Vector3[])normalArray.Clone();
            set => normalArray = (Vector3[])value.Clone();
        }

        // Nothing is drawn or culled here, so there are no bounds to keep.
        public void RecalculateBounds()
        {
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class ParticleSystemRenderer : Renderer
    {
        public Material trailMaterial;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Color GetColor(string property) => colors.TryGetValue(property, out Color c) ? c : default;

        public void SetColor(string property, Color color) => colors[property] = color;

        internal override Object Copy()
        {
            var copy = (Material)MemberwiseClone();
            copy.colors = new Dictionary<string, Color>(colors);
            return copy;
        }
    }

    public class ParticleSystem : Component
    {
        float startLifetime = 5f;

        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;

        public MainModule main => new MainModule(this);

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) => this.system = system;

            public float startLifetime
            {
                get => system.startLifetime;
                set => system.startLifetime = value;
            }
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        float level = 1f;

        public AudioClip clip;

        public bool isPlaying { get; private set; }

        // Kept within 0..1.
        public float volume
        {
            get => level;
            set => level = Mathf.Clamp01(value);
        }

        public void Play() => isPlaying = clip != null;

        public void Pause() => isPlaying = false;
    }

    // Reads a file:// URL at once, so a coroutine that yields it resumes in the next frame.
    public class WWW
    {
        readonly string path;

        public WWW(string url)
        {
            path = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
            try
            {
                File.ReadAllBytes(path);
            }
            catch (IOException e)
            {
                error = e.Message;
            }
        }

        public string error { get; }

        public AudioClip GetAudioClip() => error == null ? new AudioClip { name = Path.GetFileNameWithoutExtension(path) } : null;
    }

    // Counts the scaled time.
    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForEndOfFrame
    {
    }

    public class WaitForFixedUpdate
    {
    }
}

// Imported by RainbowSpawn and RainbowVortex, which use nothing from it.
namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform
    {
    }
}
