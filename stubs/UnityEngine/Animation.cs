// Stand-in of the Unity engine: Animator and AnimationCurve. The Animator draws nothing; a state it is told
// to play lasts one second of simulated time.
using System;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal float m_length, m_normalizedTime;
        public float length { get { return m_length; } }
        public float normalizedTime { get { return m_normalizedTime; } }
    }

    public class Animator : Behaviour
    {
        const float StateLength = 1f;
        float m_stateTime;
        float m_speed = 1f;

        public float speed { get { return m_speed; } set { m_speed = value; } }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        /// <summary>
        /// stateName and layer are ignored: every state runs on one shared clock, whereas Unity
        /// tracks the current state per layer.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_stateTime = normalizedTime * StateLength;
            m_lastTime = Time.time;
        }

        float m_lastTime;
        // The state's clock follows simulated time while the animator is enabled (or is stepped by Update).
        void Tick()
        {
            if (enabled && gameObject.activeInHierarchy) m_stateTime += (Time.time - m_lastTime) * m_speed;
            m_lastTime = Time.time;
        }

        public void Update(float deltaTime) { Tick(); m_stateTime += deltaTime * m_speed; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Tick();
            return new AnimatorStateInfo { m_length = StateLength, m_normalizedTime = m_stateTime / StateLength };
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    /// <summary>Hermite curve through its keys, clamped outside them, as Unity evaluates it.</summary>
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] m_Curve = new Keyframe[0];

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { m_Curve = keys ?? new Keyframe[0]; }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float t = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, t), new Keyframe(timeEnd, valueEnd, t, 0f));
        }

        public float Evaluate(float time)
        {
            Keyframe[] k = m_Curve;
            if (k.Length == 0) return 0f;
            if (time <= k[0].time) return k[0].value;
            if (time >= k[k.Length - 1].time) return k[k.Length - 1].value;
            int i = 0;
            while (time > k[i + 1].time) i++;
            Keyframe a = k[i], b = k[i + 1];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
            return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * a.outTangent * dt
                 + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * b.inTangent * dt;
        }
    }

    /// <summary>A particle system here emits nothing; once played it counts as playing for one second of simulated time.</summary>
    public class ParticleSystem : Component
    {
        const float Duration = 1f;
        float m_playedAt = float.NegativeInfinity;

        public struct MainModule
        {
            /// <summary>
            /// duration is fixed at one second and read-only here; Unity's MainModule.duration can
            /// be set per system.
            /// </summary>
            public float duration { get { return Duration; } }
        }
        public MainModule main { get { return new MainModule(); } }

        /// <summary>
        /// isPlaying ends after one second even though the system would loop in Unity by default,
        /// where it keeps playing until stopped.
        /// </summary>
        public bool isPlaying { get { return Time.time < m_playedAt + Duration; } }
        public bool isStopped { get { return !isPlaying; } }
        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            m_playedAt = Time.time;
            if (withChildren) foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>()) if (ps != this) ps.Play(false);
        }
    }
}
