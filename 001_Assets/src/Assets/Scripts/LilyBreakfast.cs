/*
 * Runs a breakfast scene in which a girl and her dog act out puzzle steps with sprite animations,
 * subtitles, sounds, hotspots and camera moves. Public methods called from scene interactions
 * check Idle, hide the cursor and inventory, and either play an action animation directly or, when
 * dougalState is above 0, first play the dog's get-up animation and then run the action from
 * CheckUntilDesiredChange. Every animation started through PlayAnimationOnObject reports
 * completion to HitCompleteDelegate, which picks the next step by clip name and usually returns
 * control to the player. Subtitles go through Talk, which reads the shared line1–line3 and timer
 * fields, so callers must fill those fields before starting it. Timed effects are coroutines with
 * fixed delays measured from the call that starts them.
 */
using System;
using System.Collections;
using Assets.Scripts.App;
using Assets.Scripts.Utils;
using Pewter.Core;
using Pewter.Core.Messaging;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// Implements IMessageSubscriber so that a language-change message refreshes the subtitle strings
/// while the scene is running.
/// </summary>
public class LilyBreakfast : MonoBehaviour, IMessageSubscriber
{
	/// <summary>
	/// Gate for every player action that checks it: actions set it false when they start, and
	/// completion handlers (mostly through SelectRandomIdle) set it true again.
	/// </summary>
	public bool Idle;
	public GameObject LilyTalkingHungry;
	public GameObject LilyCanFixThis;
	public GameObject LilyEasyPeasy;
	public GameObject LilySillyDoggy;
	public GameObject blinkIdle;
	public GameObject yawnIdle;
	public GameObject joltIdle;
	public GameObject cupboardFail;
	public GameObject cupboardSuccess;
	public GameObject TableKick;
	public GameObject ClimbFail;
	public GameObject ClimbSuccess;
	public GameObject DistractPoint;
	public GameObject GetPot;
	public GameObject Stir1;
	public GameObject Stir2;
	public GameObject Stir3;
	public GameObject Stir4;
	public GameObject TableTalk;
	public GameObject DougalClick;
	public GameObject DougalIdle1;
	public GameObject DougalGetUp1;
	public GameObject DougalSettling1;
	public GameObject DougalIdle2;
	public GameObject DougalGetUp2;
	public GameObject DougalSettling2;
	public GameObject DougalIdle3;
	public GameObject DougalGetUp3;
	public GameObject DougalSettling3;
	public GameObject DougalIdle4;
	public GameObject DougalGnaw;
	public GameObject DougalBowlReaction;
	public GameObject DougalStir1;
	/// <summary>
	/// Animation to play once the dog's get-up finishes; the DougalStand cases in
	/// HitCompleteDelegate activate and play it.
	/// </summary>
	private GameObject desiredDougalMove;
	/// <summary>
	/// Dog progress from 0 to 3, raised by CupboardSuccess, ClimbSuccess and LilyFire; it picks
	/// which idle, get-up and settle variant is used, and a value above 3 matches no case, so
	/// nothing is shown.
	/// </summary>
	public int dougalState;
	public GameObject washingLine;
	public GameObject burntWashingLine;
	public GameObject  cupboardShake;
	public bool cupboardUnLocked;
	public bool tableKicked;
	public bool usingDougalPaw;
	public bool dougalPawRelease;
	public bool backFromTable;
	/// <summary>
	/// Cached in Start from the main camera; HideCursor and ShowCursor fetch their own copy
	/// instead.
	/// </summary>
	private CursorManager cursor;
	public bool dougalDistracted;
	public bool hasBowl;
	public bool hasOats;
	public bool hasCauldron;
	/// <summary>
	/// Camera position and joystick bounds used by CutToTable for the table close-up.
	/// </summary>
	public Vector3 tableCloseUpPos;
	public int tableCutMin;
	public int tableCutMax;
	private bool changeWashingLineAfterGetUp;
	private bool playDistractPoint;
	/// <summary>
	/// Normal joystick bounds, set in Start to -130 and 70 and restored by BackFromTable after the
	/// close-up.
	/// </summary>
	private int regMin;
	private int regMax;
	private Vector3 cameraStartPosition;
	public GameObject Blackness;
	public GameObject textDisplayBox;
	private Text text;
	/// <summary>
	/// Shared input for Talk: callers write the lines and their timers, then start Talk with how
	/// many of them to show.
	/// </summary>
	public string line1;
	public string line2;
	public string line3;
	/// <summary>
	/// Index of the line Talk is showing; it goes back to 0 when a Talk run ends.
	/// </summary>
	public int currentSentenceCount;
	public bool talking;
	public GameObject bowl;
	public GameObject fire;
	public GameObject jug;
	public GameObject brokenBowl;
	public GameObject spoon;
	public GameObject pot;
	public GameObject potHotSpot;
	public GameObject doorHotSpot;
	public GameObject door;
	public GameObject cupboardHotSpot;
	public GameObject dougalClickHotSpot;
	public GameObject tableHotSpot;
	public GameObject potInFire;
	public GameObject bookOnFloor;
	public GameObject book;
	public GameObject oatbag;
	public GameObject firstBagOnFloor;
	public GameObject bagOnFloor;
	public GameObject oatbagHangingHotSpot;
	public GameObject tableOatbag;
	public GameObject tableOatbagEmpty;
	public GameObject jugOnFloor;
	public GameObject porridgeOnFloor;
	public GameObject stringOnFloor;
	public GameObject depthMask;
	public GameObject depthMask1;
	public GameObject depthMask2;
	public GameObject depthMask3;
	public GameObject depthMask5;
	public GameObject cupboardString;
	public DialogueAudio audioLine;
	public GameObject ceilingOats;
	public GameObject cameraMoveTable;
	/// <summary>
	/// Their colliders start off and are switched on 6 s after CutToTable, once the close-up
	/// dialogue has played.
	/// </summary>
	public GameObject[] tableObjects;
	/// <summary>
	/// Hidden while the dog is being distracted and shown again by the ClimbFail, ClimbSuccess and
	/// SillyDoggy completion cases.
	/// </summary>
	public GameObject[] objectsToDeActivateWhileDougalDistracted;
	public GameObject Inventory;
	private InventoryManager inventory;
	/// <summary>
	/// Polled each frame by CheckUntilDesiredChange; callers clear it before DougalGetUp and a
	/// DougalStand completion sets it.
	/// </summary>
	public bool dougalUpAndReady;
	public GameObject SFX;
	public float line1Timer;
	public float line2Timer;
	public float line3Timer;
    /// <summary>
    /// Every zoom change is applied to each camera in this array so that they stay the same size.
    /// </summary>
    public GameObject[] myCams;
	public GameObject cameraShaker;
	private CustomCameraShake shake;
	public GameObject clickChecker;
	public string levelToLoad;
	/// <summary>
	/// Counts PlayDistractPoint calls that got past the Idle check; PlayClimbSuccess passes a
	/// condition that is true only when it equals 1.
	/// </summary>
	private int _dougalDistractedCount;

