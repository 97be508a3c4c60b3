// Stand-in for UnityEngine.UI as the game's menus and inventory use it: Text, Image and Shadow keep
// their values (nothing is drawn); Selectable, Button, Slider and Toggle keep their state and fire their
// events, so a test can click a button or move a slider. Written for this project from its callers.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private Color _color = Color.white;

        public virtual Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        /// <summary>The transform of the object, as the RectTransform every UI object has.</summary>
        public RectTransform rectTransform
        {
            get
            {
                var rt = transform as RectTransform;
                if (rt == null && gameObject != null) rt = gameObject.AddComponent<RectTransform>();
                return rt;
            }
        }

        // As in Unity, an object with a Graphic has a RectTransform: a plain Transform is turned into one
        // when the graphic wakes, before its own Awake runs.
        internal override void EngineAwake()
        {
            if (gameObject != null && !(transform is RectTransform)) gameObject.AddComponent<RectTransform>();
            base.EngineAwake();
        }

        /// <summary>Nothing is drawn, so there is nothing to fade.</summary>
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        private string _text = "";

        public virtual string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }

        public Font font { get; set; }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    /// <summary>Outline-style effect on a Graphic; only enabled is used.</summary>
    public abstract class BaseMeshEffect : UIBehaviour
    {
    }

    public class Shadow : BaseMeshEffect
    {
    }

    public struct Navigation
    {
        public enum Mode
        {
            Automatic = 3
        }

        public Mode mode { get; set; }
        public Selectable selectOnUp { get; set; }
        public Selectable selectOnDown { get; set; }
        public Selectable selectOnLeft { get; set; }
        public Selectable selectOnRight { get; set; }

        public static Navigation defaultNavigation
        {
            get { return new Navigation { mode = Mode.Automatic }; }
        }
    }

    public class Selectable : UIBehaviour
    {
        private bool _interactable = true;
        private Navigation _navigation = Navigation.defaultNavigation;

        public bool interactable
        {
            get { return _interactable; }
            set { _interactable = value; }
        }

        public Navigation navigation
        {
            get { return _navigation; }
            set { _navigation = value; }
        }

        /// <summary>Makes this object the EventSystem's selected object (nothing without an EventSystem).</summary>
        public virtual void Select()
        {
            var es = EventSystem.current;
            if (es == null || es.alreadySelecting) return;
            es.SetSelectedGameObject(gameObject);
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return UnityEventBase.For(ref _onClick, this); }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float _value;
        private float _maxValue = 1f;
        private SliderEvent _onValueChanged = new SliderEvent();

        public SliderEvent onValueChanged
        {
            get { return UnityEventBase.For(ref _onValueChanged, this); }
        }

        public float maxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; Set(_value, false); }
        }

        /// <summary>Setting a different value (kept within min..max) invokes onValueChanged.</summary>
        public virtual float value
        {
            get { return _value; }
            set { Set(value, true); }
        }

        private void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp(input, Mathf.Min(0f, _maxValue), Mathf.Max(0f, _maxValue));
            if (v == _value) return;
            _value = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool _isOn = true;
        private ToggleEvent _onValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged
        {
            get { return UnityEventBase.For(ref _onValueChanged, this); }
        }

        /// <summary>Setting a different value invokes onValueChanged.</summary>
        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
