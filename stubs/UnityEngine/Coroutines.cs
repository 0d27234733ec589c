// Stand-in for UnityEngine.Coroutine and the yield instructions (Unity engine): what a coroutine waits for.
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

    /// <summary>
    /// Unity derives this from CustomYieldInstruction, an IEnumerator; here it is a plain
    /// YieldInstruction that Coroutine.Ready times itself.
    /// </summary>
    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly string method;
        internal bool done;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object wait;
        int readyFrame;
        double due;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            this.owner = owner;
            this.method = method;
            stack.Push(routine);
        }

        internal bool Ready(bool eof)
        {
            if (Time.frameCount < readyFrame) return false;
            switch (wait)
            {
                case WaitForEndOfFrame _: return eof;
                case WaitForSeconds _: return !eof && Time.timeD + 1e-6 >= due;
                case WaitForSecondsRealtime _: return !eof && Time.unscaledTimeD + 1e-6 >= due;
                case Coroutine c: return !eof && c.done;
                case AsyncOperation op: return !eof && op.isDone;
                case WWW www: return !eof && www.isDone;
                default: return !eof;
            }
        }

        internal void Advance()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Engine.Report(e); more = false; stack.Clear(); }
                if (!more)
                {
                    if (stack.Count > 0) stack.Pop();
                    if (stack.Count == 0) { done = true; Engine.routines.Remove(this); return; }
                    continue;
                }
                wait = top.Current;
                if (wait is IEnumerator nested) { stack.Push(nested); continue; }
                bool inFrame = Engine.inStep && !Engine.endOfFrame;
                readyFrame = wait is WaitForEndOfFrame && inFrame ? Time.frameCount : Time.frameCount + 1;
                if (wait is WaitForSeconds ws) due = Time.timeD + ws.seconds;
                if (wait is WaitForSecondsRealtime wr) due = Time.unscaledTimeD + wr.seconds;
                return;
            }
        }
    }
}
