/*
 * Runs the close-up letterbox scene. Each click or A press that hits an object tagged Letters or
 * Crystal advances a language-switched sequence: letter reveals, a timed spoken letter, and
 * finally the scene exit. Letterbox.GoToLetterZoom enables this component and calls SetUp, which
 * caches the sound, dialogue, inventory, text and cursor components the other methods use.
 * displayCount is the step counter read by HitLetter, and frozenInput is set on every hit and
 * cleared by a timer coroutine, so clicks cannot skip steps. TakeCell is reached from step 4 or
 * from a B press or right click; it stores the cell, restores the world camera and player, and
 * disables this component.
 */
using Assets.Scripts.App;
using Assets.Scripts.Utils;
using Pewter.Core.Messaging;
using Zenject;
using UnityEngine;

public class LetterBoxManager : MonoBehaviour, IMessageSubscriber
{
	private RaycastHit hit;
	public GameObject letter1;
	public GameObject letter2;
	public GameObject letter3;
	public GameObject letter1Display;
	public GameObject letter2Display;
	public GameObject letter3Display;
	public GameObject packageLetter;
	public GameObject packageOpen;
	/// <summary>
	/// Step index for HitLetter: 0 and 1 reveal the first two letters, 2 opens the package, 3 plays
	/// the spoken letter and 4 takes the cell. It is incremented after every hit, so values above 4
	/// match no case.
	/// </summary>
	public int displayCount;
	/// <summary>
	/// Set by HitLetter and cleared by DelayAbilityToClickAgain or ReturnAfterTalkingLetter. While
	/// true, Update ignores all input, including the exit click.
	/// </summary>
	private bool frozenInput;
	public float clickDelayTimer;
	/// <summary>
	/// The display object shown by the previous hit, hidden at the start of the next one.
	/// </summary>
	private GameObject currentDisplay;
	public GameObject inventoryManager;
	private InventoryManager inventory;
	public GameObject textDisplayBox;
	private UnityEngine.UI.Text text;
	public GameObject[] cameras;
	public Vector3 desiredCameraPosition;
	/// <summary>
	/// MinHeight and MaxHeight are passed as both pairs of joystick limits when the scene exits.
	/// </summary>
	public int MaxHeight;
	public int MinHeight;
	private CursorManager cursor;
	/// <summary>
	/// Public flag; when true, a B press or right click ends the scene through TakeCell and clears
	/// the flag.
	/// </summary>
	public bool waitingForExitClick;
	public GameObject hotSpot;
	public GameObject hitBox;
	public GameObject bButton;
	public GameObject myPlayer;
	public GameObject dialogueAudio;
	private DialogueAudio speakAudio;
	public GameObject sfxManager;
	private SFXManager sfx;
	public GameObject letterBoxInputPopUp;
	/// <summary>
	/// True only from step 3 until ReturnAfterTalkingLetter finishes; it selects the long unfreeze
	/// instead of the click delay.
	/// </summary>
	private bool talkingLetter;

	public GameObject pathBefore;
	public GameObject pathAfter;
	public GameObject crystalHitBox;

    [Inject]
    private Assets.Scripts.App.GameSettings _settings;

    [Inject]
    private InputWrapper _inputWrapper;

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

	public string line4;	
	public string englishLine4;
	public string spanishLine4;
	public string frenchLine4;
	public string germanLine4;
	public string russianLine4;
	public string portugueseLine4;

	public string line5;	
	public string englishLine5;
	public string spanishLine5;
	public string frenchLine5;
	public string germanLine5;
	public string russianLine5;
	public string portugueseLine5;

	public string line6;		
	public string englishLine6;
	public string spanishLine6;
	public string frenchLine6;
	public string germanLine6;
	public string russianLine6;
	public string portugueseLine6;

	public string line7;		
	public string englishLine7;
	public string spanishLine7;
	public string frenchLine7;
	public string germanLine7;
	public string russianLine7;
	public string portugueseLine7;

	public string line8;	
	public string englishLine8;
	public string spanishLine8;
	public string frenchLine8;
	public string germanLine8;
	public string russianLine8;
	public string portugueseLine8;

	public string line9;	
	public string englishLine9;
	public string spanishLine9;
	public string frenchLine9;
	public string germanLine9;
	public string russianLine9;
	public string portugueseLine9;

