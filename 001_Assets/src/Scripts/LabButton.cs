using UnityEngine;

// Name only: CameraInputChecker walks the player here (tag "LabButton") and nothing else reads the button,
// so pressing it switches the objects it is wired to.
public class LabButton : WalkOverTo
{
	public GameObject[] objectsToToggle;

	protected override void Arrived()
	{
		foreach (GameObject thing in objectsToToggle)
		{
			thing.SetActive(!thing.activeSelf);
		}
		FreePlayer();
	}
}
