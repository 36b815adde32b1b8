// Stand-in for the Unity engine: Coroutine and the things a coroutine can yield.
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        internal object waitFor;
        internal float resumeAt;
        internal bool endOfFrame;
        internal int steppedFrame;

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// Only isDone here; Unity's AsyncOperation also has progress, priority and
    /// allowSceneActivation.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}
