// Stand-in for the Unity engine: runs coroutines and Invoke calls each frame.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Scheduler
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();
        private static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();

        /// <summary>
        /// Runs the routine up to its first yield, as the engine does.
        /// </summary>
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            running.Add(co);
            Step(co);
            return co;
        }

        private static void Step(Coroutine co)
        {
            co.waitFor = null;
            co.resumeAt = 0f;
            co.endOfFrame = false;
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more || co.done)
            {
                Stop(co);
                return;
            }
            co.steppedFrame = Time.frameCount;
            switch (co.routine.Current)
            {
                case WaitForSeconds w:
                    co.resumeAt = Time.time + w.seconds;
                    break;
                case WaitForEndOfFrame _:
                    co.endOfFrame = true;
                    break;
                case IEnumerator inner:
                    co.waitFor = Start(co.owner, inner);
                    break;
                case object other when other is Coroutine || other is AsyncOperation || other is WWW:
                    co.waitFor = other;
                    break;
            }
        }

        private static bool Ready(Coroutine co)
        {
            switch (co.waitFor)
            {
                case Coroutine inner:
                    return inner.done;
                case AsyncOperation op:
                    return op.isDone;
                case WWW www:
                    return www.isDone;
            }
            return !co.endOfFrame && Time.frameCount > co.steppedFrame && Time.time + 0.0001f >= co.resumeAt;
        }

        /// <summary>
        /// Resumes the coroutines that are ready: after the Updates, or in the end-of-frame phase
        /// those that yielded WaitForEndOfFrame.
        /// </summary>
        internal static void Resume(bool endOfFrame)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (!co.done && (endOfFrame ? co.endOfFrame : Ready(co)))
                {
                    Step(co);
                }
            }
        }

        private static void Stop(Coroutine co)
        {
            if (co != null)
            {
                co.done = true;
                running.Remove(co);
            }
        }

        internal static void StopAll(Component owner)
        {
            running.FindAll(co => co.owner == (object)owner).ForEach(Stop);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add((owner, method, Time.time + delay));
        }

        internal static void CancelInvoke(Component owner)
        {
            invokes.RemoveAll(i => i.owner == (object)owner);
        }

        /// <summary>
        /// Calls the Invokes whose time has come, while their component lives.
        /// </summary>
        internal static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (i.time <= Time.time + 0.0001f && invokes.Remove(i) && !i.owner.destroyed)
                {
                    // A method name that matches no method is skipped silently, unlike Unity,
                    // which logs an error that the method couldn't be called.
                    Messages.Send(i.owner, i.method);
                }
            }
        }

        internal static void Clear()
        {
            running.ForEach(co => co.done = true);
            running.Clear();
            invokes.Clear();
        }
    }
}