	[Inject]
	private GameSettings _settings;

	[Inject]
	private InputWrapper _inputWrapper;


	/// <summary>
	/// Active-language subtitles, read by index (0 to 15 in this class); TranslateText writes into
	/// it by index, so it must be at least as long as each language array.
	/// </summary>
	public string[] lines;
	public string[] englishLines;
	public string[] spanishLines;
	public string[] frenchLines;
	public string[] germanLines;
	public string[] russianLines;
	public string[] portugueseLines;

	/// <summary>
	/// When set, finishing the table scene runs DemoEnding instead of loading levelToLoad.
	/// </summary>
	public bool DEMO;

	public GameObject useDougalTextBox;
	
    private void Start()
    {
	    // Subscribing before the first TranslateText means a language change during the rest of
	    // Start is still applied; OnDestroy removes the subscription.
	    Hub.MessageBus.Subscribe((int)MessageTypes.LanguageChanged, this);
	    TranslateText();

		Cursor.visible = false;
		shake = cameraShaker.GetComponent<CustomCameraShake>();
		inventory = Inventory.GetComponent<InventoryManager>();
		audioLine = Camera.main.GetComponent<DialogueAudio>();
		text = textDisplayBox.GetComponent<Text>();
			// Blackness is enabled first so the scene starts behind the fade object.
			Blackness.SetActive(true);
		regMax = 70;
		regMin = -130;
		cameraStartPosition = Camera.main.transform.position;
		// Inventory input stays off until ReturnInventory turns it on 5.3 s later.
		inventory.enabled = false;

		cursor = Camera.main.GetComponent<CursorManager>();
		
		// The opening two-line talk lasts 2.2 + 2.5 = 4.7 s; when the hungry-talk clip completes,
		// HitCompleteDelegate hides it and starts a random idle.
		Idle = true;
		var TalkAnim = LilyTalkingHungry.GetComponent<tk2dSpriteAnimator>();
		TalkAnim.Play();
		TalkAnim.AnimationCompleted = HitCompleteDelegate;
        audioLine.FindAndPlay(0);
		line1 = lines[0];
		line2 = lines[1];
		line1Timer = 2.2f;
		line2Timer = 2.5f;
		StartCoroutine(Talk(2, true, true));
		StartCoroutine(ReturnInventory());
	    // Three coroutines run in parallel from here: subtitles, inventory re-enable and camera
	    // zoom.
	    StartCoroutine(SlowZoomIn());
    }
	
    public void HandleMessage<T>(int messageType, T data) where T : struct
    {
	    // Only language changes are handled; other message types are ignored.
	    if (messageType == (int) MessageTypes.LanguageChanged)
	    {
		    TranslateText();
	    }

    }

    /// <summary>
    /// Copies the matching language array over lines index by index; entries beyond that array's
    /// length keep their old text, and a language that none of these branches match leaves lines
    /// unchanged.
    /// </summary>
    private void TranslateText()
    {
	    if (_settings.CurrentLanguage == Language.English)
	    {
		    for (int i = 0; i < englishLines.Length; i++)
		    {
			    lines[i] = englishLines[i];
		    }
	    }
	    else if (_settings.CurrentLanguage == Language.Spanish)
	    {
		    for (int i = 0; i < spanishLines.Length; i++)
		    {
			    lines[i] = spanishLines[i];
		    }
	    }
	    else if (_settings.CurrentLanguage == Language.French)
	    {
		    for (int i = 0; i < frenchLines.Length; i++)
		    {
			    lines[i] = frenchLines[i];
		    }
	    }
	    else if (_settings.CurrentLanguage == Language.German)
	    {
		    for (int i = 0; i < germanLines.Length; i++)
		    {
			    lines[i] = germanLines[i];
		    }
	    }
		else if (_settings.CurrentLanguage == Language.Portuguese)
	    {
		    for (int i = 0; i < portugueseLines.Length; i++)
		    {
			    lines[i] = portugueseLines[i];
		    }
	    }
		else if (_settings.CurrentLanguage == Language.Russian)
	    {
		    for (int i = 0; i < russianLines.Length; i++)
		    {
			    lines[i] = russianLines[i];
		    }
	    }
    }

    private void OnDestroy()
    {
	    Hub.MessageBus.Unsubscribe((int) MessageTypes.LanguageChanged, this);
    }

    /// <summary>
    /// Shrinks each camera by 7 units per second until the main camera's size is at most 70, so the
    /// loop ends only if the main camera is one of myCams; 14 units of zoom take 2 s.
    /// </summary>
    private IEnumerator SlowZoomIn()
	{
	    while (Camera.main.orthographicSize > 70)
	    {
            foreach (var cams in myCams)
            {
                   cams.GetComponent<Camera>().orthographicSize -= 7f * Time.deltaTime;
            }

	        yield return null;
	    }
	}

	/// <summary>
	/// Looks up SFXManager only after the wait, then plays the clip with that index.
	/// </summary>
	private IEnumerator DelayNoisePlay(float sfxTimer, int clipNumber) {
		yield return new WaitForSeconds(sfxTimer);
		SFXManager play = SFX.GetComponent<SFXManager>();
		play.PlayDesiredSound(clipNumber);
	}

	private IEnumerator ReturnInventory() {
		yield return new WaitForSeconds(5.3f);
		inventory.enabled = true;
	}

	public void PlayAudioLine(int lineNumber) {
		audioLine.FindAndPlay(lineNumber);
	}

    /// <summary>
    /// The paw ends on mouse or A button release only after dougalPawRelease is set, 0.5 s after
    /// ClickedDougal, so the press that started the paw does not end it at once.
    /// </summary>
    private void Update()
    {
		if(usingDougalPaw && dougalPawRelease) {
			if(_inputWrapper.GetKeyUp(KeyCode.Mouse0) || Input.GetButtonUp("A")) {
				usingDougalPaw = false;
				cursor.usingDougal = false;
				cursor.holdingItem = false;
				cursor.SetToNormal();
				dougalPawRelease = false;
				// DougalClick comes back 0.2 s later unless the dog has been distracted in the
				// meantime.
				StartCoroutine(DelayDougalReset());
			}
		}
    }

	IEnumerator DelayDougalReset() {
		yield return new WaitForSeconds(0.2f);
		if(!dougalDistracted) {
			DougalClick.SetActive(true);
		}
	}

	/// <summary>
	/// Assigning AnimationCompleted replaces any earlier handler on that animator, so each clip
	/// played here reports to HitCompleteDelegate once it completes.
	/// </summary>
	private void PlayAnimationOnObject(GameObject anim) {
		var sprite = anim.GetComponent<tk2dSpriteAnimator>();
		sprite.Play();
		sprite.AnimationCompleted = HitCompleteDelegate;
	}

