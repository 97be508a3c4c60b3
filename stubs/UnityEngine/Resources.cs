// Stand-in for Unity's UnityEngine.Resources, PlayerPrefs and JsonUtility,
// written for this project from its callers, not Unity's source.
// Resources.Load returns what the host registered (EngineHost.RegisterResource); missing art (Sprite, Texture2D, Texture,
// AudioClip, Font) is a blank placeholder named after the path; anything else missing (a prefab) is null.
// PlayerPrefs live in memory. JsonUtility hands on to System.Text.Json with Unity's field rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    /// <summary>
    /// Resources.Load first asks EngineHost for an object registered under the path; failing that,
    /// it builds a blank art placeholder and registers it under the path with EngineHost.
    /// PlayerPrefs keeps strings in a static dictionary. JsonUtility makes a compact and an
    /// indented option set. Both use a resolver that drops each object type's properties and adds
    /// the fields Serialized accepts, walking base classes and stopping at UnityEngine.Object.
    /// </summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            var found = EngineHost.FindResource(path);
            if (!ReferenceEquals(found, null)) return found as T;
            Object placeholder = null;
            if (typeof(T) == typeof(Sprite)) placeholder = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
            else if (typeof(T) == typeof(Texture2D) || typeof(T) == typeof(Texture)) placeholder = new Texture2D(1, 1);
            else if (typeof(T) == typeof(AudioClip)) placeholder = new AudioClip(path, AudioClip.PlaceholderLength);
            else if (typeof(T) == typeof(Font)) placeholder = new Font();
            if (placeholder == null) return null;
            placeholder.name = path;
            EngineHost.AddResource(path, placeholder);
            return (T)placeholder;
        }
    }

    /// <summary>In memory; emptied by EngineHost.Reset.</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            object v;
            return s_values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            s_values[key] = value;
        }

        /// <summary>
        /// Save does nothing in this stub, unlike Unity, where it writes the preferences to disk.
        /// </summary>
        public static void Save()
        {
        }

        internal static void Clear()
        {
            s_values.Clear();
        }
    }

    /// <summary>Public fields and [SerializeField] fields (not static, const, readonly or [NonSerialized]); no properties,
    /// no dictionaries, delegates or UnityEngine.Object references, as Unity writes them. Enums as numbers.</summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions s_compact = MakeOptions(false);
        private static readonly JsonSerializerOptions s_pretty = MakeOptions(true);

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? s_pretty : s_compact);
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default(T);
            return JsonSerializer.Deserialize<T>(json, s_compact);
        }

        private static JsonSerializerOptions MakeOptions(bool indented)
        {
            var resolver = new DefaultJsonTypeInfoResolver();
            resolver.Modifiers.Add(UnityFields);
            return new JsonSerializerOptions
            {
                WriteIndented = indented,
                TypeInfoResolver = resolver,
                NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
            };
        }

        private static void UnityFields(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            info.Properties.Clear();
            var type = info.Type;
            if (!type.IsValueType && !type.IsAbstract && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                info.CreateObject = () => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            var seen = new HashSet<string>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f) || !seen.Add(f.Name)) continue;
                    var field = f;
                    var p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                    p.Get = o => field.GetValue(o);
                    p.Set = (o, v) => field.SetValue(o, v);
                    info.Properties.Add(p);
                }
            }
        }

        private static bool Serialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            var t = f.FieldType;
            if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || t.IsPointer) return false;
            if (t == typeof(object) || t.IsInterface) return false;
            if (typeof(IDictionary).IsAssignableFrom(t)) return false;
            if (t.IsArray && t.GetArrayRank() != 1) return false;
            return true;
        }
    }
}
