/*
 * Hands control from the player to Lily at a bridge. A Player-tagged collider entering the trigger
 * hides the cursor, sends the player toward CrossBridgePosition, stops scene control, raises the
 * barrier, walks lily to a fixed point and pans the camera down. Update then snaps the player
 * exactly onto CrossBridgePosition once within 5 units. GoodyeLily and ChangeToControllingLily
 * swap the visible Lily objects, switch the cursor textures and inventory backgrounds to Lily's
 * set, and return control to the scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.AI;

public class SynovoLoseLilyTrigger : MonoBehaviour {

	public GameObject sceneManager;
	MerrAreaSceneManager scene;
	public Vector3 CrossBridgePosition;
	public GameObject lilyWatchingMerr;
	public GameObject lilyWaitingonBridge;
	
	public bool waitingForPlayer;
	public GameObject player;

	public GameObject textDisplayBox;
	Text text;

	public Texture2D lilyCursor;
	public Texture2D lilyHoverCursor;
	public Sprite mouseLilyInventoryBackground;
	public Sprite mouseLilyNotesBackground;
	public Sprite mouseLilySettingsBackground;
	public Sprite xboxLilyInvetoryBackgound;
	public Sprite xboxLilyNotesBackground;
	public Sprite xboxLilySettingsBackground;

	public GameObject inventoryBackground;
	public GameObject inventoryManager;

	public GameObject barrier;
	public GameObject lilyShrineExit;
	public GameObject lily;
	void Start () {
		scene = sceneManager.GetComponent<MerrAreaSceneManager>();
		text = textDisplayBox.GetComponent<Text> ();
	}
	
	void Update () {
		// The snap happens once, because waitingForPlayer is cleared in the same step;
		// OnTriggerEnter is what sets it.
		if (waitingForPlayer && (Vector3.Distance(player.transform.position, CrossBridgePosition) < 5)) {
			player.transform.position = CrossBridgePosition;
			waitingForPlayer = false;
		}
	}

	/// <summary>
	/// Two 2-second waits frame a line of text; the player object is then deactivated before
	/// control switches.
	/// </summary>
	IEnumerator GoodyeLily() {
		yield return new WaitForSeconds (2);
		lilyWaitingonBridge.SetActive (true);
		lilyWatchingMerr.SetActive (false);
		text.text = "Soz Lily. Gotta go";
		yield return new WaitForSeconds (2);
		text.text = string.Empty;
		player.SetActive (false);

		lilyShrineExit.SetActive (true);
		ChangeToControllingLily ();
	}

	public void ChangeToControllingLily() {
		CursorManager cursor = Camera.main.GetComponent<CursorManager> ();
		cursor.regCursor = lilyCursor;
		cursor.currentCursor = lilyCursor;
		cursor.onHoverCursor = lilyHoverCursor;

		Image InventoryBackGroundPic = inventoryBackground.GetComponent<Image> ();
		InventoryManager scriptInventory = inventoryManager.GetComponent<InventoryManager> ();

		// Sprites are chosen once, by the input mode at the time of the call; the items background
		// reuses the inventory sprite.
		if (cursor.FindIfControllerIsBeingUsed()) {
			InventoryBackGroundPic.sprite = xboxLilyInvetoryBackgound;
			scriptInventory.NotesBackground = xboxLilyNotesBackground;
			scriptInventory.SettingsBackground = xboxLilySettingsBackground;
			scriptInventory.ItemsBackground = xboxLilyInvetoryBackgound;
		} else {
			InventoryBackGroundPic.sprite = mouseLilyInventoryBackground;
			scriptInventory.NotesBackground = mouseLilyNotesBackground;
			scriptInventory.SettingsBackground = mouseLilySettingsBackground;
			scriptInventory.ItemsBackground = mouseLilyInventoryBackground;
		}

		scriptInventory.playingAsLily = true;
		scriptInventory.CheckState ();
		cursor.HideCursor = false;

		cursor.ShowInventoryY (true);

		CameraInputChecker cam = Camera.main.GetComponent<CameraInputChecker> ();
		cam.SetPlayer ();

		// Fetched again here, so this works even if Start has not run.
		scene = sceneManager.GetComponent<MerrAreaSceneManager>();
		scene.ReturnControl ();
	}

	void OnTriggerEnter (Collider other) {
		if (other.gameObject.tag == "Player") {
			player = other.gameObject;

			CursorManager cursor = Camera.main.GetComponent<CursorManager> ();
			cursor.HideCursor = true;

			CameraInputChecker cam = Camera.main.GetComponent<CameraInputChecker> ();
			cam.SetPlayerDestination (CrossBridgePosition);

			// scene is set in Start, so Start must have run before any trigger entry.
			scene.StopControl ();
			waitingForPlayer = true;

			barrier.SetActive (true);

			// Lily's walk animation is handed back to its movement component, and the agent is
			// switched off and on before the new destination is set; SetDistinationWithoutRay
			// ignores the call if lily's movement is frozen.
			lily.GetComponent<SynovoBigWorldMovement> ().animationOveride = false;
			lily.GetComponent<NavMeshAgent> ().enabled = false;
			lily.GetComponent<NavMeshAgent> ().enabled = true;

			lily.GetComponent<SynovoBigWorldMovement> ().SetDistinationWithoutRay (new Vector3 (49, -2.9f, 108));
			StartCoroutine (PanCamDown());
		}
	}

	/// <summary>
	/// Moves the camera at 20 units per second, about 0.33 units per frame at 60 fps. MoveTowards
	/// returns the target exactly once within one step, so the equality test ends the loop; lily
	/// then plays Idle_Down.
	/// </summary>
	IEnumerator PanCamDown () {
		Vector3 newPos = new Vector3 (-11, 57, 78);
		while (Camera.main.transform.position != newPos) {
			Camera.main.transform.position = Vector3.MoveTowards (Camera.main.transform.position, newPos, 20f * Time.deltaTime);
			yield return null;
		}

		lily.GetComponent<SynovoBigWorldMovement> ().myAnimationObject.GetComponent<tk2dSpriteAnimator> ().Play ("Idle_Down");
	}

}