	public string line10;		
	public string englishLine10;
	public string spanishLine10;
	public string frenchLine10;
	public string germanLine10;
	public string russianLine10;
	public string portugueseLine10;

	public string line11;
	public string englishLine11;
	public string spanishLine11;
	public string frenchLine11;
	public string germanLine11;
	public string russianLine11;
	public string portugueseLine11;

	public string line12;		
	public string englishLine12;
	public string spanishLine12;
	public string frenchLine12;
	public string germanLine12;
	public string russianLine12;
	public string portugueseLine12;

	public string line13;
	public string englishLine13;
	public string spanishLine13;
	public string frenchLine13;
	public string germanLine13;
	public string russianLine13;
	public string portugueseLine13;

	public string line14;		
	public string englishLine14;
	public string spanishLine14;
	public string frenchLine14;
	public string germanLine14;
	public string russianLine14;
	public string portugueseLine14;

	/// <summary>
	/// Subscribes before the first TranslateText so later language changes also refresh the lines;
	/// OnDestroy removes the subscription.
	/// </summary>
	void Start ()
	{
		Pewter.Core.Hub.MessageBus.Subscribe((int)MessageTypes.LanguageChanged, this);
		TranslateText();
	}

	public void OnDestroy()
	{
		Pewter.Core.Hub.MessageBus.Unsubscribe((int)MessageTypes.LanguageChanged, this);
	}

	/// <summary>
	/// Update reads cursor every frame, so this must run before or in the same call that enables
	/// the component, as Letterbox.GoToLetterZoom does.
	/// </summary>
	public void SetUp ()
	{
		sfx = sfxManager.GetComponent<SFXManager>();
		speakAudio = dialogueAudio.GetComponent<DialogueAudio>();
		inventory = inventoryManager.GetComponent<InventoryManager>();
		text = textDisplayBox.GetComponent<UnityEngine.UI.Text>();
		cursor = Camera.main.GetComponent<CursorManager>();
	}

	public void HandleMessage<T>(int messageType, T data) where T : struct
	{
		if(messageType == (int)MessageTypes.LanguageChanged)
		{
			TranslateText();
		}
	}

