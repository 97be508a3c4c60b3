using UnityEngine;

// Only data: CameraInputChecker and InputPopUp send the player to desiredPlayerPosition themselves,
// unless a scene script has set overridden.
public class ClickToSetDestination : MonoBehaviour
{
	public Vector3 desiredPlayerPosition;
	public bool overridden;
}
