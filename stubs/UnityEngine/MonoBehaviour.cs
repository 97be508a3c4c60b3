// Stand-in for Unity's UnityEngine.MonoBehaviour, written for this project from its callers, not Unity's source.
// The message methods (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnGUI, OnDisable, OnDestroy, OnLevelWasLoaded)
// are found by reflection at any access level, in the class or its bases, and called by the frame loop (EngineHost).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // ---- message lookup ------------------------------------------------

        private sealed class Messages
        {
            public MethodInfo Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnGUI, OnDisable, OnDestroy, OnLevelWasLoaded;
        }

        private static readonly Dictionary<Type, Messages> s_messages = new Dictionary<Type, Messages>();

        private Messages _messages;

        private Messages Msg
        {
            get
            {
                if (_messages != null) return _messages;
                var type = GetType();
                lock (s_messages)
                {
                    if (!s_messages.TryGetValue(type, out _messages))
                    {
                        _messages = new Messages
                        {
                            Awake = FindMethod(type, "Awake", 0),
                            OnEnable = FindMethod(type, "OnEnable", 0),
                            Start = FindMethod(type, "Start", 0),
                            FixedUpdate = FindMethod(type, "FixedUpdate", 0),
                            Update = FindMethod(type, "Update", 0),
                            LateUpdate = FindMethod(type, "LateUpdate", 0),
                            OnGUI = FindMethod(type, "OnGUI", 0),
                            OnDisable = FindMethod(type, "OnDisable", 0),
                            OnDestroy = FindMethod(type, "OnDestroy", 0),
                            OnLevelWasLoaded = FindMethod(type, "OnLevelWasLoaded", 1) ?? FindMethod(type, "OnLevelWasLoaded", 0),
                        };
                        s_messages[type] = _messages;
                    }
                }
                return _messages;
            }
        }

        /// <summary>An instance method with that name and parameter count, in the class or a base below MonoBehaviour.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameterCount) return m;
            }
            return null;
        }

        /// <summary>The method a message or a string-started coroutine calls: one taking the argument if given, else none.</summary>
        internal static MethodInfo FindMethod(Type type, string name, object arg)
        {
            if (arg != null)
            {
                var m = FindMethod(type, name, 1);
                if (m != null) return m;
            }
            return FindMethod(type, name, 0) ?? FindMethod(type, name, 1);
        }

        private object Call(MethodInfo m)
        {
            return m == null ? null : EngineHost.Call(this, m, null);
        }

        internal override void EngineAwake() { Call(Msg.Awake); }
        internal override void EngineEnable() { Call(Msg.OnEnable); }
        internal override void EngineDisable() { Call(Msg.OnDisable); }
        internal override void EngineFixedUpdate() { Call(Msg.FixedUpdate); }
        internal override void EngineUpdate() { Call(Msg.Update); }
        internal override void EngineLateUpdate() { Call(Msg.LateUpdate); }
        internal override void EngineOnGUI() { Call(Msg.OnGUI); }

        internal override void EngineStart()
        {
            var routine = Call(Msg.Start) as IEnumerator;
            if (routine != null) StartCoroutine(routine);
        }

        internal override void EngineDestroy()
        {
            Call(Msg.OnDestroy);
        }

        internal override void EngineLevelLoaded(int level)
        {
            var m = Msg.OnLevelWasLoaded;
            if (m == null) return;
            EngineHost.Call(this, m, m.GetParameters().Length == 1 ? new object[] { level } : null);
        }

        internal override void EngineDeactivated()
        {
            StopAllCoroutines();
        }

        // ---- coroutines ----------------------------------------------------

        /// <summary>Runs the routine now up to its first yield; null (with an error logged) if the object is inactive.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return CoroutineRunner.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = FindMethod(GetType(), methodName, value);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            if (!CoroutineRunner.CanStart(this)) return null;
            var routine = EngineHost.Call(this, m, m.GetParameters().Length == 1 ? new[] { value } : null) as IEnumerator;
            if (routine == null) return null;
            return CoroutineRunner.Start(this, routine, methodName);
        }

        /// <summary>Stops the coroutines of this behaviour started with that method name.</summary>
        public void StopCoroutine(string methodName)
        {
            CoroutineRunner.Stop(this, c => c._methodName == methodName);
        }

        public void StopAllCoroutines()
        {
            CoroutineRunner.Stop(this, c => true);
        }
    }
}
