// Stand-in for the Unity engine: UnityEngine.Events, UnityAction and UnityEvent.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public abstract class UnityEventBase
    {
        /// <summary>
        /// The listeners saved with the scene (UnityEventTools.AddPersistentListener): Instantiate
        /// copies them and points those of cloned objects at the clones.
        /// </summary>
        internal List<UnityAction> persistentCalls = new List<UnityAction>();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        // Added from code at run time: Instantiate does not copy them, as in the engine.
        [NonSerialized]
        private List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            calls.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            calls.Remove(call);
        }

        /// <summary>
        /// Removes the listeners added from code; the persistent ones stay.
        /// </summary>
        public void RemoveAllListeners()
        {
            calls.Clear();
        }

        /// <summary>
        /// Calls the persistent listeners, then those added from code.
        /// </summary>
        public void Invoke()
        {
            foreach (UnityAction call in persistentCalls.ToArray())
            {
                call();
            }
            foreach (UnityAction call in calls.ToArray())
            {
                call();
            }
        }
    }
}
