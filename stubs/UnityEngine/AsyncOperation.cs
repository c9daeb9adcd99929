// Stand-in of the Unity engine: AsyncOperation (finished when its work is done; a coroutine can yield it).
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_isDone;
        internal float m_progress;

        public bool isDone { get { return m_isDone; } }
        public float progress { get { return m_isDone ? 1f : m_progress; } }

        internal void Finish() { m_isDone = true; }
    }
}
