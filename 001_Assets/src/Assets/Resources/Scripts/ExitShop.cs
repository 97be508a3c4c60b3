using UnityEngine;
using UnityEngine.AI;

public class ExitShop : MonoBehaviour 
{
	public bool clickedOn; //Stops enter from being pressed
	public GameObject Lily; //The player Lily
	public GameObject[] cams; //Array of all cameras that need to zoom in 
	public GameObject lilyInShop; //Lily when small and in shop
	public GameObject scaler; //The thing that scales in and out - i.e. Lily
	public GameObject lid; //These two are for what comes up from beneath Lily when she is small
	public GameObject boxSprite; //ALso for Lilys emergence below the level
	public GameObject ClimbingTreeLayer; //The climb up tree layer
	public GameObject Inventory; //The inventory manager game object - need to disable until she has full function
	
	/// <summary>
	/// Runs the exit only the first time; the flag is set after the move, so later calls do
	/// nothing.
	/// </summary>
	public void ClickedOn () //This runs when Lily enters the portal
	{
		if(!clickedOn)
		{
			LilyExitShop();
			clickedOn = true;
		}
	}
	
	private void LilyExitShop()
	{
		lid.transform.localPosition = 					//This moves the lid up out of the way
			new Vector3(lid.transform.localPosition.x, -19.9f, lid.transform.localPosition.z);
		
		boxSprite.transform.localPosition = 				//Moves the box hiden below level below
			new Vector3(boxSprite.transform.localPosition.x, -20f, boxSprite.transform.localPosition.z);
		
		ClimbingTreeLayer.transform.localPosition = 		//Moves the climb up tree layer where it needs to be
			new Vector3(ClimbingTreeLayer.transform.localPosition.x, 156f, 
			            ClimbingTreeLayer.transform.localPosition.z);

		Camera.main.transform.position = new Vector3 (-358f, 597f, -8f); 	//Moves camera up for enter level
		
		// Every camera in cams gets the same size of 245.
		foreach(GameObject camera in cams) //Zooms the firtst beetle in camera out
		{
			camera.GetComponent<Camera>().orthographicSize = 245f;
		}
	
		// The agent is switched off while the transform is set so it cannot pull Lily back;
		// turning it on again starts it from the new spot.
		NavMeshAgent play = Lily.GetComponent<NavMeshAgent>(); //These lines allow Lily to be moved by setting her transform - temp agent disabling
		play.enabled = false; //Temp disable nav mesh agent
		
		Lily.transform.position = new Vector3 (-381.9f, -45.7f, -185.3f);
		//This transform is BIG WORLD repoinsition. It needs to change for every level.
		
		play.enabled = true; //Enable agent
		
		SynovoBigWorldMovement lilyScript = 					//Unfreezes Lily when she appears in the next level
			Lily.GetComponent<SynovoBigWorldMovement>();
		lilyScript.frozen = false;
		lilyScript.inputFrozen = false;
		
		CursorManager cursor = Camera.main.GetComponent<CursorManager>(); //Turns the inv arrow up
		cursor.ShowInventoryY(true);
		// The sword flag and slot are set before SaveProgress so the saved state already holds the
		// sword, and the inventory is drawn last.
		GameProgress.current.gotSword = true;
		InventoryManager invMan = Inventory.GetComponent<InventoryManager>();
		invMan.FindAFreeSlot("Sword");
		invMan.SaveProgress();
		invMan.DisplayInventory();
		
	}
}
