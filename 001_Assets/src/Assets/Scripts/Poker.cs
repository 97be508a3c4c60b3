using UnityEngine;

public class Poker : MonoBehaviour {
	// Get references from the inspector
	public string cursorText;
	public bool clickedOn;
	public GameObject player;
	public Vector3 desiredPos;
	
	private GameData data;
	public GameObject inventory;

	void Start(){
		// If we already have poker, delete the gameobject
		if(GameProgress.current.hasPoker){
			// Checked here and on level load, so an owned poker is removed.
			Destroy(this.gameObject);
		}
	}

	void OnLevelWasLoaded() {
		// Destroy the object if we've got this already
		if(GameProgress.current.hasPoker){
			Destroy(this.gameObject);
		}
	}

	/// <summary>
	/// Pickup waits until the player is within 5 units of desiredPos; clearing clickedOn then makes
	/// PickedUp run once per click.
	/// </summary>
	void Update() {
		// Check if we've clicked on the object and the player is close enough
		if(clickedOn && Vector3.Distance(desiredPos, player.transform.position) <= 5f){
			// Go to the right place
			player.transform.position = desiredPos;
			// Disable clicking
			clickedOn = false;
			// Pick up the object
			PickedUp();
		}
	}

	public void PickedUp(){
		// Find the references for the inventory manager to use
		GameProgress.current.hasPoker = true;
		InventoryManager inventoryManager = inventory.GetComponent<InventoryManager>();
		inventoryManager.FindAFreeSlot("Poker");
		// Saved after the slot is filled, so the saved inventory includes the Poker.
		inventoryManager.SaveProgress();
		inventoryManager.DisplayInventory();
		// Hide the object
		gameObject.SetActive(false);
	}	

	public void ClickedOn(){
		clickedOn = true;
	}
}
