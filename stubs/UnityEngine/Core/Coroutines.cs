// Stand-in for Unity's coroutine types (engine not available here): Coroutine, YieldInstruction,
// CustomYieldInstruction, WaitForSeconds, WaitForEndOfFrame, WaitUntil, WaitWhile and AsyncOperation, run by
// EnginePlayer on the stand-in's own frame clock.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int advancedInPhase;   // a routine runs at most once in a coroutine phase of the frame

        // What the routine waits on; it resumes once every set condition holds.
        internal int resumeFrame;
        internal float resumeTime = float.NegativeInfinity;
        internal bool atEndOfFrame;
        internal Coroutine waitCoroutine;
        internal AsyncOperation waitOperation;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }

        internal bool Ready(bool endOfFramePhase)
        {
            if (done || atEndOfFrame != endOfFramePhase) return false;
            if (atEndOfFrame) return true;
            return Time.frameCount >= resumeFrame && Time.time >= resumeTime
                && (waitCoroutine == null || waitCoroutine.done)
                && (waitOperation == null || waitOperation.isDone);
        }

        // Runs until the next yield; a yielded IEnumerator (or CustomYieldInstruction) runs nested, at once. When the
        // routine ends (or throws), routines waiting on it resume at once, as in Unity.
        internal void Advance()
        {
            advancedInPhase = EnginePlayer.CoroutinePhase;
            while (stack.Count > 0)
            {
                bool more;
                try { more = stack.Peek().MoveNext(); }
                catch (Exception e)
                {
                    EnginePlayer.Log(e);
                    break;
                }
                if (done) return;   // stopped from inside
                if (!more) { stack.Pop(); continue; }
                object y = stack.Peek().Current;
                resumeFrame = Time.frameCount + 1;
                resumeTime = float.NegativeInfinity;
                atEndOfFrame = false;
                waitCoroutine = null;
                waitOperation = null;
                switch (y)
                {
                    case WaitForSeconds w: resumeTime = Time.time + w.seconds; return;
                    case WaitForEndOfFrame _: atEndOfFrame = true; return;
                    case Coroutine c: waitCoroutine = c; return;
                    case AsyncOperation op: waitOperation = op; return;
                    case IEnumerator nested: stack.Push(nested); continue;
                    default: return;   // null or any other value: the next frame
                }
            }
            done = true;
            EnginePlayer.ResumeWaiters(this);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    // Yielding one waits while keepWaiting is true (checked once a frame).
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    // Yielding one waits until isDone. The stand-in that starts the work calls SetDone (or SetProgress) when it ends.
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        public float progress { get; private set; }

        internal void SetProgress(float value) => progress = value;

        internal void SetDone()
        {
            progress = 1f;
            isDone = true;
        }
    }
}
