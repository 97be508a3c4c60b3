using Assets.Scripts.Utils;
using UnityEngine;
using Zenject;

// Name only: CameraInputChecker walks the player to desiredPlayerLocation; on arrival the shop view changes to the one this spot leads to.
public class ShopClickSpot : MonoBehaviour
{
	public bool clickedOn;
	public GameObject player;
	public Vector3 desiredPlayerLocation;

	public GameObject[] objectsToActivate;
	public GameObject[] objectsToDeActivate;
	public bool moveCamera;
	public Vector3 cameraPosition;

	private RaycastHit hit;

	[Inject]
	private InputWrapper _inputWrapper;

	public void ClickedOn()
	{
		clickedOn = true;
	}

	void Update()
	{
		if (!clickedOn)
		{
			return;
		}

		CheckPlayerClicks();

		if (clickedOn && Vector3.Distance(player.transform.position, desiredPlayerLocation) <= 5.0f)
		{
			clickedOn = false;
			Arrived();
		}
	}

	void Arrived()
	{
		foreach (GameObject item in objectsToDeActivate)
		{
			item.SetActive(false);
		}
		foreach (GameObject item in objectsToActivate)
		{
			item.SetActive(true);
		}
		if (moveCamera)
		{
			Camera.main.transform.position = cameraPosition;
		}
	}

	void CheckPlayerClicks()
	{
		Ray ray = Camera.main.ScreenPointToRay(_inputWrapper.GetMousePosition());
		if (Physics.Raycast(ray, out hit, 1000.0f) && _inputWrapper.GetKey(KeyCode.Mouse0) && hit.transform.gameObject != gameObject)
		{
			clickedOn = false;
		}
	}
}
