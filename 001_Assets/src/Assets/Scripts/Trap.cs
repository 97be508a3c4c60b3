/*
 * Stages a capture sequence when the player enters this trigger. The player object is swapped for
 * trappedSynovo, and a timed coroutine then shows giantBug and later bugsy. The same coroutine
 * hands camera control, cursor textures and inventory artwork over to lilySaves, adds Rope to the
 * inventory and saves.
 */
using UnityEngine;
using System.Collections;

public class Trap : MonoBehaviour {

	public GameObject trappedSynovo;
	public GameObject lilySaves;
    public GameObject outsider;
    public GameObject giantBug;
    public GameObject bugsy;
    public Texture2D regCursor;
    public Texture2D onHoverCursor;
    public Sprite inventoryBackground_LilyNotes_Mouse;
    public Sprite InventoryBackground_LilyItems_Mouse;
    public Sprite InventoryBackground_LilyOptions_Mouse;
    public GameObject Inventory;
    public GameObject InventoryManager;

    void OnTriggerEnter(Collider other)

	{
		if (other.gameObject.tag == "Player")
		{
			other.gameObject.SetActive(false);
			trappedSynovo.SetActive(true);
			StartCoroutine(DelayLevelLoad());
			// The trigger is turned off after the coroutine starts, so a second entry cannot
			// restart the sequence. The coroutine keeps running because this object stays active.
			transform.GetComponent<Collider>().enabled = false;
		}

	}

    IEnumerator DelayLevelLoad()
    {
        yield return new WaitForSeconds(2f);
        giantBug.SetActive(true);
        yield return new WaitForSeconds(2f);
        bugsy.SetActive(true);
        lilySaves.SetActive(true);
        // Control switches after both 2-second waits, about 4 seconds after entry. The camera
        // controller is pointed at lilySaves, and its destination is pinned to where it stands so
        // it does not walk off.
        CameraInputChecker controller = Camera.main.GetComponent<CameraInputChecker>();
        controller.Synovo = lilySaves;
        controller.SetPlayer();
        controller.SetPlayerDestinationToCurrentPosition();
        CursorManager cursor = Camera.main.GetComponent<CursorManager>();
        cursor.regCursor = regCursor;
        cursor.onHoverCursor = onHoverCursor;
        cursor.currentCursor = regCursor;
        InventoryManager inventory = InventoryManager.GetComponent<InventoryManager>();
        inventory.itemsMouseWheel = InventoryBackground_LilyItems_Mouse;
        inventory.notesMouseWheel = inventoryBackground_LilyNotes_Mouse;
        inventory.settingsMouseWheel = InventoryBackground_LilyOptions_Mouse;
        UnityEngine.UI.Image invImage = Inventory.GetComponent<UnityEngine.UI.Image>();
        invImage.sprite = InventoryBackground_LilyItems_Mouse;
        inventory.SetUpMouseHUD();
        inventory.FindAFreeSlot("Rope");
        inventory.SaveProgress();
        yield return new WaitForSeconds(2f);
        yield return new WaitForSeconds(2f);
    }
}
