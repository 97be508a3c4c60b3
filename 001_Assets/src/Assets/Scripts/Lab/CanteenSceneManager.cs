/*
 * Stages the canteen scene on load, choosing one of three setups from the saved game progress:
 * climbing in through the window on the first visit, arriving by lift once told to fetch the
 * microwave piece, or a settled state once the magnetron is held. Start hides the player and
 * freezes control. Each setup then plays sprite animations whose completion callbacks all go
 * through HitCompleteDelegate, while timed coroutines show the localized lines and later hand
 * control back through ReturnControl. The shown text lives in line1 to line3, which are refreshed
 * from the language settings on start and on each language-change message. FoodSplode,
 * MicrowaveBreak and ExitThroughWindow are public entry points for later events in the scene.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.App;
using Corale.Colore.Core;
using Pewter.Core;
using Pewter.Core.Messaging;
using Zenject;
using UnityEngine;
using UnityEngine.UI;

public class CanteenSceneManager : MonoBehaviour, IMessageSubscriber {

	#region GameObjectReferences
	/// <summary>
	/// Stays inactive from Start until a setup or a finished intro animation activates it, so the
	/// scripted sprites stand in for the player until then.
	/// </summary>
	public GameObject player;
	public GameObject ClimbInWindowAnimation;
	public GameObject settleAfterWindow;
	public GameObject synovoThinking;
	public GameObject EnterFromLiftAnimation;
	public GameObject OvenPickUp;
	public GameObject ovenDescription;
	public GameObject openingLift;
	public GameObject liftBeforeGettingPiece;
	public GameObject brokenLift;
	public GameObject windowDescriber;
	public GameObject windowExit;
	public GameObject stopTrigger;
	public GameObject levelLoader;
	public GameObject hazmatLiftReact;
	public GameObject hazmatIdle;
	public GameObject bottle;
    /// <summary>
    /// Taken from the main camera in Start; StopControl and ReturnControl use it, so it must be
    /// assigned before StopControl runs.
    /// </summary>
    private CursorManager cursor;
    private Text text;
	public GameObject textDisplayBox;
	public GameObject dialogueHolder;
	private DialogueAudio speak;
	public GameObject hazMatGuy1;
	public GameObject hazMatGuy2;
	public GameObject hazMatFoodRespond;
	public GameObject foodCooking;
	public GameObject foodExploding;
	public GameObject liftOpening;
	public GameObject liftClosing;
	public GameObject sfxHolder;
	private SFXManager sfx;
	public GameObject microwaveWorkingLoop;
	public GameObject microwaveBrokenLoop;
	/// <summary>
	/// Deactivated in the lift and magnetron setups but left as they are on the window entrance.
	/// </summary>
	public GameObject[] bumpersToHideFromLift;
	public GameObject ovenBrokenDescription;
	public GameObject liftBrokenDescription;
	public GameObject liftLightButton;
    public GameObject hazmatBottleReact;
    #endregion

    /// <summary>
    /// Filled by Zenject injection; TranslateText reads it from Start, so injection has to be done
    /// by then.
    /// </summary>
    [Inject]
    private GameSettings _settings;

	#region DialogueLines_ENGLISH
	/// <summary>
	/// line1 to line3 are the strings actually displayed; TranslateText overwrites them from the
	/// per-language fields. line1 is shown in the food explosion, line2 after the lift arrival,
	/// line3 on the window entrance.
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

    #endregion

    #region PlayerFunctions
    void Start () {
        // Subscribed here and released in OnDestroy, so a language change re-runs TranslateText
        // while the scene exists.
        Hub.MessageBus.Subscribe((int)MessageTypes.LanguageChanged, this);

        // Runs before any coroutine can display a line, so the first text already matches the
        // current language.
        TranslateText();
        sfx = sfxHolder.GetComponent<SFXManager> ();
        cursor = Camera.main.GetComponent<CursorManager>();
        // Hidden while scripted animations play; each setup reactivates it when control is due.
        player.SetActive(false);

		speak = dialogueHolder.GetComponent<DialogueAudio> ();
		text = textDisplayBox.GetComponent<Text> ();
		Cursor.visible = false;
		// Needs cursor assigned above; control stays frozen until a setup calls ReturnControl.
		StopControl ();
		// Every flag combination lands in one branch: not yet told to fetch the piece gives the
		// window entrance whatever hasMagnetron is; told but without the magnetron gives the lift
		// arrival; told and holding it gives the settled state.
		if (!GameProgress.current.toldToGetMicrowavePiece) {
			FromDamExterior ();
            GameProgress.current.arrivedInLabFirstTime = true;
		} else if (GameProgress.current.toldToGetMicrowavePiece & !GameProgress.current.hasMagnetron) {
			FromLift ();
		} else if (GameProgress.current.hasMagnetron) {
			HasMagnetron ();	
		}
	}

    private static void __Compile()
    {
        new CanteenSceneManager().HandleMessage<Language>(-1, Language.English);
    }

    /// <summary>
    /// Only the message type is checked and the data is ignored, so any payload sent as
    /// LanguageChanged refreshes the lines.
    /// </summary>
    public void HandleMessage<T>(int messageType, T data) where T : struct
    {
        if (messageType == (int)MessageTypes.LanguageChanged)
        {
            TranslateText();
        }
    }

    /// <summary>
    /// Copies the current language's three lines into line1 to line3; for a language not listed
    /// here the lines keep whatever values they already had.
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

    /// <summary>
    /// Pairs with the subscription in Start so the message bus stops calling this component once it
    /// is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        Hub.MessageBus.Unsubscribe((int)MessageTypes.LanguageChanged, this);
    }

    /// <summary>
    /// Setup when the magnetron is already held: the microwave shows its broken loop, the player is
    /// placed at a fixed point and gets control at once, and the oven pickup, oven description and
    /// pre-piece lift are switched off in favour of the broken descriptions.
    /// </summary>
    private void HasMagnetron(){
		liftLightButton.SetActive (false);
		microwaveWorkingLoop.SetActive (false);
		microwaveBrokenLoop.SetActive (true);
		player.transform.position = new Vector3 (-127.850f, -22.9f, -131.570f);
		player.SetActive (true);
		ReturnControl ();
		windowExit.SetActive (true);
		ovenBrokenDescription.SetActive (true);
		liftBrokenDescription.SetActive (true);
		foreach (GameObject item in bumpersToHideFromLift) {
			item.SetActive(false);
		}
		ovenDescription.SetActive (false);
		OvenPickUp.SetActive (false);
		liftBeforeGettingPiece.SetActive (false);
	}

	/// <summary>
	/// ControllerMovement is frozen and disabled for both inputs; mouse play also freezes the
	/// player through CameraInputChecker. Either way SynovoBigWorldMovement and the camera input
	/// checker end up disabled, and hotspots, inventory and cursor are hidden.
	/// </summary>
	private void StopControl(){
		cursor.HideHotSpots();
        cursor.HideInventoryY(true);
		cursor.HideCursor = true;
		CameraInputChecker cameraChecker = Camera.main.GetComponent<CameraInputChecker> ();
		ControllerMovement controlls= player.GetComponent<ControllerMovement> ();
		controlls.inputFrozen = true;
		controlls.enabled = false;
		if (cursor.FindIfControllerIsBeingUsed ()) {
			player.GetComponent<SynovoBigWorldMovement> ().enabled = false;
		} else {
			cameraChecker.FreezePlayer ();
			cameraChecker.FreezePlayerInput ();
			SynovoBigWorldMovement synovo = player.GetComponent<SynovoBigWorldMovement>();
			synovo.enabled = false;
		}
		cameraChecker.enabled = false;
	}

	/// <summary>
	/// Undoes StopControl for whichever input is active now: a controller gets ControllerMovement
	/// back with its nav agent, while mouse play gets the cursor, CameraInputChecker and
	/// SynovoBigWorldMovement re-enabled. Hotspots and inventory are shown in both cases.
	/// </summary>
	private void ReturnControl(){
		CameraInputChecker cameraChecker = Camera.main.GetComponent<CameraInputChecker> ();
		SynovoBigWorldMovement synovo = player.GetComponent<SynovoBigWorldMovement>();
		if (cursor.FindIfControllerIsBeingUsed ()) {
			synovo.enabled = false;
			ControllerMovement controlls= player.GetComponent<ControllerMovement> ();
			controlls.inputFrozen = false;
			controlls.nav = player.GetComponent<UnityEngine.AI.NavMeshAgent> ();
			controlls.nav = player.GetComponent<UnityEngine.AI.NavMeshAgent> ();
			// Disabling then re-enabling the agent lets it start from the player's current
			// position, which matters when the player was just placed by script.
			controlls.nav.enabled = false;
			controlls.nav.enabled = true;
			controlls.enabled = true;
		} else {
			cursor.enabled = true;
			cursor.HideCursor = false;
			cameraChecker.UnFreezePlayer ();
			cameraChecker.UnFreezePlayerInput ();
			cameraChecker.enabled = true;
			synovo.enabled = true;
		}
		cursor.ShowHotSpots();
        cursor.ShowInventoryY(true);
    }

	/// <summary>
	/// Also ends FoodAndHazmatScene; the fade and the level load are left to BigWorldLevelLoader.
	/// </summary>
	public void ExitThroughWindow(){
		BigWorldLevelLoader loader = levelLoader.GetComponent<BigWorldLevelLoader> ();
		loader.FadeOutAndLoadLevel ();
	}
	#endregion

	#region InitialLoadAnimations
	/// <summary>
	/// The player stays hidden while the window climb plays; its completion callback starts the
	/// EnterCanteen, Settle_DownLeft, SynovoThink chain in HitCompleteDelegate. The opening lift,
	/// window exit and stop trigger are enabled now.
	/// </summary>
	private void FromDamExterior(){
		ovenDescription.SetActive (true);
		ClimbInWindowAnimation.SetActive (true);
		// Runs alongside the climb, swapping the idle hazmat sprite for its bottle reaction 1.33 s
		// in.
		StartCoroutine (HazmatBottleReact ());
		sfx.PlayDesiredSound (0);
		openingLift.SetActive (true);
		windowExit.SetActive (true);
		stopTrigger.SetActive (true);
		tk2dSpriteAnimator anim = ClimbInWindowAnimation.GetComponent<tk2dSpriteAnimator> ();
		anim.AnimationCompleted = HitCompleteDelegate;
	}

	IEnumerator HazmatBottleReact(){
		yield return new WaitForSeconds(1.33f);
		hazmatIdle.SetActive (false);
		hazmatBottleReact.SetActive (true);
	}
	#endregion

	#region FoodSplodeMethods
	public void FoodSplode(){
		StartCoroutine (FoodAndHazmatScene ());
	}

	/// <summary>
	/// Timeline from the call: sound 1 and the camera pan start at 0 s, the food explodes at 2.8 s,
	/// the hazmat reaction shows at 4.8 s, line1 is spoken at 6.8 s and cleared at 8.8 s, and at
	/// 10.8 s achievement 11 unlocks and the level fades out.
	/// </summary>
	IEnumerator FoodAndHazmatScene(){
		sfx.PlayDesiredSound(1);
		StartCoroutine (PanCameraForHazmat ());
		yield return new WaitForSeconds (2.8f);
		foodCooking.SetActive (false);
		foodExploding.SetActive (true);
		yield return new WaitForSeconds (2);
		hazMatGuy2.SetActive (false);
		hazmatIdle.SetActive (false);
		hazMatFoodRespond.SetActive (true);
		yield return new WaitForSeconds (2);
		speak.FindAndPlay (14);
		text.text = line1;
		yield return new WaitForSeconds (2);
		text.text = string.Empty;
		yield return new WaitForSeconds (2);
        Hub.Platform.UnlockAchievement(11, null);
        ExitThroughWindow ();
	}

	/// <summary>
	/// Eases the main camera from its current spot to a fixed point over 6 s. SmoothStep on
	/// elapsed/6 starts and ends slowly; at 3 s the factor is 0.5, so the camera is halfway. On the
	/// last frame elapsed may pass 6, but SmoothStep clamps the factor to 1, so the camera ends
	/// exactly on the target.
	/// </summary>
	IEnumerator PanCameraForHazmat(){
		float elapsedTime = 0f;
		Vector3 desiredCameraPosition = new Vector3 (-136,57,-71);
		Vector3 startPos = Camera.main.transform.position;
		while (elapsedTime <= 6f) {
			elapsedTime += Time.deltaTime;
			Camera.main.transform.position = Vector3.Lerp (startPos, desiredCameraPosition, Mathf.SmoothStep (0f, 1f, elapsedTime / 6));
			yield return null;
		}
	}
	#endregion

	#region PostLabFight_BeforeGettingMicrowavePiece
	/// <summary>
	/// Lift arrival after the lab fight: opens the lift, enables the oven pickup and window
	/// description, blocks the window exit and plays the hazmat lift reaction; Synovo steps out 2 s
	/// later in DelaySynovoAppear.
	/// </summary>
	private void FromLift(){
		foreach (GameObject item in bumpersToHideFromLift) {
			item.SetActive(false);
		}
		liftOpening.GetComponent<tk2dSpriteAnimator> ().Play ();
		sfx.PlayDesiredSound (3);
		OvenPickUp.SetActive (true);
		windowExit.SetActive (false);
		windowDescriber.SetActive (true);
		hazmatIdle.SetActive (false);
		hazmatLiftReact.SetActive (true);
		StartCoroutine (DelaySynovoAppear ());
	}

	/// <summary>
	/// TalkFromLift starts first, so its own 4.5 s wait puts line2 at 6.5 s after FromLift; the
	/// exit animation's completion comes back to HitCompleteDelegate.
	/// </summary>
	IEnumerator DelaySynovoAppear(){
		yield return new WaitForSeconds (2);
		StartCoroutine (TalkFromLift ());
		hazMatGuy1.SetActive (false);
		hazMatGuy2.SetActive (true);
		EnterFromLiftAnimation.SetActive (true);
		tk2dSpriteAnimator anim = EnterFromLiftAnimation.GetComponent<tk2dSpriteAnimator> ();
		anim.Play ();
		anim.AnimationCompleted = HitCompleteDelegate;
		liftBeforeGettingPiece.SetActive (true);
		tk2dSpriteAnimator liftReact = hazmatLiftReact.GetComponent<tk2dSpriteAnimator> ();
		liftReact.Play ();
	}
	#endregion

	/// <summary>
	/// Shared completion callback for the intro animations, switched on the finished clip's name.
	/// Each stage hides its sprite and registers this same method on the next animator, which keeps
	/// the chain going; clips with other names are ignored.
	/// </summary>
	private void HitCompleteDelegate(tk2dSpriteAnimator mySprite, tk2dSpriteAnimationClip clipId){
		switch (clipId.name) {
			case "EnterCanteen":
			ClimbInWindowAnimation.SetActive(false);
			settleAfterWindow.SetActive (true);
			settleAfterWindow.GetComponent<tk2dSpriteAnimator> ().Play ();
			settleAfterWindow.GetComponent<tk2dSpriteAnimator> ().AnimationCompleted = HitCompleteDelegate;
			bottle.SetActive(true);
			break;
			case "Settle_DownLeft":
			settleAfterWindow.SetActive (false);
			synovoThinking.SetActive(true);
			synovoThinking.GetComponent<tk2dSpriteAnimator> ().Play ();
			synovoThinking.GetComponent<tk2dSpriteAnimator> ().AnimationCompleted = HitCompleteDelegate;
			StartCoroutine (TalkOnEntrance ());
			break;
			// End of the window chain: only the player is revealed here, and TalkOnEntrance
			// returns control instead.
			case "SynovoThink":
			synovoThinking.SetActive(false);
			player.SetActive(true);
			break;
			// End of the lift entrance: the player is placed at a fixed point, plays the settle
			// animation and gets control back.
			case "ExitLift":
			EnterFromLiftAnimation.SetActive (false);
			player.transform.position = new Vector3(75.93f, -22.9f, -104.2f);
			player.SetActive (true);
			player.GetComponent<SynovoBigWorldMovement> ().myAnimationObject.GetComponent<tk2dSpriteAnimator> ().Play ("Settle_DownLeft");
			ReturnControl ();
			break;
		}
	}
		
	/// <summary>
	/// line2 shows at 4.5 s with voice clip 5; 2 s later the lift closes with sound 2 and the text
	/// is cleared.
	/// </summary>
	IEnumerator TalkFromLift(){
		yield return new WaitForSeconds (4.5f);
		speak.FindAndPlay (5);
		text.text = line2;
		yield return new WaitForSeconds (2);
		liftClosing.SetActive (true);
		liftClosing.GetComponent<tk2dSpriteAnimator> ().Play ();
		sfx.PlayDesiredSound (2);
		text.text = string.Empty;
	}

	/// <summary>
	/// A public coroutine, so callers must start it with StartCoroutine; 4 s in, it swaps the
	/// working microwave loop for the broken one.
	/// </summary>
	public IEnumerator MicrowaveBreak(){
        yield return new WaitForSeconds(4f);
		microwaveBrokenLoop.SetActive (true);
		microwaveWorkingLoop.SetActive (false);
	}

	/// <summary>
	/// Shows line3 with voice clip 0 at once, clears it after 7 s in all, then returns control,
	/// which ends the freeze that Start set on the first visit.
	/// </summary>
	IEnumerator TalkOnEntrance(){
		text.text = line3;
		speak.FindAndPlay (0);
		yield return new WaitForSeconds (5);
		yield return new WaitForSeconds (2);
		text.text = string.Empty;
		ReturnControl ();
	}
}
