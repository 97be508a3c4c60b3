/*
 * Runs the lab scene, choosing in Start between a first-arrival intro and restoring a later visit
 * from GameProgress.current (key slots, door, lights, music). The intro starts in FromMachine with
 * timed coroutines. The tk2d completion callback HitCompleteDelegate then chains DelayFaceFlat,
 * the press that Update waits for, SecondAudioTimer and FreakOut, and FreePlayer finally hands
 * control back. lightsAreOn is set by TurnOnTheLights, cleared by TurnOffTheLights and checked by
 * CheckIfDoorCanOpen before the door opens. Subtitles line1 to line7 are copied from the
 * per-language fields at Start and on each LanguageChanged message.
 */
using System;
using System.Collections;
using Assets.Scripts.App;
using Pewter.Core;
using Pewter.Core.Messaging;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Zenject;

public class LabSceneManager : MonoBehaviour, IMessageSubscriber
{
	public GameObject synovo;

	public GameObject shadow;

	public GameObject dialogueAudioHolder;

	private DialogueAudio dialogueAudio;

	public GameObject synovoFromMachine;

	public GameObject exit;

	public GameObject exitClickDescriber;

	public GameObject ArthursStuff;

	public GameObject inputPopUpArthursStuff;

	public GameObject ArthursStuffAfterOrbTaken;

	/// <summary>
	/// Gate for Update: true only after DelayFaceFlat finishes, and cleared again on the first
	/// accepted press so the get-up sequence starts once.
	/// </summary>
	private bool faceFlat;

	public GameObject xboxController;

	public GameObject slotEmpty;

	public GameObject slotUsed;

	public GameObject machineDoor;

	public GameObject textDisplayBox;

	public GameObject lightParticle;

	public GameObject dustParticle;

	private Text text;

	public GameObject picturesOfLights;

	public GameObject glowButtons;

	public GameObject floorLights;

	public GameObject doorOpeningEffects;

	public bool lightsAreOn;

	public GameObject glowButtonsOrange;

	/// <summary>
	/// Sprites for the orange glow buttons: DelayingLightsOff steps 2 then 1 as a countdown, and 3
	/// is the state the sprite is reset to afterwards.
	/// </summary>
	public Sprite glowButtons3;

	public Sprite glowButtons2;

	public Sprite glowButtons1;

	public GameObject blueGlowButtons;

	public GameObject blueSlotMachine;

	public GameObject shaker;

	public GameObject exitTalkTrigger;

	public GameObject SFX;

	public GameObject Ambience;

	public GameObject Ambience2;

	public GameObject labSlotOrange;

	public GameObject labSlotBlue;

	public GameObject orbInOrange;

	public GameObject swampAmbience;

	public GameObject orbInBlue;

	public GameObject backupLights;

	public GameObject doorFXHold;

	public GameObject doorFXFail;

	public GameObject doorFXStarting;

	[Inject]
	private GameSettings _settings;

	/// <summary>
	/// The line1 to line7 fields hold the subtitle currently shown; TranslateText overwrites them,
	/// so values set on these fields directly are replaced whenever a supported language is active.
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

	public GameObject labMusic;

	public GameObject labMusicProgress;

	public GameObject labMusicFinished;

	/// <summary>
	/// Counts TurnOnTheLights calls on this instance only, starting at zero each time the scene
	/// loads; LabDoorOpen's achievement condition reads it.
	/// </summary>
	private int _numTimesOrbPlaced;

