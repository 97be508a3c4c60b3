/*
 * Runs the shed light switch in a Unity scene. Once the switch is flagged as clicked, Update
 * tracks the player's walk to a fixed spot, locks input, and toggles the lights. Each toggle plays
 * a sound, swaps the player for a switch animation, and hands the rest to timed coroutines. The
 * on-sequence coroutines differ with powered: powered shows the lit objects and, the first time,
 * two dialogue lines, while unpowered flips the handle back and speaks line1 and line2. Saved
 * GameProgress flags set powered and lightsOn. A LanguageChanged subscription reselects the four
 * dialogue lines.
 */
using System.Collections;
using Assets.Scripts.App;
using Assets.Scripts.Utils;
using Pewter.Core;
using Pewter.Core.Messaging;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class ShedLightSwitch : MonoBehaviour, IMessageSubscriber {

	public Sprite onTexture;
	public Sprite offTexture;
	/// <summary>
	/// Set by ClickedOn. It is cleared by a cancelling click elsewhere or when a sequence's closing
	/// coroutine finishes.
	/// </summary>
	public bool clickedOn;
	public GameObject myPlayer;
	/// <summary>
	/// The player is frozen and steered here within 20 units, then snapped here and the switch
	/// pressed within 5 units.
	/// </summary>
	public Vector3 desiredPlayerLocation;
	/// <summary>
	/// The player is placed here only after the first powered turn-on dialogue.
	/// </summary>
	public Vector3 endPlayerLocation;
	public GameObject shedLightManager;

	public GameObject scaler;

	public AudioSource switchNoise;

	/// <summary>
	/// Decides whether turning on sticks; without power, SetBackToOff flips the switch back.
	/// </summary>
	public bool powered;
	/// <summary>
	/// Set once the player is within 20 units of desiredPlayerLocation; from then on, clicks
	/// elsewhere no longer cancel the approach.
	/// </summary>
	public bool tooLateToCancel;

	/// <summary>
	/// Set by PressedSwitch; it is true during the unpowered sequence until SetBackToOff clears it.
	/// </summary>
	public bool lightsOn;
	private RaycastHit hit;

	/// <summary>
	/// Shown while lit and hidden while dark; objectsToDeActivate gets the opposite state.
	/// </summary>
	public GameObject[] objectsToActivate;
	public GameObject[] objectsToDeActivate;
	public GameObject cursorHotSpot;
	private CursorManager cursor;

	/// <summary>
	/// Cached once in Start and read only by CheckPlayerClicks; the other methods query the cursor
	/// live.
	/// </summary>
	private bool usingXbox;
	public GameObject handleSprite;

	/// <summary>
	/// Stops Update from pressing the switch again on every frame while a sequence's coroutines are
	/// still running.
	/// </summary>
	private bool interactedWith;

	public GameObject textDisplayBox;
	private Text text;

	public GameObject puzzleOnFloor;
	public GameObject shelfDescriber;

	/// <summary>
	/// Makes only the first powered turn-on play the line3/line4 dialogue.
	/// </summary>
	private bool spokeAlready;
	public GameObject inputPopUp;

	public GameObject dialogueAudio;
	private DialogueAudio speakAudio;

	public GameObject sfxManager;
	private SFXManager sfx;

	public GameObject synovoLightSwitchOnAnimation;
	public GameObject synovoLightSwitchOffAnimation;

	public GameObject mouse;

	[Inject]
	private GameSettings _settings;

	[Inject]
	private InputWrapper _inputWrapper;

	/// <summary>
	/// line1 to line4 are filled by TranslateText from the per-language fields. line1 and line2 are
	/// spoken after an unpowered attempt, line3 and line4 after the first powered one.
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

	public string line4;
	public string englishLine4;

	public string spanishLine4;
	public string frenchLine4;

	public string germanLine4;
	public string russianLine4;
	public string portugueseLine4;



	// Use this for initialization
	void Start () {
		// Paired with the Unsubscribe in OnDestroy so the bus does not keep calling a destroyed
		// component.
		Hub.MessageBus.Subscribe((int)MessageTypes.LanguageChanged, this);

		sfx = sfxManager.GetComponent<SFXManager>();

		text = textDisplayBox.GetComponent<Text>();

		speakAudio = dialogueAudio.GetComponent<DialogueAudio>();

		// Camera.main must carry a CursorManager; every input and cursor step below depends on it.
		cursor = Camera.main.GetComponent<CursorManager>();

		if (cursor.UsingXboxController) {
			usingXbox = true;
		}

		// Saved state is restored only when an object tagged GameData exists; otherwise powered
		// and lightsOn keep their Inspector values.
		GameObject gameData = GameObject.FindGameObjectWithTag("GameData");
		if (gameData) {
			GameData data = gameData.GetComponent<GameData>();
			if (GameProgress.current.shedLightOn) {
				SpriteRenderer handle = handleSprite.GetComponent<SpriteRenderer>();
				handle.sprite = onTexture;
			}

			if (GameProgress.current.shedPowered) {
				powered = true;
			}

			if (GameProgress.current.shedLightOn) {
				lightsOn = true;
			}

		}

		// Runs after the restore so the lines match the current language before any dialogue can
		// play.
		TranslateText();
	
	}

	private void TranslateText()
	{
		// The zero language value selects the English lines. A language with no branch below
		// leaves line1 to line4 at their previous values.
		if (_settings.CurrentLanguage == 0)
		{
			line1 = englishLine1;
			line2 = englishLine2;
			line3 = englishLine3;
			line4 = englishLine4;
		}
		else if (_settings.CurrentLanguage == Language.Spanish)
		{
			line1 = spanishLine1;
			line2 = spanishLine2;
			line3 = spanishLine3;
			line4 = spanishLine4;
		}
		else if (_settings.CurrentLanguage == Language.French)
		{
			line1 = frenchLine1;
			line2 = frenchLine2;
			line3 = frenchLine3;
			line4 = frenchLine4;
		}
		else if (_settings.CurrentLanguage == Language.German)
		{
			line1 = germanLine1;
			line2 = germanLine2;
			line3 = germanLine3;
			line4 = germanLine4;
		}
		else if (_settings.CurrentLanguage == Language.Russian)
		{
			line1 = russianLine1;
			line2 = russianLine2;
			line3 = russianLine3;
			line4 = russianLine4;
		}
		else if (_settings.CurrentLanguage == Language.Portuguese)
		{
			line1 = portugueseLine1;
			line2 = portugueseLine2;
			line3 = portugueseLine3;
			line4 = portugueseLine4;
		}
	}

	/// <summary>
	/// Only the message type is checked; the payload is ignored.
	/// </summary>
	public void HandleMessage<T>(int messageType, T data) where T : struct
	{
		if (messageType == (int)MessageTypes.LanguageChanged)
		{
			TranslateText();
		}
	}

	public void OnDestroy()
	{
		Hub.MessageBus.Unsubscribe((int)MessageTypes.LanguageChanged, this);
	}

	/// <summary>
	/// Repeats the restore from Start after a scene load. It can only switch powered and lightsOn
	/// on, never off.
	/// </summary>
	void OnLevelWasLoaded() {
		GameObject gameData = GameObject.FindGameObjectWithTag("GameData");
		if (gameData) {
			GameData data = gameData.GetComponent<GameData>();
			if (GameProgress.current.shedLightOn) {
				SpriteRenderer handle = handleSprite.GetComponent<SpriteRenderer>();
				handle.sprite = onTexture;
			}

			if (GameProgress.current.shedPowered) {
				powered = true;
			}
			if (GameProgress.current.shedLightOn) {
				lightsOn = true;
			}

		}
	}
	
	// Update is called once per frame
	void Update () {
	
		// Runs each frame between ClickedOn and the press; interactedWith keeps the press from
		// repeating while coroutines play.
		if (clickedOn && !interactedWith) {
			if (!tooLateToCancel) {
				// For example, at 12 units away input is frozen and the player is auto-walked, but
				// the switch is not pressed until within 5 units.
				if (Vector3.Distance(myPlayer.transform.position, desiredPlayerLocation) <= 20.0f) {
					tooLateToCancel = true;
					CameraInputChecker playerStopper = Camera.main.GetComponent<CameraInputChecker>();

					playerStopper.FreezePlayerInput();
					playerStopper.SetPlayerDestination(desiredPlayerLocation);
				}
			}

			// Checked every approach frame so a click elsewhere can still cancel before
			// tooLateToCancel is set.
			CheckPlayerClicks();
			// The snap makes the switch animation line up with the player's exact position.
			if (Vector3.Distance(myPlayer.transform.position, desiredPlayerLocation) <= 5.0f) {


				myPlayer.transform.position = desiredPlayerLocation;

				CameraInputChecker playerStopper = Camera.main.GetComponent<CameraInputChecker>();
				// Controller play only stops auto-animation; mouse play freezes both input and the
				// player.
				if (cursor.UsingXboxController) {

					ControllerMovement controllerMove = myPlayer.GetComponent<ControllerMovement>();
					controllerMove.autoAnimate = false;
				} else {
					playerStopper.FreezePlayerInput();
					playerStopper.FreezePlayer();
				}
				cursor.HideCursor = true;
				cursor.HideHotSpots();
				cursor.HideInventoryY(true);

				PressedSwitch();
				// Set after the press so Update skips this block until a closing coroutine clears
				// it.
				interactedWith = true;
				tooLateToCancel = true;
			}
		}

	}

	/// <summary>
	/// The same sound plays for both directions, and lightsOn flips before any coroutine has run.
	/// </summary>
	private void PressedSwitch() {
		sfx.PlayDesiredSound(3);

		if (lightsOn) {
			TurnLightsOff();

			lightsOn = false;
		} else {
			TurnLightsOn();

			lightsOn = true;
		}
	}

	/// <summary>
	/// Hides the player behind the off animation and hides the handle. DelayTextureSwapOff then
	/// restores both after 2.4 seconds.
	/// </summary>
	private void TurnLightsOff() {
		// We have to adjust how we do things depending on how our player is controlled.
		myPlayer.transform.position = desiredPlayerLocation;
		CameraInputChecker playerStopper = Camera.main.GetComponent<CameraInputChecker>();
		if (cursor.UsingXboxController) {
			SynovoBigWorldMovement synovoBigWorldMovement = myPlayer.GetComponent<SynovoBigWorldMovement>();
			synovoBigWorldMovement.enabled = false;

			ControllerMovement controllerMove = myPlayer.GetComponent<ControllerMovement>();
			controllerMove.autoAnimate = false;
		}



		// The player object stays inactive until a coroutine reactivates it; the animation object
		// stands in meanwhile.
		myPlayer.SetActive(false);
		synovoLightSwitchOffAnimation.SetActive(true);
		tk2dSpriteAnimator animator = synovoLightSwitchOffAnimation.GetComponent<tk2dSpriteAnimator>();
		animator.Play();


		SpriteRenderer handle = handleSprite.GetComponent<SpriteRenderer>();
		handle.enabled = false;
		StartCoroutine(DelayTextureSwapOff());
	}

	/// <summary>
	/// Same hand-off as TurnLightsOff. The lit objects appear only when powered; otherwise
	/// SetBackToOff runs alongside DelayTextureSwapOn.
	/// </summary>
	private void TurnLightsOn() {

		// We have to adjust how we do things depending on how our player is controlled.
		myPlayer.transform.position = desiredPlayerLocation;

		CameraInputChecker playerStopper = Camera.main.GetComponent<CameraInputChecker>();
		if (cursor.UsingXboxController) {
			SynovoBigWorldMovement synovoBigWorldMovement = myPlayer.GetComponent<SynovoBigWorldMovement>();
			synovoBigWorldMovement.enabled = false;

			ControllerMovement controllerMove = myPlayer.GetComponent<ControllerMovement>();
			controllerMove.autoAnimate = false;

		}


		myPlayer.SetActive(false);
		synovoLightSwitchOnAnimation.SetActive(true);
		tk2dSpriteAnimator animator = synovoLightSwitchOnAnimation.GetComponent<tk2dSpriteAnimator>();
		animator.Play();


		SpriteRenderer handle = handleSprite.GetComponent<SpriteRenderer>();
		handle.enabled = false;
		StartCoroutine(DelayTextureSwapOn());

		if (powered) {
			TurnOnObjectsInTheDark();
		} else {
			StartCoroutine(SetBackToOff());
		}
	}


	/// <summary>
	/// Timeline: at 1.4 s the objects go dark and the handle shows offTexture, and at 2.4 s the
	/// player and input come back.
	/// </summary>
	private IEnumerator DelayTextureSwapOff() {
		yield return new WaitForSeconds(1.4f);
		TurnOffObjectsInTheDark();
		SpriteRenderer handle = handleSprite.GetComponent<SpriteRenderer>();
		handle.sprite = offTexture;
		handle.enabled = true;

		ShedLightSceneManager shed = shedLightManager.GetComponent<ShedLightSceneManager>();
		// Tells the scene manager only once the visuals have switched.
		shed.LightsGotTurnedOff();

		yield return new WaitForSeconds(1.0f);
		myPlayer.SetActive(true);
		synovoLightSwitchOnAnimation.SetActive(false);
		synovoLightSwitchOffAnimation.SetActive(false);

		CameraInputChecker playerStopper = Camera.main.GetComponent<CameraInputChecker>();
		if (cursor.UsingXboxController) {
			ControllerMovement controllerMove = myPlayer.GetComponent<ControllerMovement>();
			controllerMove.nav.ResetPath();
			controllerMove.OverrRideAnimation("Idle_UpLeft");
			controllerMove.CheckAnimation();
			controllerMove.inputFrozen = false;

			if (inputPopUp) {
				InputPopUp popUp = inputPopUp.GetComponent<InputPopUp>();
				popUp.Restore();
			}
		} else {
			cursor.HideCursor = false;

			playerStopper.UnFreezePlayerInput();
			playerStopper.UnFreezePlayer();

			playerStopper.ForceAnimationOnPlayer("Idle_UpLeft");
		}

		cursor.ShowHotSpots();
		cursor.ShowInventoryY(true);

		clickedOn = false;
		tooLateToCancel = false;
		interactedWith = false;
	}

	/// <summary>
	/// With power, the handle shows onTexture at 1.5 s and control returns at 3.1 s on repeat
	/// presses. Without power, this only sets the sprite, and SetBackToOff does the rest.
	/// </summary>
	private IEnumerator DelayTextureSwapOn() {
		yield return new WaitForSeconds(1.5f);
		SpriteRenderer handle = handleSprite.GetComponent<SpriteRenderer>();
		handle.sprite = onTexture;
		handle.enabled = true;

		if (powered) {
			ShedLightSceneManager shed = shedLightManager.GetComponent<ShedLightSceneManager>();
			shed.LightGotTurnedOn();

			// On the first powered press, DelayTextGoingBlank restores control, so this branch
			// returns nothing itself.
			if (!spokeAlready) {
				StartCoroutine(DelayTextGoingBlank(3.0f));
				spokeAlready = true;
			} else {

				yield return new WaitForSeconds(1.6f);
				myPlayer.SetActive(true);
				synovoLightSwitchOffAnimation.SetActive(false);
				synovoLightSwitchOnAnimation.SetActive(false);
				
				CameraInputChecker playerStopper = Camera.main.GetComponent<CameraInputChecker>();
				if (cursor.UsingXboxController) {
					ControllerMovement controllerMove = myPlayer.GetComponent<ControllerMovement>();
					controllerMove.inputFrozen = false;
					controllerMove.nav.ResetPath();
					controllerMove.OverrRideAnimation("Idle_UpLeft");
					controllerMove.CheckAnimation();

					if (inputPopUp) {
						InputPopUp popUp = inputPopUp.GetComponent<InputPopUp>();
						popUp.Restore();
					}
				} else {

					playerStopper.UnFreezePlayerInput();
					playerStopper.UnFreezePlayer();
					playerStopper.ForceAnimationOnPlayer("Idle_UpLeft");
					cursor.HideCursor = false;
				}
				cursor.ShowHotSpots();
				cursor.ShowInventoryY(true);

				clickedOn = false;
				tooLateToCancel = false;
				interactedWith = false;
			}
		}
	}

	/// <summary>
	/// Runs alongside DelayTextureSwapOn. Trace: sound at 1.7 s, and at 3.0 s the handle reverts
	/// and the player returns. line1 then shows until 7.0 s and line2 until 11.0 s, after which
	/// input is restored.
	/// </summary>
	private IEnumerator SetBackToOff() {
		CameraInputChecker playerStopper = Camera.main.GetComponent<CameraInputChecker>();

		yield return new WaitForSeconds(1.7f);

		sfx.PlayDesiredSound(3);

		yield return new WaitForSeconds(1.3f);
		SpriteRenderer handle = handleSprite.GetComponent<SpriteRenderer>();
		handle.sprite = offTexture;

		synovoLightSwitchOffAnimation.SetActive(false);
		synovoLightSwitchOnAnimation.SetActive(false);


		myPlayer.SetActive(true);

		playerStopper.ForceAnimationOnPlayer("Idle_UpLeft");

		speakAudio.FindAndPlay(4);
		text.text = line1;
		yield return new WaitForSeconds(4.0f);
		text.text = line2;
		yield return new WaitForSeconds(4.0f);
		text.text = string.Empty;

		ControllerMovement move = myPlayer.GetComponent<ControllerMovement>();
		move.inputFrozen = false;
		// nav is reassigned from the NavMeshAgent before ResetPath is called on it.
		move.nav = myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>();
		move.nav.ResetPath();
		move.OverrRideAnimation("Idle_UpLeft");
		move.CheckAnimation();

 


		// Branches on FindIfControllerIsBeingUsed rather than UsingXboxController, so the choice
		// reflects the input in use at this moment.
		if (cursor.FindIfControllerIsBeingUsed()) {
			move.enabled = true;
			cursor.enabled = false;
			cursor.HideCursor = true;


			if (inputPopUp) {
				InputPopUp popUp = inputPopUp.GetComponent<InputPopUp>();
				popUp.Restore();
			}
		} else {

			playerStopper.UnFreezePlayerInput();
			playerStopper.UnFreezePlayer();
			playerStopper.ForceAnimationOnPlayer("Idle_UpLeft");			
			cursor.HideCursor = false;
			cursor.ShowHotSpots();
		}

		cursor.ShowInventoryY(true);
		clickedOn = false;
		tooLateToCancel = false;
		interactedWith = false;
		// Cleared because PressedSwitch set it true, so the next press tries to turn the lights on
		// again.
		lightsOn = false;
	}

	/// <summary>
	/// The floor puzzle collider and the shelf describer change only when their GameProgress flags
	/// are set.
	/// </summary>
	private void TurnOffObjectsInTheDark() {
		foreach (GameObject item in objectsToActivate) {
			item.SetActive(false);
		}
		foreach (GameObject item in objectsToDeActivate) {
			item.SetActive(true);
		}
		if (GameProgress.current.puzzleOnFloor) {
			puzzleOnFloor.transform.GetComponent<Collider>().enabled = false;
		}

		if (GameProgress.current.brokeShelves) {
			shelfDescriber.SetActive(false);
		}
	}
	private void TurnOnObjectsInTheDark() {
		foreach (GameObject item in objectsToActivate) {
			item.SetActive(true);
		}
		foreach (GameObject item in objectsToDeActivate) {
			item.SetActive(false);
		}
		if (GameProgress.current.puzzleOnFloor) {
			puzzleOnFloor.transform.GetComponent<Collider>().enabled = true;
		}

		if (GameProgress.current.brokeShelves) {
			shelfDescriber.SetActive(true);
		}
	}

	/// <summary>
	/// Timeline after the 1.5 s sprite swap: line3 for 4.6 s, then the mouse appears with line4 for
	/// 6.5 s. Control returns about 12.6 s after the press.
	/// </summary>
	private IEnumerator DelayTextGoingBlank(float timer) {

		speakAudio.FindAndPlay(3);
		text.text = line3;
		yield return new WaitForSeconds(4.6f);
		mouse.SetActive(true);
		text.text = line4;
		yield return new WaitForSeconds(6.5f);
		text.text = string.Empty;

		CameraInputChecker playerStopper = Camera.main.GetComponent<CameraInputChecker>();

		// Moves the player to endPlayerLocation before reactivating it, so it reappears there
		// rather than at the switch.
		myPlayer.transform.position = endPlayerLocation;


		ControllerMovement move = myPlayer.GetComponent<ControllerMovement>();
		move.OverrRideAnimation("Idle_UpLeft");
		move.inputFrozen = false;

 


		// With a controller, the big-world movement is disabled and ControllerMovement drives the
		// player with the cursor off; otherwise mouse control is unfrozen.
		if (cursor.FindIfControllerIsBeingUsed()) {
			myPlayer.GetComponent<SynovoBigWorldMovement>().enabled = false;
			move.enabled = true;
			cursor.HideCursor = true;
			cursor.enabled = false;

			if (inputPopUp) {
				InputPopUp popUp = inputPopUp.GetComponent<InputPopUp>();
				popUp.Restore();
			}
		} else {
			cursor.HideCursor = false;
			playerStopper.UnFreezePlayerInput();
			playerStopper.UnFreezePlayer();
			cursor.ShowHotSpots();
			playerStopper.ForceAnimationOnPlayer("Idle_UpLeft");
		}
		synovoLightSwitchOffAnimation.SetActive(false);
		synovoLightSwitchOnAnimation.SetActive(false);
		myPlayer.SetActive(true);
		cursor.ShowInventoryY(true);
		clickedOn = false;
		tooLateToCancel = false;
		interactedWith = false;
	}

	/// <summary>
	/// Casts from the joystick cursor or from the mouse position. Holding the left button over any
	/// hit other than this object cancels the approach, but only before tooLateToCancel is set and
	/// only if the ray hits something within 1000 units.
	/// </summary>
	public void CheckPlayerClicks() {
		Ray ray = new Ray();
		if (usingXbox) {
			Vector2 screenPosition = Camera.main.WorldToScreenPoint(cursor.joystickInput.position);
			ray = Camera.main.ScreenPointToRay(screenPosition);

		} else {
			ray = Camera.main.ScreenPointToRay(_inputWrapper.GetMousePosition());

		}

		if (Physics.Raycast(ray, out hit, 1000.0f)) {
			if (_inputWrapper.GetKey(KeyCode.Mouse0)) {
				if (hit.transform.gameObject != gameObject) {
					if (!tooLateToCancel) {
						clickedOn = false;
						StartCoroutine(ResetPlayer());
					}
				}
			}
		}

	}

	/// <summary>
	/// The 0.1 s delay lets the click that cancelled be handled first; clearing the path then stops
	/// the walk toward the switch.
	/// </summary>
	private IEnumerator ResetPlayer() {
		yield return new WaitForSeconds(0.1f);
		myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>().ResetPath();
	}

	/// <summary>
	/// Arms the approach sequence that Update runs each frame.
	/// </summary>
	public void ClickedOn() {
		clickedOn = true;
	}

	private void HitCompleteDelegate(tk2dSpriteAnimator mySprite, tk2dSpriteAnimationClip clipId) {
		switch (clipId.name) {
		case "":

			break;

		default:
			break;
		}
	}
	

}
