// Stand-in for UnityEngine.Events: the UnityAction delegates and the UnityEvent lists of listeners
// that the game's UI code adds handlers to (Button.onClick, Slider/Toggle.onValueChanged, EventTrigger entries).
// Written for this project from its callers. Invoke calls the listeners in the order they were added.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        private object _owner;

        /// <summary>
        /// The event as seen by its owner component. A cloned component (Object.Instantiate copies fields
        /// shallowly) first gets its own copy, with the listeners it had, so clones never share listeners.
        /// </summary>
        internal static T For<T>(ref T field, object owner) where T : UnityEventBase
        {
            if (field == null) return null;
            if (field._owner == null) field._owner = owner;
            else if (!ReferenceEquals(field._owner, owner))
            {
                var copy = (T)field.MemberwiseClone();
                copy._owner = owner;
                copy.CopyListeners();
                field = copy;
            }
            return field;
        }

        internal abstract void CopyListeners();
    }

    public class UnityEvent : UnityEventBase
    {
        private List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            if (call != null) _listeners.Add(call);
        }

        internal override void CopyListeners()
        {
            _listeners = new List<UnityAction>(_listeners);
        }

        public void Invoke()
        {
            foreach (var l in _listeners.ToArray()) l();
        }
    }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
        private List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            if (call != null) _listeners.Add(call);
        }

        internal override void CopyListeners()
        {
            _listeners = new List<UnityAction<T0>>(_listeners);
        }

        public void Invoke(T0 arg0)
        {
            foreach (var l in _listeners.ToArray()) l(arg0);
        }
    }
}
