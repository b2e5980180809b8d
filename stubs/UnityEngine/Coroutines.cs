// Stand-in for Unity's yield instructions, Coroutine and AsyncOperation (stepped by StubEngine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int readyFrame;
        internal float resumeAt;
        internal bool done;
    }

    public class AsyncOperation : YieldInstruction
    {
        bool m_Done;
        public bool isDone => m_Done;
        /// <summary>
        /// A handler added after Complete is never called here, while Unity calls it at once.
        /// </summary>
        public event Action<AsyncOperation> completed;
        internal void Complete()
        {
            m_Done = true;
            completed?.Invoke(this);
        }
    }
}
