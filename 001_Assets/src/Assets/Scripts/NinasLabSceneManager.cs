using System.Collections;
using Assets.Scripts;
using UnityEngine;

// Nina's lab, in HintManager.InNinasLab's order: on the first visit Nina asks for the magnetron (toldToGetMicrowavePiece,
// which DamInteriorSceneManager and CanteenSceneManager go by); given it she opens the portal, and her "GoToClonfira"
// dialogue sends Synovo through.
public class NinasLabSceneManager : MonoBehaviour
{
	public GameObject firstVisitDialogue;
	public GameObject pieceGivenDialogue;
	public GameObject[] objectsBeforePiece = new GameObject[0];
	public GameObject[] objectsAfterPiece = new GameObject[0];
	// The portal comes out at the portal intro of MonsterAreaSceneManager.
	public string nextLevel = "MonsterArea";

	private bool loadingNextLevel;

	private void Start()
	{
		if (GameProgress.current == null)
		{
			GameProgress.current = new GameProgress();
		}
		if (GameProgress.current.gaveMagnetron)
		{
			ShowPieceGiven();
		}
		else if (!GameProgress.current.toldToGetMicrowavePiece)
		{
			GameProgress.current.toldToGetMicrowavePiece = true;
			StartCoroutine(Talk(firstVisitDialogue));
		}
	}

	// Called after "PickUp_Left", which takes the magnetron but does not set gaveMagnetron as "UseNinaGlove" does; its
	// EmptyCurrentSlot rebuilt the inventory while hasMagnetron was still set, so the inventory is rebuilt (and saved) again.
	public void GaveNinaPiece()
	{
		GameProgress.current.hasMagnetron = false;
		GameProgress.current.gaveMagnetron = true;
		ShowPieceGiven();
		Camera.main.GetComponent<CursorManager>().Inventory.GetComponent<InventoryManager>().CheckState();
		StartCoroutine(Talk(pieceGivenDialogue));
	}

	// CustomDialogueHolder.FreePlayer runs once for each line of the dialogue, so the scene event can come more than once.
	public void LoadNextLevel()
	{
		if (loadingNextLevel)
		{
			return;
		}
		loadingNextLevel = true;
		GameProgress.current.lastLevel = Application.loadedLevelName;
		GameProgress.current.currentLevel = nextLevel;
		GameProgress.current.LevelToLoad = nextLevel;
		Application.LoadLevel("LoadingScene");
	}

	private void ShowPieceGiven()
	{
		foreach (GameObject thing in objectsBeforePiece)
		{
			thing.SetActive(false);
		}
		foreach (GameObject thing in objectsAfterPiece)
		{
			thing.SetActive(true);
		}
	}

	// As DamSceneManager.DelayNinaTalk: the holder's Start has to have run first.
	private IEnumerator Talk(GameObject dialogue)
	{
		if (!dialogue)
		{
			yield break;
		}
		yield return new WaitForSeconds(0.5f);
		CustomDialogueHolder holder = dialogue.GetComponent<CustomDialogueHolder>();
		StartCoroutine(holder.StartTalking());
	}
}
