// Stand-in for Unity (UnityEngine): coroutines (YieldInstruction, Coroutine, WaitForSeconds,
// CustomYieldInstruction) and Invoke, run by the frame loop after Update.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>
    /// Does not implement IEnumerator here, unlike Unity's, so only keepWaiting is ever read and
    /// the object cannot be stepped as an iterator.
    /// </summary>
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal double resumeAt;
        internal int frame;
        internal bool done, completed, listed;
        internal Coroutine waiter;
    }

    internal static class Coroutines
    {
        internal sealed class Invocation
        {
            internal MonoBehaviour owner;
            internal string method;
            internal double due;
            internal int frame;
        }

        internal static readonly List<Coroutine> running = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();

        internal static void Advance(Coroutine c)
        {
            while (true)
            {
                bool more;
                try
                {
                    more = c.routine.MoveNext();
                }
                catch (Exception e)
                {
                    Engine.LogException(e);
                    Stop(c);
                    return;
                }
                if (more)
                {
                    c.wait = c.routine.Current;
                    c.frame = EngineHost.FrameCount;
                    if (c.wait is WaitForSeconds w) c.resumeAt = Time.timeDouble + w.seconds;
                    if (c.wait is Coroutine nested && !nested.done) nested.waiter = c;
                    else if (!c.listed)
                    {
                        c.listed = true;
                        running.Add(c);
                    }
                    return;
                }
                Stop(c);
                c.completed = true;
                var parent = c.waiter;
                if (parent == null || parent.done || parent.wait != c) return;
                c = parent;
            }
        }

        internal static void Stop(Coroutine c)
        {
            c.done = true;
            c.owner.coroutines.Remove(c);
        }

        /// <summary>
        /// Any other yielded value, including a plain IEnumerator, only waits one frame here, while
        /// Unity runs a yielded IEnumerator as a nested coroutine and waits for it to finish.
        /// </summary>
        static bool Ready(Coroutine c) => c.wait switch
        {
            WaitForSeconds _ => Time.timeDouble >= c.resumeAt,
            CustomYieldInstruction y => !y.keepWaiting,
            Coroutine nested => nested.completed,
            _ => true
        };

        internal static void Step()
        {
            foreach (var c in running.ToArray())
                if (!c.done && c.frame < EngineHost.FrameCount && Ready(c)) Advance(c);
            running.RemoveAll(c =>
            {
                c.listed = !c.done && !(c.wait is Coroutine nested && !nested.completed);
                return !c.listed;
            });

            foreach (var i in invokes.ToArray())
            {
                if (i.due > Time.timeDouble || i.frame >= EngineHost.FrameCount) continue;
                invokes.Remove(i);
                if (i.owner.destroyed) continue;
                var m = Messages.Find(i.owner.GetType(), i.method);
                if (m == null) EngineHost.RaiseLog("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                else Engine.Call(i.owner, m, null);
            }
        }

        internal static void StopAll(MonoBehaviour mb)
        {
            foreach (var c in mb.coroutines.ToArray()) Stop(c);
        }
    }
}
