// Stand-in for UnityEngine's AudioSource and AudioListener: a source keeps its state and moves its time with
// Time.deltaTime x pitch while playing (not while AudioListener.pause), loops or stops at the clip's end; nothing sounds.
// AudioSource is a MonoBehaviour here (a Behaviour in Unity) so the runner ticks it.
using System;
using System.Globalization;

namespace UnityEngine
{
    public class AudioSource : MonoBehaviour
    {
        public AudioClip clip;
        public bool playOnAwake = true;
        public bool loop;
        public bool mute;
        [Range(0f, 1f)] public float volume = 1f;
        public float pitch = 1f;

        [NonSerialized] bool m_Playing, m_Paused;
        [NonSerialized] float m_Time;

        public bool isPlaying => m_Playing;
        public float time
        {
            get => m_Time;
            set => m_Time = Mathf.Clamp(value, 0, clip ? clip.length : 0);
        }

        public void Play()
        {
            if (!clip) { Debug.LogWarning("AudioSource: no clip to play"); return; }
            if (!m_Paused) m_Time = 0;
            m_Playing = true;
            m_Paused = false;
            StubEngine.Report("[Audio] " + name + ": play " + clip.name);
        }

        public void Pause()
        {
            if (!m_Playing) return;
            m_Playing = false;
            m_Paused = true;
            StubEngine.Report("[Audio] " + name + ": pause at " + m_Time.ToString("0.###", CultureInfo.InvariantCulture) + " s");
        }

        public void UnPause()
        {
            if (!m_Paused) return;
            m_Playing = true;
            m_Paused = false;
            StubEngine.Report("[Audio] " + name + ": unpause");
        }

        public void Stop()
        {
            bool was = m_Playing || m_Paused;
            m_Playing = m_Paused = false;
            m_Time = 0;
            if (was) StubEngine.Report("[Audio] " + name + ": stop");
        }

        /// <summary>Plays a clip on top of the source's own; only reported, it does not change the source's state.</summary>
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip) StubEngine.Report("[Audio] " + name + ": one shot " + clip.name);
        }

        void Start()
        {
            if (playOnAwake && clip && !m_Playing && !m_Paused) Play();
        }

        void Update()
        {
            if (!m_Playing || AudioListener.pause) return;
            float length = clip ? clip.length : 0;
            m_Time += Time.deltaTime * pitch;
            if (m_Time < length) return;
            if (loop && length > 0) { m_Time %= length; return; }
            m_Playing = false;
            m_Time = 0;
        }
    }

    public class AudioListener : Behaviour
    {
        static float s_Volume = 1f;
        public static bool pause { get; set; }
        public static float volume
        {
            get => s_Volume;
            set
            {
                if (s_Volume == value) return;
                s_Volume = value;
                StubEngine.Report("[Audio] listener volume " + value.ToString(CultureInfo.InvariantCulture));
            }
        }
    }
}
