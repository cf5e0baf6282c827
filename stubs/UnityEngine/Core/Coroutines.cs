// Stand-in for Unity's coroutine machinery and yield instructions, stepped by EngineLoop each frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        public float progress { get; set; }
        public bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// A handler added after SetDone is never called, where Unity calls one added after
        /// completion at once.
        /// </summary>
        public event Action<AsyncOperation> completed;

        /// <summary>Marks the operation finished (called by the stand-in that runs it).</summary>
        public void SetDone()
        {
            // Finishes even while allowSceneActivation is false, where Unity holds a scene load at
            // progress 0.9 until it is set to true.
            if (isDone) return;
            progress = 1f;
            isDone = true;
            completed?.Invoke(this);
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object loaded;
        public Object asset { get { return loaded; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly IEnumerator Routine;
        internal string methodName;
        internal bool done;
        object waitingOn;
        float waitUntil;
        internal bool waitsForEndOfFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            Routine = routine;
            stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }

        /// <summary>True when the coroutine may resume now.</summary>
        internal bool Ready(bool endOfFrame)
        {
            if (done) return false;
            if (waitsForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            switch (waitingOn)
            {
                case null: return true;
                case WaitForSeconds _: return Time.time >= waitUntil;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        /// <summary>Runs the routine up to its next yield.</summary>
        internal void Step()
        {
            waitingOn = null;
            waitsForEndOfFrame = false;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    EngineLoop.Report(e, owner);
                    Stop();
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object current = top.Current;
                switch (current)
                {
                    case null: return;
                    case WaitForSeconds w: waitingOn = w; waitUntil = Time.time + w.seconds; return;
                    case WaitForEndOfFrame _: waitsForEndOfFrame = true; return;
                    case Coroutine _:
                    case AsyncOperation _: waitingOn = current; return;
                    case IEnumerator nested:
                        stack.Push(nested);
                        continue;
                    default: return;
                }
            }
        }
    }
}