	/// <summary>
	/// Copies one language's fourteen fields into line1 to line14; a language not listed leaves the
	/// previous lines in place. Text already on screen keeps its old wording, and only later
	/// assignments use the new lines.
	/// </summary>
	private void TranslateText()
	{
		if (_settings.CurrentLanguage == Language.English)
		{
			line1 = englishLine1;
			line2 = englishLine2;
			line3 = englishLine3;
			line4 = englishLine4;
			line5 = englishLine5;
			line6 = englishLine6;
			line7 = englishLine7;
			line8 = englishLine8;
			line9 = englishLine9;
			line10 = englishLine10;
			line11 = englishLine11;
			line12 = englishLine12;
			line13 = englishLine13;
			line14 = englishLine14;
		}
		else if (_settings.CurrentLanguage == Language.Spanish)
		{
			line1 = spanishLine1;
			line2 = spanishLine2;
			line3 = spanishLine3;
			line4 = spanishLine4;
			line5 = spanishLine5;
			line6 = spanishLine6;
			line7 = spanishLine7;
			line8 = spanishLine8;
			line9 = spanishLine9;
			line10 = spanishLine10;
			line11 = spanishLine11;
			line12 = spanishLine12;
			line13 = spanishLine13;
			line14 = spanishLine14;
		}
		else if (_settings.CurrentLanguage == Language.French)
		{
			line1 = frenchLine1;
			line2 = frenchLine2;
			line3 = frenchLine3;
			line4 = frenchLine4;
			line5 = frenchLine5;
			line6 = frenchLine6;
			line7 = frenchLine7;
			line8 = frenchLine8;
			line9 = frenchLine9;
			line10 = frenchLine10;
			line11 = frenchLine11;
			line12 = frenchLine12;
			line13 = frenchLine13;
			line14 = frenchLine14;
		}
		else if (_settings.CurrentLanguage == Language.German)
		{
			line1 = germanLine1;
			line2 = germanLine2;
			line3 = germanLine3;
			line4 = germanLine4;
			line5 = germanLine5;
			line6 = germanLine6;
			line7 = germanLine7;
			line8 = germanLine8;
			line9 = germanLine9;
			line10 = germanLine10;
			line11 = germanLine11;
			line12 = germanLine12;
			line13 = germanLine13;
			line14 = germanLine14;
		}
		else if (_settings.CurrentLanguage == Language.Russian)
		{
			line1 = russianLine1;
			line2 = russianLine2;
			line3 = russianLine3;
			line4 = russianLine4;
			line5 = russianLine5;
			line6 = russianLine6;
			line7 = russianLine7;
			line8 = russianLine8;
			line9 = russianLine9;
			line10 = russianLine10;
			line11 = russianLine11;
			line12 = russianLine12;
			line13 = russianLine13;
			line14 = russianLine14;
		}
		else if (_settings.CurrentLanguage == Language.Portuguese)
		{
			line1 = portugueseLine1;
			line2 = portugueseLine2;
			line3 = portugueseLine3;
			line4 = portugueseLine4;
			line5 = portugueseLine5;
			line6 = portugueseLine6;
			line7 = portugueseLine7;
			line8 = portugueseLine8;
			line9 = portugueseLine9;
			line10 = portugueseLine10;
			line11 = portugueseLine11;
			line12 = portugueseLine12;
			line13 = portugueseLine13;
			line14 = portugueseLine14;
		}
	}
	void Update()
	{
		// The early return also blocks the exit-click check below.
		if(frozenInput || cursor.InputBlocked)
		{
			return;
		}
		
		// Acts on release, so one click gives one ShootRay.
		if(_inputWrapper.GetKeyUp(KeyCode.Mouse0) || Input.GetButtonUp("A"))
		{
			ShootRay();
		}
		if(waitingForExitClick)
		{
			if(Input.GetButtonDown("B") || Input.GetKeyDown(KeyCode.Mouse1))
			{
				bButton.SetActive(false);
				TakeCell();
				waitingForExitClick = false;
			}
		}
	}

	/// <summary>
	/// With a controller the ray starts at the screen point of the joystick cursor's world
	/// position; otherwise it starts at the mouse. Only hits tagged Letters or Crystal within 1000
	/// units advance the sequence.
	/// </summary>
	private void ShootRay()
	{
		var ray = new Ray();
		if(cursor.UsingXboxController)
		{
			Vector2 joyStickScreenPoint = Camera.main.WorldToScreenPoint(cursor.joystickInput.position);
			ray = Camera.main.ScreenPointToRay(joyStickScreenPoint);
		}
		else
		{
			ray = Camera.main.ScreenPointToRay(_inputWrapper.GetMousePosition());
		}
		
		if(Physics.Raycast(ray, out hit, 1000.0f))
		{
			if(hit.transform.tag == "Letters" || hit.transform.tag == "Crystal")
			{
				HitLetter();
			}
		}
	}

