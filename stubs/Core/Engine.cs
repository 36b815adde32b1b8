// Stand-in for the Unity engine: the registry of live objects, waking, sleeping and destroying them.
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        private static readonly List<(Object obj, float time)> destroys = new List<(Object, float)>();

        /// <summary>
        /// True while a scene builder runs: Awake and OnEnable wait until it returns.
        /// </summary>
        internal static bool building;

        internal static void Refresh(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                Refresh(c);
            }
        }

        /// <summary>
        /// Brings a component's messages in line with its state: Awake the first time its object
        /// is active, OnEnable / OnDisable as it becomes active and enabled or stops being so.
        /// </summary>
        internal static void Refresh(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            if (!c.go.activeInHierarchy)
            {
                Scheduler.StopAll(c);
                Sleep(c);
                return;
            }
            if (!c.IsEnabled)
            {
                Sleep(c);
            }
            if (building)
            {
                return;
            }
            if (!c.awakeSent)
            {
                c.awakeSent = true;
                Messages.Send(c, "Awake");
            }
            if (!c.destroyed && c.go.activeInHierarchy && c.IsEnabled && !c.enableSent)
            {
                c.enableSent = true;
                Messages.Send(c, "OnEnable");
            }
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (!ReferenceEquals(obj, null) && !(obj is Transform))
            {
                destroys.Add((obj, Time.time + delay));
            }
        }

        /// <summary>
        /// Destroys what is due: at the end of the frame, or after its delay.
        /// </summary>
        internal static void DestroyDue()
        {
            foreach (var d in destroys.ToArray())
            {
                if (d.time <= Time.time + 0.0001f)
                {
                    destroys.Remove(d);
                    DestroyNow(d.obj);
                }
            }
        }

        /// <summary>
        /// OnDisable then OnDestroy on each component of the object and all below it, then marks
        /// them destroyed; a component alone is removed from its object.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                List<GameObject> tree = go.Tree(true);
                List<Component> all = new List<Component>();
                tree.ForEach(g => all.AddRange(g.components));
                all.ForEach(Sleep);
                all.ForEach(Farewell);
                all.ForEach(Forget);
                foreach (GameObject g in tree)
                {
                    g.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.parentField?.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                Sleep(c);
                Farewell(c);
                Forget(c);
                c.go.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void Sleep(Component c)
        {
            if (c.enableSent)
            {
                c.enableSent = false;
                Messages.Send(c, "OnDisable");
            }
        }

        private static void Farewell(Component c)
        {
            if (c.awakeSent)
            {
                Messages.Send(c, "OnDestroy");
            }
        }

        private static void Forget(Component c)
        {
            c.destroyed = true;
            Scheduler.StopAll(c);
            Scheduler.CancelInvoke(c);
            components.Remove(c);
        }

        /// <summary>
        /// Destroys every root object at once, with its messages, then forgets what is left.
        /// </summary>
        internal static void Clear()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parentField == null)
                {
                    DestroyNow(go);
                }
            }
            objects.ForEach(g => g.destroyed = true);
            components.ForEach(c => c.destroyed = true);
            objects.Clear();
            components.Clear();
            destroys.Clear();
            building = false;
        }
    }
}
