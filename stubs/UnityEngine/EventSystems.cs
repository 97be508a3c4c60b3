// Stand-in for UnityEngine.EventSystems as the game's menus use it: the EventSystem that holds the
// selected UI object (EventSystem.current, SetSelectedGameObject), EventTrigger lists of callbacks per
// event type, and the input modules the menus add and configure. Written for this project from its callers.
// Selecting an object sends the Select entries of its EventTriggers, and the Deselect entries of the one
// selected before. Nothing reads real pointers: a test selects or fires entries itself.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI components: a MonoBehaviour whose lifecycle methods subclasses override.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
    }

    public enum EventTriggerType
    {
        PointerEnter = 0,
        PointerExit = 1,
        PointerClick = 4,
        Select = 9,
        Deselect = 10
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        private List<Entry> _triggers;

        public List<Entry> triggers
        {
            get { return _triggers ?? (_triggers = new List<Entry>()); }
        }

        /// <summary>Invokes every entry of that type (what the event system does when the event happens).</summary>
        public void Fire(EventTriggerType id, BaseEventData eventData)
        {
            foreach (var e in triggers.ToArray())
                if (e != null && e.eventID == id && e.callback != null) e.callback.Invoke(eventData);
        }

        /// <summary>Sends an event to every enabled EventTrigger on the object.</summary>
        internal static void Send(GameObject go, EventTriggerType id, BaseEventData eventData)
        {
            if (go == null) return;
            foreach (var t in go.GetComponents<EventTrigger>())
                if (t != null && t.enabled) t.Fire(id, eventData);
        }
    }

    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_enabled = new List<EventSystem>();
        private GameObject _selected;
        private bool _selecting;

        /// <summary>The last EventSystem that was enabled and still is.</summary>
        public static EventSystem current
        {
            get
            {
                for (int i = s_enabled.Count - 1; i >= 0; i--)
                {
                    if (s_enabled[i] == null) { s_enabled.RemoveAt(i); continue; }
                    return s_enabled[i];
                }
                return null;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_enabled.Remove(this);
            s_enabled.Add(this);
        }

        protected override void OnDisable()
        {
            s_enabled.Remove(this);
            base.OnDisable();
        }

        public GameObject currentSelectedGameObject
        {
            get { return _selected == null ? null : _selected; }
        }

        public bool alreadySelecting
        {
            get { return _selecting; }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (_selecting) return;
            GameObject old = currentSelectedGameObject;
            if (ReferenceEquals(old, selected) || (old == null && selected == null)) return;
            _selecting = true;
            try
            {
                if (old != null) EventTrigger.Send(old, EventTriggerType.Deselect, pointer);
                _selected = selected;
                if (selected != null) EventTrigger.Send(selected, EventTriggerType.Select, pointer);
            }
            finally
            {
                _selecting = false;
            }
        }
    }

    public abstract class BaseInputModule : UIBehaviour
    {
        public bool forceModuleActive { get; set; }
    }

    public abstract class PointerInputModule : BaseInputModule
    {
    }

    public class StandaloneInputModule : PointerInputModule
    {
        public string verticalAxis { get; set; } = "Vertical";
        public float repeatDelay { get; set; } = 0.5f;
    }

    public class TouchInputModule : PointerInputModule
    {
    }
}
