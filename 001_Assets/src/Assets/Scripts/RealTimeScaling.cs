using UnityEngine;

// The active scaler of an area sizes the player by how far up the screen (+z) they stand: smallest (minSize)
// at HighestWalkSpot, scaleRate larger per unit of z below it, never above maxSize. Areas swap scalers by
// activating another one (ChangeCameraPlayer, MoveArea, CameraZoomChangeTrigger).
public class RealTimeScaling : MonoBehaviour
{
	public GameObject player;
	public float HighestWalkSpot;
	public float minSize;
	public float maxSize;
	public float scaleRate;

	void Update()
	{
		CallScaler();
	}

	public void CallScaler()
	{
		if (player == null)
		{
			return;
		}

		Transform body = player.transform;
		float size = Mathf.Clamp(minSize + (HighestWalkSpot - body.position.z) * scaleRate, minSize, maxSize);

		// Lamp flips the player by negating the x scale; that side is kept.
		float x = body.localScale.x < 0f ? -size : size;
		body.localScale = new Vector3(x, size, size);
	}
}
