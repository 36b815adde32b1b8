// Stand-in for the Unity editor: UnityEditor.Events.UnityEventTools, how a scene made in code saves a listener with it.
using UnityEngine.Events;

namespace UnityEditor.Events
{
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEventBase unityEvent, UnityAction call)
        {
            unityEvent.persistentCalls.Add(call);
        }
    }
}