	public GameObject[] glowLights;
	private void Start()
	{
		Cursor.visible = false;
		Hub.MessageBus.Subscribe((int)MessageTypes.LanguageChanged, this);
		TranslateText();
		// Creating progress here keeps every later GameProgress.current read in Start from
		// dereferencing null.
		if (GameProgress.current == null)
		{
			GameProgress.current = new GameProgress();
		}
		text = textDisplayBox.GetComponent<Text>();
		
		// Intro runs only when the player has neither arrived before nor holds the key;
		// arrivedInLab is set at once so a reload takes the restore branch.
		if(!GameProgress.current.arrivedInLab && !GameProgress.current.hasLabDoorKey)
		{
			dialogueAudio = dialogueAudioHolder.GetComponent<DialogueAudio>();
			dialogueAudio.FindAndPlay(0);
			GameProgress.current.arrivedInLab = true;
			SFXManager currentSound = SFX.GetComponent<SFXManager>();
			currentSound.PlayDesiredSound(0);
			FromMachine();
			// Turns the lights off 5 s into the intro, after the first lines have started.
			StartCoroutine(LightsTimer());
			
			NavMeshAgent FacingRight = synovo.GetComponent<NavMeshAgent>();
			FacingRight.updateRotation = false;
		}
		else
		{
			labMusic.SetActive(true);
			SynovoBigWorldMovement bigWorldMovement = synovo.GetComponent<SynovoBigWorldMovement>();
			machineDoor.SetActive(false);
			NavMeshAgent agent = synovo.GetComponent<NavMeshAgent>();
			agent.enabled = true;
			agent.updateRotation = false;
			CameraInputChecker input = Camera.main.GetComponent<CameraInputChecker>();
			input.UnFreezePlayer();
			// Mouse and controller use different movement components; only the one matching the
			// detected input is enabled.
			if (Camera.main.GetComponent<CursorManager>().FindIfControllerIsBeingUsed())
			{
				Camera.main.GetComponent<CursorManager>().HideCursor = true;
				bigWorldMovement.enabled = false;
				synovo.GetComponent<ControllerMovement>().enabled = true;
			}
			else
			{
				synovo.GetComponent<SynovoBigWorldMovement>().enabled = true;
			}
			Animator anim = Camera.main.GetComponent<Animator>();
			anim.enabled = true;
			LightsOut();
		}
		// Key held or sitting in either slot but door still closed: show the taken-orb version of
		// Arthur's stuff and keep the room dark.
		if (GameProgress.current.hasLabDoorKey || GameProgress.current.labDoorKeyInOrangeSlot || GameProgress.current.labDoorKeyInBlueSlot)
		{
			if (!GameProgress.current.labDoorOpen)
			{
				HasPowerGlobe();
				LightsOut();
			}
		}
        
		// The blocks below run in order, so a later block can undo an earlier one: with the orb in
		// the orange slot, TurnOnTheLights at the end relights a room LightsOut just darkened.
		if (GameProgress.current.labDoorOpen)
		{
			labMusicProgress.GetComponent<AudioSource>().mute = false;
			// On a reload with the door open this runs before any TurnOnTheLights call, so
			// _numTimesOrbPlaced is still 0 when the achievement condition is read.
			LabDoorOpen();
			LightsOut();
			labMusicFinished.GetComponent<AudioSource>().mute = false;
		}
		if (GameProgress.current.labDoorKeyInBlueSlot)
		{
			labMusicProgress.GetComponent<AudioSource>().mute = false;
			labSlotBlue.GetComponent<LabMachineSlot>().ChangeInputPopUp();
			labSlotBlue.GetComponent<LabMachineSlot>().enabled = false;
			labSlotBlue.GetComponent<ItemPickUp>().enabled = true;
			// The tag and the enabled ItemPickUp restore the state a placed orb leaves behind, so
			// the orb can be picked up out of the slot again.
			labSlotBlue.transform.tag = "OrbInSlot";
			orbInBlue.SetActive(true);
		}
		if (GameProgress.current.labDoorKeyInOrangeSlot)
		{
			labSlotOrange.GetComponent<LabMachineSlot>().ChangeInputPopUp();
			labSlotOrange.GetComponent<LabMachineSlot>().enabled = false;
			lightsAreOn = true;
			labSlotOrange.GetComponent<ItemPickUp>().enabled = true;
			labSlotOrange.transform.tag = "OrbInSlot";
			glowButtonsOrange.SetActive(true);
			orbInOrange.SetActive(true);
			TurnOnTheLights();
		}
	}

