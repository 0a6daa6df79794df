// Engine stand-in: UnityEngine.Coroutine and the coroutine scheduler (null/0, WaitForSeconds, end of frame, nesting).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        private object wait;
        private int waitFrame;
        private double waitUntil;
        private Coroutine child;
        private Coroutine waiter;
        private bool done;

        private Coroutine()
        {
        }

        // Runs the routine at once up to its first yield.
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: the routine is null");
                return null;
            }
            if (Object.IsNull(owner) || owner.gameObject.isAsset || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + (owner == null ? "" : owner.name) + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            running.Add(c);
            c.Advance();
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.owner == (object)owner && !c.done && match(c))
                {
                    c.Kill();
                }
            }
        }

        internal static void Clear()
        {
            running.Clear();
        }

        // Resumes every coroutine whose wait is over: the normal pass after Update, or the end-of-frame pass.
        internal static void Run(bool endOfFrame)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.done)
                {
                    continue;
                }
                if (Object.IsNull(c.owner))
                {
                    c.Kill();
                }
                else if (c.Ready(endOfFrame))
                {
                    c.Advance();
                }
            }
        }

        private bool Ready(bool endOfFrame)
        {
            if (wait is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame || Time.frameCount <= waitFrame)
            {
                return false;
            }
            if (wait is WaitForSeconds)
            {
                return Time.exactTime >= waitUntil - 1e-6;
            }
            Coroutine co = wait as Coroutine;
            if (co != null)
            {
                return co.done;
            }
            CustomYieldInstruction custom = wait as CustomYieldInstruction;
            if (custom != null)
            {
                return !custom.keepWaiting;
            }
            AsyncOperation op = wait as AsyncOperation;
            return op == null || op.isDone;
        }

        private void Advance()
        {
            object current;
            try
            {
                if (!routine.MoveNext())
                {
                    Finish();
                    return;
                }
                current = routine.Current;
            }
            catch (Exception e)
            {
                Runtime.Report(e, "coroutine of " + owner.GetType().Name);
                Finish();
                return;
            }
            if (done)
            {
                return;
            }
            wait = current;
            waitFrame = Time.frameCount;
            WaitForSeconds seconds = current as WaitForSeconds;
            if (seconds != null)
            {
                waitUntil = Time.exactTime + seconds.seconds;
            }
            IEnumerator nested = current as IEnumerator;
            if (nested != null && !(current is CustomYieldInstruction))
            {
                child = Start(owner, nested, null);
                wait = child;
            }
            Coroutine co = wait as Coroutine;
            if (co != null && !co.done)
            {
                co.waiter = this;
            }
        }

        private void Finish()
        {
            done = true;
            running.Remove(this);
            if (waiter != null && !waiter.done && waiter.wait == this && !Object.IsNull(waiter.owner))
            {
                waiter.Advance();
            }
        }

        private void Kill()
        {
            done = true;
            running.Remove(this);
            if (child != null && !child.done)
            {
                child.Kill();
            }
        }
    }
}