	/// <summary>
	/// Chains the scene by clip name; a clip name with no case does nothing, so renaming a clip
	/// breaks its chain.
	/// </summary>
	private void HitCompleteDelegate(tk2dSpriteAnimator mySprite, tk2dSpriteAnimationClip clipId)
	{
		switch (clipId.name) {
			case "Idle_MouthMove_NeedBreakfast":
			LilyTalkingHungry.SetActive(false);
			SelectRandomIdle();
			break;
			case "Idle_Blink":
			SelectRandomIdle();
			break;
			case "Idle_SleepyJolt":
			SelectRandomIdle();
			break;
			case "Idle_Yawn":
			SelectRandomIdle();
			break;
			// A failed cupboard attempt ends by settling the dog and giving control back to the
			// player.
			case "CupboardFail":
			cupboardFail.SetActive(false);
			DougalSettle();
			SelectRandomIdle();
			ShowCursor();
			ShowAndEnableInvetory();
			break;
			// Fires only after BackFromTable resumes the paused kick; the three lines take 1.5 +
			// 2.5 + 2 = 6 s, with audio clip 7 started alongside.
			case "KickTable":
			TableKick.SetActive(false);
			firstBagOnFloor.SetActive(true);
			LilyCanFixThis.SetActive(true);
			PlayAnimationOnObject(LilyCanFixThis);
			line1 = lines[2];
			line2 = lines[3];
			line3= lines[4];
			line1Timer = 1.5f;
			line2Timer = 2.5f;
			line3Timer = 2f;
			StartCoroutine(Talk(3, true, true));
			audioLine.FindAndPlay(7);
			brokenBowl.SetActive(true);
			break;
			case "Idle_MouthMove_CanFixThis":
			LilyCanFixThis.SetActive(false);
			SelectRandomIdle();
			break;
			// Raising dougalState here makes later actions use the next get-up and settle
			// variants.
			case "CupboardSuccess":
			dougalState++;
			cupboardSuccess.SetActive(false);
			SelectRandomIdle();
			DougalSettle();
			ShowCursor();
			ShowAndEnableInvetory();
			break;
			// Finishing the gnaw unlocks the cupboard and leaves the string on the floor.
			case "DougalGnaw":
			DougalGnaw.SetActive(false);
			DougalSettle();
			SelectRandomIdle();
			cupboardUnLocked = true;
			ShowCursor();
			ShowAndEnableInvetory();
			stringOnFloor.SetActive(true);
			break;
			// Puts back the objects hidden for the distraction before returning control.
			case "ClimbFail":
			foreach (var t in objectsToDeActivateWhileDougalDistracted) {
				t.SetActive(true);
			}
			ShowCursor();
			ShowAndEnableInvetory();
			SelectRandomIdle();
			SetDougalIdle();
			ClimbFail.SetActive(false);
			break;
			// All three get-up variants finish the same way: setting dougalUpAndReady releases the
			// waiting CheckUntilDesiredChange on a later frame, and desiredDougalMove is played
			// with this handler attached.
			case "DougalStand1":
			dougalUpAndReady = true;
			HideAllLilyIdles();
			desiredDougalMove.SetActive(true);
			HideDougalGetUps();
			PlayAnimationOnObject(desiredDougalMove);
			break;
			case "DougalStand2":
			dougalUpAndReady = true;
			HideAllLilyIdles();
			desiredDougalMove.SetActive(true);
			HideDougalGetUps();
			PlayAnimationOnObject(desiredDougalMove);
			break;
			case "DougalStand3":
			dougalUpAndReady = true;
			HideAllLilyIdles();
			desiredDougalMove.SetActive(true);
			HideDougalGetUps();
			PlayAnimationOnObject(desiredDougalMove);
			break;
			// After any settle clip the matching static idle is shown for the current dougalState.
			case "DougalSettle1":
			HideDougalSettles();
			SetDougalIdle();
			break;
			case "DougalSettle2":
			HideDougalSettles();
			SetDougalIdle();
			break;
			case "DougalSettle3":
			HideDougalSettles();
			SetDougalIdle();
			break;
			// Raises dougalState, drops the book and oat bag, and re-enables hotspots only for
			// items the player does not have yet.
			case "ClimbSuccess":
			dougalState++;
			ClimbSuccess.SetActive(false);
			SelectRandomIdle();
			DougalSettle();
			ShowAndEnableInvetory();
			bookOnFloor.SetActive(true);
			tableOatbag.SetActive(true);
			foreach (var t in objectsToDeActivateWhileDougalDistracted) {
				t.SetActive(true);
			}
			ShowCursor();
			tableHotSpot.SetActive(true);
			if(!hasBowl) {
				dougalClickHotSpot.SetActive(true);
				DougalClick.SetActive(true);
				cupboardHotSpot.SetActive(true);
			}
			if(!hasCauldron) {
				potHotSpot.SetActive(true);
				dougalClickHotSpot.SetActive(true);
			}
			break;
			// Reached through the clip name exactly as written; it clears the subtitle and plays
			// the silly-doggy line.
			case "DistrictPoint":
			DistractPoint.SetActive(false);
			DougalSettle();
			LilySillyDoggy.SetActive(true);
			PlayAnimationOnObject(LilySillyDoggy);
			text.text = string.Empty;
			break;
			// Restores the objects and hotspots hidden by PlayDistractPoint, skipping the pot and
			// cupboard if they have already been used.
			case "Idle_MouthMove_SillyDoggy":
			LilySillyDoggy.SetActive(false);
			SelectRandomIdle();
			foreach (var t in objectsToDeActivateWhileDougalDistracted) {
				t.SetActive(true);
			}
			DougalClick.SetActive(true);
			dougalClickHotSpot.SetActive(true);
			doorHotSpot.SetActive(true);
			cursor.ShowHotSpots();
			tableHotSpot.SetActive(true);
			if(!hasCauldron) {
				potHotSpot.SetActive(true);
			}
			if(!hasBowl) {
				cupboardHotSpot.SetActive(true);
			}
			break;
			// The four stir clips chain into one another: each case hides the finished object,
			// enables the next object's renderer and plays it.
			case "LilyStir1":
			Stir2.GetComponent<Renderer>().enabled = true;
			PlayAnimationOnObject(Stir2);
			Stir1.SetActive(false);
			HideDougalIdles();
			// Relative to the end of Stir1: ceiling oats play at 4.17 s, the bowl is hidden at
			// 7.17 s, and the camera tilt begins at 3.8 s.
			StartCoroutine(DelayAnimationPlay(ceilingOats, 4.17f));
			StartCoroutine(DelayDestroy(bowl, 7.17f));
			StartCoroutine(OatsOnCeilingCameraMove());
			break;
			case "LilyStir2":
			Stir2.SetActive(false);
			Stir3.GetComponent<Renderer>().enabled = true;
			PlayAnimationOnObject(Stir3);
			StartCoroutine(DelayObjectSpawn(porridgeOnFloor, 4.83f));
			break;
			case "LilyStir3":
			Stir3.SetActive(false);
			Stir4.GetComponent<Renderer>().enabled = true;
			PlayAnimationOnObject(Stir4);
			break;
			// Depth mask 3 stops rendering at 0.42 s and the other four at 1.92 s; the table
			// camera move is enabled until LilyTable turns it off.
			case "LilyStir4":
			Stir4.SetActive(false);
			TableTalk.transform.GetComponent<Renderer>().enabled = true;
			PlayAnimationOnObject(TableTalk);
			StartCoroutine(WheresDad());
			StartCoroutine(TurnRendererOff(depthMask3, 0.42f));
			StartCoroutine(TurnRendererOff(depthMask, 1.92f));
			StartCoroutine(TurnRendererOff(depthMask1, 1.92f));
			StartCoroutine(TurnRendererOff(depthMask2, 1.92f));
			StartCoroutine(TurnRendererOff(depthMask5, 1.92f));
			CameraCustomMove move = cameraMoveTable.GetComponent<CameraCustomMove>();
			move.enabled = true;
			break;
			// Raises dougalState, lights the fire with the pot in it and keeps Idle false until
			// the easy-peasy clip completes.
			case "LilyFire"://get pot
			dougalState++;
			GetPot.SetActive(false);
			fire.SetActive(true);
			LilyEasyPeasy.SetActive(true);
			PlayAnimationOnObject(LilyEasyPeasy);
			DougalSettle();
			potInFire.SetActive(true);
			burntWashingLine.SetActive(true);
			Idle = false;
			StartCoroutine(DelayLine(0.5f, lines[5], true, true, 17));
			break;
			case "Idle_MouthMove_EasyPeasy":
			LilyEasyPeasy.SetActive(false);
			Idle = true;
			SelectRandomIdle();
			break;
			case "DougalReactToBowl":
			DougalBowlReaction.SetActive(false);
			SetDougalIdle();
			break;
			// The last step: it stops the table camera move, records this level as the last one
			// and either fades to levelToLoad or runs the demo ending.
			case "LilyTable":
			Hub.Platform.UnlockAchievement(AchievementType.bf_magic, null);
			CameraCustomMove move8 = cameraMoveTable.GetComponent<CameraCustomMove>();
			move8.enabled = false;
			GameProgress.current.lastLevel = Application.loadedLevelName;
			if(!DEMO) {
				var b = Blackness.GetComponent<BlacknessFade>();
				b.FadeOutAndLoadLevel(levelToLoad);
			} else {
				StartCoroutine(DemoEnding());
			}
			break;
		}
	}


