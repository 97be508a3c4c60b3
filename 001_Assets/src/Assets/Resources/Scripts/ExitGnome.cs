/*
 * Plays a one-time cutscene in which the player walks up to a garden gnome, smashes it, and then
 * an exit is opened. ClickedOn starts the approach. Update then watches how far the player is from
 * desiredPlayerLocation and, once close enough, locks input and starts the smash animation. The
 * animation's completion callback, TalkBeforeFree, FreePlayer and GnomeSmashed then run in that
 * order to show dialogue, hand control back and switch the exit on. The clickedOn, tooLateToCancel
 * and interactedWith flags are shared across Update, CheckPlayerClicks and FreePlayer, and they
 * gate each stage.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;
using Assets.Scripts.App;
using Pewter.Core.Messaging;
using Pewter.Core;
using Zenject;
using Assets.Scripts.Utils;

public class ExitGnome : MonoBehaviour, IMessageSubscriber
{
	/// <summary>
	/// Set by ClickedOn and cleared either by a cancel in CheckPlayerClicks or by FreePlayer;
	/// Update does nothing while it is false.
	/// </summary>
	public bool clickedOn;
	public bool interactedWith;
	/// <summary>
	/// Becomes true once the player is within 20 units of the target. From then on, clicking
	/// elsewhere no longer cancels the approach.
	/// </summary>
	public bool tooLateToCancel;
	public GameObject myPlayer;
	public Vector3 desiredPlayerLocation;
	private RaycastHit hit;
	public GameObject inventoryManager;
	private CursorManager cursor;
	/// <summary>
	/// Read only once, in Start, and used only to choose the ray source in CheckPlayerClicks.
	/// Update, FreePlayer and TalkBeforeFree ask the CursorManager again each time.
	/// </summary>
	private bool usingXbox;
	public GameObject Exit;
	public GameObject exitInputPopUp;
	public GameObject objectToAnimate;
	public GameObject gnomeSprite;
	public GameObject gnomeHeadlessSprite;
	public Vector3 newPlayerPosition;
	public GameObject gnomeTrigger;
	public GameObject textDisplayBox;
	public GameObject dialogueHolder;
	private DialogueAudio speakAudio;
	/// <summary>
	/// Stays false for 0.3 seconds after ClickedOn, so CheckPlayerClicks ignores input during that
	/// window and an early mouse release cannot cancel the approach.
	/// </summary>
	private bool freeToCheckPlayerClicks;
	public GameObject sfx;

	public GameObject gnomeBarrier;

	public GameObject exitHotSpot;

	[Inject] private GameSettings _settings;
	[Inject] private InputWrapper _inputWrapper;

	/// <summary>
	/// line1, line2 and line3 hold the current-language text. line1 is handed to the Sentence in
	/// GnomeSmashed, line2 is shown after the hit and line3 is shown as the shout during the hit.
	/// </summary>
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
	
	void Start ()
	{
		// Subscribing here pairs with the Unsubscribe in OnDestroy, so language changes reach this
		// object only while it exists.
		Hub.MessageBus.Subscribe((int)MessageTypes.LanguageChanged, this);
		TranslateText();

		speakAudio = dialogueHolder.GetComponent<DialogueAudio>();
		cursor = Camera.main.GetComponent<CursorManager>();
		if(cursor.FindIfControllerIsBeingUsed())
		{
			usingXbox = true;
		}
	}

	public void HandleMessage<T>(int messageType, T data) where T : struct
	{
		if (messageType == (int)Assets.Scripts.App.MessageTypes.LanguageChanged)
		{
			TranslateText();
		}
	}

	/// <summary>
	/// Copies one language's set into line1 to line3. If the language is none of the six listed,
	/// the lines keep whatever values they already had.
	/// </summary>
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
		Hub.MessageBus.Unsubscribe((int)Assets.Scripts.App.MessageTypes.LanguageChanged, this);
	}

	void Update ()
	{
		if (clickedOn)
		{
			CheckPlayerClicks();

			// Two distance bands run on the same frame. At 15 units this block runs once, locks
			// input and steers the player, while the next block waits until the player is within 5
			// units. At 4 units both blocks run in the same frame.
			if (tooLateToCancel == false && Vector3.Distance(myPlayer.transform.position, desiredPlayerLocation) <= 20)
			{
				EnableTrigger();
				tooLateToCancel = true;
				CameraInputChecker playerScript = Camera.main.GetComponent<CameraInputChecker>();
				playerScript.FreezePlayerInput();
				playerScript.SetPlayerDestination(desiredPlayerLocation);
			}
			// interactedWith makes sure the lock-down and the animation start only once per
			// approach; FreePlayer clears it again.
			if (Vector3.Distance (myPlayer.transform.position, desiredPlayerLocation) <= 5 && interactedWith == false)
			{
				CameraInputChecker playerScript = Camera.main.GetComponent<CameraInputChecker>();
				if(cursor.FindIfControllerIsBeingUsed())
				{
					ControllerMovement newPlayerScript = (ControllerMovement)myPlayer.GetComponent<ControllerMovement>();
					newPlayerScript.inputFrozen = true;
					newPlayerScript.autoAnimate = false;
				}
				else
				{
					playerScript.FreezePlayer();
					playerScript.enabled = false;
				}
				InventoryManager bounceToInvScript = (InventoryManager)inventoryManager.GetComponent<InventoryManager>();
				bounceToInvScript.HideYButton();
				bounceToInvScript.enabled = false;
				playerScript.StopFootStepsAudio();

				interactedWith = true;
				HideCursor();
				// Snaps the player exactly onto the target so the animation starts from the same
				// spot whichever band the player stopped in.
				myPlayer.transform.position = desiredPlayerLocation;
				PlayAnimation();
			}
		}
	}

	private void HideCursor()
	{
		CursorManager cursor = Camera.main.GetComponent<CursorManager>();
		cursor.HideCursor = true;
		cursor.HideHotSpots();
	}
	
	private void CheckPlayerClicks()
	{
		if (freeToCheckPlayerClicks)
		{
			// The ray comes from the on-screen joystick cursor when a controller was detected at
			// Start, and from the mouse position otherwise.
			Ray ray = new Ray();
			Vector2 joystickVec2Pos = new Vector2();

			if(usingXbox)
			{
				joystickVec2Pos = (Vector2)Camera.main.WorldToScreenPoint(cursor.joystickInput.position);
				ray = Camera.main.ScreenPointToRay(joystickVec2Pos);
			}
			else
			{
				ray = Camera.main.ScreenPointToRay(_inputWrapper.GetMousePosition());
			}
			// A mouse release over any collider other than the gnome, before the 20-unit band is
			// reached, cancels the approach. The Sentence is made available again and the
			// navigation path is cleared.
			if (Physics.Raycast(ray, out hit, 1000f))
			{
				if (_inputWrapper.GetKeyUp(KeyCode.Mouse0))
				{
					if (hit.transform.gameObject != this.gameObject)
					{
						if (tooLateToCancel == false)
						{
							EnableTrigger();
							Sentence cancelScript = GetComponent<Sentence>();
							cancelScript.notAvailable = false;
							clickedOn = false;
							StartCoroutine(ResetPlayer());
						}
					}
				}
			}
			// Holding the mouse or the "A" button over another object only re-enables the trigger
			// and does not cancel; nothing happens if the ray hits nothing within 1000 units.
			if (Physics.Raycast(ray, out hit, 1000f))
			{
				if (_inputWrapper.GetKey(KeyCode.Mouse0) ||
				    Input.GetButton("A"))
				{
					if (hit.transform.gameObject != this.gameObject)
					{
						EnableTrigger();
					}
				}
			}
		}
	}

	/// <summary>
	/// Clears the path after 0.1 seconds rather than at once, on the frame after the cancel.
	/// </summary>
	private IEnumerator ResetPlayer()
	{
		yield return new WaitForSeconds(0.1f);
		myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>().ResetPath();
	}

	public void ClickedOn()
	{
		clickedOn = true;
		StartCoroutine(DelayClicks());
	}

	private IEnumerator DelayClicks()
	{
		yield return new WaitForSeconds(0.3f);
		freeToCheckPlayerClicks = true;
	}

	/// <summary>
	/// Resets all three flags and undoes the lock from Update along the same controller or mouse
	/// branch, then restores the inventory. It ends by calling GnomeSmashed.
	/// </summary>
	private void FreePlayer()
	{
		clickedOn = false;
		interactedWith = false;
		tooLateToCancel = false;
		CameraInputChecker playerScript = Camera.main.GetComponent<CameraInputChecker>();
		if(cursor.FindIfControllerIsBeingUsed())
		{
			SynovoBigWorldMovement script = (SynovoBigWorldMovement)playerScript.Synovo.GetComponent<SynovoBigWorldMovement>();
			script.enabled = false;

			ControllerMovement newPlayerScript = (ControllerMovement)playerScript.Synovo.GetComponent<ControllerMovement>();
			newPlayerScript.inputFrozen = false;
			newPlayerScript.autoAnimate = false;
			newPlayerScript.OverrRideAnimation("Idle_DownLeftWithGear");
		}
		else
		{
			cursor.HideCursor = false;
			playerScript.UnFreezePlayerInput();
			playerScript.UnFreezePlayer();
			playerScript.enabled = true;
			playerScript.ReturnAnimationControl();
		}

		SynovoBigWorldMovement myScript = (SynovoBigWorldMovement)myPlayer.GetComponent<SynovoBigWorldMovement>();
		if(myScript.myShadowAnimation != null)
		{
			tk2dSpriteAnimator shadowAnimation = ((tk2dSpriteAnimator)myScript.myShadowAnimation.GetComponent<tk2dSpriteAnimator>());
			shadowAnimation.Play("Shadow_IdleDiagonal");
		}

		InventoryManager bounceToInvScript = (InventoryManager)inventoryManager.GetComponent<InventoryManager>();
		bounceToInvScript.ShowYButton();
		bounceToInvScript.enabled = true;
		GnomeSmashed();
	}

	/// <summary>
	/// Records gnomeBroken in GameProgress, turns on the exit, its hotspot and the barrier, and
	/// retags the gnome as "Sentence". It also rebuilds the Sentence with line1 in all six
	/// languages so later interactions speak it.
	/// </summary>
	public void GnomeSmashed()
	{
		Hub.Platform.UnlockAchievement(15, null);
		CursorManager cursor = Camera.main.GetComponent<CursorManager>();
		cursor.ShowHotSpots();
		GameProgress.current.gnomeBroken = true;
		Exit.transform.tag = "Exit";
		Exit.SetActive(true);
		exitHotSpot.SetActive(true);
		exitInputPopUp.GetComponent<InputPopUp>().typeOfObject = "Exit";
		this.gameObject.transform.tag = "Sentence";
		Sentence sayExit = GetComponent<Sentence>();
		sayExit.notAvailable = false;
		sayExit.ClearLines();
		sayExit.line1 = line1;

		sayExit.englishLine1 = englishLine1;
		sayExit.spanishLine1 = spanishLine1;
		sayExit.frenchLine1 = frenchLine1;
		sayExit.germanLine1 = germanLine1;
		sayExit.russianLine1 = russianLine1;
		sayExit.portugueseLine1 = portugueseLine1;

		// skipTime is copied from line1Timer, so both are 3 seconds.
		sayExit.line1Timer = 3;
		sayExit.normalLineNumber = 28;
		sayExit.skipTime = sayExit.line1Timer;
		sayExit.TranslateText();
		gnomeTrigger.SetActive(false);

		gnomeBarrier.SetActive(true);
	}

	public void DisableTrigger()
	{
		gnomeTrigger.SetActive(false);
	}

	public void EnableTrigger()
	{
		gnomeTrigger.SetActive(true);
	}

	/// <summary>
	/// The player is hidden while objectToAnimate plays the hit. HitCompleteDelegate is set as the
	/// completion callback, and it brings the player back.
	/// </summary>
	private void PlayAnimation()
	{
		SFXManager sfxManager = (SFXManager)sfx.GetComponent<SFXManager>();
		sfxManager.PlayDesiredSound(7);
		myPlayer.SetActive(false);
		objectToAnimate.SetActive(true);
		tk2dSpriteAnimator hitGnome = (tk2dSpriteAnimator)objectToAnimate.GetComponent<tk2dSpriteAnimator>();
		hitGnome.Play();
		gnomeSprite.SetActive(false);
		hitGnome.AnimationCompleted = this.HitCompleteDelegate;
		StartCoroutine(DelayShout());
	}

	/// <summary>
	/// Shows line3 from 0.9 seconds to 1.9 seconds after the animation starts, alongside dialogue
	/// clip 27.
	/// </summary>
	IEnumerator DelayShout()
	{
		Text text = textDisplayBox.GetComponent<Text>();
		yield return new WaitForSeconds(0.9f);
		text.text = line3;
		speakAudio = (DialogueAudio)dialogueHolder.GetComponent<DialogueAudio>();
		speakAudio.FindAndPlay(27);
		yield return new WaitForSeconds(1f);
		text.text = string.Empty;
	}

	/// <summary>
	/// Places the player at newPlayerPosition rather than at desiredPlayerLocation, and swaps in
	/// the headless gnome sprite.
	/// </summary>
	void HitCompleteDelegate(tk2dSpriteAnimator mySprite, tk2dSpriteAnimationClip clipId)
	{
		myPlayer.SetActive(true);
		objectToAnimate.SetActive(false);
		myPlayer.transform.position = newPlayerPosition;
		gnomeHeadlessSprite.SetActive(true);
		StartCoroutine(TalkBeforeFree());
	}

	/// <summary>
	/// line2 stays on screen for 4 seconds with clip 40. Control is returned only after the text is
	/// cleared.
	/// </summary>
	private IEnumerator TalkBeforeFree()
	{
		Camera.main.GetComponent<CameraInputChecker>().ForceAnimationOnPlayer("Idle_DownLeftWithGear");
		if(cursor.FindIfControllerIsBeingUsed())
		{
			myPlayer.GetComponent<ControllerMovement>().OverrRideAnimation("Idle_DownLeftWithGear");
		}
		Text text = textDisplayBox.GetComponent<Text>();
		text.text = line2;
		speakAudio.FindAndPlay(40);
		yield return new WaitForSeconds(4f);
		text.text = string.Empty;
		FreePlayer();
	}
}
