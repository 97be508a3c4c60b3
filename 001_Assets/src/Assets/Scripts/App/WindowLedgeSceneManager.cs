using System.Collections;
using Assets.Scripts;
using Assets.Scripts.App;
using Pewter.Core;
using Pewter.Core.Messaging;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

// The window ledge, in HintManager.InWindowLedge's order: the angry bird stops Synovo crossing and drops a feather,
// the feather on the cat's tail gets the bird eaten (angryBirdIsEaten), and then the ledge can be walked.
public class WindowLedgeSceneManager : MonoBehaviour, IMessageSubscriber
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

	public GameObject textDisplayBox;
	private Text text;
	public GameObject dialogueHolder;
	private DialogueAudio speak;
	public int birdAttackDialogueNumber;
	public int featherDialogueNumber;
	public int catDialogueNumber;

	[Inject]
	private GameSettings _settings;

	public string line1;
	public string englishLine1;
	public string spanishLine1;
	public string frenchLine1;
	public string germanLine1;
	public string russianLine1;
	public string portugueseLine1;

	public string line2;
	public string englishLine2;
	public string spanishLine2;
	public string frenchLine2;
	public string germanLine2;
	public string russianLine2;
	public string portugueseLine2;

	public string line3;
	public string englishLine3;
	public string spanishLine3;
	public string frenchLine3;
	public string germanLine3;
	public string russianLine3;
	public string portugueseLine3;

	private CursorManager cursor;
	private bool birdAttacking;
	private bool crossingLedge;

	private void Start()
	{
		Hub.MessageBus.Subscribe((int)MessageTypes.LanguageChanged, this);
		TranslateText();
		if (GameProgress.current == null)
		{
			GameProgress.current = new GameProgress();
		}
		cursor = Camera.main.GetComponent<CursorManager>();
		text = textDisplayBox.GetComponent<Text>();
		if (dialogueHolder)
		{
			speak = dialogueHolder.GetComponent<DialogueAudio>();
		}
		GameProgress.current.arriveOnLedgeFirstTime = true;
		feather.SetActive(false);
		if (GameProgress.current.angryBirdIsEaten)
		{
			angryBird.SetActive(false);
		}
	}

	public void HandleMessage<T>(int messageType, T data) where T : struct
	{
		if (messageType == (int)MessageTypes.LanguageChanged)
		{
			TranslateText();
		}
	}

	private void TranslateText()
	{
		if (_settings.CurrentLanguage == Language.English)
		{
			line1 = englishLine1;
			line2 = englishLine2;
			line3 = englishLine3;
		}
		else if (_settings.CurrentLanguage == Language.Spanish)
		{
			line1 = spanishLine1;
			line2 = spanishLine2;
			line3 = spanishLine3;
		}
		else if (_settings.CurrentLanguage == Language.French)
		{
			line1 = frenchLine1;
			line2 = frenchLine2;
			line3 = frenchLine3;
		}
		else if (_settings.CurrentLanguage == Language.German)
		{
			line1 = germanLine1;
			line2 = germanLine2;
			line3 = germanLine3;
		}
		else if (_settings.CurrentLanguage == Language.Russian)
		{
			line1 = russianLine1;
			line2 = russianLine2;
			line3 = russianLine3;
		}
		else if (_settings.CurrentLanguage == Language.Portuguese)
		{
			line1 = portugueseLine1;
			line2 = portugueseLine2;
			line3 = portugueseLine3;
		}
	}

	private void OnDestroy()
	{
		Hub.MessageBus.Unsubscribe((int)MessageTypes.LanguageChanged, this);
	}

	private void Update()
	{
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
		if (GameProgress.current.hasFeather)
		{
			return;
		}
		GameProgress.current.hasFeather = true;
		feather.SetActive(false);
		inventoryManager.GetComponent<InventoryManager>().FindAFreeSlot("Feather");
		SaveLoad.Save(GameConstants.SaveGameName);
		StartCoroutine(Say(featherDialogueNumber, line2, 2.5f));
	}

	public void UseFeatherOnCat()
	{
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
		StartCoroutine(Say(birdAttackDialogueNumber, line1, birdAttackTime + 1f));
		yield return new WaitForSeconds(birdAttackTime);
		if (birdAttackAnimation)
		{
			birdAttackAnimation.SetActive(false);
			angryBird.SetActive(true);
		}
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
		StartCoroutine(Say(catDialogueNumber, line3, 3f));
	}

	private IEnumerator Say(int dialogueNumber, string line, float time)
	{
		if (speak)
		{
			speak.FindAndPlay(dialogueNumber);
		}
		text.text = line;
		yield return new WaitForSeconds(time);
		text.text = string.Empty;
	}

	private void WalkAcross()
	{
		CameraInputChecker checker = Camera.main.GetComponent<CameraInputChecker>();
		cursor.HideCursor = true;
		cursor.HideHotSpots();
		cursor.HideInventoryY(true);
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