	/// <summary>
	/// Moves the camera to a fixed spot, shows the cursor and returns to the Menu scene 20 s later.
	/// </summary>
	IEnumerator DemoEnding() {
		Camera.main.transform.position = new Vector3(989, 80, -46);
		cursor.HideCursor = false;
		yield return new WaitForSeconds(20f);
		var fade = Blackness.GetComponent<BlacknessFade>();
		fade.FadeOutAndLoadLevel("Menu");
	}

	private IEnumerator TurnRendererOff(GameObject thing, float timer) {
		yield return new WaitForSeconds(timer);
		thing.GetComponent<Renderer>().enabled = false;
	}

	/// <summary>
	/// Plays the audio clip and shows one line, using whatever line1Timer was last set to, because
	/// it does not set a timer itself.
	/// </summary>
	IEnumerator DelayLine(float timer, string line, bool showCursorAfter, bool hideCursor, int audioLineNumber) {
		yield return new WaitForSeconds(timer);
		audioLine.FindAndPlay(audioLineNumber);
		line1 = line;
		StartCoroutine(Talk(1, showCursorAfter, hideCursor));
	}

	IEnumerator WheresDad() {
		yield return new WaitForSeconds(2.67f);
		audioLine.FindAndPlay(18);
		yield return new WaitForSeconds(1.2f);
		line1 = lines[6];
		line1Timer = 6f;
		StartCoroutine(Talk(1, false, false));
		yield return new WaitForSeconds(4.9f);
		line1 = lines[7];
		line1Timer = 3f;
		StartCoroutine(Talk(1, false, false));
	}

	/// <summary>
	/// Random.Range with integers excludes the upper bound, so i is 0, 1 or 2, and each value has a
	/// case.
	/// </summary>
	private void SelectRandomIdle(){
		var i = UnityEngine.Random.Range(0, 3);
		HideAllLilyIdles();
		switch(i) {
			case 0:
			blinkIdle.SetActive(true);
			PlayAnimationOnObject(blinkIdle);
			break;
			case 1:
			joltIdle.SetActive(true);
			PlayAnimationOnObject(joltIdle);
			break;
			case 2:
			yawnIdle.SetActive(true);
			PlayAnimationOnObject(yawnIdle);
			break;
		}
		Idle = true;
	}

	/// <summary>
	/// Only activates the idle for the current state; callers hide the other idles first.
	/// </summary>
	private void SetDougalIdle() {
		switch(dougalState) {
			//idle
			case (0):
			DougalIdle1.SetActive(true);	
			break;
			case (1):
			DougalIdle2.SetActive(true);
			break;
			case (2):
			DougalIdle3.SetActive(true);
			break;
			case (3):
			DougalIdle4.SetActive(true);
			break;
		}
	}

	void HideAllLilyIdles() {
		blinkIdle.SetActive(false);
		joltIdle.SetActive(false);
		yawnIdle.SetActive(false);
	}

	void HideDougalIdles() {
		DougalIdle1.SetActive(false);
		DougalIdle2.SetActive(false);
		DougalIdle3.SetActive(false);
		DougalIdle4.SetActive(false);
	}

	void HideDougalSettles() {
		DougalSettling1.SetActive(false);
		DougalSettling2.SetActive(false);
		DougalSettling3.SetActive(false);
	}

	void HideDougalGetUps() {
		DougalGetUp1.SetActive(false);
		DougalGetUp2.SetActive(false);
		DougalGetUp3.SetActive(false);
	}


	/// <summary>
	/// At dougalState 0 the failure plays at once; otherwise the dog gets up first and
	/// CheckUntilDesiredChange runs the locked-cupboard text after the get-up.
	/// </summary>
	public void LockedCupboard()
	{
		if(Idle)
		{
			HideCursor();
			HideAndLockInventory();
			Idle = false;
			HideDougalIdles();
			HideDougalSettles();
			SetDougalIdle();
			desiredDougalMove = cupboardFail;
			if(dougalState == 0)
			{
				StartCoroutine(DelayNoisePlay(0.1f, 3));
				HideAllLilyIdles();
				HideDougalIdles();
				cupboardFail.SetActive(true);
				PlayAnimationOnObject(cupboardFail);
				StartCoroutine(DelayCupboardText());
			} 
			else
			{
				HideDougalIdles();
				StartCoroutine(CheckUntilDesiredChange("CupboardLocked"));
				dougalUpAndReady = false;
				DougalGetUp();
			}
		}
	}

	private IEnumerator DelayCupboardText() {
		yield return new WaitForSeconds(3.2f);
		line1 = lines[8];
		line1Timer = 3f;
		line2 = lines[9];
		line2Timer = 2.6f;
		StartCoroutine(Talk(2, false, false));
		audioLine.FindAndPlay(10);
		
	}


