/*
 * Runs the ledge scene from clicks. ClickedExitLedge either starts the walk to ledgeEndLocation or
 * plays the bird's attack again, and GrabFeather and UseFeatherOnCat move the puzzle on. Progress
 * is kept in GameProgress.current and saved after the feather is taken and after the cat eats the
 * bird. The attack and the cat's meal run as coroutines between StopControl and ReturnControl,
 * which handle both mouse and controller input. birdAttacking and crossingLedge make
 * ClickedExitLedge ignore clicks while the attack plays or the crossing is under way.
 */
using System.Collections;
using Assets.Scripts;
using UnityEngine;
using UnityEngine.UI;

// The window ledge, in HintManager.InWindowLedge's order: the angry bird stops Synovo crossing and drops a feather,
// the feather on the cat's tail gets the bird eaten (angryBirdIsEaten), and then the ledge can be walked.
public class WindowLedgeSceneManager : MonoBehaviour
{
	public GameObject player;
	public GameObject angryBird;
	public GameObject birdAttackAnimation;
	public GameObject feather;
	public GameObject catAsleep;
	public GameObject catEatingBird;
	public GameObject inventoryManager;
	public Vector3 ledgeEndLocation;
	// Both crossings end in the dam interior: its first arrival walks down the railing, its arrival with the magnetron pans.
	public string nextLevel = "DamInterior";
	public float birdAttackTime = 2f;
	public float catEatTime = 3f;

	// Its LanguageManager holds the lines in the current language: 0 the bird's attack, 1 the feather, 2 the cat.
	public GameObject textDisplayBox;
	private Text text;
	private LanguageManager lines;
	public GameObject dialogueHolder;
	private DialogueAudio speak;
	public int birdAttackDialogueNumber;
	public int featherDialogueNumber;
	public int catDialogueNumber;

	private CursorManager cursor;
	private bool birdAttacking;
	private bool crossingLedge;

	private void Start()
	{
		// When the scene starts with no progress loaded or created, an empty one is made here so
		// the flag reads below don't throw.
		if (GameProgress.current == null)
		{
			GameProgress.current = new GameProgress();
		}
		cursor = Camera.main.GetComponent<CursorManager>();
		text = textDisplayBox.GetComponent<Text>();
		lines = textDisplayBox.GetComponent<LanguageManager>();
		if (dialogueHolder)
		{
			speak = dialogueHolder.GetComponent<DialogueAudio>();
		}
		GameProgress.current.arriveOnLedgeFirstTime = true;
		// The feather is hidden on every start. It only appears through BirdAttack, and only while
		// the player doesn't already hold it.
		feather.SetActive(false);
		if (GameProgress.current.angryBirdIsEaten)
		{
			angryBird.SetActive(false);
		}
	}

	private void Update()
	{
		// The level loads once the player is within 5 units of ledgeEndLocation. crossingLedge is
		// cleared first so LoadNextLevel runs only once.
		if (crossingLedge && Vector3.Distance(player.transform.position, ledgeEndLocation) <= 5)
		{
			crossingLedge = false;
			LoadNextLevel();
		}
	}

	public void ClickedExitLedge()
	{
		if (crossingLedge || birdAttacking)
		{
			return;
		}
		if (GameProgress.current.angryBirdIsEaten)
		{
			crossingLedge = true;
			WalkAcross();
		}
		else
		{
			StartCoroutine(BirdAttack());
		}
	}

	public void GrabFeather()
	{
		// This guard keeps a second click from adding a second feather to the inventory.
		if (GameProgress.current.hasFeather)
		{
			return;
		}
		GameProgress.current.hasFeather = true;
		feather.SetActive(false);
		inventoryManager.GetComponent<InventoryManager>().FindAFreeSlot("Feather");
		SaveLoad.Save(GameConstants.SaveGameName);
		StartCoroutine(Say(featherDialogueNumber, 1, 2.5f));
	}

	public void UseFeatherOnCat()
	{
		// The flags are set before the coroutine starts, so a second use returns here. hasFeather
		// is cleared to match the emptied cursor slot.
		if (GameProgress.current.angryBirdIsEaten)
		{
			return;
		}
		GameProgress.current.hasFeather = false;
		GameProgress.current.angryBirdIsEaten = true;
		cursor.EmptyCurrentSlot();
		StartCoroutine(CatEatsBird());
	}

