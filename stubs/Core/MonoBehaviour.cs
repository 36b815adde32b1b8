// Stand-in for the Unity engine: UnityEngine.MonoBehaviour, the base of the game's scripts.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Runs the routine at once up to its first yield; it then goes on each frame until done,
        /// this component is destroyed or its object deactivated.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Scheduler.Start(this, routine);
        }

        public void Invoke(string methodName, float time) => Scheduler.Invoke(this, methodName, time);
        public void CancelInvoke() => Scheduler.CancelInvoke(this);
    }
}