	/// <summary>
	/// The bowl is recorded as owned before the animation plays, so later code sees hasBowl
	/// straight away.
	/// </summary>
	public void OpenCupboard()
	{
		if(Idle)
		{
			GameProgress.current.lilyGotNewBowl = true;
			HideCursor();
			HideAndLockInventory();
			Idle = false;
			cupboardHotSpot.SetActive(false);
			HideDougalIdles();
			HideDougalSettles();
			desiredDougalMove = cupboardSuccess;
			hasBowl = true;
			if(dougalState == 0)
			{
				cupboardSuccess.SetActive(true);
				PlayAnimationOnObject(cupboardSuccess);
				// The cupboard shake starts at 1.75 s, the bowl appears at 4.33 s and the camera
				// shakes at 4.4 s.
				StartCoroutine(DelayAnimationPlay(cupboardShake, 1.75f));
				StartCoroutine(DelayObjectSpawn(bowl, 4.33f));
				HideAllLilyIdles();
				StartCoroutine(DelayNoisePlay(0f, 5));
				StartCoroutine(Shake(4.4f));
			}
			else
			{
				dougalUpAndReady = false;
				DougalGetUp();
				StartCoroutine(CheckUntilDesiredChange("OpenCupboard"));
			}
		}
	}
	
	private IEnumerator DelayObjectSpawn(GameObject thing, float timer) {
		yield return new WaitForSeconds(timer);
		thing.SetActive(true);
	}

	/// <summary>
	/// A local lookup shadows the cursor field; it also hides and locks the inventory, so callers
	/// that do that again repeat the work.
	/// </summary>
	private void HideCursor() {
		var cursor = Camera.main.GetComponent<CursorManager>();
		cursor.HideCursor = true;
		cursor.HideHotSpots();
		cursor.XboxController.SetActive(false);
		HideAndLockInventory();
	}

	/// <summary>
	/// Mirrors HideCursor: shows the cursor, the hotspots, the controller object and the inventory.
	/// </summary>
	private void ShowCursor() {
		var cursor = Camera.main.GetComponent<CursorManager>();
		cursor.HideCursor = false;
		cursor.ShowInventoryY(true);
		cursor.ShowHotSpots();
		cursor.XboxController.SetActive(true);
		ShowAndEnableInvetory();
	}

	/// <summary>
	/// Unlike the other actions it plays regardless of dougalState; the kick pauses after 0.33 s so
	/// the table close-up can be shown mid-animation.
	/// </summary>
	public void KickTheTable()
	{
		if(Idle)
		{
			HideCursor();
			Idle = false;
			HideAllLilyIdles();
			TableKick.SetActive(true);
			bowl.SetActive(false);
			PlayAnimationOnObject(TableKick);
			tableKicked = true;
			StartCoroutine(PauseTableKick());
		}
	}

	/// <summary>
	/// Pausing leaves the KickTable clip incomplete; BackFromTable resumes it, and its completion
	/// then reaches HitCompleteDelegate.
	/// </summary>
	private IEnumerator PauseTableKick() {
		yield return new WaitForSeconds(0.33f);
		var anim = TableKick.GetComponent<tk2dSpriteAnimator>();
		anim.Pause();
		CutToTable();
	}

	/// <summary>
	/// Zoom is set to 98 and the joystick is limited to the table bounds; the three lines last 2.5
	/// + 2 + 2 = 6.5 s, and the table colliders turn on at 6 s.
	/// </summary>
	private void CutToTable() {
		GameProgress.current.lilyCheckedBreakfast = true;
		foreach(var cams in myCams)
		{
			cams.GetComponent<Camera>().orthographicSize = 98f;
		}
		Camera.main.transform.position = tableCloseUpPos;
		clickChecker.transform.localPosition = new Vector3(3264, 50, 14f);
		cursor.SetXboxJoyStickMinAndMax(tableCutMin, tableCutMax, tableCutMin, tableCutMax);
		line1 = lines[10];
		line1Timer = 2.5f;
		line2 = lines[11];
		line2Timer = 2f;
		line3 = lines[12];
		line3Timer = 2f;
		audioLine.FindAndPlay(3);
		StartCoroutine(Talk(3, true, true));
		StartCoroutine(SpawnTableStuff());
	}

	IEnumerator SpawnTableStuff() {
		yield return new WaitForSeconds(6f);
		foreach(var tableObject in tableObjects) {
			tableObject.GetComponent<Collider>().enabled = true;
		}
	}

	/// <summary>
	/// Public coroutine that has to be started with StartCoroutine. It records the progress flag at
	/// once, then after 4 s restores the room view, resumes the kick and runs the dog reaction,
	/// with a shake at 4.1 s and a zoom-out at 6.5 s.
	/// </summary>
	public IEnumerator BackFromTable()
	{
		GameProgress.current.clickedOnEmptyOats = true;
		yield return new WaitForSeconds(4f);
		StartCoroutine(DelayNoisePlay(0, 0));
		Camera.main.transform.position = new Vector3(104, 80, -31);
		foreach(var cams in myCams)
		{
			cams.GetComponent<Camera>().orthographicSize = 70f;
		}
		cursor.SetXboxJoyStickMinAndMax(regMin, regMax, regMin, regMax);
		var anim = TableKick.GetComponent<tk2dSpriteAnimator>();
		anim.Resume();
		HideCursor();
		HideDougalIdles();
		DougalBowlReaction.SetActive(true);
		PlayAnimationOnObject(DougalBowlReaction);
		tableOatbagEmpty.SetActive(false);
		// This line is a fixed string and is not taken from lines, so TranslateText does not
		// change it.
		line1 = "Grrrr!";
		line1Timer = 2f;
		StartCoroutine(Talk(1, false, true));
		tableOatbag.SetActive(false);
		StartCoroutine(Shake(4.1f));
		StartCoroutine(SlowZoomOut(6.5f));
	}

	/// <summary>
	/// The shake starts after the delay with strength and timing values that are set here only.
	/// </summary>
	IEnumerator Shake(float timer) {
		yield return new WaitForSeconds(timer);
		shake.ShakeSetUp(0.5f, 0.1f, 2f);
	}

	/// <summary>
	/// Grows each camera by 4 units per second until the main camera reaches 102; from 70 that
	/// takes 8 s. The click checker and dog click return only after the zoom ends.
	/// </summary>
	private IEnumerator SlowZoomOut(float delay)
	{
		yield return new WaitForSeconds(delay);
        while (Camera.main.orthographicSize < 102)
        {
            foreach (var cams in myCams)
            {
                cams.GetComponent<Camera>().orthographicSize += 4f * Time.deltaTime;
            }
           
            yield return null;
        }
        clickChecker.transform.localPosition = new Vector3(3503f, 50, 14);
        DougalClick.SetActive(true);
        dougalClickHotSpot.SetActive(true);
	}

