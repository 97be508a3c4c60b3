// Stand-in for Unity's UnityEngine.Object and the SerializeField attribute,
// written for this project from its callers, not Unity's source.
// A destroyed object compares equal to null (==, != and the implicit bool), as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Marks a non-public field as serialized (JsonUtility writes and reads it).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public class Object
    {
        private string _name = "";

        /// <summary>True once the engine has really destroyed the object (end of frame).</summary>
        internal bool _destroyed;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return _name; }
        internal virtual void SetName(string value) { _name = value ?? ""; }

        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o._destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            if (other == null) return IsNull(this);
            var o = other as Object;
            return !ReferenceEquals(o, null) && this == o;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        // ---- destruction -------------------------------------------------

        /// <summary>Destroys the object at the end of the current frame.</summary>
        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        /// <summary>Destroys the object at the end of the first frame at least t seconds (game time) from now.</summary>
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineHost.QueueDestroy(obj, t);
        }

        /// <summary>Keeps the object's root GameObject through scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            var c = target as Component;
            if (!IsNull(c)) go = c.gameObject;
            if (IsNull(go)) return;
            go.transform.root.gameObject._dontDestroyOnLoad = true;
        }

        // ---- finding -----------------------------------------------------

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        /// <summary>The first component of that type on an active scene object, or null.</summary>
        public static Object FindObjectOfType(Type type)
        {
            foreach (var go in EngineHost.SceneObjects())
            {
                if (go._destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) return go;
                foreach (var c in go._components)
                    if (!c._destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        // ---- cloning -----------------------------------------------------

        public static Object Instantiate(Object original)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var go = original as GameObject;
            if (!ReferenceEquals(go, null)) return CloneHierarchy(go, null);
            var comp = original as Component;
            if (!ReferenceEquals(comp, null))
            {
                var map = new Dictionary<Object, Object>();
                CloneHierarchy(comp.gameObject, map);
                return map[comp];
            }
            var copy = (Object)original.MemberwiseClone();
            copy._destroyed = false;
            copy.name = original.name + "(Clone)";
            return copy;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        private static GameObject CloneHierarchy(GameObject original, Dictionary<Object, Object> map)
        {
            if (map == null) map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            var root = CloneObject(original, map, pairs);
            root.name = original.name + "(Clone)";
            // A root clone sits where the original is in the world.
            root.transform._localPosition = original.transform.position;
            root.transform._localScale = original.transform.WorldScale;

            foreach (var p in pairs) CopyFields(p.Key, p.Value, map);

            EngineHost.AddToScene(root);
            if (root.activeInHierarchy) GameObject.Activate(root);
            return root;
        }

        private static GameObject CloneObject(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var dst = new GameObject(src.name, src.transform.GetType(), true);
            dst._activeSelf = src._activeSelf;
            dst._tag = src._tag;
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.transform._localPosition = src.transform._localPosition;
            dst.transform._localScale = src.transform._localScale;
            foreach (var c in src._components)
            {
                if (c._destroyed || c is Transform) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc._gameObject = dst;
                dst._components.Add(nc);
                var b = c as Behaviour;
                if (b != null) ((Behaviour)nc)._enabled = b._enabled;
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (var child in src.transform._children)
            {
                var cc = CloneObject(child.gameObject, map, pairs);
                cc.transform._parent = dst.transform;
                dst.transform._children.Add(cc.transform);
            }
            return dst;
        }

        // Shallow copy of the component's own fields (not the engine's bookkeeping in Component/Behaviour/MonoBehaviour);
        // references into the cloned hierarchy are re-pointed to the clones, arrays and lists are copied.
        private static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                 && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                // Every instance field declared below MonoBehaviour is copied, private or public,
                // serialized or not. Unity's Instantiate copies only serialized fields, and a
                // non-serialized field gets its initial value. Objects of plain serializable
                // classes are also shared by reference here (Remap hands them back unchanged),
                // while Unity gives the clone its own copy.
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral) continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
        }

        private static object Remap(object v, Dictionary<Object, Object> map)
        {
            if (v == null) return null;
            var o = v as Object;
            if (!ReferenceEquals(o, null))
            {
                Object clone;
                return map.TryGetValue(o, out clone) ? clone : v;
            }
            var arr = v as Array;
            if (arr != null && arr.Rank == 1)
            {
                var copy = (Array)arr.Clone();
                if (!arr.GetType().GetElementType().IsValueType)
                    for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            var type = v.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)v) list.Add(Remap(item, map));
                return list;
            }
            return v;
        }
    }
}
