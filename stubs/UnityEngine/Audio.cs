// Stand-in of the Unity engine: AudioClip and AudioSource, which keep what is set and sound nothing.
namespace UnityEngine
{
    public enum AudioDataLoadState { Unloaded = 0, Loading = 1, Loaded = 2, Failed = 3 }

    /// <summary>A blank clip lasting one second.</summary>
    public sealed class AudioClip : Object
    {
        AudioDataLoadState m_state = AudioDataLoadState.Unloaded;
        public float length { get { return 1f; } }
        public AudioDataLoadState loadState { get { return m_state; } }
        /// <summary>
        /// Loading always succeeds at once here; Unity may report Loading first, or Failed.
        /// </summary>
        public bool LoadAudioData() { m_state = AudioDataLoadState.Loaded; return true; }
    }

    public class AudioSource : Behaviour
    {
        float m_volume = 1f;
        float m_startedAt = float.NegativeInfinity;
        bool m_playing;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp01(value); } }
        public bool isPlaying { get { return m_playing && clip != null && (loop || Time.time < m_startedAt + clip.length); } }

        public void Play() { m_playing = true; m_startedAt = Time.time; }
        public void Stop() { m_playing = false; }
    }
}