	/// <summary>
	/// Hides the previous display, freezes input, runs the step for displayCount, then schedules
	/// the unfreeze. Example: on the first hit displayCount is 0, so letter1 is swapped for
	/// letter1Display and line1 is shown, then blanked after 1.2 s. displayCount becomes 1 and
	/// clicks resume after clickDelayTimer seconds.
	/// </summary>
	private void HitLetter()
	{
		if(currentDisplay != null)
		{
			currentDisplay.SetActive(false);
		}
		frozenInput = true;
		switch(displayCount)
		{
		case 0:
			sfx.PlayDesiredSound(1);
			letter1.SetActive(false);
			letter1Display.SetActive(true);
			currentDisplay = letter1Display;
			speakAudio.FindAndPlay(11);
			text.text = line1;
			StartCoroutine(DelayTextGoingBlank(1.2f));
			break;
		case 1:
			sfx.PlayDesiredSound(2);
			letter2.SetActive(false);
			letter2Display.SetActive(true);
			currentDisplay = letter2Display;
			speakAudio.FindAndPlay(12);
			text.text = line2;
			StartCoroutine(DelayTextGoingBlank(1.2f));
			break;
		case 2:
			sfx.PlayDesiredSound(3);
			letter3.SetActive(false);
			packageLetter.SetActive(true);
			packageOpen.SetActive(true);
			hitBox.transform.localPosition = new Vector3(-5.06f, -1.01f, -28f);
			// letter3Display is recorded but not shown yet; step 3 activates it after the
			// start-of-hit SetActive(false).
			currentDisplay = letter3Display;
			speakAudio.FindAndPlay(8);
			text.text = line3;
			StartCoroutine(DelayTextGoingBlank(2.0f));
			break;
		case 3:
			speakAudio.FindAndPlay(3);
			sfx.PlayDesiredSound(4);
			// Step 3 hides the cursor, inventory and hot spots for the spoken letter;
			// ReturnAfterTalkingLetter brings back the cursor and hot spots.
			cursor.HideCursor = true;
			cursor.HideInventoryY(true);
			cursor.HideHotSpots();
			talkingLetter = true;
			packageLetter.SetActive(false);
			letter3Display.SetActive(true);
			hitBox.SetActive(false);
			// From here crystalHitBox is the active one of the two hit boxes.
			crystalHitBox.SetActive(true);
			StartCoroutine(LetterSubtitles());
			break;
		case 4:
			// Step 4 ends the scene; ExitLetterBoxScene disables this component when it finishes.
			TakeCell();
			hotSpot.SetActive(false);
			crystalHitBox.SetActive(false);
			hitBox.SetActive(false);
			break;
		}
		displayCount ++;
		// After step 3 the hit waits 46 s, longer than the 44.9 s of waits in LetterSubtitles
		// (6.5+6.7+3+7.5+6.6+5.3+4.3+5.0), so the subtitles end before clicks resume.
		if(!talkingLetter)
		{
			StartCoroutine(DelayAbilityToClickAgain());	
		}
		else
		{
			StartCoroutine(ReturnAfterTalkingLetter());
		}
	}

	/// <summary>
	/// Shows line7 to line14 in turn with fixed waits. In English each line is cleared at once, so
	/// no subtitle text appears; the final assignment blanks the text in every language.
	/// </summary>
	private System.Collections.IEnumerator LetterSubtitles()
	{
		text.text = line7;
		if(_settings.CurrentLanguage == Language.English)
		{
			text.text = string.Empty;
		}
		yield return new WaitForSeconds(6.5f);
		text.text = line8;
		if(_settings.CurrentLanguage == Language.English)
		{
			text.text = string.Empty;
		}
		yield return new WaitForSeconds(6.7f);
		text.text = line9;
		if(_settings.CurrentLanguage == Language.English)
		{
			text.text = string.Empty;
		}
		yield return new WaitForSeconds(3f);
		text.text = line10;
		if(_settings.CurrentLanguage == Language.English)
		{
			text.text = string.Empty;
		}
		yield return new WaitForSeconds(7.5f);
		text.text = line11;
		if(_settings.CurrentLanguage == Language.English)
		{
			text.text = string.Empty;
		}
		yield return new WaitForSeconds(6.6f);
		text.text = line12;
		if(_settings.CurrentLanguage == Language.English)
		{
			text.text = string.Empty;
		}
		yield return new WaitForSeconds(5.3f);
		text.text = line13;
		if(_settings.CurrentLanguage == Language.English)
		{
			text.text = string.Empty;
		}
		yield return new WaitForSeconds(4.3f);
		text.text = line14;
		if(_settings.CurrentLanguage == Language.English)
		{
			text.text = string.Empty;
		}
		yield return new WaitForSeconds(5.0f);
		text.text = string.Empty;
	}

	/// <summary>
	/// Clears whatever text is showing after myTimer seconds, not only the line its caller set.
	/// </summary>
	private System.Collections.IEnumerator DelayTextGoingBlank(float myTimer)
	{
		yield return new WaitForSeconds(myTimer);
		text.text = string.Empty;
	}

	private System.Collections.IEnumerator ReturnAfterTalkingLetter()
	{
		yield return new WaitForSeconds(46.0f);
		cursor.HideCursor = false;
		cursor.ShowHotSpots();
		frozenInput = false;
		// Clearing talkingLetter makes the following hit use the normal click delay.
		talkingLetter = false;
	}

	private System.Collections.IEnumerator DelayAbilityToClickAgain()
	{
		yield return new WaitForSeconds(clickDelayTimer);
		frozenInput = false;
	}