	private IEnumerator BirdAttack()
	{
		birdAttacking = true;
		StopControl();
		if (birdAttackAnimation)
		{
			angryBird.SetActive(false);
			birdAttackAnimation.SetActive(true);
			birdAttackAnimation.GetComponent<tk2dSpriteAnimator>().Play();
		}
		// Say runs alongside this coroutine. With birdAttackTime at 2 s, the line shows for 3 s,
		// one second longer than the attack takes before control returns.
		StartCoroutine(Say(birdAttackDialogueNumber, 0, birdAttackTime + 1f));
		yield return new WaitForSeconds(birdAttackTime);
		if (birdAttackAnimation)
		{
			birdAttackAnimation.SetActive(false);
			angryBird.SetActive(true);
		}
		// Once the feather is held, later attacks drop no new one.
		if (!GameProgress.current.hasFeather)
		{
			feather.SetActive(true);
		}
		ReturnControl();
		birdAttacking = false;
	}

	private IEnumerator CatEatsBird()
	{
		StopControl();
		if (catEatingBird)
		{
			if (catAsleep)
			{
				catAsleep.SetActive(false);
			}
			catEatingBird.SetActive(true);
			catEatingBird.GetComponent<tk2dSpriteAnimator>().Play();
		}
		yield return new WaitForSeconds(catEatTime);
		angryBird.SetActive(false);
		SaveLoad.Save(GameConstants.SaveGameName);
		ReturnControl();
		StartCoroutine(Say(catDialogueNumber, 2, 3f));
	}

	/// <summary>
	/// `line` indexes the LanguageManager's lines for the current language. The text box is blanked
	/// after `time` seconds.
	/// </summary>
	private IEnumerator Say(int dialogueNumber, int line, float time)
	{
		if (speak)
		{
			speak.FindAndPlay(dialogueNumber);
		}
		text.text = lines.lines[line];
		yield return new WaitForSeconds(time);
		text.text = string.Empty;
	}

	private void WalkAcross()
	{
		CameraInputChecker checker = Camera.main.GetComponent<CameraInputChecker>();
		cursor.HideCursor = true;
		cursor.HideHotSpots();
		cursor.HideInventoryY(true);
		// On a controller, ControllerMovement walks and animates the player itself. With the
		// mouse, CameraInputChecker gets the destination. Input stays frozen either way until
		// Update loads the next level.
		if (cursor.FindIfControllerIsBeingUsed())
		{
			ControllerMovement move = player.GetComponent<ControllerMovement>();
			move.inputFrozen = true;
			move.autoAnimate = true;
			move.SetCustomDestination(ledgeEndLocation);
		}
		else
		{
			checker.SetPlayerDestination(ledgeEndLocation);
			checker.FreezePlayerInput();
		}
	}

	private void LoadNextLevel()
	{
		// The scene being left goes into lastLevel, and the destination goes into both
		// currentLevel and LevelToLoad before the loading scene opens.
		GameProgress.current.lastLevel = Application.loadedLevelName;
		GameProgress.current.currentLevel = nextLevel;
		GameProgress.current.LevelToLoad = nextLevel;
		Application.LoadLevel("LoadingScene");
	}

	private void StopControl()
	{
		CameraInputChecker checker = Camera.main.GetComponent<CameraInputChecker>();
		cursor.HideCursor = true;
		cursor.HideHotSpots();
		cursor.HideInventoryY(true);
		// ControllerMovement is frozen whichever input is in use. The mouse path also pins the
		// destination to where the player stands, so an unfinished walk stops.
		player.GetComponent<ControllerMovement>().inputFrozen = true;
		if (!cursor.FindIfControllerIsBeingUsed())
		{
			checker.SetPlayerDestinationToCurrentPosition();
			checker.FreezePlayer();
			checker.FreezePlayerInput();
		}
	}

	private void ReturnControl()
	{
		CameraInputChecker checker = Camera.main.GetComponent<CameraInputChecker>();
		ControllerMovement move = player.GetComponent<ControllerMovement>();
		move.autoAnimate = false;
		move.inputFrozen = false;
		// Only the mouse path gets the cursor and hot spots back. The inventory is shown again in
		// both cases.
		if (!cursor.FindIfControllerIsBeingUsed())
		{
			checker.UnFreezePlayer();
			checker.UnFreezePlayerInput();
			checker.enabled = true;
			cursor.HideCursor = false;
			cursor.ShowHotSpots();
		}
		cursor.ShowInventoryY(true);
	}
}
