// Stand-in for the Unity engine's media (UnityEngine): Animation, ParticleSystem, Texture2D, Sprite,
// Material, TextAsset, AudioSource and AudioClip as a device stand-in, and WWW. Not Unity's code: nothing
// is drawn or heard, and an Animation's Play does nothing. A playing AudioSource's time advances with game
// time; a clip read from an .mp3 file knows its length (NLayer); WWW reads file:// URLs for real, at once,
// and any other URL ends with an error, as nothing outside this machine is reachable.
using System;
using System.IO;
using NLayer;

namespace UnityEngine
{
    public class Animation : Behaviour
    {
        public void Play() { }
        public void Play(string animation) { }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public MainModule main { get { return new MainModule(); } }

        // Unity's default: 5 s.
        public struct MainModule
        {
            public float duration { get { return 5; } }
        }
    }

    // Pixels in memory.
    public class Texture2D : Object
    {
        Color[] pixels;
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var r = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = pixels[(y + j) * width + x + i];
            return r;
        }

        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color; }
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { name = texture.name };
        }
    }

    public class Material : Object
    {
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        internal TextAsset(byte[] bytes) { text = Text(bytes); }

        // UTF-8 with its byte-order mark dropped.
        internal static string Text(byte[] b) { return b == null ? "" : new StreamReader(new MemoryStream(b)).ReadToEnd(); }
    }

    public enum AudioDataLoadState { Loaded, Failed }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }
        public AudioDataLoadState loadState { get; private set; } = AudioDataLoadState.Loaded;

        // An .mp3 gets its length from its frames; anything else is a silent clip of no length.
        internal static AudioClip FromBytes(byte[] data, string name)
        {
            var clip = new AudioClip { name = name };
            if (name.EndsWith(".mp3", StringComparison.OrdinalIgnoreCase))
                try { using (var f = new MpegFile(new MemoryStream(data))) clip.length = (float)f.Duration.TotalSeconds; }
                catch (Exception) { clip.loadState = AudioDataLoadState.Failed; }
            return clip;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool playOnAwake = true;     // not followed: the scripts give a clip after waking
        [SerializeField] float m_Pitch = 1;
        bool playing;
        float at;            // position when last started, paused or moved
        double since;        // game time then

        // Position now; a clip that has run to its end has stopped.
        float Now()
        {
            if (!playing) return at;
            float p = at + (float)(Host.now - since) * m_Pitch, len = clip != null ? clip.length : 0;
            if (p < len) return p;
            if (loop && len > 0) return p % len;
            playing = false;
            return at = 0;
        }

        public float time { get { return Now(); } set { at = value; since = Host.now; } }
        public bool isPlaying { get { Now(); return playing; } }
        public float pitch { set { at = Now(); since = Host.now; m_Pitch = value; } }

        // Plays from the current position (0 after the clip's end, where Pause left it, or as set).
        public void Play()
        {
            if (clip == null) return;
            at = Now();
            since = Host.now;
            playing = true;
        }

        public void Pause() { at = Now(); playing = false; }
        public void PlayOneShot(AudioClip clip) { }
    }

    // Done when made: a coroutine that yields it goes on in the next frame.
    public class WWW : IDisposable
    {
        string url;
        public byte[] bytes { get; private set; } = new byte[0];
        public string error { get; private set; }
        public float progress { get { return 1; } }
        public string text { get { return TextAsset.Text(bytes); } }

        public WWW(string url)
        {
            this.url = url;
            if (!url.StartsWith("file://")) { error = "Cannot resolve destination host"; return; }
            string path = Uri.UnescapeDataString(url.Substring(7));
            try { bytes = File.ReadAllBytes(path); }
            catch (Exception) { error = "Couldn't open file " + path; }
        }

        // Blank: no image is decoded (the only one asked for, a profile photo over https, never loads).
        public Texture2D texture { get { return new Texture2D(8, 8); } }
        public AudioClip GetAudioClip() { return AudioClip.FromBytes(bytes, Path.GetFileName(url)); }
        public void Dispose() { }
    }
}