	/// <summary>
	/// Does not assign AnimationCompleted, so completing this clip only reaches a handler that was
	/// attached earlier.
	/// </summary>
	private IEnumerator DelayAnimationPlay(GameObject animationObject, float timer) {
		yield return new WaitForSeconds(timer);
		animationObject.SetActive(true);
		var anim = animationObject.GetComponent<tk2dSpriteAnimator>();
		anim.Play();
	}

	/// <summary>
	/// Starts paw mode and hides DougalClick; Update ends paw mode on the next release once
	/// DelayDogClickCheck has run.
	/// </summary>
	public void ClickedDougal(){
		if(Idle) {
			usingDougalPaw = true;
			StartCoroutine(DelayDogClickCheck());
			DougalClick.SetActive(false);
		}
	}

	/// <summary>
	/// State 0 has no get-up animation, which is why every caller handles dougalState 0 in a
	/// separate branch that never waits on dougalUpAndReady.
	/// </summary>
	public void DougalGetUp() {
		switch (dougalState) {
			case (0):
			break;
			case (1):
			DougalGetUp1.SetActive(true);
			PlayAnimationOnObject(DougalGetUp1);
			break;
			case (2):
			DougalGetUp2.SetActive(true);
			PlayAnimationOnObject(DougalGetUp2);
			break;
			case (3):
			DougalGetUp3.SetActive(true);
			PlayAnimationOnObject(DougalGetUp3);
			break;
		}
	}

	/// <summary>
	/// Polls once per frame until a get-up completes, then runs the action named by Case; an
	/// unknown name ends without doing anything.
	/// </summary>
	IEnumerator CheckUntilDesiredChange(string Case) {
		while(!dougalUpAndReady) {
			yield return null;
		}
		switch(Case) {
			case "GetPot":
			StartCoroutine(DelayNoisePlay(0, 1));
			fire.SetActive(false);
			washingLine.SetActive(false);
			StartCoroutine(DestroyPot());
		    HideDougalIdles();
		    HideDougalSettles();
		    HideDougalGetUps();
			StartCoroutine(Shake(3.3f));
			break;
			case "CupboardLocked":
			StartCoroutine(DelayCupboardText());
			HideDougalIdles();
			StartCoroutine(DelayNoisePlay(0.5f, 3));
			break;
			case "OpenCupboard":
			StartCoroutine(DelayAnimationPlay(cupboardShake, 1.75f));
			StartCoroutine(DelayObjectSpawn(bowl, 4.33f));
			cupboardSuccess.SetActive(true);
			HideDougalIdles();
			StartCoroutine(DelayNoisePlay(0f, 5));
			StartCoroutine(Shake(4.4f));
			break;
			case "GnawString":
			StartCoroutine(DelayDestroy(cupboardString, 2f));
			text.text = string.Empty;
			StartCoroutine(DelayLine(1f, lines[13], false, true, 11));

			HideDougalIdles();
			StartCoroutine(DelayNoisePlay(0f, 4));
			break;
			case "Distract":
			dougalDistracted = true;
			DougalClick.SetActive(false);
            dougalClickHotSpot.SetActive(false);
			// Started by name so that PlayClimbFail and PlayClimbSuccess can stop it with
			// StopCoroutine using the same string.
			StartCoroutine("DelayDistractText");
			StartCoroutine(DistractTimer());
			break;
			case "ClimbFail":
			StartCoroutine(DelayNoisePlay(0f, 7));
			ClimbFail.SetActive(true);
			HideDougalIdles();
			PlayAnimationOnObject(ClimbFail);
			StartCoroutine(ClimbFailText());
			StartCoroutine(DelaySettleCall());
			StartCoroutine(ClimbFailCameraMoves());
			break;
		}
	}

	/// <summary>
	/// Camera timeline: 3 s pan to the door, 0.5 s wait, 2 s push in, 0.5 s wait, a shake, 4 s
	/// wait, 0.5 s pull back, 2 s wait, then a 5 s pan to the room view, about 17.5 s in total.
	/// </summary>
	private IEnumerator ClimbSuccessCameraMoves() {
		//zoom into door
	    var desiredCamPos = new Vector3(158f, 80, -31);
		var startPos = Camera.main.transform.position;
		var elapsedTime = 0f;
		while (elapsedTime <= 3f)
        {
            elapsedTime += Time.deltaTime;
            // SmoothStep clamps its factor to 0–1, so the last frame of each loop lands exactly on
            // the target even when elapsedTime goes past the duration.
            Camera.main.transform.position = Vector3.Lerp(startPos, desiredCamPos, Mathf.SmoothStep(0, 1, elapsedTime / 3f));
            yield return null;
        }
        
		yield return new WaitForSeconds(0.5f);
		desiredCamPos = new Vector3(158f, 80, -3.8f);
		elapsedTime = 0f;
		startPos = Camera.main.transform.position;
		while (elapsedTime <= 2f)
        {
            elapsedTime += Time.deltaTime;
            Camera.main.transform.position = Vector3.Lerp(startPos, desiredCamPos, Mathf.SmoothStep(0, 1, elapsedTime / 2f));
            yield return null;
        }

		yield return new WaitForSeconds(0.5f);
		StartCoroutine(Shake(0f));
		//wait for shaking door to finish
		yield return new WaitForSeconds(4f);
		desiredCamPos = new Vector3(158f, 80, -31);
		elapsedTime = 0f;
		startPos = Camera.main.transform.position;
		while (elapsedTime <= 0.5f)
        {
            elapsedTime += Time.deltaTime;
            Camera.main.transform.position = Vector3.Lerp(startPos, desiredCamPos, Mathf.SmoothStep(0, 1, elapsedTime / 0.5f));
            yield return null;
        }

		yield return new WaitForSeconds(2f);
		startPos = new Vector3(104, 80, -31);
		elapsedTime = 0f;
		while (elapsedTime <= 5f)
        {
            elapsedTime += Time.deltaTime;
            // Here the Lerp runs from desiredCamPos towards the reassigned startPos, which is the
            // room view.
            Camera.main.transform.position = Vector3.Lerp(desiredCamPos, startPos, Mathf.SmoothStep(0, 1, elapsedTime / 5f));
            yield return null;
        }
	}


	/// <summary>
	/// At dougalState 3 the dog also stops being clickable.
	/// </summary>
	public void DougalSettle() {
		switch (dougalState) {
			case (0):
			DougalIdle1.SetActive(true);
			PlayAnimationOnObject(DougalIdle1);
			break;
			case (1):
			DougalSettling1.SetActive(true);
			PlayAnimationOnObject(DougalSettling1);
			break;
			case (2):
			DougalSettling2.SetActive(true);
			PlayAnimationOnObject(DougalSettling2);
			break;
			case (3):
			DougalSettling3.SetActive(true);
			PlayAnimationOnObject(DougalSettling3);
			DougalClick.SetActive(false);
			dougalClickHotSpot.SetActive(false);
			break;
		}
    }

