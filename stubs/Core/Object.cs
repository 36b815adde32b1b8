// Stand-in for the Unity engine: UnityEngine.Object, the base of everything the engine keeps.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int nextId;
        internal readonly int id = ++nextId;
        internal bool destroyed;
        private string objectName = "";

        public string name { get => GetName(); set => SetName(value); }

        internal virtual string GetName() => objectName;
        internal virtual void SetName(string value) => objectName = value;

        /// <summary>
        /// A destroyed object compares equal to null, as in the engine.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                // For a child object or one of its components, this keeps the whole root; Unity
                // instead warns that DontDestroyOnLoad only works for root GameObjects or
                // components on root GameObjects.
                go.transform.root.gameObject.keep = true;
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, false, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, true, position, rotation);
        }

        /// <summary>
        /// The first component of type T on an active object.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            T[] found = FindObjectsOfType<T>();
            return found.Length > 0 ? found[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            // Only components are searched, so a T such as GameObject gives an empty array, unlike
            // Unity, which also returns active GameObjects and other loaded objects of the type.
            foreach (Component c in Engine.components)
            {
                if (c is T t && !c.destroyed && c.gameObject.activeInHierarchy)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }
    }
}
