// Stand-in for the Unity engine: Resources.Load from a folder on disk, and JsonUtility (handed on to Newtonsoft.Json).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>
        /// A missing asset asked for as Object or GameObject gets Placeholders.Prefab(path) here,
        /// where Unity gives null.
        /// </summary>
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        /// "<resources>/<path>.json" or ".txt" as a TextAsset; where no file answers, a GameObject
        /// asks for a placeholder prefab. The folder is UNITY_RESOURCES_PATH, else "Resources" beside
        /// the program.
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                string folder = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
                if (string.IsNullOrEmpty(folder))
                {
                    folder = Path.Combine(AppContext.BaseDirectory, "Resources");
                }
                // Only .json and .txt files become a TextAsset, while Unity also reads extensions
                // such as .bytes, .xml and .csv.
                foreach (string extension in new[] { ".json", ".txt" })
                {
                    string file = Path.Combine(folder, path + extension);
                    if (File.Exists(file))
                    {
                        return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
                    }
                }
            }
            return systemTypeInstance.IsAssignableFrom(typeof(GameObject)) ? Placeholders.Prefab(path) : null;
        }
    }

    /// Unity's rules: public and [SerializeField] fields only (no properties), [NonSerialized] and
    /// readonly fields skipped, only types Unity serializes; null strings and lists are written empty.
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            DateParseHandling = DateParseHandling.None,
        };

        public static string ToJson(object obj) { return ToJson(obj, false); }

        /// Compact, or indented by four spaces with prettyPrint.
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return string.Empty;
            }
            var text = new StringWriter(CultureInfo.InvariantCulture);
            using (var writer = new JsonTextWriter(text))
            {
                writer.Formatting = prettyPrint ? Formatting.Indented : Formatting.None;
                writer.Indentation = 4;
                JsonSerializer.Create(s_Settings).Serialize(writer, obj);
            }
            return text.ToString();
        }

        /// Fields absent from the JSON keep the values the parameterless constructor gave them.
        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, s_Settings);
        }

        sealed class FieldResolver : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                var types = new List<Type>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    types.Insert(0, t);
                }
                var properties = new List<JsonProperty>();
                foreach (Type t in types)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || !Serializable(f.FieldType))
                        {
                            continue;
                        }
                        JsonProperty property = CreateProperty(f, memberSerialization);
                        property.Readable = true;
                        property.Writable = true;
                        property.ValueProvider = new FieldValue(f);
                        properties.Add(property);
                    }
                }
                return properties;
            }

            static bool Serializable(Type type)
            {
                if (type.IsArray)
                {
                    return type.GetArrayRank() == 1 && Single(type.GetElementType());
                }
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    return Single(type.GetGenericArguments()[0]);
                }
                return Single(type);
            }

            /// Primitives, strings, enums and [Serializable] classes or structs of the project's own.
            static bool Single(Type type)
            {
                if (type.IsPrimitive || type.IsEnum || type == typeof(string))
                {
                    return type != typeof(IntPtr) && type != typeof(UIntPtr);
                }
                return !type.IsAbstract && !typeof(Object).IsAssignableFrom(type) && type.Assembly != typeof(object).Assembly
                    && type.IsDefined(typeof(SerializableAttribute), false);
            }
        }

        sealed class FieldValue : IValueProvider
        {
            readonly FieldInfo m_Field;

            public FieldValue(FieldInfo field)
            {
                m_Field = field;
            }

            public void SetValue(object target, object value) { m_Field.SetValue(target, value); }

            public object GetValue(object target)
            {
                object value = m_Field.GetValue(target);
                Type type = m_Field.FieldType;
                if (value != null)
                {
                    return value;
                }
                if (type == typeof(string))
                {
                    return string.Empty;
                }
                // A null field of a nested [Serializable] class type is written as JSON null here,
                // while Unity writes an instance holding default values.
                return type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : type.IsGenericType ? Activator.CreateInstance(type) : null;
            }
        }
    }
}
