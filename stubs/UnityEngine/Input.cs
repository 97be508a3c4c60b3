// Stand-in for Unity's UnityEngine.Input, KeyCode, Screen, Cursor and Event,
// written for this project from its callers, not Unity's source.
// Input reads the state the host sets through EngineHost (SetKey, SetMouseButton, SetButton, SetAxis, MousePosition,
// JoystickNames). A press or release made between two frames shows as GetKeyDown / GetKeyUp during the next frame only.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        B = 98,
        D = 100,
        I = 105,
        Escape = 27,
        Mouse0 = 323, Mouse1,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
        JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11,
        JoystickButton12, JoystickButton13, JoystickButton14, JoystickButton15, JoystickButton16, JoystickButton17,
        JoystickButton18, JoystickButton19,
        Joystick1Button0 = 350, Joystick1Button1, Joystick1Button14 = 364, Joystick1Button15,
    }

    public static class Input
    {
        // Held now (as the host set it); pressed / released since the last frame began; the same, seen by this frame.
        private static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_keysPressed = new HashSet<KeyCode>(), s_keysReleased = new HashSet<KeyCode>();
        private static HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>(), s_keysUp = new HashSet<KeyCode>();
        private static readonly HashSet<string> s_buttons = new HashSet<string>();
        private static readonly HashSet<string> s_buttonsPressed = new HashSet<string>(), s_buttonsReleased = new HashSet<string>();
        private static HashSet<string> s_buttonsDown = new HashSet<string>(), s_buttonsUp = new HashSet<string>();
        private static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
        internal static Vector3 s_mousePosition;
        internal static string[] s_joystickNames = new string[0];

        public static bool GetKey(KeyCode key) { return s_keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_keysUp.Contains(key); }

        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }

        /// <summary>
        /// A button name the host never set reads as not held here, where Unity throws
        /// ArgumentException for a button not set up in the input settings.
        /// </summary>
        public static bool GetButton(string buttonName) { return s_buttons.Contains(buttonName); }
        public static bool GetButtonDown(string buttonName) { return s_buttonsDown.Contains(buttonName); }
        public static bool GetButtonUp(string buttonName) { return s_buttonsUp.Contains(buttonName); }

        /// <summary>
        /// An axis the host never set gives 0 here, where Unity throws ArgumentException.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            float v;
            return s_axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        public static string[] GetJoystickNames()
        {
            return (string[])s_joystickNames.Clone();
        }

        /// <summary>Pixels from the bottom left of the screen.</summary>
        public static Vector3 mousePosition { get { return s_mousePosition; } }

        /// <summary>A key, mouse button or virtual button went down this frame.</summary>
        public static bool anyKeyDown { get { return s_keysDown.Count > 0 || s_buttonsDown.Count > 0; } }

        // ---- host side -------------------------------------------------------

        internal static void SetKey(KeyCode key, bool down)
        {
            if (down ? s_keys.Add(key) : s_keys.Remove(key)) (down ? s_keysPressed : s_keysReleased).Add(key);
        }

        internal static void SetButton(string name, bool down)
        {
            if (down ? s_buttons.Add(name) : s_buttons.Remove(name)) (down ? s_buttonsPressed : s_buttonsReleased).Add(name);
        }

        internal static void SetAxis(string name, float value)
        {
            s_axes[name] = value;
        }

        internal static void BeginFrame()
        {
            s_keysDown = new HashSet<KeyCode>(s_keysPressed);
            s_keysUp = new HashSet<KeyCode>(s_keysReleased);
            s_buttonsDown = new HashSet<string>(s_buttonsPressed);
            s_buttonsUp = new HashSet<string>(s_buttonsReleased);
            s_keysPressed.Clear();
            s_keysReleased.Clear();
            s_buttonsPressed.Clear();
            s_buttonsReleased.Clear();
        }

        internal static void Reset()
        {
            s_keys.Clear();
            s_keysPressed.Clear();
            s_keysReleased.Clear();
            s_keysDown.Clear();
            s_keysUp.Clear();
            s_buttons.Clear();
            s_buttonsPressed.Clear();
            s_buttonsReleased.Clear();
            s_buttonsDown.Clear();
            s_buttonsUp.Clear();
            s_axes.Clear();
            s_mousePosition = new Vector3(0f, 0f, 0f);
            s_joystickNames = new string[0];
        }
    }

    public static class Screen
    {
        /// <summary>Set by the host through EngineHost.ScreenWidth.</summary>
        public static int width { get { return EngineHost.ScreenWidth; } }

        /// <summary>Set by the host through EngineHost.ScreenHeight.</summary>
        public static int height { get { return EngineHost.ScreenHeight; } }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    /// <summary>The GUI event being handled; only the mouse position (GUI coordinates: from the top left).</summary>
    public sealed class Event
    {
        private static readonly Event s_current = new Event();

        /// <summary>
        /// Never null here, even outside OnGUI, where Unity gives null.
        /// </summary>
        public static Event current { get { return s_current; } }

        public Vector2 mousePosition
        {
            get { return new Vector2(Input.s_mousePosition.x, Screen.height - Input.s_mousePosition.y); }
        }
    }
}
