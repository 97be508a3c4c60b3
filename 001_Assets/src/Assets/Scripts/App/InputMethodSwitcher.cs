/*
 * Tracks whether the player is using mouse and keyboard or a gamepad, and announces the result on
 * the message bus as InputMethodChanged with an InputMethod payload. Start makes a one-time guess
 * from the connected controller names, guarded by a flag on the GameData object, and keeps this
 * object alive across scene loads. Each Update runs the mouse/keyboard check and then the gamepad
 * check, and broadcasts only when the result differs from the previous frame's.
 */
using UnityEngine;
using Pewter.Core;
using Assets.Scripts.Utils;
using Zenject;

namespace Assets.Scripts.App
{
    public class InputMethodSwitcher : MonoBehaviour
    {
        private InputMethod _currentInputMethod;
        private InputMethod _previousInputMethod;
        private Vector3 _previousMousePosition;
        private InputWrapper _inputWrapper;
        /// <summary>
        /// Polled every frame, and any one of these held down switches to Gamepad.
        /// </summary>
        private readonly KeyCode[] _gamepadButtons =
        {
            KeyCode.JoystickButton0,
            KeyCode.JoystickButton1,
            KeyCode.JoystickButton2,
            KeyCode.JoystickButton3,
            KeyCode.JoystickButton4,
            KeyCode.JoystickButton5,
            KeyCode.JoystickButton6,
            KeyCode.JoystickButton7,
            KeyCode.JoystickButton8,
            KeyCode.JoystickButton9,
            KeyCode.JoystickButton10,
            KeyCode.JoystickButton11,
            KeyCode.JoystickButton12,
            KeyCode.JoystickButton13,
            KeyCode.JoystickButton14,
            KeyCode.JoystickButton15,
            KeyCode.JoystickButton16,
            KeyCode.JoystickButton17,
            KeyCode.JoystickButton18,
            KeyCode.JoystickButton19
        };

        public InputMethod CurrentInputMethod
        {
            get { return _currentInputMethod; }
        }

        [Inject]
        public void Initialize(InputWrapper inputWrapper)
        {
            _inputWrapper = inputWrapper;
        }

        public void Start()
        {
          // This announces the value before it is updated below, so subscribers get a message even
          // when the early return skips the second broadcast.
          Hub.MessageBus.BroadcastMessage((int)MessageTypes.InputMethodChanged, _currentInputMethod);
          DontDestroyOnLoad(this.gameObject);

          // Console platforms start on Gamepad, and the name check below never switches them to
          // MouseAndKeyboard.
          if(Application.isConsolePlatform)
          {
            _currentInputMethod = InputMethod.Gamepad;
          }

          bool controllerIsPluggedIn = false;

          GameObject gameData = GameObject.FindGameObjectWithTag("GameData");

          if(gameData != null)
          {
            // The controller-name check runs once per game, tracked on GameData, and later runs of
            // Start return here.
            if (gameData.GetComponent<GameData>().firstInputChecked)
            {
              return;
            }

            string[] joystickNames = Input.GetJoystickNames();
            for (int i = 0; i < joystickNames.Length; i++)
            {
              Debug.Log(joystickNames[i].ToLower());
              // Each name is lowercased and compared against three exact controller names, and any
              // match selects Gamepad.
              if (joystickNames[i].ToLower() == "controller (xbox one for windows)" || joystickNames[i].ToLower() == "windows.xbox.input.gamepad" || joystickNames[i].ToLower() == "wireless controller")
              {
                _previousInputMethod = InputMethod.Gamepad;
                _currentInputMethod = InputMethod.Gamepad;
                _previousMousePosition = _inputWrapper.GetMousePosition();
                controllerIsPluggedIn = true;
              }
            }

            // Only when no name matched, and only off console, does the start state become
            // MouseAndKeyboard. Storing the mouse position stops Update from treating the current
            // cursor position as movement.
            if (!controllerIsPluggedIn && !Application.isConsolePlatform)
            {
              _previousInputMethod = InputMethod.MouseAndKeyboard;
              _currentInputMethod = InputMethod.MouseAndKeyboard;
              _previousMousePosition = _inputWrapper.GetMousePosition();
            }

            gameData.GetComponent<GameData>().firstInputChecked = true;
          }

          Hub.MessageBus.BroadcastMessage((int)MessageTypes.InputMethodChanged, _currentInputMethod);
        }

        public void Update()
        {
            // Gamepad detection runs second, so that when both kinds of input happen in one frame,
            // Gamepad is the value kept.
            DetectMouseAndKeyboard();
            DetectGamepad();
              
            if (_currentInputMethod != _previousInputMethod)
            {
                Hub.MessageBus.BroadcastMessage((int) MessageTypes.InputMethodChanged, _currentInputMethod);
            }
              
            // Recording this after the comparison means a switch is broadcast once, on the frame
            // it happens.
            _previousInputMethod = _currentInputMethod;
        }

        private void DetectMouseAndKeyboard()
        {
            if (Input.anyKeyDown)
            {
                _currentInputMethod = InputMethod.MouseAndKeyboard;
            }

            // Unity's Vector3 equality tolerates tiny differences, so only real cursor movement
            // counts.
            if (Input.mousePosition == _previousMousePosition)
            {
                return;
            }
            
            _currentInputMethod = InputMethod.MouseAndKeyboard;
            _previousMousePosition = Input.mousePosition;
        }

        private void DetectGamepad()
        {
            foreach (KeyCode keyCode in _gamepadButtons)
            { 
                if (Input.GetKey(keyCode))
                {
                    _currentInputMethod = InputMethod.Gamepad;
                    break;
                }
            }

            // This sums the absolute stick axes. For example, x 0.2 and y 0.1 give 0.3, which is
            // above the 0.25 threshold, while 0.1 and 0.1 give 0.2 and leave the method unchanged.
            float joystickMagnitude = Mathf.Abs(_inputWrapper.GetLeftThumbstickX()) + Mathf.Abs(_inputWrapper.GetLeftThumbstickY());

            if (Mathf.Abs(joystickMagnitude) > 0.25f)
            {
                _currentInputMethod = InputMethod.Gamepad;
            }
        }
    }
}
