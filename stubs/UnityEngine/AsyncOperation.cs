// Stand-in of the Unity engine: AsyncOperation (finished when its work is done; a coroutine can yield it).
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_isDone;
        internal float m_progress;
        Action<AsyncOperation> m_completed;

        public bool isDone { get { return m_isDone; } }
        public float progress { get { return m_isDone ? 1f : m_progress; } }
        public bool allowSceneActivation { get; set; }
        public int priority { get; set; }

        public event Action<AsyncOperation> completed
        {
            add { if (m_isDone) value(this); else m_completed += value; }
            remove { m_completed -= value; }
        }

        internal void Finish()
        {
            m_isDone = true;
            if (m_completed != null) m_completed(this);
        }
    }
}
