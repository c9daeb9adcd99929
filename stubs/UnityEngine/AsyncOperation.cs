// Stand-in of the Unity engine: AsyncOperation (finished when its work is done; a coroutine can yield it).
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_isDone;

        public bool isDone { get { return m_isDone; } }

        internal void Finish() { m_isDone = true; }
    }
}
