using UnityEngine;
using UnityEngine.AI;

// Name only: CameraInputChecker walks the player onto the flower (tag "JumpFlower"), which throws them to landingLocation.
public class JumpFlower : WalkOverTo
{
	public Vector3 landingLocation;

	protected override void Arrived()
	{
		NavMeshAgent nav = myPlayer.GetComponent<NavMeshAgent>();
		nav.enabled = false;
		myPlayer.transform.position = landingLocation;
		nav.enabled = true;
		Camera.main.GetComponent<CameraInputChecker>().SetPlayerDestinationToCurrentPosition();
		FreePlayer();
	}
}
