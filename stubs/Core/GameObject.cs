// Stand-in for the Unity engine: UnityEngine.GameObject, a named thing in the scene with components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeField = true;
        internal bool keep;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = new Transform { go = this };
            this.components.Add(transform);
            Engine.objects.Add(this);
            Engine.components.Add(transform);
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted in this stub, unlike Unity, which throws a UnityException when a
        /// tag that is not defined is assigned.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => activeField;
        public bool activeInHierarchy => activeField && (transform.parentField == null || transform.parentField.go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeField == value)
            {
                return;
            }
            List<GameObject> tree = Tree(true);
            List<bool> before = tree.ConvertAll(g => g.activeInHierarchy);
            activeField = value;
            for (int i = 0; i < tree.Count; i++)
            {
                if (tree[i].activeInHierarchy != before[i])
                {
                    Engine.Refresh(tree[i]);
                }
            }
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// Adds the components it requires first, gives its serialized fields their defaults and,
        /// on an active object, wakes it (Awake, OnEnable).
        /// </summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.m_Type0) == null)
                {
                    AddComponent(require.m_Type0);
                }
            }
            if (type == typeof(RectTransform))
            {
                return UseRectTransform();
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Serializer.SetDefaults(c, 0);
            Engine.Refresh(this);
            return c;
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            Engine.components.Add(c);
        }

        /// <summary>
        /// Swaps the plain Transform for a RectTransform with the same place in the hierarchy.
        /// </summary>
        internal RectTransform UseRectTransform()
        {
            if (transform is RectTransform rect)
            {
                return rect;
            }
            Transform old = transform;
            rect = new RectTransform { go = this, localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
            rect.parentField = old.parentField;
            if (old.parentField != null)
            {
                old.parentField.children[old.parentField.children.IndexOf(old)] = rect;
            }
            rect.children.AddRange(old.children);
            foreach (Transform child in rect.children)
            {
                child.parentField = rect;
            }
            components[components.IndexOf(old)] = rect;
            Engine.components[Engine.components.IndexOf(old)] = rect;
            old.destroyed = true;
            transform = rect;
            return rect;
        }

        public Component GetComponent(Type type) => components.Find(c => type.IsInstanceOfType(c));

        public T GetComponent<T>()
        {
            T[] found = GetComponents<T>();
            return found.Length > 0 ? found[0] : default;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default;
        }

        /// <summary>
        /// This object and its children, depth first; inactive ones only with includeInactive.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            foreach (GameObject g in Tree(true))
            {
                g.Collect(found, includeInactive);
            }
            return found.ToArray();
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (Transform t = transform; t != null; t = t.parentField)
            {
                List<T> found = new List<T>();
                t.go.Collect(found, includeInactive);
                if (found.Count > 0)
                {
                    return found[0];
                }
            }
            return default;
        }

        private void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    found.Add(t);
                }
            }
        }

        /// <summary>
        /// This object and all below it, parents before children.
        /// </summary>
        internal List<GameObject> Tree(bool includeSelf)
        {
            List<GameObject> list = new List<GameObject>();
            if (includeSelf)
            {
                list.Add(this);
            }
            foreach (Transform child in transform.children)
            {
                list.AddRange(child.go.Tree(true));
            }
            return list;
        }

        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        /// <summary>
        /// Calls the method of that name on every MonoBehaviour of this object.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (activeInHierarchy)
            {
                foreach (Component c in components.ToArray())
                {
                    if (c is MonoBehaviour && !c.destroyed)
                    {
                        received |= Messages.Send(c, methodName, value, true);
                    }
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>
        /// The first active object with that tag, or null.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws a
            // UnityException.
            return Engine.objects.Find(g => g.tag == tag && g.activeInHierarchy);
        }
    }
}
