// Stand-in for the Unity engine: UnityEngine.Component, a part of a GameObject.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool awakeSent;
        internal bool enableSent;
        internal bool startSent;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }

        internal override string GetName() => go.name;
        internal override void SetName(string value) => go.name = value;

        /// <summary>
        /// Whether the component itself is switched on (Behaviours and Colliders can be switched off).
        /// </summary>
        internal virtual bool IsEnabled => true;

        public bool CompareTag(string tag) => go.CompareTag(tag);
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => go.GetComponentInParent<T>(includeInactive);
    }
}
