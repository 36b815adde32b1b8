// Stand-in for the Unity engine: Instantiate, the copying of an object tree.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Cloner
    {
        /// <summary>
        /// Clones the whole tree of a GameObject (or of a component's object, returning the
        /// matching component), or copies a ScriptableObject or other asset.
        /// </summary>
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // A null original reaches here and throws a NullReferenceException from GetType,
                // where Unity throws an ArgumentException.
                Object copy = (Object)Serializer.New(original.GetType());
                map[original] = copy;
                Serializer.CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            List<(Component from, Component to)> pairs = new List<(Component, Component)>();
            GameObject root = CloneObject(source, map, pairs);
            root.name = source.name + "(Clone)";
            foreach (var (from, to) in pairs)
            {
                Serializer.CopyFields(from, to, map, 0);
                Serializer.SetDefaults(to, 0);
                if (from is Behaviour b)
                {
                    ((Behaviour)to).enabledField = b.enabledField;
                }
            }
            Transform t = root.transform;
            Transform s = source.transform;
            if (parent != null)
            {
                t.parentField = parent;
                parent.children.Add(t);
            }
            if (parent != null && !worldSpace)
            {
                t.localPosition = s.localPosition;
                t.localRotation = s.localRotation;
            }
            else
            {
                t.position = position ?? s.position;
                t.rotation = rotation ?? s.rotation;
            }
            root.Tree(true).ForEach(Engine.Refresh);
            return map[original];
        }

        private static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            GameObject clone = new GameObject(source.name) { tag = source.tag };
            clone.activeField = source.activeField;
            map[source] = clone;
            foreach (Component c in source.components)
            {
                if (c is Transform st)
                {
                    Transform ct = st is RectTransform ? clone.UseRectTransform() : clone.transform;
                    ct.localPosition = st.localPosition;
                    ct.localRotation = st.localRotation;
                    ct.localScale = st.localScale;
                    map[st] = ct;
                    pairs.Add((st, ct));
                    continue;
                }
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.Attach(cc);
                map[c] = cc;
                pairs.Add((c, cc));
            }
            foreach (Transform child in source.transform.children)
            {
                Transform ct = CloneObject(child.go, map, pairs).transform;
                ct.parentField = clone.transform;
                clone.transform.children.Add(ct);
            }
            return clone;
        }
    }
}
