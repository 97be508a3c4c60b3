// Stand-in for Unity's UnityEngine.GameObject, written for this project from its callers, not Unity's source.
// A GameObject always holds a Transform (components[0]). Objects made with `new GameObject` are in the scene;
// prefabs registered as resources (EngineHost.RegisterResource / NewPrefab) are outside it: no callbacks, not found.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal string _tag = "Untagged";
        internal bool _dontDestroyOnLoad;
        internal bool _inScene;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, typeof(Transform), true)
        {
            EngineHost.AddToScene(this);
        }

        // Builds the object and its Transform without putting it in the scene.
        internal GameObject(string name, Type transformType, bool detached)
        {
            this.name = name;
            var t = (Transform)Activator.CreateInstance(transformType, true);
            t._gameObject = this;
            _components.Add(t);
        }

        public Transform transform
        {
            get { return (Transform)_components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get { return _inScene && !_destroyed && ActiveChain; }
        }

        // activeSelf of this object and all its parents (used for prefabs too).
        internal bool ActiveChain
        {
            get
            {
                for (var t = transform; t != null; t = t._parent)
                    if (!t._gameObject._activeSelf) return false;
                return true;
            }
        }

        public string tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return _tag == tag;
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool before = activeInHierarchy;
            _activeSelf = value;
            bool after = activeInHierarchy;
            if (before == after) return;
            if (after) Activate(this);
            else Deactivate(this);
        }

        // ---- lifecycle ---------------------------------------------------

        // The object has just become active in the hierarchy: Awake (once) and OnEnable per component, then children.
        internal static void Activate(GameObject go)
        {
            foreach (var c in go._components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c._destroyed) continue;
                if (!c._awoken)
                {
                    c._awoken = true;
                    c.EngineAwake();
                }
                if (!c._destroyed && go.activeInHierarchy && c.EngineEnabled && !c._live)
                {
                    c._live = true;
                    c.EngineEnable();
                }
            }
            foreach (var child in go.transform._children.ToArray())
                if (child._gameObject._activeSelf && child._gameObject.activeInHierarchy) Activate(child._gameObject);
        }

        // The object has just become inactive in the hierarchy: OnDisable for live components, coroutines stopped.
        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go._components.ToArray())
            {
                if (c._destroyed) continue;
                if (c._live)
                {
                    c._live = false;
                    c.EngineDisable();
                }
                c.EngineDeactivated();
            }
            foreach (var child in go.transform._children.ToArray())
                if (child._gameObject._activeSelf) Deactivate(child._gameObject);
        }

        // ---- components ----------------------------------------------------

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType)) return ReplaceTransform(componentType);
            var c = (Component)Activator.CreateInstance(componentType, true);
            c._gameObject = this;
            _components.Add(c);
            if (activeInHierarchy)
            {
                c._awoken = true;
                c.EngineAwake();
                if (!c._destroyed && activeInHierarchy && c.EngineEnabled && !c._live)
                {
                    c._live = true;
                    c.EngineEnable();
                }
            }
            return c;
        }

        // Adding a RectTransform turns the object's Transform into one, as Unity does.
        private Component ReplaceTransform(Type t)
        {
            var old = transform;
            if (!old.GetType().IsAssignableFrom(t) || old.GetType() == t) return old;
            var nt = (Transform)Activator.CreateInstance(t, true);
            nt._gameObject = this;
            nt._localPosition = old._localPosition;
            nt._localScale = old._localScale;
            nt._parent = old._parent;
            nt._children.AddRange(old._children);
            foreach (var child in nt._children) child._parent = nt;
            if (nt._parent != null)
            {
                int i = nt._parent._children.IndexOf(old);
                if (i >= 0) nt._parent._children[i] = nt;
            }
            _components[0] = nt;
            old._destroyed = true;
            return nt;
        }

        public T GetComponent<T>()
        {
            foreach (var c in _components)
                if (!c._destroyed && c is T) return (T)(object)c;
            return default(T);
        }

        /// <summary>The first component whose class name (or full name) is that string.</summary>
        public Component GetComponent(string type)
        {
            foreach (var c in _components)
            {
                if (c._destroyed) continue;
                for (var t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                    if (t.Name == type || t.FullName == type) return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in _components)
                if (!c._destroyed && c is T) list.Add((T)(object)c);
            return list.ToArray();
        }

        /// <summary>The first matching component on this object or its descendants (depth first), active ones only unless asked.</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list, true);
            return list.Count > 0 ? list[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list, false);
            return list.ToArray();
        }

        private static bool Collect<T>(GameObject go, bool includeInactive, List<T> list, bool firstOnly)
        {
            if (go._destroyed || (!includeInactive && !go.ActiveChain)) return false;
            foreach (var c in go._components)
            {
                if (c._destroyed || !(c is T)) continue;
                list.Add((T)(object)c);
                if (firstOnly) return true;
            }
            foreach (var child in go.transform._children)
                if (Collect(child._gameObject, includeInactive, list, firstOnly) && firstOnly) return true;
            return false;
        }

        // ---- messages ------------------------------------------------------

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null);
        }

        /// <summary>Calls the named method (any access level, no parameter or one) on every MonoBehaviour of this object;
        /// as in Unity, a method that returns an IEnumerator is started as a coroutine.</summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (var c in _components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || mb._destroyed) continue;
                var m = MonoBehaviour.FindMethod(mb.GetType(), methodName, value);
                // When no MonoBehaviour on the object has a matching method, this stub silently
                // calls nothing. Unity's SendMessage defaults to
                // SendMessageOptions.RequireReceiver and logs an error when nobody receives the
                // message.
                if (m == null) continue;
                var routine = EngineHost.Call(mb, m, m.GetParameters().Length == 1 ? new[] { value } : null) as System.Collections.IEnumerator;
                if (routine != null) mb.StartCoroutine(routine);
            }
        }

        // ---- finding -------------------------------------------------------

        /// <summary>An active scene object with that name; "a/b" is a path from a root object.</summary>
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains("/"))
            {
                var path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string first = slash < 0 ? path : path.Substring(0, slash);
                foreach (var go in EngineHost.SceneObjects())
                {
                    if (go.transform._parent != null || go.name != first || !go.activeInHierarchy) continue;
                    if (slash < 0) return go;
                    var t = go.transform.Find(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (var go in EngineHost.SceneObjects())
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that was never defined just finds nothing here and gives null. Unity throws a
            // UnityException for an undefined tag.
            foreach (var go in EngineHost.SceneObjects())
                if (go._tag == tag && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // An undefined tag gives an empty array in this stub, where Unity throws a
            // UnityException.
            var list = new List<GameObject>();
            foreach (var go in EngineHost.SceneObjects())
                if (go._tag == tag && go.activeInHierarchy) list.Add(go);
            return list.ToArray();
        }
    }
}
