// Stand-in for the Unity engine (UnityEngine.Coroutine and yield instructions): a coroutine runs to
// its first yield at once and is resumed by EngineHost after Update, in simulated time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
        /// <summary>True while the coroutine that yielded this must wait.</summary>
        internal virtual bool KeepWaiting { get { return false; } }
    }

    public abstract class CustomYieldInstruction : YieldInstruction, IEnumerator
    {
        public abstract bool keepWaiting { get; }
        internal override bool KeepWaiting { get { return keepWaiting; } }
        object IEnumerator.Current { get { return null; } }
        bool IEnumerator.MoveNext() { return keepWaiting; }
        void IEnumerator.Reset() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        internal double m_until;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
        internal override bool KeepWaiting
        {
            get
            {
                return Time.m_time < m_until - 1e-6;
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Counts as done unless the host replaces this delegate; Unity's AsyncOperation reports
        /// the real state of a load.
        /// </summary>
        internal Func<bool> m_isDone = () => true;
        public bool isDone { get { return m_isDone(); } }
        internal override bool KeepWaiting { get { return !isDone; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly MonoBehaviour m_owner;
        private readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        private object m_waitFor;
        private readonly Coroutine m_parent;
        internal string m_methodName;
        internal bool m_done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, Coroutine parent)
        {
            m_owner = owner; m_parent = parent;
            m_stack.Push(routine);
        }

        internal override bool KeepWaiting { get { return !m_done; } }

        internal void Stop()
        {
            m_done = true;
            m_owner.m_coroutines.Remove(this);
        }

        /// <summary>True when the coroutine may go on this frame.</summary>
        internal bool Ready
        {
            get
            {
                if (m_waitFor == null) return true;
                if (m_waitFor is YieldInstruction y) return !y.KeepWaiting;
                return true;
            }
        }

        /// <summary>Runs the coroutine to its next yield.</summary>
        internal void Step()
        {
            while (!m_done)
            {
                IEnumerator top = m_stack.Peek();
                bool more;
                // An exception from the routine escapes Step to StartCoroutine's caller or the
                // frame loop, and the coroutine stays in its owner's list; Unity logs such an
                // exception and ends the coroutine.
                more = top.MoveNext();
                if (m_done) return;
                if (!more)
                {
                    m_stack.Pop();
                    if (m_stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    m_stack.Push(nested);
                    continue;
                }
                m_waitFor = current;
                if (current is WaitForSeconds w) w.m_until = Time.m_time + w.m_Seconds;
                return;
            }
        }
    }
}
