// Stand-in for the Unity engine: which fields it serializes, their defaults, and deep copies of them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serializer
    {
        /// <summary>
        /// Nested plain classes stop at 7 levels here. Unity's serialization depth limit is 10.
        /// </summary>
        private const int MaxDepth = 7;
        private static readonly Dictionary<Type, List<FieldInfo>> cache = new Dictionary<Type, List<FieldInfo>>();

        /// <summary>
        /// True for types declared in this stand-in: all their fields are kept, as the engine
        /// keeps the state of its own components.
        /// </summary>
        private static bool IsEngineType(Type t) => t.Assembly == typeof(Object).Assembly;

        /// <summary>
        /// The serialized fields of a type and its bases: public, or [SerializeField], neither
        /// readonly nor [NonSerialized], of a type the serializer handles.
        /// </summary>
        internal static List<FieldInfo> Fields(Type type)
        {
            if (cache.TryGetValue(type, out List<FieldInfo> list))
            {
                return list;
            }
            list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && t != typeof(Object) && t != typeof(Component)
                && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (engine || f.IsPublic || f.IsDefined(typeof(SerializeField)))
                        && CanSerialize(f.FieldType, engine))
                    {
                        list.Add(f);
                    }
                }
            }
            cache[type] = list;
            return list;
        }

        private static bool CanSerialize(Type t, bool engine)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && CanSerialize(t.GetElementType(), engine);
            }
            if (IsList(t))
            {
                return CanSerialize(t.GetGenericArguments()[0], engine);
            }
            if (typeof(Delegate).IsAssignableFrom(t))
            {
                return engine;
            }
            return t.IsValueType || IsPlainClass(t);
        }

        private static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        private static bool IsPlainClass(Type t) =>
            t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
            && !(t.Namespace ?? "").StartsWith("System", StringComparison.Ordinal);

        internal static object New(Type t) =>
            t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);

        /// <summary>
        /// Gives each null serialized field of the project's own types its default: an empty
        /// array or list, "", or a new instance of a [Serializable] class (filled the same way).
        /// </summary>
        internal static void SetDefaults(object obj, int depth)
        {
            if (depth > MaxDepth)
            {
                return;
            }
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                if (IsEngineType(f.DeclaringType))
                {
                    continue;
                }
                Type t = f.FieldType;
                object value = f.GetValue(obj);
                if (value == null)
                {
                    if (t.IsArray)
                    {
                        value = Array.CreateInstance(t.GetElementType(), 0);
                    }
                    else if (t == typeof(string))
                    {
                        value = "";
                    }
                    else if (IsList(t) || (IsPlainClass(t) && depth < MaxDepth))
                    {
                        value = New(t);
                    }
                    f.SetValue(obj, value);
                }
                if (value != null && IsPlainClass(t))
                {
                    SetDefaults(value, depth + 1);
                }
            }
        }

        /// <summary>
        /// Copies the serialized fields of one object onto another of the same type.
        /// </summary>
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                f.SetValue(to, Copy(f.GetValue(from), map, depth));
            }
        }

        /// <summary>
        /// A deep copy of plain data; a reference to an object that was cloned points at its clone.
        /// </summary>
        private static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object clone) ? clone : o;
                case string _:
                    return value;
                case Delegate d:
                    return Retarget(d, map);
                case Array a:
                    Array array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++)
                    {
                        array.SetValue(Copy(a.GetValue(i), map, depth), i);
                    }
                    return array;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum)
            {
                return value;
            }
            if (IsList(t))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                {
                    list.Add(Copy(item, map, depth));
                }
                return list;
            }
            if (depth >= MaxDepth)
            {
                return t.IsValueType ? value : null;
            }
            object copy = t.IsValueType ? value : New(t);
            CopyFields(value, copy, map, depth + 1);
            return copy;
        }

        private static Delegate Retarget(Delegate d, Dictionary<Object, Object> map)
        {
            Delegate result = null;
            foreach (Delegate part in d.GetInvocationList())
            {
                Delegate one = part.Target is Object o && map.TryGetValue(o, out Object clone)
                    ? Delegate.CreateDelegate(part.GetType(), clone, part.Method)
                    : part;
                result = Delegate.Combine(result, one);
            }
            return result;
        }
    }
}
