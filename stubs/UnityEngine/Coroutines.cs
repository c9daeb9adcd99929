// Stand-in of the Unity engine: the coroutine scheduler driven by EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Coroutines
    {
        static readonly List<Coroutine> s_running = new List<Coroutine>();

        internal static void Reset() { s_running.Clear(); }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.m_owner = owner;
            c.m_root = routine;
            c.m_stack.Push(routine);
            s_running.Add(c);
            Advance(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in s_running)
                if (c.m_owner == (object)owner && which(c)) c.m_done = true;
            s_running.RemoveAll(c => c.m_done);
        }

        internal static void StopAll(MonoBehaviour owner) { Stop(owner, c => true); }

        static void Advance(Coroutine c)
        {
            while (!c.m_done)
            {
                IEnumerator top = c.m_stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.m_done = true;
                    break;
                }
                if (c.m_done) break;
                if (!more)
                {
                    c.m_stack.Pop();
                    if (c.m_stack.Count == 0) c.m_done = true;
                    continue;
                }
                object cur = top.Current;
                if (cur is IEnumerator && !(cur is CustomYieldInstruction))
                {
                    c.m_stack.Push((IEnumerator)cur);
                    continue;
                }
                c.m_wait = cur;
                c.m_yieldFrame = Time.frameCount;
                WaitForSeconds ws = cur as WaitForSeconds;
                if (ws != null) c.m_resumeAt = Time.time + ws.m_Seconds;
                return;
            }
            s_running.Remove(c);
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            object w = c.m_wait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is WaitForSeconds) return Time.Reached(c.m_resumeAt);
            if (w is Coroutine) return ((Coroutine)w).m_done;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            if (w is CustomYieldInstruction) return !((CustomYieldInstruction)w).keepWaiting;
            // Any yielded value not matched above, null included, resumes once a later frame's
            // Update has run; this check has no case for Unity's WaitForFixedUpdate, which in
            // Unity resumes after the physics step instead.
            return Time.frameCount > c.m_yieldFrame;
        }

        internal static void Step(bool endOfFrame)
        {
            foreach (Coroutine c in s_running.ToArray())
            {
                if (c.m_done) continue;
                if (Object.IsNull(c.m_owner) || !c.m_owner.gameObject.activeInHierarchy) { c.m_done = true; s_running.Remove(c); continue; }
                if (Ready(c, endOfFrame)) Advance(c);
            }
        }
    }
}