	/// <summary>
	/// Sets the progress flag that Letterbox.Start checks to show the lid already open, then runs
	/// the exit sequence.
	/// </summary>
	private void TakeCell()
	{
		cursor.HideCursor = true;
		GameProgress.current.hasArthurPiece = true;
		StartCoroutine(ExitLetterBoxScene());
	}

	private System.Collections.IEnumerator ExitLetterBoxScene()
	{
		letterBoxInputPopUp.SetActive(false);
		cursor.HideInventoryY(true);
		cursor.enabled = false;
		var free = Camera.main.GetComponent<CameraInputChecker>();
		var stop = myPlayer.GetComponent<SynovoBigWorldMovement>();
		// The player's movement component stays off through the cutscene and is re-enabled after
		// the subtitle waits.
		stop.enabled = false;
		speakAudio.FindAndPlay(1);
		text.text = line4;
		yield return new WaitForSeconds(2.5f);
		foreach(GameObject camera in cameras)
		{
			camera.GetComponent<Camera>().orthographicSize = 245.0f;
		}
		Camera.main.transform.position = desiredCameraPosition;
		myPlayer.SetActive(true);
		inventory.FindAFreeSlot("Cell");
		free.FreezePlayerInput();
		inventory.SaveProgress();
		free.ForceAnimationOnPlayer("FindCrystal");
		// The input checker stays off until the subtitle waits finish.
		free.enabled = false;

		yield return new WaitForSeconds(2.0f);
		text.text = line5;
		yield return new WaitForSeconds(3.0f);
		text.text = line6;
		yield return new WaitForSeconds(2.0f);
		text.text = string.Empty;

		free.enabled = true;
		stop.enabled = true;

		cursor.ShowInventoryY(true);
		// Opens the inventory display only when it is not already showing.
		if(!inventory.showingDisplay)
		{
			inventory.DisplayInventory();
		}
		free.SetPlayerToIdle();
		free.UnFreezePlayer();
		free.UnFreezePlayerInput();
		cursor.enabled = true;
		cursor.SetXboxJoyStickMinAndMax(MinHeight, MaxHeight, MinHeight, MaxHeight);
		pathBefore.SetActive(false);
		pathAfter.SetActive(true);
		myPlayer.GetComponent<ControllerMovement>().firstPersonMode = false;
		// With a controller, the cursor and the point-and-click movement stay off and
		// ControllerMovement drives the player, with its nav path cleared. With a mouse, only the
		// cursor is shown again.
		if(cursor.FindIfControllerIsBeingUsed())
		{
			cursor.enabled = false;
			var b = myPlayer.GetComponent<SynovoBigWorldMovement>();
			b.enabled = false;
			var c = myPlayer.GetComponent<ControllerMovement>();
			c.enabled = true;
			c.nav.ResetPath();
		}
		else
		{
			cursor.HideCursor = false;
		}
		// Disabling this component stops Update from reading clicks in the world scene.
		this.enabled = false;
	}

	/// <summary>
	/// Matches the tk2d animation-completed callback. On the FindCrystal clip forced in
	/// ExitLetterBoxScene, it unfreezes the player, plays Settle_UpRight, opens the notes and
	/// disables this component.
	/// </summary>
	void HitCompleteDelegate(tk2dSpriteAnimator mySprite, tk2dSpriteAnimationClip clipId)
	{
		switch(clipId.name)
		{
		case "FindCrystal":
			var free = Camera.main.GetComponent<CameraInputChecker>();
			free.UnFreezePlayer();
			free.UnFreezePlayerInput();
			free.ForceAnimationOnPlayer("Settle_UpRight");
			var notes = Camera.main.GetComponent<CursorManager>();
			notes.GoToNotes();
			if(notes.FindIfControllerIsBeingUsed())
			{
				myPlayer.GetComponent<ControllerMovement>().OverrRideAnimation("Settle_UpRight");
			}
			myPlayer.GetComponent<ControllerMovement>().firstPersonMode = false;
			cursor.SetXboxJoyStickMinAndMax(MinHeight, MaxHeight, MinHeight, MaxHeight);
			this.enabled = false;
			break;
		}
	}
}
