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
        public void Invoke()
        {
            foreach (UnityAction call in persistentCalls.ToArray())
            {
                call();
            }
        }
    }
}
