// Stand-in for the Unity engine: Resources (assets read from a Resources folder), TextAsset, ResourceRequest, and the
// serializer's part: which fields are serialized, the empty values Unity's loader leaves in them, copies for
// Instantiate, and JSON files read as ScriptableObject assets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine.Events;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_bytes;

        internal TextAsset(byte[] bytes)
        {
            m_bytes = bytes;
        }

        public byte[] bytes => m_bytes;

        public string text => Encoding.UTF8.GetString(m_bytes).TrimStart('\uFEFF');
    }

    /// <summary>Loading is done at once, so the request is done when made.</summary>
    public class ResourceRequest : YieldInstruction
    {
        internal ResourceRequest(Object asset)
        {
            this.asset = asset;
        }

        public bool isDone => true;

        public Object asset { get; }
    }

    /// <summary>
    /// "path" is a file "path.&lt;any extension&gt;" under the Resources root. A ScriptableObject type is read from JSON;
    /// anything else is the raw file as a TextAsset. A missing file gives null. Assets are kept per path and type.
    /// </summary>
    public static class Resources
    {
        static string s_root = Path.GetFullPath("Resources");
        static readonly Dictionary<(string, Type), Object> s_cache = new Dictionary<(string, Type), Object>();

        internal static void Reset(string root)
        {
            s_root = root;
            s_cache.Clear();
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(TextAsset));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        static Object Load(string path, Type type)
        {
            if (s_cache.TryGetValue((path, type), out Object cached) && cached != null)
            {
                return cached;
            }
            string dir = Path.Combine(s_root, Path.GetDirectoryName(path));
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault() : null;
            Object asset = null;
            if (file != null && typeof(ScriptableObject).IsAssignableFrom(type))
            {
                asset = ScriptableObject.CreateInstance(type);
                JsonConvert.PopulateObject(File.ReadAllText(file), asset, Serialization.JsonSettings);
            }
            else if (file != null && type.IsAssignableFrom(typeof(TextAsset)))
            {
                asset = new TextAsset(File.ReadAllBytes(file));
            }
            if (asset == null)
            {
                return null;
            }
            asset.name = Path.GetFileName(path);
            return s_cache[(path, type)] = asset;
        }

        public static ResourceRequest LoadAsync(string path)
        {
            return new ResourceRequest(Load(path));
        }

        /// <summary>Nothing to do: the garbage collector frees what nothing references.</summary>
        public static void UnloadUnusedAssets()
        {
        }
    }

    static class Serialization
    {
        const BindingFlags Fields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly MethodInfo s_memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        /// <summary>Fields Unity serializes: public, or private with [SerializeField]; not static, readonly or [NonSerialized].</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                    {
                        yield return f;
                    }
                }
            }
        }

        /// <summary>A [Serializable] class of the game's (not an engine Object, not a delegate, not a .NET type).</summary>
        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)
                && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly
                && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        /// <summary>
        /// As Unity's loader leaves them: null serialized strings, arrays, lists and [Serializable] classes become empty ones.
        /// </summary>
        internal static void FillDefaults(object target, int depth)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                Type t = f.FieldType;
                object value = f.GetValue(target);
                if (value == null && (t == typeof(string) || t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) || IsSerializableClass(t)))
                {
                    value = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t, true);
                    f.SetValue(target, value);
                }
                if (value != null && depth < 7 && IsSerializableClass(value.GetType()))
                {
                    FillDefaults(value, depth + 1);
                }
            }
        }

        internal static void CopySerialized(object source, object target, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in SerializedFields(source.GetType()))
            {
                f.SetValue(target, Copy(f.GetValue(source), map, 0));
            }
        }

        /// <summary>
        /// For a copy made by Instantiate: references to objects of the source hierarchy point at their copies, lists,
        /// arrays and [Serializable] class values are copied, and UnityEvents start empty.
        /// </summary>
        internal static void Repoint(object target, Dictionary<object, object> map, int depth)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    object value = f.GetValue(target);
                    object copy = Copy(value, map, depth);
                    if (!ReferenceEquals(value, copy))
                    {
                        f.SetValue(target, copy);
                    }
                }
            }
        }

        static object Copy(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null)
            {
                return null;
            }
            if (map.TryGetValue(value, out object mapped))
            {
                return mapped;
            }
            if (value is UnityEventBase)
            {
                return Activator.CreateInstance(value.GetType(), true);
            }
            Type type = value.GetType();
            if (depth > 7 || type.IsValueType || value is string || value is Object)
            {
                return value;
            }
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                if (array.Rank == 1 && !type.GetElementType().IsValueType)
                {
                    for (int i = 0; i < array.Length; i++)
                    {
                        copy.SetValue(Copy(array.GetValue(i), map, depth + 1), i);
                    }
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    copy.Add(Copy(item, map, depth + 1));
                }
                return copy;
            }
            if (IsSerializableClass(type))
            {
                object copy = s_memberwiseClone.Invoke(value, null);
                Repoint(copy, map, depth + 1);
                return copy;
            }
            return value;
        }

        /// <summary>JSON members are the serialized fields; ScriptableObjects inside are made as assets.</summary>
        class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return SerializedFields(objectType).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                if (typeof(ScriptableObject).IsAssignableFrom(objectType))
                {
                    contract.DefaultCreator = () => ScriptableObject.CreateInstance(objectType);
                }
                return contract;
            }
        }
    }
}
