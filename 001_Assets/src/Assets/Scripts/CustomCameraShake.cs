using UnityEngine;

// ItemPickUp passes its shakeLength, shakeDecrease and shakeViolence to ShakeSetUp.
public class CustomCameraShake : MonoBehaviour
{
	private float timeLeft;
	private float decrease;
	private float violence;
	private Vector3 offset;

	// Shakes this object for `length` seconds by up to `shakeViolence` units each way, the reach
	// falling by `shakeDecrease` units a second. The offset is taken off again each frame, so others may
	// move the object meanwhile.
	public void ShakeSetUp(float length, float shakeDecrease, float shakeViolence)
	{
		timeLeft = length;
		decrease = shakeDecrease;
		violence = shakeViolence;
	}

	void Update()
	{
		transform.localPosition = transform.localPosition - offset;
		offset = Vector3.zero;
		if (timeLeft <= 0f)
		{
			return;
		}

		timeLeft -= Time.deltaTime;
		violence = Mathf.Max(0f, violence - decrease * Time.deltaTime);
		if (timeLeft > 0f)
		{
			offset = new Vector3(Random.Range(-violence, violence), Random.Range(-violence, violence), Random.Range(-violence, violence));
			transform.localPosition = transform.localPosition + offset;
		}
	}
}
