using UnityEngine;
using UnityEngine.UI;

public class SliderArthurMachine : MonoBehaviour
{
	// ArthurRoomMachinePuzzle.CellZoomIn sets the top slider to 2 and the side one to 3 before it counts both as correct.
	public float correctPosition;
	public bool locked;

	public void LockToCorrectPosition()
	{
		Slider slider = GetComponent<Slider>();
		if (slider != null)
		{
			slider.value = correctPosition;
			slider.interactable = false;
		}
		locked = true;
	}
}
