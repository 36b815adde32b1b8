// Stand-in for the Unity engine: UnityEngine.ScriptableObject, a data asset.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        /// <summary>
        /// A new asset whose serialized fields have their defaults, as the engine makes it.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T obj = (T)Activator.CreateInstance(typeof(T), true);
            obj.name = "";
            Serializer.SetDefaults(obj, 0);
            return obj;
        }
    }
}
