/*
 * Runs a scripted stump-and-pump puzzle as a chain of animation callbacks and timed coroutines.
 * ClickedOn makes Update watch the player's approach; once the player is close, the walk is
 * locked, the player is snapped into place and, when usingPoker is set, the stab plays.
 * HitCompleteDelegate routes finished clips by name: the stab opens an aiming step in which
 * ShootRay waits for a hit on the stuck pump, and the pump hit calls UsedPoker to record progress
 * and restore the scene. The flags clickedOn, tooLateToCancel and waitingToHitSomething carry the
 * state between frames.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Assets.Scripts.App;
using Pewter.Core.Messaging;
using Pewter.Core;
using Zenject;

public class Stump : MonoBehaviour, IMessageSubscriber
{
	public string cursorText;
	public bool clickedOn;
	public GameObject player;
	public Vector3 desiredPos;
	GameData data;
    public GameObject inventoryManager;
    InventoryManager inventory;
	public bool usingPoker;
	public bool waitingToHitSomething;
	RaycastHit hit;
	public GameObject Pump;
	public GameObject pumpFinished;
	public GameObject waterJug;
	public GameObject JugPouring;
	public Sprite sprite_jugWithWater;
	/// <summary>
	/// Set to true once the player is within 20 units. Nothing here sets it back, so after that
	/// point clicks elsewhere can no longer cancel the approach.
	/// </summary>
	bool tooLateToCancel;
	public GameObject stumpSprite;
	public GameObject hoverSpot;
	CursorManager cursor;
	public GameObject waterJugHotSpot;
	public GameObject shedDoor;
	public GameObject MoveArea;
	public GameObject shedDoorHotSpot;
	public GameObject Hammer;
	public GameObject HammerHotSpot;
	public GameObject Receiver;
	public GameObject ReceiverHotSpot;
    public GameObject ShedDescription;
    public GameObject ShedDescriptionHotSpot;
	public GameObject textDisplayBox;
	public GameObject pumpHandleBeforeHit;
	public GameObject pumpHandleAfterHit;
	public GameObject pumpHandleAnimation;
	public GameObject pumpHotSpot;
    public GameObject jugInputPopUp;
	Text text;
	public GameObject dialogueAudio;
	DialogueAudio speakAudio;
	public GameObject sfxManager;
	SFXManager sfx;
	public GameObject stabAnimation;
	public GameObject hitPumpAnimation;
	public GameObject pumpHitHotSpot;
    public GameObject myInputPopUp;
    [Inject]
    GameSettings _settings;
    [Inject]
    private Assets.Scripts.Utils.InputWrapper _inputWrapper;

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

	// Use this for initialization
	void Start ()
	{
        Hub.MessageBus.Subscribe(((int)MessageTypes.LanguageChanged), this);

        sfx = sfxManager.GetComponent<SFXManager>();
		speakAudio = dialogueAudio.GetComponent<DialogueAudio>();
		cursor = Camera.main.GetComponent<CursorManager>();
		// UsedPoker sets GameProgress.usedPoker, so on a later load the object deactivates itself;
		// the rest of Start still runs.
		if (GameProgress.current.usedPoker)
			gameObject.SetActive(false);
		text = textDisplayBox.GetComponent<Text>();
        TranslateText();
	}

    public static void __Compile()
    {
        var stump = new Stump();
        stump.HandleMessage(-1, Language.English);
    }

    /// <summary>
    /// Picks the displayed lines by the current language. A language outside these six leaves line1
    /// and line2 holding whatever they held before.
    /// </summary>
    private void TranslateText()
    {
        if (_settings.CurrentLanguage == Language.English )
        {
            line1 = englishLine1;
            line2 = englishLine2;
        }
        else if (_settings.CurrentLanguage == Language.Spanish)
        {
            line1 = spanishLine1;
            line2 = spanishLine2;
        }
        else if (_settings.CurrentLanguage == Language.French)
        {
            line1 = frenchLine1;
            line2 = frenchLine2;
        }
        else if (_settings.CurrentLanguage == Language.German)
        {
            line1 = germanLine1;
            line2 = germanLine2;
        }
        else if (_settings.CurrentLanguage == Language.Russian)
        {
            line1 = russianLine1;
            line2 = russianLine2;
        }
        else if (_settings.CurrentLanguage == Language.Portuguese)
        {
            line1 = portugueseLine1;
            line2 = portugueseLine2;
        }
    }

    /// <summary>
    /// Only LanguageChanged is acted on. Text already on screen keeps the old wording until
    /// HitCompleteDelegate assigns the next line.
    /// </summary>
    public void HandleMessage<T>(int messageType, T data) where T : struct
    {
        if (messageType == ((int)MessageTypes.LanguageChanged))
        {
            TranslateText();
        }
    }



    public void OnDestroy()
    {
        Pewter.Core.Hub.MessageBus.Unsubscribe(((int)MessageTypes.LanguageChanged), this);
    }
    // Update is called once per frame
    void Update ()
	{
		// While the cursor manager blocks input, neither the approach nor the aiming step
		// advances.
		if (cursor.InputBlocked)
			return;

		if (clickedOn)
		{
			if (!tooLateToCancel)
			{
				// Two thresholds apply: at 20 units the walk is committed (input frozen,
				// destination fixed), and at 5 units the player is snapped onto desiredPos. For
				// example, a player 12 units away is committed but not yet snapped.
				if (Vector3.Distance(player.transform.position, desiredPos) <= 20.0f)
				{
					tooLateToCancel = true;
					CameraInputChecker set = Camera.main.GetComponent<CameraInputChecker>();
					set.FreezePlayerInput();
					set.SetPlayerDestination(desiredPos);
				}
			}
			// Runs on every frame of the approach, so a click elsewhere before commitment clears
			// clickedOn and ends the approach.
			CheckPlayerClicks();
			if (Vector3.Distance(desiredPos, player.transform.position) <= 5.0f)
			{
				player.transform.position = desiredPos;
				if (usingPoker)
				{
					cursor.HideHotSpots();
					CameraInputChecker set = Camera.main.GetComponent<CameraInputChecker>();
					if (cursor.UsingXboxController)
					{
						ControllerMovement move = player.GetComponent<ControllerMovement>();
						move.autoAnimate = false;
					}
					else
					{
						set.FreezePlayer();
					}
					Sentence checkIfAvailable = Pump.GetComponent<Sentence>();
					checkIfAvailable.notAvailable = true;
					PlayStab();
				}
				clickedOn = false;
			}

		}
			
		// DelayFirstTimeGoingBlank arms this flag. Each mouse click or A press fires one ray.
		if (waitingToHitSomething)
		{
				if (Input.GetKeyDown(KeyCode.Mouse0) || Input.GetButtonDown("A"))
				{
					ShootRay();
				}
		}
	}
		

	/// <summary>
	/// The stump's collider is turned off so it cannot be clicked again, and the player is hidden
	/// behind stabAnimation. The shed-side objects are hidden until UsedPoker turns them back on.
	/// HitCompleteDelegate is attached to stabAnimation and to the player's animator, which is
	/// reached through the controller or the mouse movement component depending on the input mode.
	/// </summary>
	void PlayStab()
	{
		sfx.PlayDesiredSound(5);
		cursor.HideInventoryY(true);
		cursor.HideHotSpots ();
		GetComponent<Collider> ().enabled = false;
        myInputPopUp.SetActive(false);
        cursor.HideCursor = true;
		CameraInputChecker stop = Camera.main.GetComponent<CameraInputChecker>();
		SynovoBigWorldMovement move = player.GetComponent<SynovoBigWorldMovement>();
        player.SetActive(false);
		stabAnimation.SetActive(true);
		tk2dSpriteAnimator pause = stabAnimation.GetComponent<tk2dSpriteAnimator>();
		pause.AnimationCompleted = HitCompleteDelegate;
		stumpSprite.SetActive(false);
		if (cursor.UsingXboxController)
		{
            move.enabled = false;

            ControllerMovement xmove = stop.Synovo.GetComponent<ControllerMovement>();
            xmove.OverrRideAnimation("StabStump");
            xmove.anim.AnimationCompleted = HitCompleteDelegate;
		}
		else
		{
			stop.ForceAnimationOnPlayer("StabStump");
			move.anim.AnimationCompleted = HitCompleteDelegate;
		}
		StartCoroutine(DelayStumpHide());
		hoverSpot.SetActive(false);
		shedDoor.SetActive(false);
		MoveArea.SetActive(false);
		shedDoorHotSpot.SetActive(false);
        ShedDescription.SetActive(false);
        ShedDescriptionHotSpot.SetActive(false);
		Receiver.SetActive(false);
		ReceiverHotSpot.SetActive(false);
	}


	IEnumerator DelayStumpHide()
	{
		yield return new WaitForSeconds(0.6f);
		stumpSprite.SetActive(false);
	}


	/// <summary>
	/// Plays the pump strike and starts two timed effects from this call: the handle sprite swaps
	/// at 0.7 seconds and the jug starts pouring at 0.9 seconds. Finished clips are routed through
	/// HitCompleteDelegate, where a PumpHit clip leads into UsedPoker.
	/// </summary>
	void PlayHit()
	{
		pumpHitHotSpot.SetActive(false);
		sfx.PlayDesiredSound(1);
		cursor.HideHotSpots ();
		cursor.HideCursor = true;
		player.SetActive(false);
		stabAnimation.SetActive(false);
		hitPumpAnimation.SetActive(true);
		tk2dSpriteAnimator pause = hitPumpAnimation.GetComponent<tk2dSpriteAnimator>();
		pause.AnimationCompleted = HitCompleteDelegate;
		StartCoroutine (WaterDelay ());
		StartCoroutine (DelayPumpHandle ());
    }


    /// <summary>
    /// Switch the pump handle hit to "hit" after 0.7f seconds
    /// </summary>
    /// <returns></returns>
	IEnumerator DelayPumpHandle()
	{
		yield return new WaitForSeconds (0.7f);
		pumpHandleBeforeHit.SetActive (false);
		pumpHandleAfterHit.SetActive (true);
	}


    /// <summary>
    /// The time the jug start pouring
    /// </summary>
    /// <returns></returns>
	IEnumerator WaterDelay()
	{
		yield return new WaitForSeconds (0.9f);
		JugPouring.SetActive (true);
		tk2dSpriteAnimator anim = JugPouring.GetComponent<tk2dSpriteAnimator> ();
		anim.Play ();
		anim.AnimationCompleted = HitCompleteDelegate;
	}


    /// <summary>
    /// if you're clicking on something that isn't this object while walking to the pump this will delay switching the controller target
    /// </summary>
	public void CheckPlayerClicks()
	{
		// When a controller is in use, the ray aims from the joystick cursor's projected screen
		// point; otherwise it aims from the mouse position.
		Ray ray = new Ray();

		if (cursor.FindIfControllerIsBeingUsed())
		{
			Vector2 spot = (Camera.main.WorldToScreenPoint(cursor.joystickInput.position));
			ray = Camera.main.ScreenPointToRay(spot);
		}
		else
		{
            ray = Camera.main.ScreenPointToRay(_inputWrapper.GetMousePosition());
        }

		if (Physics.Raycast(ray, out hit, 1000))
		{
            // GetKey reports a held button, not just a press. clickedOn is cleared first, so
            // Update stops calling this method and ResetPlayer starts once per cancel.
            if (_inputWrapper.GetKey(KeyCode.Mouse0) || Input.GetButton("A"))
            {
				if (hit.transform.gameObject != gameObject)
					if (!tooLateToCancel)
					{
						clickedOn = false;
						StartCoroutine(ResetPlayer());
					}
            }

		}
	}


    /// <summary>
    /// waits 0.1f seconds to make sure you can't re-target yourself and reset the path so I can reset the path
    /// </summary>
    /// <returns></returns>
	IEnumerator ResetPlayer()
	{
		yield return new WaitForSeconds (0.1f);
		player.GetComponent<UnityEngine.AI.NavMeshAgent>().ResetPath ();
	}


    /// <summary>
    /// once you've hit "A" this will check to see if you clicked on the target when you pressed it
    /// </summary>
	void ShootRay()
	{
		Ray ray = new Ray();
		Vector2 spot = new Vector2();
		if (cursor.FindIfControllerIsBeingUsed())
		{
			spot = (Camera.main.WorldToScreenPoint(cursor.joystickInput.position));
			ray = Camera.main.ScreenPointToRay(spot);
		}
		else
		{
            ray = Camera.main.ScreenPointToRay(_inputWrapper.GetMousePosition());
        }
		// The raycast result is not checked directly; on a miss the hit carries no transform, so
		// the test below skips it. Only an object named PumpStuck counts, and clearing
		// waitingToHitSomething lets exactly one strike play.
		Physics.Raycast(ray, out hit, 1000);
		if (hit.transform)
		{
			if (hit.transform.gameObject.name == "PumpStuck")
			{
				PlayHit();
				waitingToHitSomething = false;
			}
		}
	}


	public void ClickedOn()
	{
		clickedOn = true;
	}


	/// <summary>
	/// Records the outcome in GameProgress: the poker is spent and used, and the pump is no longer
	/// broken and now fixed. It also reopens the objects PlayStab hid and makes the water jug
	/// clickable under the Jug tag. Pump is replaced with pumpFinished one second later, and the
	/// cursor's held item and slot are emptied.
	/// </summary>
	void UsedPoker()
	{
		cursor.ShowHotSpots();
		shedDoor.SetActive(true);
		MoveArea.SetActive(true);
		shedDoorHotSpot.SetActive(true);
    	ShedDescription.SetActive(true);
    	ShedDescriptionHotSpot.SetActive(true);
		Receiver.SetActive(true);
		ReceiverHotSpot.SetActive(true);
		CursorManager cursorManager = Camera.main.GetComponent<CursorManager>();
        GameProgress.current.hasPoker = false;
        GameProgress.current.usedPoker = true;
        GameProgress.current.pumpBroken = false;
        GameProgress.current.pumpFixed = true;
		waterJug.transform.tag = "Jug";
		waterJug.GetComponent<Collider>().enabled = true;
		waterJugHotSpot.SetActive(true);
        jugInputPopUp.SetActive(true);
		Pump.SetActive(false);
		StartCoroutine(SpawnFinishedPump());
		cursor.usingSledgehammer = false;
		cursor.EmptyCurrentSlot ();
		cursor.EmptyCursor();
		cursor.inventorySelectClick = false;
	}


    /// <summary>
    /// spawn the pump koding after stabbing it with a Poker
    /// </summary>
    /// <returns></returns>
	IEnumerator SpawnFinishedPump()
	{
		yield return new WaitForSeconds (1.0f);
		pumpFinished.SetActive (true);
		pumpFinished.GetComponent<Collider> ().enabled = true;
	}


	//This dumpsters all the animation complete logic
	void HitCompleteDelegate (tk2dSpriteAnimator mySprite, tk2dSpriteAnimationClip clipId)
	{
		// One callback serves every animator this class hooks, so the clip name decides the
		// action, and other names do nothing. StabStump shows line1 and opens the aiming step
		// after 3 seconds; PumpHit finishes the puzzle and shows line2.
		switch (clipId.name)
		{
		case "StabStump":
			speakAudio.FindAndPlay (12);
				text.text = line1;
				StartCoroutine (DelayFirstTimeGoingBlank (3.0f));
			break;

		case"PumpHit":
			UsedPoker();
			speakAudio.FindAndPlay (11);
			text.text = line2;
			StartCoroutine (DelayTextGoingBlank (3.0f));
			break;
		}
		
		switch (clipId.name)
		{
		// WaterJug swaps the jug to its filled sprite and hides the pouring animation; PumpHandle
		// leaves the hit handle showing.
		case "WaterJug":
			SpriteRenderer jugShow = waterJug.GetComponent<SpriteRenderer> ();
			jugShow.sprite = sprite_jugWithWater;
			JugPouring.SetActive (false);
			break;

		case "PumpHandle":
			pumpHandleAnimation.SetActive (false);
			pumpHandleAfterHit.SetActive (true);
			break;
		}
	}


    /// <summary>
    /// change seting for starting the mini game of hitting the pipe
    /// </summary>
    /// <param name="timer"></param>
    /// <returns></returns>
	IEnumerator DelayFirstTimeGoingBlank(float timer)
	{
		// After the wait, the cursor is put into a held-item state and the pump's ordinary hotspot
		// is swapped for the hit hotspot, so ShootRay handles the next click or A press.
		yield return new WaitForSeconds (timer);
		text.text = string.Empty;
		cursor.inventorySelectClick = true;
		cursor.holdingItem = true;
		cursor.SetToPitchforkWoodHammer ();
		cursor.HideCursor = false;
		cursor.enabled = true;
		cursor.XboxController.SetActive (true);
		pumpHotSpot.SetActive (false);
		pumpHitHotSpot.SetActive (true);
		waitingToHitSomething = true;
	}


    /// <summary>
    /// once Poker's been used, reset the controller, cursor settings to allow movement and delay text going blank
    /// </summary>
    /// <param name="timer"></param>
    /// <returns></returns>
	IEnumerator DelayTextGoingBlank(float timer)
	{
		// Hands control back after the wait, with the player shown again in the idle pose. With a
		// controller, ControllerMovement is enabled and its path cleared; with the mouse,
		// SynovoBigWorldMovement is enabled and the cursor is shown.
		yield return new WaitForSeconds (timer);
		text.text = string.Empty;
		player.SetActive (true);
		hitPumpAnimation.SetActive (false);
		CameraInputChecker stop = Camera.main.GetComponent<CameraInputChecker>();
		cursor.usingSledgehammer = false;
		ControllerMovement move = player.GetComponent<ControllerMovement>();
		move.inputFrozen = false;
		move.anim = move.myAnimation.GetComponent<tk2dSpriteAnimator>();
		move.anim.Play("Idle_DownRight");
		move.CheckAnimation();
		stop.UnFreezePlayerInput();
		stop.UnFreezePlayer();
		stop.ForceAnimationOnPlayer("Idle_DownRight");
		if (cursor.FindIfControllerIsBeingUsed())
		{
			move.enabled = true;
         	player.GetComponent<SynovoBigWorldMovement>().enabled = false;
			move.nav.ResetPath();
		}
		else
		{
			move.enabled = false;
         	player.GetComponent<SynovoBigWorldMovement>().enabled = true;
			cursor.HideCursor = false;
		}
		cursor.ShowInventoryY(true);
	}


}
