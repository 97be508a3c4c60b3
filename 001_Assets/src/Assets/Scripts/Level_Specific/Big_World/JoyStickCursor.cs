using Assets.Scripts.Utils;
using UnityEngine;
using Zenject;

// The pad's pointer: CursorManager keeps two of these (the drawn cursor and the point it casts rays from) and
// moves them together with the left stick over the ground, which is the x-z plane with +z up the screen.
public class JoyStickCursor : MonoBehaviour
{
	// The band of z the cursor may use; the scenes set it through CursorManager.SetXboxJoyStickMinAndMax.
	public float maxHeight;
	public float minHeight;

	// World units a second at full stick; BackGardenSceneManager sets 70 through CursorManager.SetXboxCursorSpeed.
	public float normalSpeed = 70f;

	private const float StickDeadZone = 0.1f;
	private const float SlowSpeedFactor = 0.5f;

	private float speed;

	[Inject]
	private InputWrapper _inputWrapper;

	void Awake()
	{
		speed = normalSpeed;
	}

	void Update()
	{
		float x = _inputWrapper.GetLeftThumbstickX();
		float y = _inputWrapper.GetLeftThumbstickY();
		if (Mathf.Abs(x) < StickDeadZone && Mathf.Abs(y) < StickDeadZone)
		{
			return;
		}
		transform.position = Clamp(transform.position + new Vector3(x, 0f, y) * (speed * Time.deltaTime));
	}

	public void SetToCentre()
	{
		Vector3 centre = transform.position;
		if (Camera.main != null)
		{
			centre.x = Camera.main.transform.position.x;
		}
		centre.z = (minHeight + maxHeight) / 2f;
		transform.position = Clamp(centre);
	}

	public void SlowDown()
	{
		speed = normalSpeed * SlowSpeedFactor;
	}

	public void ReturnToNormalSpeed()
	{
		speed = normalSpeed;
	}

	// A new area speed: CursorManager.ShowInventoryY returns to the normal speed after every interaction,
	// so the area's speed has to become the normal one.
	public void SetNewSpeed(int newSpeed)
	{
		normalSpeed = newSpeed;
		speed = newSpeed;
	}

	private Vector3 Clamp(Vector3 position)
	{
		if (maxHeight > minHeight)
		{
			position.z = Mathf.Clamp(position.z, minHeight, maxHeight);
		}

		Camera view = Camera.main;
		if (view != null)
		{
			float left = view.ScreenToWorldPoint(Vector3.zero).x;
			float right = view.ScreenToWorldPoint(new Vector3(view.pixelWidth, view.pixelHeight)).x;
			if (right > left)
			{
				position.x = Mathf.Clamp(position.x, left, right);
			}
		}
		return position;
	}
}
