// Stand-in for Unity's UnityEngine.Component and UnityEngine.Behaviour,
// written for this project from its callers, not Unity's source.
//
// For other stand-ins in this assembly: a Component subclass may override the internal Engine* hooks
// (EngineAwake, EngineEnable, EngineDisable, EngineStart, EngineFixedUpdate, EngineUpdate, EngineLateUpdate, EngineOnGUI,
// EngineDestroy, EngineLevelLoaded, EngineDeactivated) to take part in the frame loop; see EngineHost.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _gameObject;
        internal bool _awoken;   // Awake has run
        internal bool _started;  // Start has run
        internal bool _live;     // OnEnable has run and OnDisable not yet

        public GameObject gameObject
        {
            get { return _gameObject; }
        }

        public Transform transform
        {
            get { return _gameObject == null ? null : _gameObject.transform; }
        }

        public string tag
        {
            get { return _gameObject.tag; }
            set { _gameObject.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return _gameObject.CompareTag(tag);
        }

        internal override string GetName() { return _gameObject == null ? "" : _gameObject.name; }
        internal override void SetName(string value) { if (_gameObject != null) _gameObject.name = value; }

        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
        public Component GetComponent(string type) { return _gameObject.GetComponent(type); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }

        // ---- engine hooks (not Unity API) ----------------------------------

        /// <summary>Whether the component counts as enabled (Behaviour.enabled; plain components always).</summary>
        internal virtual bool EngineEnabled { get { return true; } }

        internal virtual void EngineAwake() { }
        internal virtual void EngineEnable() { }
        internal virtual void EngineDisable() { }
        internal virtual void EngineStart() { }
        internal virtual void EngineFixedUpdate() { }
        internal virtual void EngineUpdate() { }
        internal virtual void EngineLateUpdate() { }
        internal virtual void EngineOnGUI() { }
        internal virtual void EngineDestroy() { }
        internal virtual void EngineLevelLoaded(int level) { }
        /// <summary>Its scene's builder has made every object of the scene (a scene's objects wake together in Unity).</summary>
        internal virtual void EngineSceneBuilt() { }
        /// <summary>Its GameObject left the active hierarchy (or is being destroyed).</summary>
        internal virtual void EngineDeactivated() { }
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;

        /// <summary>Enabling calls OnEnable, disabling OnDisable (when the object is active). Update and Start need it on.</summary>
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (_destroyed || _gameObject == null || !_awoken || !_gameObject.activeInHierarchy) return;
                if (value && !_live)
                {
                    _live = true;
                    EngineEnable();
                }
                else if (!value && _live)
                {
                    _live = false;
                    EngineDisable();
                }
            }
        }

        internal override bool EngineEnabled { get { return _enabled; } }
    }
}
