/*
 * Sets up the shed scene from the saved GameProgress flags and keeps its on-screen strings and
 * puzzle-box text in the current language. Start subscribes to LanguageChanged, caches the
 * dialogue audio and text components, applies the progress flags and then translates; OnDestroy
 * removes the subscription. PuzzleBoxCloseUp freezes input, shows two translated lines over a
 * close-up camera position, then starts the pick-up animation, and HitCompleteDelegate restores
 * the player and control when that clip finishes. When the flags say the player is arriving back
 * from the machine, StopControl and ArrivingBackScene play the return sequence instead of leaving
 * the player in control.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Assets.Scripts.App;
using Pewter.Core;
using Pewter.Core.Messaging;
using Zenject;

public class ShedSceneManager : MonoBehaviour, IMessageSubscriber {

	private GameData data;

	public GameObject gameData;

	public GameObject darkness;
	public GameObject shedSwitch;
	public GameObject pitchFork;
	public GameObject Shelves;
	public GameObject objectsInTheLight;
	public GameObject ClickDescribeDarkness;
	public GameObject puzzleBox;
	public GameObject MachineDoor;
	public GameObject MachineKeyHole;
	public GameObject MachineDoorAnimation;
	public GameObject puzzleBoxOnFloor;
	public GameObject shelfBreak;
	public GameObject shelfBreakDescriber;
	public GameObject Synovo;
	public GameObject DougalWithNote;
	public GameObject Exit;
	public GameObject Mayor;
	public GameObject DougalAttacking;
	public GameObject labSynovoEnteringMachine;
	public GameObject SynovoGetOutOfMachine;

	public GameObject ambienceBeforePower;
	public GameObject ambienceAfterLightsOn;



	public GameObject dialogueHolder;
	private DialogueAudio speak;

	public GameObject textDisplayBox;
	private Text text;

	public GameObject synovoPickUpAnimation;

	[Inject]
	private GameSettings _settings;

	/// <summary>
	/// TranslateText overwrites line1, line2 and boxLine from the per-language fields, so any
	/// inspector values on these three are replaced when Start runs and again on each language
	/// change.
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

	/// <summary>
	/// boxText must carry a Text component, because TranslateText writes boxLine into it and
	/// switches its font.
	/// </summary>
	public GameObject boxText;
	public string boxLine;
	public string englishBoxLine;
	public string spanishBoxLine;
	public string germanBoxLine;
	public string russianBoxLine;
	public string portugueseBoxLine;
	public string frenchBoxLine;

	public Font bitter;
	public Font poetson;
	public Font puzzleBoxFont;

	public GameObject bumperToAdjust;

	/// <summary>
	/// speak and text are cached here because PuzzleBoxCloseUp uses both, so that coroutine depends
	/// on Start having run.
	/// </summary>
	void Start () {
		Cursor.visible = false;
		Hub.MessageBus.Subscribe((int)MessageTypes.LanguageChanged, this);
		speak = dialogueHolder.GetComponent<DialogueAudio> ();
		text = textDisplayBox.GetComponent<Text>();

		SetUpComponents();
		TranslateText();
	}

	public static void __Compile() {
		new ShedSceneManager().HandleMessage<Language>(-1, Language.English);
	}

	/// <summary>
	/// Only LanguageChanged is handled, and its payload is ignored; the language is reread from
	/// _settings inside TranslateText.
	/// </summary>
	public void HandleMessage<T>(int messageType, T data) where T : struct {
		if (messageType == (int)MessageTypes.LanguageChanged) {
			TranslateText();
		}
	}


	/// <summary>
	/// Russian takes the russian strings and the bitter font, and the other five languages use
	/// puzzleBoxFont. A language matching no branch keeps the previous strings and font, though
	/// boxText is still given the current boxLine.
	/// </summary>
	private void TranslateText() {
		if (_settings.CurrentLanguage == Language.English) {
			line1 = englishLine1;
			line2 = englishLine2;
			boxLine = englishBoxLine;
			ChangeBoxToNonRussianFont();
		} else if (_settings.CurrentLanguage == Language.Spanish) {
			line1 = spanishLine1;
			line2 = spanishLine2;
			boxLine = spanishBoxLine;
			ChangeBoxToNonRussianFont();
		} else if (_settings.CurrentLanguage == Language.French) {
			line1 = frenchLine1;
			line2 = frenchLine2;
			boxLine = frenchBoxLine;
			ChangeBoxToNonRussianFont();
		} else if (_settings.CurrentLanguage == Language.German) {
			line1 = germanLine1;
			line2 = germanLine2;
			boxLine = germanBoxLine;
			ChangeBoxToNonRussianFont();
		} else if (_settings.CurrentLanguage == Language.Russian) {
			line1 = russianLine1;
			line2 = russianLine2;
			boxLine = russianBoxLine;
			ChangeBoxToRussianFont();
		} else if (_settings.CurrentLanguage == Language.Portuguese) {
			line1 = portugueseLine1;
			line2 = portugueseLine2;
			boxLine = portugueseBoxLine;
			ChangeBoxToNonRussianFont();
		}

		boxText.GetComponent<Text>().text = boxLine;
	}

	/// <summary>
	/// Removes the subscription made in Start, so the bus does not keep calling this component
	/// after it is destroyed.
	/// </summary>
	void OnDestroy() {
		Hub.MessageBus.Unsubscribe((int)MessageTypes.LanguageChanged, this);
	}

	private void ChangeBoxToRussianFont() {
		boxText.GetComponent<Text>().font = bitter;
	}

	private void ChangeBoxToNonRussianFont() {
		boxText.GetComponent<Text>().font = puzzleBoxFont;
	}

	/// <summary>
	/// Reruns the same flag-driven setup when a level loads, in addition to the call from Start.
	/// </summary>
	void OnLevelWasLoaded(){
		SetUpComponents();
	}
	
	private void SetUpComponents() {
		AdjustSceneBasedOnGameData();
	}
	
	/// <summary>
	/// A missing GameProgress.current is replaced by a new GameProgress, so a fresh game is built
	/// from default flags. Each flag is checked on its own, so several can apply together; for
	/// example, puzzleOnFloor true with hasPuzzleForLily false shows the floor box and hides the
	/// shelf box.
	/// </summary>
	private void AdjustSceneBasedOnGameData(){
		if (GameProgress.current == null) {
			GameProgress.current = new GameProgress();
		}

		// Exactly one of the two ambience objects is switched on here; neither one is switched
		// off.
		if (GameProgress.current.shedLightOn) {
			ambienceAfterLightsOn.SetActive(true);
		} else {
			ambienceBeforePower.SetActive(true);
		}

		if (GameProgress.current.hasPoker || GameProgress.current.usedPoker ){
			pitchFork.SetActive (false);
		}
		
		if(GameProgress.current.shedPowered){
			ShedLightSwitch lightSwitch = shedSwitch.GetComponent<ShedLightSwitch>();
			lightSwitch.powered = true;
		}
		
		if(GameProgress.current.shedLightOn){
			objectsInTheLight.SetActive(true);
			ClickDescribeDarkness.SetActive(false);
			// The Razer-tagged object is optional; when it exists, its effect is set to all yellow
			// to match the lit shed.
			GameObject razerStuff = GameObject.FindGameObjectWithTag("Razer");
			if (razerStuff != null) {
				razerStuff.GetComponent<RazerEffect>().SetAllYellow();
			}
		} else {
			objectsInTheLight.SetActive(false);
			ClickDescribeDarkness.SetActive(true);
		}
		
		if(GameProgress.current.brokeShelves){
			tk2dSpriteAnimator shelfBreakAnim = shelfBreak.GetComponent<tk2dSpriteAnimator>();
			shelfBreakAnim.Play();
			shelfBreakDescriber.SetActive(true);
		}

		if (GameProgress.current.machineDoorOpen) {
			this.MachineDoor.SetActive(false);
			this.MachineKeyHole.SetActive(true);
			MachineDoorAnimation.SetActive(false);
		}
		
		//Main puzzle box
		if (GameProgress.current.puzzleOnFloor && !GameProgress.current.hasPuzzleForLily) {
			puzzleBoxOnFloor.SetActive(true);
			puzzleBox.SetActive(false);
		}

		if (GameProgress.current.hasPuzzleForLily || GameProgress.current.givenPuzzleForLily) {
			puzzleBox.SetActive(false);
		}

		// This check comes last, so the arrival sequence runs after every other flag has already
		// been applied to the scene.
		if (GameProgress.current.arrivingBackInShed) {
			ArrivalFromMachine();
		}

	}

	/// <summary>
	/// Must be run with StartCoroutine. Timings: text appears 0.1 s after dialogue clip 14 starts,
	/// line2 follows 3.6 s later, and the text clears 3.2 s after that, giving about 6.9 s of
	/// captions.
	/// </summary>
	public IEnumerator PuzzleBoxCloseUp() {
		Camera.main.transform.position = new Vector3 (-130.2f, 57f, -317.7f);
		CameraInputChecker stop2 = Camera.main.transform.GetComponent<CameraInputChecker>();
		stop2.enabled = false;
		CameraFollow bump = Camera.main.GetComponent<CameraFollow>();
		if(bump.currentBumper != null){
			CameraBumpMove bumper = bump.currentBumper.GetComponent<CameraBumpMove>();
			bumper.StopMoving();
		}

		CursorManager cursor = Camera.main.GetComponent<CursorManager>();


		ControllerMovement cont = Synovo.GetComponent<ControllerMovement>();
		SynovoBigWorldMovement stop = Synovo.GetComponent<SynovoBigWorldMovement>();
		cont.enabled = false;
		cont.inputFrozen = true;
		stop.enabled = false;
		stop.inputFrozen = true;

		speak.FindAndPlay(14);
		yield return new WaitForSeconds (0.1f);

		text.text = line1;

		yield return new WaitForSeconds (3.6f);
		text.text = line2;

		yield return new WaitForSeconds (3.2f);
		text.text = string.Empty;
		Camera.main.transform.position = new Vector3 (55f, 57f, -82f);

		// A controller re-enables only ControllerMovement. Otherwise the cursor is unhidden and
		// both SynovoBigWorldMovement and the camera's CameraInputChecker are turned back on.
		if(cursor.FindIfControllerIsBeingUsed()){
			cursor.SetXboxCursorToCentre();
			cont.enabled = true;
		} else {
			cursor.HideCursor = false;
			stop.enabled = true;
			stop2.enabled = true;
			
		}

		cursor.SetXboxCursorToCentre();
		puzzleBoxOnFloor.SetActive (false);
		stop.inputFrozen = false;
		cont.inputFrozen = false;

		stop.animationOveride = false;

		// Synovo stays hidden while the pick-up animation plays; HitCompleteDelegate shows it
		// again when the "PickUpPuzzleEnd" clip completes.
		Synovo.SetActive (false);
		synovoPickUpAnimation.SetActive (true);
		synovoPickUpAnimation.GetComponent<Renderer> ().enabled = true;
		synovoPickUpAnimation.GetComponent<tk2dSpriteAnimator> ().Play ("PickUpPuzzleEnd");

		// Assigning to AnimationCompleted replaces any handler already set on this animator rather
		// than adding one.
		synovoPickUpAnimation.GetComponent<tk2dSpriteAnimator> ().AnimationCompleted = HitCompleteDelegate;

		yield return new WaitForSeconds (1f);

		cursor.ShowInventoryY(true);

		cursor.Inventory.GetComponent<InventoryManager>().DisplayInventory();
	}

	private void ArriveForEnding() {
		Synovo.transform.position = new Vector3(76f, -2.3f, -108.2f);
		CameraInputChecker checkInput = Camera.main.GetComponent<CameraInputChecker>();
		checkInput.SetPlayerDestination(new Vector3(76f, -2.3f, -108.2f));
		puzzleBox.SetActive (false);
		this.MachineDoor.SetActive (false);
		MachineDoorAnimation.SetActive (false);
		pitchFork.SetActive (false); 
		Camera.main.transform.position = new Vector3 (55f, 57f, -82f);
		Mayor.SetActive (true);
	}

	private void ArrivalFromMachine() {
		StopControl ();
		StartCoroutine (ArrivingBackScene ());
	}

	/// <summary>
	/// Reverses StopControl: shows hotspots and inventory, re-enables the cursor manager and the
	/// controller cursor object, and unfreezes the player and its input through CameraInputChecker.
	/// </summary>
	private void ReturnControl() {
		CursorManager cursor = Camera.main.GetComponent<CursorManager> ();
		CameraInputChecker checker = Camera.main.GetComponent<CameraInputChecker> ();

		cursor.ShowHotSpots ();
		cursor.ShowInventoryY (true);
		cursor.enabled = true;
		cursor.XboxController.SetActive (true);
		checker.UnFreezePlayer ();
		cursor.SetXboxCursorToCentre ();
		checker.UnFreezePlayerInput ();
		checker.enabled = true;
	}

	/// <summary>
	/// Hides hotspots and inventory, disables the cursor manager, and freezes the player and its
	/// input before disabling CameraInputChecker itself.
	/// </summary>
	private void StopControl() {
		CursorManager cursor = Camera.main.GetComponent<CursorManager> ();
		cursor.HideHotSpots ();
		cursor.HideInventoryY (true);
		cursor.enabled = false;
		CameraInputChecker checker = Camera.main.GetComponent<CameraInputChecker> ();
		checker.FreezePlayer ();
		checker.FreezePlayerInput ();
		checker.enabled = false;
	}

	/// <summary>
	/// Shows the machine-entering animation for 2.5 s with the camera at the machine, then starts
	/// the exit animation, returns the camera and places Synovo at the same spot the puzzle
	/// close-up returns to. The Exit loader is pointed at "ArthursRoom" but left inactive.
	/// </summary>
	private IEnumerator ArrivingBackScene() {

		Synovo.SetActive(false);
		tk2dSpriteAnimator anim = labSynovoEnteringMachine.GetComponent<tk2dSpriteAnimator>();
		anim.Play ();

		Camera.main.transform.position = new Vector3 (62.8f, 57f, 128f);

		yield return new WaitForSeconds(2.5f);

		SynovoGetOutOfMachine.SetActive (true);
		tk2dSpriteAnimator play = SynovoGetOutOfMachine.GetComponent<tk2dSpriteAnimator> ();

		play.Play ();

		play.AnimationCompleted = HitCompleteDelegate;

		// The parallax offsets are reset after the camera jumps back, so the layers are measured
		// from the new position.
		tk2dParallaxCamera offset = Camera.main.GetComponent<tk2dParallaxCamera>();


		Camera.main.transform.position = new Vector3 (55f, 57f, -82f);

		offset.ResetOffsets ();


		Synovo.transform.position = new Vector3(76f, -2.3f, -108.2f);
		DougalWithNote.SetActive (true);

		puzzleBox.SetActive (false);
		this.MachineDoor.SetActive (false);
		MachineDoorAnimation.SetActive (false);
		pitchFork.SetActive (false); 
		Camera.main.transform.position = new Vector3 (55f, 57f, -82f);

		BigWorldLevelLoader change = Exit.GetComponent<BigWorldLevelLoader>();
		change.level = "ArthursRoom";
		Exit.SetActive (false);
	}

	private IEnumerator OpeningLinesLightFirstTime () {
		yield return new WaitForSeconds(2f);
	}
	
	/// <summary>
	/// Acts only on the clip named "PickUpPuzzleEnd"; any other clip name, including the clip from
	/// ArrivingBackScene, falls through and does nothing. For the pick-up it swaps the animation
	/// object back to Synovo, forces the "Settle_UpRight" pose and then returns control.
	/// </summary>
	private void HitCompleteDelegate(tk2dSpriteAnimator mySprite, tk2dSpriteAnimationClip clipId) {
		switch(clipId.name) {
		case "PickUpPuzzleEnd":
			synovoPickUpAnimation.SetActive(false);
			Synovo.SetActive(true);
			Camera.main.GetComponent<CameraInputChecker>().ForceAnimationOnPlayer("Settle_UpRight");
			ReturnControl();
			break;
		}
	}
}
