using UnityEngine;
using Zenject;

namespace Assets.Scripts.Utils
{
	public class InputWrapper : ITickable
	{
		// No script names a stick axis; these are Unity's default axes, which include the first joystick's left stick.
		private const string LeftThumbstickXAxis = "Horizontal";
		private const string LeftThumbstickYAxis = "Vertical";

		// Every query reads Input in the frame it is asked, so there is nothing to keep between frames.
		public void Tick()
		{
		}

		public bool GetKey(KeyCode key)
		{
			return Input.GetKey(key);
		}

		public bool GetKeyDown(KeyCode key)
		{
			return Input.GetKeyDown(key);
		}

		public bool GetKeyUp(KeyCode key)
		{
			return Input.GetKeyUp(key);
		}

		public bool GetMouseButton(int button)
		{
			return Input.GetMouseButton(button);
		}

		public Vector3 GetMousePosition()
		{
			return Input.mousePosition;
		}

		public float GetLeftThumbstickX()
		{
			return Input.GetAxis(LeftThumbstickXAxis);
		}

		public float GetLeftThumbstickY()
		{
			return Input.GetAxis(LeftThumbstickYAxis);
		}

		// The ray under the pointer: the pad's cursor while a pad is used, the mouse otherwise.
		public Ray GetPointerRay(CursorManager cursor)
		{
			Vector3 screenPosition = cursor.FindIfControllerIsBeingUsed()
				? Camera.main.WorldToScreenPoint(cursor.joystickInput.position)
				: GetMousePosition();
			return Camera.main.ScreenPointToRay(screenPosition);
		}
	}
}
