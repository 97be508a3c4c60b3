using UnityEngine;

// The picture of one swamp bridge. Lamp.ChangeBridges toggles the bridges' NavMeshObstacles and calls this on
// each picture in the same step, so the picture shows or hides with the way across.
public class SwampBridge : MonoBehaviour
{
	public bool raised;

	public void ChangeState()
	{
		raised = !raised;
		Renderer picture = GetComponent<Renderer>();
		if (picture)
		{
			picture.enabled = !picture.enabled;
		}
	}
}