	/// <summary>
	/// Only LanguageChanged is acted on. Text already on screen stays as it is; a new language
	/// shows from the next line a coroutine assigns.
	/// </summary>
	public void HandleMessage<T>(int messageType, T data) where T : struct
	{
		if (messageType == (int)MessageTypes.LanguageChanged)
		{
			TranslateText();
		}
	}

	/// <summary>
	/// If the current language matches none of the six branches, line1 to line7 keep their previous
	/// values.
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
		}
	}

	private void OnDestroy()
	{
		Hub.MessageBus.Unsubscribe((int)MessageTypes.LanguageChanged, this);
	}

	/// <summary>
	/// Leaves the orange sprite at glowButtons3 and both glow objects hidden before the shared
	/// lights-off routine runs.
	/// </summary>
	private void LightsOut()
	{
		SpriteRenderer change = glowButtonsOrange.GetComponent<SpriteRenderer>();

		change.sprite = glowButtons2;
		change.sprite = glowButtons1;

		glowButtonsOrange.SetActive(false);
		change.sprite = glowButtons3;
		blueGlowButtons.SetActive(false);
		TurnOffTheLights();
	}

	/// <summary>
	/// Intro timing from FromMachine: line6 with clip 1 at 3.5 s, line7 with clip 2 at 4.5 s,
	/// cleared at 6.5 s.
	/// </summary>
	private IEnumerator FirstAudioTimer()
	{
		yield return new WaitForSeconds(3.5f);
		dialogueAudio.FindAndPlay(1);
		text.text = line6;
		yield return new WaitForSeconds(1f);
		dialogueAudio.FindAndPlay(2);
		text.text = line7;
		yield return new WaitForSeconds(2f);
		text.text = string.Empty;
	}

	private IEnumerator SecondAudioTimer()
	{
		yield return new WaitForSeconds(0f);
		text.text = line1;
		dialogueAudio.FindAndPlay(3);
		yield return new WaitForSeconds(2f);
		text.text = line2;
		yield return new WaitForSeconds(4f);
		dialogueAudio.FindAndPlay(4);
		text.text = line3;
		yield return new WaitForSeconds(1.2f);
		text.text = line4;
		dialogueAudio.FindAndPlay(5);
		yield return new WaitForSeconds(3.7f);
		text.text = line5;
		dialogueAudio.FindAndPlay(6);
		yield return new WaitForSeconds(3f);
		text.text = string.Empty;
		Hub.Platform.UnlockAchievement(24);
		FreePlayer();
	}

	public void DelayLightsOff()
	{
		// Started by name because Unity's StopCoroutine(string) stops only coroutines started with
		// that same string, which StopDelayLightsOff depends on.
		StartCoroutine("DelayingLightsOff");
	}

	public void StopDelayLightsOff()
	{
		// Stopping before the 6 s mark skips every later step, and resetting to glowButtons3
		// undoes any countdown sprite already shown.
		StopCoroutine("DelayingLightsOff");
		SpriteRenderer change = glowButtonsOrange.GetComponent<SpriteRenderer>();
		change.sprite = glowButtons3;
	}

	/// <summary>
	/// Countdown: at 2 s sound 6 plays and sprite 2 shows, at 4 s sprite 1 shows, and at 6 s the
	/// glow and door-hold effects go off, ambience swaps back and the lights go out.
	/// </summary>
	public IEnumerator DelayingLightsOff()
	{
		SpriteRenderer change = glowButtonsOrange.GetComponent<SpriteRenderer>();

		yield return new WaitForSeconds(2f);
		SFXManager play = SFX.GetComponent<SFXManager>();
		play.PlayDesiredSound(6);
		change.sprite = glowButtons2;
		yield return new WaitForSeconds(2f);
		change.sprite = glowButtons1;
		yield return new WaitForSeconds(2f);
		doorFXHold.SetActive(false);
		glowButtonsOrange.SetActive(false);
		change.sprite = glowButtons3;
		blueGlowButtons.SetActive(false);
		Ambience.SetActive(true);
		Ambience2.SetActive(false);
		AmbienceNoise changeAmbience = Ambience.GetComponent<AmbienceNoise>();
		changeAmbience.PlayNow();
		backupLights.GetComponent<Animator>().SetBool("MainLightsOn", false);
		TurnOffTheLights();
	}

	private IEnumerator LightsTimer()
	{
		yield return new WaitForSeconds(5f);
		TurnOffTheLights();
	}

	/// <summary>
	/// Active only after DelayFaceFlat sets faceFlat, and ignores presses while CursorManager
	/// reports input blocked.
	/// </summary>
	private void Update()
	{
		if (!faceFlat)
		{
			return;
		}
		if (!Camera.main.GetComponent<CursorManager>().InputBlocked)
		{
			if (Input.GetKeyDown(KeyCode.Mouse0) || Input.GetButtonDown("A") || Input.GetKeyDown(KeyCode.Joystick1Button14))
			{
				// Cleared first so the next frame cannot start the get-up sequence a second time.
				faceFlat = false;
				tk2dSpriteAnimator anim = synovoFromMachine.GetComponent<tk2dSpriteAnimator>();
				anim.Play("GetUpFromFall");
				// Re-registered so that the end of GetUpFromFall reaches HitCompleteDelegate and
				// triggers FreakOut.
				anim.AnimationCompleted = HitCompleteDelegate;
				StartCoroutine(SecondAudioTimer());
				labMusic.SetActive(true);
			}
		}
	}

	private void HasPowerGlobe()
	{
		ArthursStuff.SetActive(false);
		inputPopUpArthursStuff.SetActive(false);
		ArthursStuffAfterOrbTaken.SetActive(true);
	}

	public void LabDoorOpen()
	{
		// The condition holds only when TurnOnTheLights has run exactly once on this instance: one
		// placement gives 1 and passes, while a remove and replace gives 2 and fails.
		Hub.Platform.UnlockAchievement(5, () => _numTimesOrbPlaced == 1);

		labMusicFinished.GetComponent<AudioSource>().mute = false;
		ArthursStuff.SetActive(false);
		inputPopUpArthursStuff.SetActive(false);
		ArthursStuffAfterOrbTaken.SetActive(true);
		StartCoroutine(DelayDoorOpen());
		exit.SetActive(true);
		exit.GetComponent<Collider>().enabled = true;
		blueSlotMachine.GetComponent<Collider>().enabled = false;
		floorLights.SetActive(true);
		exitTalkTrigger.SetActive(true);
		swampAmbience.SetActive(true);
		// Persisting the flag makes Start take the door-open path on later loads.
		GameProgress.current.labDoorOpen = true;
	}

	private IEnumerator DelayDoorOpen()
	{
		yield return new WaitForSeconds(1.3f);
		// The click describer is hidden 1.3 s after the door opens rather than at once.
		exitClickDescriber.SetActive(false);
	}

	/// <summary>
	/// Hides the controllable character and blocks input, cursor, inventory and hotspots so that
	/// only the scripted fly-out plays; FreePlayer undoes these steps.
	/// </summary>
	private void FromMachine()
	{
		if (shadow != null)
		{
			shadow.SetActive(false);
		}
		CursorManager cursor = Camera.main.GetComponent<CursorManager>();
		cursor.HideCursor = true;
		cursor.HideInventoryY(true);
		cursor.HideHotSpots();
		synovo.GetComponent<ControllerMovement>().enabled = false;
		CameraInputChecker input = Camera.main.GetComponent<CameraInputChecker>();
		input.enabled = false;
		xboxController.SetActive(false);
		synovo.SetActive(false);
		StartCoroutine(DelayFlyOut());
		Animator cameraAnim = Camera.main.GetComponent<Animator>();
		cameraAnim.enabled = true;
		CustomCameraShake shake = shaker.GetComponent<CustomCameraShake>();
		shake.ShakeSetUp(3f, 1f, 1f);
		StartCoroutine(DelayDoorEffects());
		StartCoroutine(FirstAudioTimer());
	}

	/// <summary>
	/// Shows two fixed strings that don't go through TranslateText: "Oof!" at 3.2 s, "Ow." at 4.4
	/// s, cleared at 5.4 s.
	/// </summary>
	private IEnumerator TalkingTimer()
	{
		yield return new WaitForSeconds(0.2f);
		yield return new WaitForSeconds(3f);
		text.text = "Oof!";
		yield return new WaitForSeconds(1.2f);
		text.text = "Ow.";
		yield return new WaitForSeconds(1f);
		text.text = string.Empty;
	}

	/// <summary>
	/// The door effects show from 1 s to 3 s into the intro.
	/// </summary>
	private IEnumerator DelayDoorEffects()
	{
		yield return new WaitForSeconds(1f);
		doorOpeningEffects.SetActive(true);
		tk2dSpriteAnimator anim = doorOpeningEffects.GetComponent<tk2dSpriteAnimator>();
		anim.Play();
		yield return new WaitForSeconds(2f);
		doorOpeningEffects.SetActive(false);
	}

	/// <summary>
	/// From the start of the intro: the door plays at 2.8 s, the character from the machine and the
	/// light appear at 3.0 s, and dust follows at 3.25 s together with the completion callback.
	/// </summary>
	private IEnumerator DelayFlyOut()
	{
		yield return new WaitForSeconds(1f);
		yield return new WaitForSeconds(1.8f);
		tk2dSpriteAnimator door = machineDoor.GetComponent<tk2dSpriteAnimator>();
		door.Play();
		yield return new WaitForSeconds(0.2f);
		synovoFromMachine.SetActive(true);
		lightParticle.SetActive(true);
		yield return new WaitForSeconds(0.25f);
		dustParticle.SetActive(true);
		tk2dSpriteAnimator anim = synovoFromMachine.GetComponent<tk2dSpriteAnimator>();
		// When its FromMachine clip completes, HitCompleteDelegate starts DelayFaceFlat.
		anim.AnimationCompleted = HitCompleteDelegate;
	}

	/// <summary>
	/// The real character becomes visible but both movement components stay frozen, and the machine
	/// sprite's renderer is hidden so only one figure shows.
	/// </summary>
	private void FreakOut()
	{
		synovo.SetActive(true);
		synovo.GetComponent<ControllerMovement>().inputFrozen = true;
		SynovoBigWorldMovement bigWorldMovement = synovo.GetComponent<SynovoBigWorldMovement>();
		bigWorldMovement.inputFrozen = true;
		tk2dSpriteAnimator clone = bigWorldMovement.myAnimationObject.GetComponent<tk2dSpriteAnimator>();
		clone.Play("FreakOut");
		synovoFromMachine.GetComponent<Renderer>().enabled = false;
	}

	/// <summary>
	/// Re-enables input, then unfreezes through the component that matches the detected input: the
	/// mouse path goes through CameraInputChecker, and the controller path resets the idle
	/// animation and clears inputFrozen directly.
	/// </summary>
	public void FreePlayer()
	{
		CameraInputChecker input = Camera.main.GetComponent<CameraInputChecker>();
		input.enabled = true;
		if (shadow != null)
		{
			shadow.SetActive(true);
		}
		CursorManager cursor = Camera.main.GetComponent<CursorManager>();
		if (!cursor.FindIfControllerIsBeingUsed())
		{
			cursor.HideCursor = false;
			SynovoBigWorldMovement bigWorldMovement = synovo.GetComponent<SynovoBigWorldMovement>();
			bigWorldMovement.enabled = true;
			CameraInputChecker input2 = Camera.main.GetComponent<CameraInputChecker>();
			input2.UnFreezePlayer();
			input2.UnFreezePlayerInput();
		}
		else
		{
			ControllerMovement controllerMovement = (input.Synovo.GetComponent<ControllerMovement>());
			controllerMovement.enabled = true;
			controllerMovement.anim = controllerMovement.myAnimation.GetComponent<tk2dSpriteAnimator>();
			controllerMovement.anim.Play("Idle_DownRight");
			controllerMovement.CheckAnimation();
			controllerMovement.inputFrozen = false;
		}
		cursor.ShowInventoryY(true);
		cursor.ShowHotSpots();
		NavMeshAgent agent = synovo.GetComponent<NavMeshAgent>();
		// The agent is re-enabled last, after the movement components are set up.
		agent.enabled = true;
	}

	/// <summary>
	/// Resets lightsAreOn, so CheckIfDoorCanOpen refuses to open the door until TurnOnTheLights
	/// runs again.
	/// </summary>
	public void TurnOffTheLights()
	{
		Animator pictures = picturesOfLights.GetComponent<Animator>();
		pictures.enabled = true;
		pictures.SetBool("LightsOn", false);
		Animator cameraAnim = Camera.main.GetComponent<Animator>();
		cameraAnim.SetBool("LightsOff", true);
		lightsAreOn = false;
		blueGlowButtons.SetActive(false);
		glowButtonsOrange.SetActive(false);
		// Backup lights come on 2 s later. This coroutine isn't cancelled, so they still appear if
		// the lights are turned back on within that time.
		StartCoroutine(DelayBackupLights());
	}

	private IEnumerator DelayBackupLights()
	{
		yield return new WaitForSeconds(2f);
		backupLights.SetActive(true);
	}

	/// <summary>
	/// Each call counts as one orb placement in _numTimesOrbPlaced, whatever the caller.
	/// </summary>
	public void TurnOnTheLights()
	{
		_numTimesOrbPlaced++;
		Ambience.SetActive(false);
		Ambience2.SetActive(true);
		AmbienceNoise changeAmbience = Ambience2.GetComponent<AmbienceNoise>();
		changeAmbience.PlayNow();
		Animator pictures = picturesOfLights.GetComponent<Animator>();
		pictures.SetBool("LightsOn", true);
		glowButtons.SetActive(true);
		Animator cameraAnim = Camera.main.GetComponent<Animator>();
		cameraAnim.SetBool("LightsOff", false);
		lightsAreOn = true;
		labMusicProgress.GetComponent<AudioSource>().mute = false;
	}

	/// <summary>
	/// Opens the door only while the lights are on; otherwise the call does nothing.
	/// </summary>
	public void CheckIfDoorCanOpen()
	{
		if (lightsAreOn)
		{
			LabDoorOpen();
			blueSlotMachine.GetComponent<Collider>().enabled = false;
		}
	}

	/// <summary>
	/// Dispatches on the finished clip's name: FromMachine leads to the face-down wait and
	/// GetUpFromFall leads to FreakOut; other clips are ignored.
	/// </summary>
	private void HitCompleteDelegate(tk2dSpriteAnimator mySprite, tk2dSpriteAnimationClip clipId)
	{
		string name = clipId.name;
		switch (name)
		{
			case "FromMachine":
				StartCoroutine(DelayFaceFlat());
				break;
			case "GetUpFromFall":
				FreakOut();
				break;
		}
	}

	/// <summary>
	/// After the fall, the press in Update is accepted only once 3 s have passed.
	/// </summary>
	private IEnumerator DelayFaceFlat()
	{
		yield return new WaitForSeconds(3f);
		faceFlat = true;
	}
}
