// Stand-in for Unity (UnityEngine): AudioClip, AudioSource and AudioListener (no sound is output; play state follows unscaled time).
using System;
using System.IO;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; internal set; } = 1;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };

        // Length from a WAV header (byte rate and data size); other files count as one second.
        internal static float LengthOf(string file)
        {
            var b = File.ReadAllBytes(file);
            if (b.Length < 44 || b[0] != 'R' || b[8] != 'W') return 1;
            int byteRate = BitConverter.ToInt32(b, 28);
            for (int i = 12; i + 8 <= b.Length;)
            {
                int size = BitConverter.ToInt32(b, i + 4);
                if (b[i] == 'd' && b[i + 1] == 'a' && b[i + 2] == 't' && b[i + 3] == 'a') return byteRate > 0 ? (float)size / byteRate : 0;
                i += 8 + size + (size & 1);
            }
            return 1;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        double playEnd = double.NegativeInfinity, oneShotEnd = double.NegativeInfinity;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        static double Now => Time.unscaledD;
        public bool isPlaying => playEnd == double.PositiveInfinity || Math.Max(playEnd, oneShotEnd) > Now + 1e-6;

        void OnEnable() { if (playOnAwake && clip != null && !isPlaying) Play(); }
        void OnDisable() => Stop();

        public void Play() { if (clip != null) playEnd = loop ? double.PositiveInfinity : Now + clip.length; }
        /// <summary>
        /// The volume scale is ignored here, since no sound is made; Unity scales the one-shot's
        /// loudness by it.
        /// </summary>
        public void PlayOneShot(AudioClip c, float volumeScale) { if (c != null) oneShotEnd = Math.Max(oneShotEnd, Now + c.length); }
        public void Stop() => playEnd = oneShotEnd = double.NegativeInfinity;
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
    }
}
