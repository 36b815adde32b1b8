// Stand-in for the Unity engine: UnityEngine.JsonUtility, fields-only JSON through System.Text.Json.
using System;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions compact = Options(false);
        private static readonly JsonSerializerOptions pretty = Options(true);

        private static JsonSerializerOptions Options(bool indented) => new JsonSerializerOptions
        {
            IncludeFields = true,
            WriteIndented = indented,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } }
        };

        /// <summary>
        /// As the engine: an object's members are its fields, public or [SerializeField], of the
        /// class and its bases; properties are left out.
        /// </summary>
        private static void FieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object)
            {
                return;
            }
            info.Properties.Clear();
            for (Type t = info.Type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly
                        && !typeof(Object).IsAssignableFrom(f.FieldType))
                    {
                        JsonPropertyInfo p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                        p.Get = f.GetValue;
                        p.Set = f.SetValue;
                        info.Properties.Add(p);
                    }
                }
            }
        }

        /// <summary>
        /// Null for empty text; invalid JSON throws ArgumentException, as the engine does. Serialized
        /// fields that the text leaves null get their defaults.
        /// </summary>
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default;
            }
            T result;
            try
            {
                result = JsonSerializer.Deserialize<T>(json, compact);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
            if (result != null && !typeof(T).IsValueType)
            {
                Serializer.SetDefaults(result, 0);
            }
            return result;
        }

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : compact);
        }
    }
}
