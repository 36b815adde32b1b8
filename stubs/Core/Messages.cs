// Stand-in for the Unity engine: finds and calls the message methods (Awake, Update, ...) by name.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string), List<MethodInfo>> cache = new Dictionary<(Type, string), List<MethodInfo>>();

        /// <summary>
        /// Methods of that name with no or one parameter, most derived type first, private or not.
        /// </summary>
        private static List<MethodInfo> Find(Type type, string name)
        {
            if (!cache.TryGetValue((type, name), out List<MethodInfo> list))
            {
                list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && m.GetParameters().Length <= 1)
                        {
                            list.Add(m);
                        }
                    }
                }
                cache[(type, name)] = list;
            }
            return list;
        }

        /// <summary>
        /// Calls the message on a MonoBehaviour; an exception is logged, as the engine does.
        /// Returns whether a method was found. Result holds what the method returned.
        /// </summary>
        internal static bool Send(Component c, string name, object arg, bool withArg, out object result)
        {
            result = null;
            if (!(c is MonoBehaviour))
            {
                return false;
            }
            foreach (MethodInfo m in Find(c.GetType(), name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && !(withArg && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))))
                {
                    continue;
                }
                try
                {
                    result = m.Invoke(c, ps.Length == 0 ? null : new[] { arg });
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
                return true;
            }
            return false;
        }

        internal static bool Send(Component c, string name, object arg, bool withArg) => Send(c, name, arg, withArg, out _);
        internal static void Send(Component c, string name) => Send(c, name, null, false, out _);
    }
}
