// Stand-in for the Unity engine's coroutine types, written from the game's calls.
// What a coroutine may yield; the frame loop (Engine) reads them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    // A running coroutine; yielding it waits until it has finished.
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, EndOfFrame, Other }

        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_routine;
        internal readonly string m_name;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_done;
        internal Wait m_wait;
        internal float m_until;
        internal int m_queuedIn;
        internal Func<bool> m_waitDone;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            m_owner = owner;
            m_routine = routine;
            m_name = name;
            m_stack.Push(routine);
        }

        internal void Finish()
        {
            m_done = true;
            m_stack.Clear();
        }
    }

    // Waits the given game time (scaled by Time.timeScale).
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    // Resumes at the end of the frame, after LateUpdate.
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    // Level loads and other work done later on the frame loop.
    public class AsyncOperation : YieldInstruction
    {
        volatile bool m_done;

        public bool isDone { get { return m_done; } }

        internal void Finish()
        {
            m_done = true;
        }
    }
}
