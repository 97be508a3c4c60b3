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
        private float _alpha = 1f;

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

        /// <summary>Sets the extra alpha the graphic is drawn with; the fade is immediate, as nothing is drawn.</summary>
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            _alpha = alpha;
        }

        /// <summary>The alpha left by the last CrossFadeAlpha (1 at first).</summary>
        public float crossFadeAlpha
        {
            get { return _alpha; }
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

        public int fontSize { get; set; } = 14;
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }

        public float fillAmount { get; set; } = 1f;
    }

    /// <summary>Outline-style effect on a Graphic; only enabled is used.</summary>
    public abstract class BaseMeshEffect : UIBehaviour
    {
    }

    public class Shadow : BaseMeshEffect
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
        public Vector2 effectDistance { get; set; } = new Vector2(1f, -1f);
    }

    public struct Navigation
    {
        public enum Mode
        {
            None = 0,
            Horizontal = 1,
            Vertical = 2,
            Automatic = 3,
            Explicit = 4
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

        public virtual bool IsInteractable()
        {
            return _interactable;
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
            set { _onClick = value; }
        }

        /// <summary>What a click does: invokes onClick if the button is active and interactable.</summary>
        public void Click()
        {
            if (!IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float _value;
        private float _minValue;
        private float _maxValue = 1f;
        private SliderEvent _onValueChanged = new SliderEvent();

        public SliderEvent onValueChanged
        {
            get { return UnityEventBase.For(ref _onValueChanged, this); }
            set { _onValueChanged = value; }
        }

        public float minValue
        {
            get { return _minValue; }
            set { _minValue = value; Set(_value, false); }
        }

        public float maxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; Set(_value, false); }
        }

        public bool wholeNumbers { get; set; }

        /// <summary>Setting a different value (kept within min..max) invokes onValueChanged.</summary>
        public virtual float value
        {
            get { return _value; }
            set { Set(value, true); }
        }

        private void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp(input, Mathf.Min(_minValue, _maxValue), Mathf.Max(_minValue, _maxValue));
            if (wholeNumbers) v = Mathf.Round(v);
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
            set { _onValueChanged = value; }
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
