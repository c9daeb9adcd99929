// Stand-in of the Unity engine: Animator and AnimationCurve. The Animator draws nothing; it keeps the
// state it was told to play, and each state lasts one second of simulated time.
using System;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal int m_hash;
        internal float m_length, m_normalizedTime;
        public float length { get { return m_length; } }
        public float normalizedTime { get { return m_normalizedTime; } }
    }

    public class Animator : Behaviour
    {
        const float StateLength = 1f;
        string m_state = "";
        float m_stateTime;
        float m_speed = 1f;

        public float speed { get { return m_speed; } set { m_speed = value; } }

        public static int StringToHash(string name) { return name == null ? 0 : name.GetHashCode(); }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_state = stateName;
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
            return new AnimatorStateInfo { m_hash = StringToHash(m_state), m_length = StateLength, m_normalizedTime = m_stateTime / StateLength };
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    /// <summary>Hermite curve through its keys, clamped outside them, as Unity evaluates it.</summary>
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] m_Curve = new Keyframe[0];

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { m_Curve = keys ?? new Keyframe[0]; }

        public Keyframe[] keys { get { return (Keyframe[])m_Curve.Clone(); } set { m_Curve = value ?? new Keyframe[0]; } }
        public int length { get { return m_Curve.Length; } }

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

        public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }
        public int AddKey(Keyframe key)
        {
            Keyframe[] n = new Keyframe[m_Curve.Length + 1];
            int at = 0;
            while (at < m_Curve.Length && m_Curve[at].time < key.time) at++;
            Array.Copy(m_Curve, 0, n, 0, at);
            n[at] = key;
            Array.Copy(m_Curve, at, n, at + 1, m_Curve.Length - at);
            m_Curve = n;
            return at;
        }
    }

    /// <summary>A particle system here emits nothing; once played it counts as playing for one second of simulated time.</summary>
    public class ParticleSystem : Component
    {
        const float Duration = 1f;
        float m_playedAt = float.NegativeInfinity;
        bool m_stopped = true;

        public struct MainModule
        {
            public float duration { get { return Duration; } }
        }
        public MainModule main { get { return new MainModule(); } }

        public bool isPlaying { get { return !m_stopped && Time.time < m_playedAt + Duration; } }
        public bool isStopped { get { return !isPlaying; } }
        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            m_playedAt = Time.time;
            m_stopped = false;
            if (withChildren) foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>()) if (ps != this) ps.Play(false);
        }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren)
        {
            m_stopped = true;
            if (withChildren) foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>()) if (ps != this) ps.Stop(false);
        }
        public void Clear() { }
        public void Clear(bool withChildren) { }
    }
}