	public void DougalGnawInstruction()
	{
        if(Idle)
		{
			GameProgress.current.dougalOpenedCupboard = true;
			HideCursor();
			HideAndLockInventory();
			Idle = false;
			desiredDougalMove = DougalGnaw;
            if(dougalState == 0)
			{
				HideAllLilyIdles();
		    	DougalGnaw.SetActive(true);
		    	PlayAnimationOnObject(DougalGnaw);

				cupboardString.SetActive(false);
				line1 = lines[13];
				line1Timer = 2.2f;
				audioLine.FindAndPlay(11);
				StartCoroutine(Talk(1, false, true));
				StartCoroutine(DelayNoisePlay(0f, 4));
			}
			else
			{
				dougalUpAndReady = false;
		    	DougalGetUp();
		    	StartCoroutine(CheckUntilDesiredChange("GnawString"));
			}
	    	HideDougalIdles();
		}
	}

	/// <summary>
	/// The half-second delay stops the press that started the paw from also ending it.
	/// </summary>
	IEnumerator DelayDogClickCheck()
	{
		yield return new WaitForSeconds(0.5f);
        dougalPawRelease = true;
	}

    /// <summary>
    /// Resets the paw and cursor state the same way the release in Update does, but without
    /// starting DelayDougalReset.
    /// </summary>
    private void StopDogPaw()
    {
     usingDougalPaw = false;
            cursor.usingDougal = false;
            cursor.holdingItem = false;
            cursor.SetToNormal();
            dougalPawRelease = false;
    }

	/// <summary>
	/// hasCauldron and Idle are set after either branch, so the pot counts as taken even while the
	/// dog is still getting up.
	/// </summary>
	public void PlayGetPot()
	{
        if(Idle) {
			GameProgress.current.lilyGotPot = true;
			HideCursor();
			HideAndLockInventory();
			desiredDougalMove = GetPot;
			HideDougalIdles();
			HideDougalGetUps();
			HideDougalSettles();
			potHotSpot.SetActive(false);

			if(dougalState == 0) {
				HideAllLilyIdles();
				GetPot.SetActive(true);
			    fire.SetActive(false);
			    washingLine.SetActive(false);
				PlayAnimationOnObject(GetPot);
				StartCoroutine(DestroyPot());
				StartCoroutine(DelayNoisePlay(0f, 1));
				StartCoroutine(Shake(3.3f));
			} else {
				dougalUpAndReady = false;
				StartCoroutine(CheckUntilDesiredChange("GetPot"));
				DougalGetUp();
			}
			hasCauldron = true;
			Idle = false;
        }
	}

	/// <summary>
	/// The pot object is hidden 2 s into the get-pot animation.
	/// </summary>
	IEnumerator DestroyPot() {
		yield return new WaitForSeconds(2f);
		pot.SetActive(false);
	}

	IEnumerator DelayWashingLineSwap() {
		yield return new WaitForSeconds(0f);
		washingLine.SetActive(false);
	}


    /// <summary>
    /// An active distraction takes priority over dougalState: the distraction is cut short, its
    /// pending text is stopped and the fall plays immediately.
    /// </summary>
    public void PlayClimbFail()
	{
		if(Idle) {
			Idle = false;
			HideCursor();
			HideAndLockInventory();	
			HideDougalIdles();
			LilySillyDoggy.SetActive(false);
			
			
			desiredDougalMove = ClimbFail;
			if(DistractPoint.activeSelf) {
				HideAllLilyIdles();
				StartCoroutine(DelayNoisePlay(0f, 7));
				DistractPoint.SetActive(false);
				ClimbFail.SetActive(true);
				PlayAnimationOnObject(ClimbFail);
				StartCoroutine(DelaySettleCall());
				StopCoroutine("DelayDistractText");
				StartCoroutine(ClimbFailText());
				StartCoroutine(ClimbFailCameraMoves());
			} else if(dougalState == 0) {
				HideAllLilyIdles();
				ClimbFail.SetActive(true);
				StartCoroutine(DelayNoisePlay(0f, 7));
				PlayAnimationOnObject(ClimbFail);
				StartCoroutine(ClimbFailText());
				StartCoroutine(DelaySettleCall());
				StartCoroutine(ClimbFailCameraMoves());
			} else {
				dougalUpAndReady = false;
				StartCoroutine(CheckUntilDesiredChange("ClimbFail"));
				DougalGetUp();
			}
		}
	}

	/// <summary>
	/// Pans over 3 s to the door, waits 0.7 s, shakes, waits 4.5 s, then pans back over 3 s to the
	/// position where it started.
	/// </summary>
	private IEnumerator ClimbFailCameraMoves()
	{
	    var desiredCamPos = new Vector3(158f, 80, -31);
		var startPos = Camera.main.transform.position;
		var elapsedTime = 0f;
		while (elapsedTime <= 3f)
        {
            elapsedTime += Time.deltaTime;
            Camera.main.transform.position = Vector3.Lerp(startPos, desiredCamPos, Mathf.SmoothStep(0, 1, elapsedTime / 3f));
            yield return null;
        }
		yield return new WaitForSeconds(0.7f);
		StartCoroutine(Shake(0f));
		yield return new WaitForSeconds(4.5f);
		elapsedTime = 0f;
		while (elapsedTime <= 3f)
        {
            elapsedTime += Time.deltaTime;
            Camera.main.transform.position = Vector3.Lerp(desiredCamPos, startPos, Mathf.SmoothStep(0, 1, elapsedTime / 3f));
            yield return null;
        }
	}

	/// <summary>
	/// Shows an empty line for 2 s, which clears whatever subtitle was on screen 3.3 s into the
	/// fall.
	/// </summary>
	IEnumerator ClimbFailText()
	{
		yield return new WaitForSeconds(3.3f);
		line1 = string.Empty;
		line1Timer = 2f;
		StartCoroutine(Talk(1, false, false));
	}

	/// <summary>
	/// Has no Idle check: it stops the distraction text, records the oats, disables the door and
	/// runs the door camera sequence.
	/// </summary>
	public void PlayClimbSuccess()
	{
		Idle = false;
		HideDougalGetUps();
		DistractPoint.SetActive(false);
		LilySillyDoggy.SetActive(false);
		HideAllLilyIdles();
		HideDougalIdles();
		HideDougalSettles();
		ClimbSuccess.SetActive(true);
		StartCoroutine(DelayNoisePlay(0f, 8));
		PlayAnimationOnObject(ClimbSuccess);
		HideCursor();
		HideAndLockInventory();
		ClimbSuccess.SetActive(true);
		PlayAnimationOnObject(ClimbSuccess);
		door.transform.GetComponent<Collider>().enabled = false;
		doorHotSpot.SetActive(false);
		hasOats = true;
		GameProgress.current.lilyGotOats = true;
		book.SetActive(false);
		oatbag.SetActive(false);
		line1 = string.Empty;
		StopCoroutine("DelayDistractText");
		dougalDistracted = false;

		StartCoroutine(ClimbSuccessCameraMoves());

		// The condition passed here is true only when the dog was distracted exactly once before
		// this success.
		Hub.Platform.UnlockAchievement(AchievementType.bf_break_the_state, () => _dougalDistractedCount == 1);
	}

