/*
 * Sets up the shed scene from the GameProgress flags. On the first visit it runs a one-time
 * opening talk, and it keeps line1 in the current language. Start creates a GameProgress when none
 * exists, shows or hides Dougal's poses and the note objects from gotNote, usedNote and usedTeddy,
 * and replays the shelf break. OpeningLines freezes input, shows line1 for about 3.67 seconds and
 * then hands control back according to the input device. Language changes arrive as bus messages
 * and rerun TranslateText.
 */
using System.Collections;
using Assets.Scripts.App;
using Pewter.Core;
using Pewter.Core.Messaging;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class ShedLilySceneManager : MonoBehaviour, IMessageSubscriber
{
	public GameObject myPlayer;
	public GameObject textDisplayBox;
	private Text text;
	public Vector3 afterTalkPosition;
	public GameObject lilyDadWhereAreYou, shedMachine, noteWithDougal, noteWithoutDougal;
	public GameObject shedMachineManager;
	public GameObject DougalSettle;
	public GameObject DougalNoteIdle;
	public GameObject DougalIdleRight;
	public GameObject DougalIdleLeft;
	public GameObject dialogeHolder;
	public GameObject shelfBreak, crystalBreak;
	public GameObject dougalTurnRight,dougalTurnLeft;

	/// <summary>
	/// TranslateText reads CurrentLanguage from this field, so injection has to happen before Start
	/// runs.
	/// </summary>
	[Inject] private GameSettings _settings;
    
    /// <summary>
    /// line1 is the text shown during the opening talk, and TranslateText overwrites it from the
    /// per-language fields below.
    /// </summary>
    public string line1;
    public string englishLine1;
    public string spanishLine1;
    public string frenchLine1;
    public string germanLine1;
    public string russianLine1;
    public string portugueseLine1;

    void Start() 
	{
		Cursor.visible = false;
		Hub.MessageBus.Subscribe((int)MessageTypes.LanguageChanged,this);
		TranslateText();
		// The coroutine first uses text after its 1-second wait, so fetching it after
		// StartCoroutine is still early enough.
		text = textDisplayBox.GetComponent<Text>();
		// Entering the scene with no progress gives a fresh GameProgress whose flags are at their
		// defaults.
		if (GameProgress.current == null)
		{
			GameProgress.current = new GameProgress();
		}
		if (GameProgress.current.LilyHasVisitedShed == false)
		{
			StartCoroutine(OpeningLines());
		}

		if (GameProgress.current.gotNote == true)
		{
			noteWithDougal.SetActive(false);
			noteWithoutDougal.SetActive(false);
		}

		// At most one of this block and the two usedTeddy blocks below runs, because those two
		// require usedNote false and differ on gotNote.
		if (GameProgress.current.usedNote)
		{
			DougalSettle.SetActive(false);
			DougalIdleRight.SetActive(false);
			DougalIdleLeft.SetActive(false);
			DougalNoteIdle.SetActive(true);
			noteWithDougal.SetActive(false);
			noteWithoutDougal.SetActive(false);
		}

		// The teddy is used and the note is taken but unused, so Dougal idles facing left.
		if (GameProgress.current.usedTeddy == true && GameProgress.current.gotNote == true && GameProgress.current.usedNote == false)
		{
			DougalSettle.SetActive(false);
			DougalIdleRight.SetActive(false);
			DougalIdleLeft.SetActive(true);
		}
		// The teddy is used and the note is not yet taken, so the note lies with Dougal and he
		// idles facing right.
		if (GameProgress.current.usedTeddy == true && GameProgress.current.gotNote == false && GameProgress.current.usedNote == false)
		{
			noteWithDougal.SetActive(true);
			noteWithoutDougal.SetActive(false);
			DougalIdleRight.SetActive(true);
		}
		
		if (GameProgress.current.usedTeddy == true)
	    {
			var shedMachineSystem = shedMachineManager.GetComponent<MachineDoor>();
		    shedMachineSystem.MakeReadyForLilyToGo();
	    }

	    if (GameProgress.current.brokeShelves == true)
	    {
		    // Replaying the break animation restores the broken look of the shelves on a return
		    // visit.
		    shelfBreak.GetComponent<tk2dSpriteAnimator>().Play();
	    }
	}
	
	public void OnDestroy()
	{
		Hub.MessageBus.Unsubscribe((int)MessageTypes.LanguageChanged,this);
	}

	private static void __Compile()
	{
		var test = new ShedLilySceneManager();
		test.HandleMessage<Language>(-1, Language.English);
	}

	/// <summary>
	/// Only LanguageChanged is acted on, and the payload is ignored because the language is read
	/// from the settings.
	/// </summary>
	public void HandleMessage<T>(int messageType, T data) where T : struct
	{
		if (messageType == (int)MessageTypes.LanguageChanged)
		{
			TranslateText();
		}
	}
	
	/// <summary>
	/// A language that matches no branch leaves line1 at its previous value.
	/// </summary>
	private void TranslateText()
	{
		if (_settings.CurrentLanguage == Language.English)
		{
			line1 = englishLine1;
		}
		else if (_settings.CurrentLanguage == Language.Spanish)
		{
			line1 = spanishLine1;
		}
		else if (_settings.CurrentLanguage == Language.French)
		{
			line1 = frenchLine1;
		}
		else if (_settings.CurrentLanguage == Language.German)
		{
			line1 = germanLine1;
		}
		else if (_settings.CurrentLanguage == Language.Russian)
		{
			line1 = russianLine1;
		}
		else if (_settings.CurrentLanguage == Language.Portuguese)
		{
			line1 = portugueseLine1;
		}
	}

	IEnumerator OpeningLines()
	{

		myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>().updateRotation = false;
		var classicInput = Camera.main.GetComponent<CameraInputChecker>();
		var synovoMove = myPlayer.GetComponent<SynovoBigWorldMovement>();
		var cursor = Camera.main.GetComponent<CursorManager>();
		classicInput.FreezePlayer();
		classicInput.FreezePlayerInput();
		classicInput.enabled = false;
		cursor.HideCursor = true;
		cursor.talking = true;
		var controlMove = myPlayer.GetComponent<ControllerMovement>();
		// inputFrozen is only set for a controller, but it is cleared unconditionally once the
		// talk ends.
		if (cursor.FindIfControllerIsBeingUsed() == true)
		{
			controlMove.inputFrozen = true;
		}
		controlMove.enabled = false;
		cursor.HideInventoryY(true);
		// The player is hidden while lilyDadWhereAreYou stands in for it.
		myPlayer.SetActive(false);
		lilyDadWhereAreYou.SetActive(true);
		var dialogue = dialogeHolder.GetComponent<DialogueAudio>();
		dialogue.FindAndPlay(0);
		// Timeline: clip 0 starts at once, line1 appears after 1 s, and control returns after 1 +
		// 3.67 = 4.67 s.
		yield return new WaitForSeconds(1f);
		lilyDadWhereAreYou.SetActive(true);
		text.text = line1;
		yield return new WaitForSeconds(3.67f);
		// The player is moved before it is reactivated, so it reappears at afterTalkPosition.
		myPlayer.transform.position = afterTalkPosition;
		myPlayer.SetActive(true);
		lilyDadWhereAreYou.SetActive(false);
		text.text = string.Empty;
		controlMove.inputFrozen = false;
		cursor.talking = false;
		classicInput.UnFreezePlayer();
		classicInput.UnFreezePlayerInput();
		// The input device is checked again at this point, so control goes to whichever device is
		// in use when the talk ends.
		if (cursor.FindIfControllerIsBeingUsed() == true)
		{
			controlMove.enabled = true;
			cursor.HideCursor = true;
		}
		else
		{
			synovoMove.enabled = true;
			classicInput.enabled = true;
			cursor.HideCursor = false;
		}
		classicInput.ForceAnimationOnPlayer("Idle_DownRightWithGear");
		cursor.ShowInventoryY(true);
		// The flag is set only at the end, so a talk that is cut short will play again on the next
		// visit.
		GameProgress.current.LilyHasVisitedShed = true;
	}

	/// <summary>
	/// Dougal turns right while the note is untaken and left once it is taken, matching the idle
	/// directions chosen in Start.
	/// </summary>
	public void DougalSettleChoose()
	{
		DougalSettle.SetActive(false);
		if (GameProgress.current.gotNote == false)
		{
			dougalTurnRight.SetActive(true);
		}
		else
		{
			dougalTurnLeft.SetActive(true);
		}
	}
}
