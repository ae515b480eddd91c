// Stand-in for Unity's audio, without sound: an AudioSource keeps its clip, volume, mute and loop
// and plays for the clip's length; an AudioClip has a length.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public class AudioClip : Object
    {
        [SerializeField] float m_Length = 1f;
        public float length { get { return m_Length; } }
        /// <summary>
        /// Unity's AudioClip.Create takes a sample count, channels, frequency and stream; this one
        /// takes a length in seconds.
        /// </summary>
        public static AudioClip Create(string name, float length) { return new AudioClip { name = name, m_Length = length }; }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] bool m_Mute, m_Loop, m_PlayOnAwake = true;
        [SerializeField] AudioRolloffMode m_RolloffMode;
        float playTime = -1f;
        readonly List<KeyValuePair<AudioClip, float>> oneShots = new List<KeyValuePair<AudioClip, float>>();
        static readonly List<AudioSource> sources = new List<AudioSource>();

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public bool mute { get { return m_Mute; } set { m_Mute = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public AudioRolloffMode rolloffMode { get { return m_RolloffMode; } set { m_RolloffMode = value; } }
        public bool isPlaying { get { return playTime >= 0f; } }
        internal IEnumerable<AudioClip> Playing
        {
            get { return (isPlaying && m_Clip != null ? new[] { m_Clip } : new AudioClip[0]).Concat(oneShots.Select(s => s.Key)); }
        }

        void OnEnable() { sources.Add(this); if (m_PlayOnAwake && m_Clip != null && !isPlaying) Play(); }
        void OnDisable() { sources.Remove(this); playTime = -1f; oneShots.Clear(); }

        public void Play() { if (m_Clip != null && isActiveAndEnabled) playTime = 0f; }
        public void Stop() { playTime = -1f; }
        public void PlayOneShot(AudioClip clip) { if (clip != null && isActiveAndEnabled) oneShots.Add(new KeyValuePair<AudioClip, float>(clip, 0f)); }

        /// <summary>
        /// Engine calls this with scaled frame time, so clips here stop advancing when
        /// Time.timeScale is 0, whereas Unity's audio plays on in real time.
        /// </summary>
        internal static void Tick(float dt)
        {
            foreach (AudioSource s in sources.ToList())
            {
                if (s.isPlaying && s.m_Clip != null)
                {
                    s.playTime += dt;
                    if (s.playTime >= s.m_Clip.length) s.playTime = s.m_Loop ? s.playTime - s.m_Clip.length : -1f;
                }
                for (int i = s.oneShots.Count - 1; i >= 0; i--)
                {
                    var shot = s.oneShots[i];
                    if (shot.Value + dt >= shot.Key.length) s.oneShots.RemoveAt(i);
                    else s.oneShots[i] = new KeyValuePair<AudioClip, float>(shot.Key, shot.Value + dt);
                }
            }
        }
    }

    public class AudioListener : Behaviour { }
}
