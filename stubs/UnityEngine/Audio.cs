// Stand-in for UnityEngine's audio (UnityEngine and UnityEngine.Audio), not Unity itself: clips are
// blank placeholders with a name and a length, a source plays for the clip's length (or until
// stopped when it loops), and a mixer keeps the values of its exposed parameters.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>
        /// Holds no sample data in this stub and ignores channels and stream, which Unity's clip
        /// keeps.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;

        [NonSerialized]
        double playStart = double.NaN;
        [NonSerialized]
        double oneShotEnd;

        public bool isPlaying
        {
            get
            {
                double now = PlayerLoop.unscaledTime;
                bool clipPlaying = !double.IsNaN(playStart) && clip != null && (loop || now < playStart + clip.length);
                return clipPlaying || now < oneShotEnd;
            }
        }

        public void Play()
        {
            if (clip != null) playStart = PlayerLoop.unscaledTime;
        }

        public void Stop()
        {
            playStart = double.NaN;
            oneShotEnd = 0;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null) oneShotEnd = Math.Max(oneShotEnd, PlayerLoop.unscaledTime + clip.length);
        }
    }

    public sealed class AudioListener : Behaviour { }
}

namespace UnityEngine.Audio
{
    public sealed class AudioMixerGroup : Object { }

    public sealed class AudioMixer : Object
    {
        readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public AudioMixer(string name, params string[] groupNames)
        {
            this.name = name;
            foreach (string groupName in groupNames) groups.Add(new AudioMixerGroup { name = groupName });
        }

        public AudioMixerGroup[] FindMatchingGroups(string subPath) => groups.FindAll(g => g.name.Contains(subPath)).ToArray();

        /// <summary>
        /// Accepts any name and returns true here; Unity's SetFloat returns false for a name that
        /// is not an exposed parameter.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    }
}