	/// <summary>
	/// Hides every hotspot except the hanging oat bag and counts the distraction; at state 0 the
	/// point plays at once, otherwise the Distract case runs after the get-up.
	/// </summary>
	public void PlayDistractPoint()
	{
		if(Idle) {
			HideCursor();

			desiredDougalMove = DistractPoint;
			HideDougalIdles();

			foreach (var t in objectsToDeActivateWhileDougalDistracted) {
				t.SetActive(false);
			}
			tableHotSpot.SetActive(false);
			potHotSpot.SetActive(false);
			cupboardHotSpot.SetActive(false);
			doorHotSpot.SetActive(false);
			dougalClickHotSpot.SetActive(false);
			oatbagHangingHotSpot.GetComponent<HoverHotSpot>().ShowSelf();

			_dougalDistractedCount++;

			if(dougalState == 0) {
				HideAllLilyIdles();
				DistractPoint.SetActive(true);
				PlayAnimationOnObject(DistractPoint);
				dougalDistracted = true;
				StartCoroutine("DelayDistractText");
				StartCoroutine(DistractTimer());
			} else {
				dougalUpAndReady = false;
				DougalGetUp();
				StartCoroutine(CheckUntilDesiredChange("Distract"));
			}

			DougalClick.SetActive(false);
			Idle = false;
		}
	}

	IEnumerator DelayDistractText()
	{
		yield return new WaitForSeconds(1f);
		line1 = lines[14];
		line1Timer = 2.3f;
		StartCoroutine(Talk(1, false, false));
		audioLine.FindAndPlay(8);
		yield return new WaitForSeconds(2.5f);
		ShowCursor();
		yield return new WaitForSeconds(4f);
		dougalDistracted = false;
		Idle = false;
		line1 = lines[15];
		line1Timer = 1.6f;
		audioLine.FindAndPlay(9);
		StartCoroutine(Talk(1, true, true));
	}



	///STIR

	public void PlayStir1()
	{
        // Timeline from the click: both oat bags are hidden at 0.9 s, the jug at 3.6 s, the bag
        // lands at 3.9 s, the jug lands at 7.42 s, the spoon goes at 9 s, the dog idle at 10.4 s,
        // and a shake comes at 19.3 s.
        if(Idle) {
					HideAndLockInventory();
			HideCursor();
			Idle = false;
			HideAllLilyIdles();
			Stir1.SetActive(true);
			PlayAnimationOnObject(Stir1);
			StartCoroutine(DelaySpoonDestroy());
			StartCoroutine(DelayDestroy(DougalIdle3, 10.4f));
			StartCoroutine(DelayDestroy(tableOatbagEmpty, 0.9f));
			StartCoroutine(DelayDestroy(jug, 3.6f));
			StartCoroutine(DelayObjectSpawn(jugOnFloor, 7.42f));
			StartCoroutine(DelayDestroy(tableOatbag, 0.9f));
			StartCoroutine(DelayObjectSpawn(bagOnFloor, 3.9f));
			StartCoroutine(DelayNoisePlay(0f, 6));
			StartCoroutine(Shake(19.3f));
		}


	}

	/// <summary>
	/// Uses the main camera's CursorManager rather than the cached field.
	/// </summary>
	private void HideAndLockInventory() {
		var cursor = Camera.main.GetComponent<CursorManager>();
		cursor.HideInventoryY(true);
	}

	private void ShowAndEnableInvetory() {
		var cursor = Camera.main.GetComponent<CursorManager>();
		cursor.ShowInventoryY(true);
	}

	/// <summary>
	/// Deactivates the object rather than destroying it, so it can be activated again later.
	/// </summary>
	IEnumerator DelayDestroy(GameObject thing, float timer) {
		yield return new WaitForSeconds(timer);
		thing.SetActive(false);
	}

	IEnumerator DelaySpoonDestroy() {
		yield return new WaitForSeconds(9f);
		spoon.SetActive(false);
	}

	/// <summary>
	/// Gives control back 1 s into the distraction, so the player can act while the dog is away.
	/// </summary>
	IEnumerator DistractTimer() {
		yield return new WaitForSeconds(1f);
		Idle = true;
		yield return new WaitForSeconds(4.5f);
	}

	/// <summary>
	/// Settles the dog 8.08 s after a climb failure starts.
	/// </summary>
	IEnumerator DelaySettleCall() {
		yield return new WaitForSeconds(8.08f);
		DougalSettle();
	}

	/// <summary>
	/// Shows one line per run and restarts itself until sentenceCount lines have been shown. With
	/// 2: it shows line1 for line1Timer, then line2 for line2Timer, then clears the text and resets
	/// the index to 0. Indexes above 2 show an empty line for 0 s.
	/// </summary>
	public IEnumerator Talk(int sentenceCount, bool showCursorAfter, bool hideCursor) {
		var lineTimer = 0f;
		talking = true;
		if(hideCursor) {
			HideCursor();
			HideAndLockInventory();
		}
		var line = string.Empty;
		switch(currentSentenceCount) {
			case 0:
			line = line1;
			lineTimer = line1Timer;
			break;
			case 1:
			line = line2;
			lineTimer = line2Timer;
			break;
			case 2:
			line = line3;
			lineTimer = line3Timer;
			break;
		}
		text.text = line;
		yield return new WaitForSeconds(lineTimer);
		currentSentenceCount++;
		if(currentSentenceCount >= sentenceCount) {
			HideText();
			currentSentenceCount = 0;
			if(showCursorAfter) {
				ShowCursor();
				ShowAndEnableInvetory();
			}
			talking = false;
		} else {
			// The restarted run hides the cursor again when hideCursor is set, which keeps it
			// hidden for every line.
			StartCoroutine(Talk(sentenceCount, showCursorAfter, hideCursor));
		}
	}

	private void HideText() {
		text.text = string.Empty;
	}


	/// <summary>
	/// Started at the end of Stir1: after 3.8 s the camera tilts up to the ceiling over 1 s, holds
	/// for 3.8 s, then returns to the room view over 1 s.
	/// </summary>
	IEnumerator OatsOnCeilingCameraMove() {
		yield return new WaitForSeconds(3.8f);
		var desiredUpPos = new Vector3(104f, 80f, 3f);
		var elapsedTime = 0f;
		var startPos = Camera.main.transform.position;
		while (elapsedTime <= 1f)
        {
            elapsedTime += Time.deltaTime;
            Camera.main.transform.position = Vector3.Lerp(startPos, desiredUpPos, Mathf.SmoothStep(0, 1, elapsedTime / 1f));
            yield return null;
        }
        yield return new WaitForSeconds(3.8f);
          elapsedTime = 0f;
		var startPos2 = Camera.main.transform.position;
		var desiredDownPos = new Vector3(104, 80, -31);
		while (elapsedTime <= 1f)
        {
            elapsedTime += Time.deltaTime;
            Camera.main.transform.position = Vector3.Lerp(startPos2, desiredDownPos, Mathf.SmoothStep(0, 1, elapsedTime / 1f));
            yield return null;
        }
	}
}
