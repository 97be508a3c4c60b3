using UnityEngine;

public class FrontGardenLilySceneManager : MonoBehaviour
{
	public GameObject myLily;
	public GameObject[] objectsToActivateForWings;
	public GameObject[] objectsToDeActivateForWings;

	// Called by DougalBoneWaiting when the shop talk ends. The bone has been given (nothing else sets usedBone, so
	// GameData would put it back), Lily is in the shop, and the hints move on from "use the bone" to the wings stage.
	// HitWithBone emptied the bone's slot while usedBone was still unset, so the rebuilt inventory took it back: it is
	// rebuilt (and saved) again now. Lily gets control back in the shop; the inventory stays hidden until ExitShop.
	public void StartWingsScene()
	{
		GameProgress.current.usedBone = true;
		GameProgress.current.lilyInShop = true;
		GameProgress.current.gotWings = true;
		Camera.main.GetComponent<CursorManager>().Inventory.GetComponent<InventoryManager>().CheckState();

		foreach (GameObject item in objectsToDeActivateForWings)
		{
			item.SetActive(false);
		}
		foreach (GameObject item in objectsToActivateForWings)
		{
			item.SetActive(true);
		}

		ReturnControl();
	}

	void ReturnControl()
	{
		CursorManager cursor = Camera.main.GetComponent<CursorManager>();
		CameraInputChecker cameraManager = Camera.main.GetComponent<CameraInputChecker>();
		ControllerMovement playerMovement = myLily.GetComponent<ControllerMovement>();

		playerMovement.inputFrozen = false;
		playerMovement.autoAnimate = false;
		if (cursor.FindIfControllerIsBeingUsed())
		{
			myLily.GetComponent<SynovoBigWorldMovement>().enabled = false;
			playerMovement.enabled = true;
		}
		else
		{
			cameraManager.UnFreezePlayer();
			cameraManager.UnFreezePlayerInput();
			cameraManager.ReturnAnimationControl();
			cameraManager.enabled = true;
			cursor.enabled = true;
			cursor.HideCursor = false;
			cursor.ShowHotSpots();
		}
	}
}
