using UnityEngine;

// CameraInputChecker.HitWindow sets Move on the player; the bike then rides to its destination.
public class BikeMove : MonoBehaviour
{
	public bool Move;
	public Vector3 destination;
	public float speed = 20f;

	private void Update()
	{
		if (!Move)
		{
			return;
		}
		transform.position = Vector3.MoveTowards(transform.position, destination, speed * Time.deltaTime);
		if (Vector3.Distance(transform.position, destination) <= 0.1f)
		{
			Move = false;
		}
	}
}
