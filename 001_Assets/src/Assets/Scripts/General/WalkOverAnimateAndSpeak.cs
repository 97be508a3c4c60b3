/*
 * Runs a scripted interaction when the player clicks this object: walk to a set spot, freeze
 * control, optionally speak, play an animation, then hand control back. ClickedOn arms the
 * sequence, Update watches the distance to desiredPlayerLocation and fires the arrival steps once,
 * and PlayAnimation picks between an animation, spoken lines or freeing the player at once. Spoken
 * lines go through a shared counter that NextLine moves forward on coroutine timers, with the
 * speakingBefore/During/After flags choosing which line array is read. When an animation finishes,
 * HitCompleteDelegate matches its clip name to a scene action, and most branches end in SpeakAfter
 * or FreePlayer. FreePlayer undoes the arrival freeze and clears the flags so the object can be
 * used again.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;
using UnityEngine.UI;
using Assets.Scripts.App;
using Assets.Scripts.Utils;
using Pewter.Core;
using Pewter.Core.Messaging;
using Zenject;

/// <summary>
/// Listens on the message bus for language changes so the shown text is rebuilt in the new language
/// without reloading the scene.
/// </summary>
public class WalkOverAnimateAndSpeak : MonoBehaviour, IMessageSubscriber
{
	public GameObject myPlayer;

	/// <summary>
	/// Set by ClickedOn and cleared on arrival, on cancel or in FreePlayer; Update does nothing
	/// while it is false.
	/// </summary>
	public bool clickedOn = false; 
	/// <summary>
	/// Becomes true once the player is within 20 units of the target; after that a click elsewhere
	/// no longer cancels the walk.
	/// </summary>
	public bool tooLateToCancel = false; 
	/// <summary>
	/// Arrival point; Update snaps the player here once they are within 5 units, and
	/// ChangeAnimationGameobject can replace it.
	/// </summary>
	public Vector3 desiredPlayerLocation;

	/// <summary>
	/// speakOnArrival plays the before lines ahead of the animation, and speakAfterAnimation plays
	/// the after lines once it ends (or in place of it when there is no animation).
	/// </summary>
	public bool speakOnArrival = false;
	public bool speakAfterAnimation = false;
	
	public GameObject textDisplayBox;
	
	private Text text;
	
	/// <summary>
	/// Each spoken line has one active field plus one per language; TranslateText copies the
	/// current language into the active field, and the timer is the seconds the line stays on
	/// screen.
	/// </summary>
	public string lineBefore1;
	public string englishLineBefore1;  
	public string spanishLineBefore1;  
	public string frenchLineBefore1;  
	public string germanLineBefore1;  
	public string russianLineBefore1;  
	public string portugueseLineBefore1;  
	public float lineBefore1Timer;

	public string lineBefore2;
	public string englishLineBefore2;  
	public string spanishLineBefore2;  
	public string frenchLineBefore2;  
	public string germanLineBefore2;  
	public string russianLineBefore2;  
	public string portugueseLineBefore2;  
	public float lineBefore2Timer;

	public string lineAfter1;
	public string englishLineAfter1;  
	public string spanishLineAfter1;  
	public string frenchLineAfter1;  
	public string germanLineAfter1;  
	public string russianLineAfter1;  
	public string portugueseLineAfter1;  
	public float lineAfter1Timer;

	public string lineAfter2;
	public string englishLineAfter2;  
	public string spanishLineAfter2;  
	public string frenchLineAfter2;  
	public string germanLineAfter2;  
	public string russianLineAfter2;  
	public string portugueseLineAfter2;  
	public float lineAfter2Timer;

	public string lineAfter3;
	public string englishLineAfter3;  
	public string spanishLineAfter3;  
	public string frenchLineAfter3;  
	public string germanLineAfter3;  
	public string russianLineAfter3;  
	public string portugueseLineAfter3;  
	public float lineAfter3Timer;

	/// <summary>
	/// Built by SetUpLines from the active line fields, so they must be rebuilt after any
	/// translation.
	/// </summary>
	private string [] linesBefore;
	private float [] lineBeforeTimers;
	private string [] linesAfter;
	private float [] lineAfterTimers;
	
	/// <summary>
	/// Index of the line being shown, shared by the before, timed and after stages; the other three
	/// counts hold how many non-empty lines each stage has.
	/// </summary>
	private int currentSentenceCount;
	private int beforeSentenceCount;
	private int afterSentenceCount;
	private float currentLineTimer;
	
	public string animationToPlayOnArrival;
	public string animationToPlayAfter;
	
	private RaycastHit hit;

	/// <summary>
	/// At most one of these is set by each Speak method, and NextLine reads them to pick which line
	/// array and timer array to advance.
	/// </summary>
	private bool speakingBefore = false;
	private bool speakingAfter = false;
	private bool speakingDuring = false;

	/// <summary>
	/// Set on arrival so ClickedOn ignores further clicks until FreePlayer or a case branch clears
	/// it.
	/// </summary>
	public bool used = false;
	
	/// <summary>
	/// CursorManager on the main camera, fetched in Start; it is used for hiding the cursor,
	/// inventory slots and detecting gamepad use.
	/// </summary>
	private CursorManager cursor;
	public string cursorString;
	public string englishCursorString;  
	public string spanishCursorString;  
	public string russianCursorString;  
	public string portugueseCursorString;  
	public string germanCursorString;  
	public string frenchCursortString;  
	
	private bool usingXbox = false;
	
	/// <summary>
	/// When true, CheckCases runs on arrival; otherwise a non-empty Case runs in FreePlayer
	/// instead, so a case runs at only one of the two points.
	/// </summary>
	public bool checkCaseOnArrival;
	public string Case;
	
	public GameObject Exit;
	
	public GameObject objectToAnimate;

	public bool changePlayerPosition;
	public Vector3 newPlayerPosition;

	public GameObject objectToHide;
	public float hideTimer;
	public GameObject objectToShow;
	public float showTimer;

	public GameObject TimingBeltPickUp;
	
	public GameObject timingBeltHanging;

	/// <summary>
	/// The OnArrival arrays are toggled in PlayAnimation, the After arrays when any animation
	/// completes, and objectsToHideAfterSpeakAfter only when the after lines finish.
	/// </summary>
	public GameObject [] objectsToActivateOnArrival;
	public GameObject [] objectsToHideOnArrival;
	

	public GameObject [] objectsToActivateAfter;
	public GameObject [] objectsToHideAfter;
	public GameObject [] objectsToHideAfterSpeakAfter;
	
	public bool animateOtherObject;
	public GameObject[] otherObjectsToAnimate;
	public string otherAnimationToAnimate;
	public float otherObjectToAnimateTimer;
	
	/// <summary>
	/// Enables a third, timed group of lines that starts firstTimedLineTimer seconds after the
	/// animation begins; its arrays are only built while this is true.
	/// </summary>
	public bool TimedText;
	public float firstTimedLineTimer;
	
	private string [] timedLines;
	private float [] timedLinesTimer;
	private int timedSentenceCount;
	
	public string timedText1;
	public string englishTimedText1;  
	public string spanishTimedText1;  
	public string frenchTimedText1;  
	public string germanTimedText1;  
	public string russianTimedText1;  
	public string portugueseTimedText1;  
	public float timedText1Timer;
	
	public string timedText2;
	public string englishTimedText2;  
	public string spanishTimedText2;  
	public string frenchTimedText2;  
	public string germanTimedText2;  
	public string russianTimedText2;  
	public string portugueseTimedText2;  
	public float timedText2Timer;

	/// <summary>
	/// When set, FreePlayer enables the Sentence component, retags the object and disables this
	/// script, so the object stops acting as a walk-over.
	/// </summary>
	public bool turnIntoSentenceAfter;

	public bool removeInventoryItem;
	public GameObject inventoryManager;

	public bool destroyThisAfter;
	public GameObject dialogue;
	private DialogueAudio dialogueAudio;

	/// <summary>
	/// Indices passed to DialogueAudio.FindAndPlay for the before, after and timed stages
	/// respectively.
	/// </summary>
	public int lineNumberBefore;
	public int lineNumberAfter;
	public int lineNumberDuring;

	public string desiredShadowIdle;
	
	public GameObject secondAnimationGameObject;
	public Vector3 secondAnimationPlayerStartPosition;
	public Vector3 secondAnimationPlayerEndPosition;

	public GameObject customSentenceHolder;

	public GameObject MachineDoorManager; 
	public bool startMachineManager;
	public GameObject cameraShaker;

	public GameObject Text;

	public GameObject dougalManager;
	public bool changeToSecondAnimations;

	public GameObject noteWithDougal;
	public GameObject noteWithoutDougal;

	public GameObject teddyBearMachineEffects;
	public GameObject teddyBearMachineNoise;

	public GameObject lilyFlyFromMachineManager;

	public GameObject SFX;
	public int SFXNumber;
	public int secondSFXNumber;

	public float soundEffectTimer;
	public GameObject currentScaler;
	public GameObject newScaler;
	
	public GameObject sceneManager;
	
	public GameObject levelLoader;
	
	public GameObject inputPopUp;

	/// <summary>
	/// With oneAudioLine set, the first FindAndPlay sets alreadySpoken, so later stages show text
	/// with no audio.
	/// </summary>
	public bool oneAudioLine; 

	public GameObject usedItemAnimationObject; 

	/// <summary>
	/// Copy of objectToAnimate taken in Start so ChangeBackToNormalWalkOver can undo
	/// ChangeToUseItemWalkOver.
	/// </summary>
	private GameObject originalObjectToAnimate;

	public bool alreadySpoken;

	public bool zoomCameraIn;
	public bool zoomCameraOut;
	public float zoomDelayTimer;
	public float zoomInSpeed;
	public float zoomOutDelayTimer;
	public float zoomOutSpeed;
	public float desiredZoomInSize;
	public float desiredZoomOutSize;
	/// <summary>
	/// Guards so each camera coroutine is started once per arrival; moving is cleared when
	/// CameraMove ends.
	/// </summary>
	private bool zooming;

	public bool moveCamera;
	public float moveCameraDelayTimer;
	public float moveCameraReturnDelayTimer;
	public float moveCameraSpeed;
	/// <summary>
	/// Seconds the outward camera move takes; the return move always takes a fixed 5 seconds.
	/// </summary>
	public float cameraMoveTimeLength = 5f;
	public bool returnCameraToStartPos;
	public float cameraReturnSpeed;
	public Vector3 desiredCameraPosition;
	private bool moving;

	public GameObject NoObjectWalkOver;

	public GameObject sceneScaler;

	public Texture2D arrowSprite;

	public GameObject ventAnimationB;

	public bool changeXboxOffMinAndMax;
	public int xboxOffSetMax;
	public int xboxOffSetMin;

	/// <summary>
	/// Extra cameras whose orthographic size is changed by the same amount as the main camera
	/// during zooms.
	/// </summary>
	public GameObject[] cams;

	public bool changeClickChecker;
	public GameObject newClickChecker;

	/// <summary>
	/// Filled by Zenject injection; both are used from Start onwards, so the object must be created
	/// through the container.
	/// </summary>
	[Inject] private GameSettings _settings;
	[Inject] private InputWrapper _inputWrapper;

	/// <summary>
	/// Caches references and builds the line arrays; the logs only warn in the console about
	/// missing setup and do not stop it.
	/// </summary>
	private void Start ()
	{
		if(gameObject.GetComponent<Sentence>() == null)
		{
			Debug.Log (gameObject.name + " doesnt have sentence attached");
		}
		
		// Stored before anything can swap objectToAnimate, so it keeps the value set in the scene.
		if(objectToAnimate)
		{
			originalObjectToAnimate = objectToAnimate;
		}

		if(spanishCursorString == string.Empty)
		{
			Debug.Log (gameObject.name + " needs other languages");
		}

		if(dialogue)
		{
			dialogueAudio = dialogue.GetComponent<DialogueAudio>();
		}
		// Start needs a CursorManager on the main camera; without one the next line throws.
		cursor = Camera.main.GetComponent<CursorManager>();

		if(cursor.UsingXboxController)
		{
			usingXbox = true;
		}

		// textDisplayBox must carry a UI Text, which every spoken line writes to.
		text = textDisplayBox.GetComponent<Text>();
		SetUpLines();
		// Subscribed here and unsubscribed in OnDestroy, so the bus never keeps a reference to a
		// destroyed object.
		Hub.MessageBus.Subscribe((int)MessageTypes.LanguageChanged, this);

		TranslateText();
	}

	/// <summary>
	/// Only LanguageChanged is acted on; any other message type is ignored.
	/// </summary>
	public void HandleMessage<T>(int messageType, T data) where T : struct
	{
		if (messageType == (int)MessageTypes.LanguageChanged)
			TranslateText();
	}

	/// <summary>
	/// Copies the language-specific strings into the active fields. A language with no branch here
	/// leaves the previous strings in place, and timers are shared across languages.
	/// </summary>
	private void TranslateText()
	{
		
		if(_settings.CurrentLanguage == Language.Spanish)
		{
			cursorString = spanishCursorString;
			
			lineBefore1 = spanishLineBefore1;
			lineBefore2 = spanishLineBefore2;
			
			lineAfter1 = spanishLineAfter1;
			lineAfter2 = spanishLineAfter2;
			lineAfter3  = spanishLineAfter3;
			
			timedText1  = spanishTimedText1;
			timedText2  = spanishTimedText2;
		}
		else if(_settings.CurrentLanguage == Language.English)
		{
			cursorString = englishCursorString;
			
			lineBefore1 = englishLineBefore1;
			lineBefore2 = englishLineBefore2;
			
			lineAfter1 = englishLineAfter1;
			lineAfter2 = englishLineAfter2;
			lineAfter3  = englishLineAfter3;
			
			timedText1  = englishTimedText1;
			timedText2  = englishTimedText2;
		}
		else if(_settings.CurrentLanguage == Language.French)
		{
			cursorString = frenchCursortString;
			
			lineBefore1 = frenchLineBefore1;
			lineBefore2 = frenchLineBefore2;
			
			lineAfter1 = frenchLineAfter1;
			lineAfter2 = frenchLineAfter2;
			lineAfter3  = frenchLineAfter3;
			
			timedText1  = frenchTimedText1;
			timedText2  = frenchTimedText2;

		}
		else if(_settings.CurrentLanguage == Language.German)
		{
			cursorString = germanCursorString;
			
			lineBefore1 = germanLineBefore1;
			lineBefore2 = germanLineBefore2;
			
			lineAfter1 = germanLineAfter1;
			lineAfter2 = germanLineAfter2;
			lineAfter3  = germanLineAfter3;
			
			timedText1  = germanTimedText1;
			timedText2  = germanTimedText2;
		}
		else if(_settings.CurrentLanguage == Language.Russian)
		{
			cursorString = russianCursorString;
			
			lineBefore1 = russianLineBefore1;
			lineBefore2 = russianLineBefore2;
			
			lineAfter1 = russianLineAfter1;
			lineAfter2 = russianLineAfter2;
			lineAfter3  = russianLineAfter3;
			
			timedText1  = russianTimedText1;
			timedText2  = russianTimedText2;
		}
		else if(_settings.CurrentLanguage == Language.Portuguese)
		{
			cursorString = portugueseCursorString;
			
			lineBefore1 = portugueseLineBefore1;
			lineBefore2 = portugueseLineBefore2;
			
			lineAfter1 = portugueseLineAfter1;
			lineAfter2 = portugueseLineAfter2;
			lineAfter3  = portugueseLineAfter3;
			
			timedText1  = portugueseTimedText1;
			timedText2  = portugueseTimedText2;
		}
		// Rebuilds the arrays and resets every counter, so a language change during speech
		// restarts the line position at zero.
		SetUpLines();
	}

	/// <summary>
	/// Matches the Subscribe in Start.
	/// </summary>
	private void OnDestroy()
	{
		Hub.MessageBus.Unsubscribe((int)MessageTypes.LanguageChanged, this);
	}

	/// <summary>
	/// Makes the next PlayAnimation use the used-item animation object; ChangeBackToNormalWalkOver
	/// restores the one cached in Start.
	/// </summary>
	public void ChangeToUseItemWalkOver()
	{
		objectToAnimate = usedItemAnimationObject;
	}

	public void ChangeBackToNormalWalkOver()
	{
		objectToAnimate = originalObjectToAnimate;
	}

	/// <summary>
	/// Packs the active lines into arrays and counts the non-empty ones. The counts decide how many
	/// lines show, but lines are read by position, so filled lines must come first: with
	/// lineBefore1 empty and lineBefore2 filled the count is 1 and only the empty first slot is
	/// shown.
	/// </summary>
	public void SetUpLines()
	{
		currentSentenceCount = 0;
		beforeSentenceCount = 0;
		afterSentenceCount = 0;
		timedSentenceCount = 0;
		
		// The arrays hold copies of the string references at this moment, which is why
		// TranslateText calls this again after changing the fields.
		linesBefore = new [] {lineBefore1, lineBefore2};
		
		for(int i = 0; i < linesBefore.Length; i++)
		{
			if(linesBefore[i] != string.Empty)
			{
				beforeSentenceCount ++;
			}
		}

		linesAfter = new [] {lineAfter1, lineAfter2, lineAfter3};

		for(int i = 0; i < linesAfter.Length; i++)
		{
			if(linesAfter[i] != string.Empty)
			{
				afterSentenceCount ++;
			}
		}

		// Timed arrays exist only when TimedText is set; NextLine reads them only in the timed
		// stage, which SpeakTimed starts only under the same flag.
		if(TimedText)
		{
			timedLines = new [] {timedText1, timedText2};
			
			for(int i = 0; i < timedLines.Length; i++)
			{
				if(timedLines[i] != string.Empty)
				{
					timedSentenceCount ++;
				}
			}

			timedLinesTimer = new [] {timedText1Timer, timedText2Timer};
		}
	
		// Fetched again so the method works when called from outside before Start.
		text = textDisplayBox.GetComponent<Text>();

		lineBeforeTimers = new [] {lineBefore1Timer, lineBefore2Timer};
		lineAfterTimers = new [] {lineAfter1Timer, lineAfter2Timer, lineAfter3Timer};

	}

	/// <summary>
	/// Drives the walk-over as a one-shot: nothing runs until ClickedOn sets clickedOn, and the
	/// arrival block clears it in the same frame it runs.
	/// </summary>
	private void Update ()
	{
		if(clickedOn)
		{
			// First threshold at 20 units: lock input and hand the exact destination to the camera
			// input checker, so from here on the walk can no longer be cancelled.
			if(!tooLateToCancel)
			{
				if(Vector3.Distance(myPlayer.transform.position, desiredPlayerLocation) <= 20)
				{
					tooLateToCancel = true;
					CameraInputChecker camCheck = Camera.main.GetComponent<CameraInputChecker>();
					camCheck.FreezePlayerInput();
					camCheck.SetPlayerDestination(desiredPlayerLocation);
				}
			}

			// Checked every frame of the walk so a click on another object can cancel the approach
			// until tooLateToCancel is set.
			CheckPlayerClicks();
			// Arrival at 5 units: everything below runs once, because clickedOn is cleared at the
			// end of this block.
			if(Vector3.Distance(myPlayer.transform.position, desiredPlayerLocation) <= 5)
			{
				if(zoomCameraIn && !zooming)
				{
					StartCoroutine(CameraZoomIn());
					zooming = true;
				}

				if(zoomCameraOut && !zooming)
				{
					StartCoroutine(CameraZoomOut());
					zooming = true;
				}

				if((moveCamera) && !moving)
				{
					StartCoroutine(CameraMove());
					moving = true;
				}

				// Stops the gamepad movement script from animating the player while the scripted
				// sequence plays.
				if(cursor.UsingXboxController)
				{
					ControllerMovement controller = myPlayer.GetComponent<ControllerMovement>();
					controller.autoAnimate = false;
				}

				// One-shot switch to the second animation set: ChangeAnimationGameobject replaces
				// desiredPlayerLocation before the snap below, so the player lands on the second
				// start position. StopAllSpeaking makes the speakOnArrival test below take the
				// non-speaking branch, and the flag is cleared so this runs once.
				if(changeToSecondAnimations)
				{
					ChangeAnimationGameobject();
					if(teddyBearMachineEffects)
					{
						teddyBearMachineEffects.SetActive(true);
					}

					SFXNumber = secondSFXNumber;
					DougalSettle dougal = dougalManager.GetComponent<DougalSettle>();
					dougal.StartCoroutine(dougal.DelaySettle());
					StopAllSpeaking();
					StartCustomSentence();
					startMachineManager = true;
					changeToSecondAnimations = false;
				}

				// The other animated objects are hidden on arrival and shown again by
				// AnimateOtherObject; objects tagged DontHide stay visible.
				foreach(GameObject Object in otherObjectsToAnimate)
				{
					if(Object.transform.tag != "DontHide")
					{
						Object.GetComponent<Renderer>().enabled = false; 
					}
				}

				// Snaps the player from up to 5 units away to the exact spot so the animation
				// lines up.
				myPlayer.transform.position = desiredPlayerLocation;
				
				CameraInputChecker camCheck = Camera.main.GetComponent<CameraInputChecker>();

				camCheck.FreezePlayer();

				if(desiredShadowIdle != string.Empty)
				{
					camCheck.ForceShadowAnimation(desiredShadowIdle);
				}

				camCheck.AnimationOveride();
				
				cursor.HideCursor = true;

				if(cursor.inventoryOnDisplay)
				{
					cursor.Inventory.GetComponent<InventoryManager>().HideInventory();
				}

				cursor.HideInventoryY(true);
				cursor.HideHotSpots();

				camCheck.StopFootStepsAudio();

				// Input checking is switched off for the whole sequence; FreePlayer turns it back
				// on in the mouse path.
				camCheck.enabled = false;

				// Runs the case before any speech or animation, so a case that replaces
				// objectToAnimate changes what plays.
				if(checkCaseOnArrival)
				{
					CheckCases(Case);
				}

				// When speaking first, PlayAnimation is put off until NextLine finishes the before
				// lines; otherwise the animation and the timed lines start now.
				if(speakOnArrival)
				{
					SpeakOnArrival();
					tooLateToCancel = false;
				}

				else
				{
					if(TimedText)
					{
						StartCoroutine(SpeakTimed());
					}
					PlayAnimation();
					tooLateToCancel = false;
				}
				// Narrows the gamepad cursor range and centres it while the sequence runs.
				if(changeXboxOffMinAndMax)
				{
					cursor.SetXboxJoyStickMinAndMax(xboxOffSetMin,xboxOffSetMax, xboxOffSetMin,xboxOffSetMax);
					cursor.SetXboxCursorToCentre();
				}
				// used stays true until FreePlayer or a case resets it, blocking new clicks.
				clickedOn = false;
				used = true;
			}
		}
	}

	/// <summary>
	/// Waits moveCameraDelayTimer, eases the camera to desiredCameraPosition over
	/// cameraMoveTimeLength seconds, and can ease it back after a further delay.
	/// </summary>
	private IEnumerator CameraMove()
	{
		Vector3 startPos = Camera.main.transform.position;
		yield return new WaitForSeconds(moveCameraDelayTimer);

		float elapsedTime = 0.0F;
		// SmoothStep eases the lerp: with a 5 second move, at 1.25 s t is 0.25 and the camera is
		// 0.15625 of the way, at 2.5 s it is exactly halfway.
		while (elapsedTime <= cameraMoveTimeLength)
		{
			elapsedTime += Time.deltaTime;

			// Lerp over our perioid getting current value
			Camera.main.transform.position = Vector3.Lerp (startPos, desiredCameraPosition, Mathf.SmoothStep (0.0F, 1.0F, elapsedTime / cameraMoveTimeLength));

			// return null so we skip back to the while loop.
			yield return null;
		}

		Camera.main.transform.position = desiredCameraPosition;
		// The return uses the start position captured before the delay and a fixed 5 second
		// length, not cameraMoveTimeLength.
		if (returnCameraToStartPos) 
		{
			yield return new WaitForSeconds(moveCameraReturnDelayTimer);
			float elapsedTime2 = 0.0F;
			while (elapsedTime2 <= 5.0F)
			{
				elapsedTime2 += Time.deltaTime;
				Camera.main.transform.position = Vector3.Lerp (desiredCameraPosition, startPos , Mathf.SmoothStep (0.0F, 1.0F, elapsedTime2 / 5.0F));
				yield return null;
			}
			
			Camera.main.transform.position = startPos;
		}
		moving = false;
	}

	/// <summary>
	/// Shrinks the orthographic size at zoomInSpeed units per second down to desiredZoomInSize,
	/// holds for zoomOutDelayTimer, then grows back to the starting size at zoomOutSpeed.
	/// </summary>
	private IEnumerator CameraZoomIn()
	{
		zooming = false;
		float startZoom = Camera.main.orthographicSize;
		yield return new WaitForSeconds(zoomDelayTimer);
		// With a size of 10, a target of 8 and speed 2, this loop takes about one second; the
		// final snap removes the overshoot of the last frame.
		while(Camera.main.orthographicSize >= desiredZoomInSize)
		{

			foreach(GameObject cam in cams)
			{
				cam.GetComponent<Camera>().orthographicSize -= (Time.deltaTime * zoomInSpeed);
			}

			Camera.main.orthographicSize -= (Time.deltaTime * zoomInSpeed); 
			yield return null;
		}

		// Only the main camera is snapped; the cameras in cams keep the size reached by their last
		// step.
		Camera.main.orthographicSize = desiredZoomInSize;

		yield return new WaitForSeconds(zoomOutDelayTimer);
		// Grows back until it passes the size read at the start of the coroutine, then snaps to it
		// exactly.
		while(Camera.main.orthographicSize <= startZoom)
		{
			foreach(GameObject cam in cams)
			{
				cam.GetComponent<Camera>().orthographicSize += (Time.deltaTime * zoomOutSpeed);
			}
			Camera.main.orthographicSize += (Time.deltaTime * zoomOutSpeed); 
			yield return null;
		}
		
		Camera.main.orthographicSize = startZoom;
	}

	/// <summary>
	/// Grows the size at zoomOutSpeed until it passes desiredZoomOutSize and snaps there; unlike
	/// the zoom in, it never returns.
	/// </summary>
	private IEnumerator CameraZoomOut()
	{
		zooming = false;
		float startZoom = Camera.main.orthographicSize;
		yield return new WaitForSeconds(zoomOutDelayTimer);
		while(Camera.main.orthographicSize <= desiredZoomOutSize)
		{

			foreach(GameObject cam in cams)
			{
				cam.GetComponent<Camera>().orthographicSize += (Time.deltaTime * zoomOutSpeed);
			}
			Camera.main.orthographicSize += (Time.deltaTime * zoomOutSpeed); 
			yield return null;
		}

		Camera.main.orthographicSize = desiredZoomOutSize;
		
	}

	/// <summary>
	/// Starts the before stage: forces the arrival animation on the player, shows the first line
	/// and starts the timer that NextLine advances from.
	/// </summary>
	private void SpeakOnArrival()
	{
		CameraInputChecker cam = Camera.main.GetComponent<CameraInputChecker>();
		cam.ForceAnimationOnPlayer(animationToPlayOnArrival);
		
		speakingBefore = true;
		speakingAfter = false;
		speakingDuring = false;
		
		text.text = lineBefore1;
		currentLineTimer = lineBefore1Timer;
		// NextLineTimer reads currentLineTimer when it starts, so the field must be set before
		// this call.
		StartCoroutine("NextLineTimer");
		// Audio plays once per stage, keyed by the stage's line number, not once per text line.
		if(dialogue && !alreadySpoken)
		{
			dialogueAudio.FindAndPlay(lineNumberBefore);
			if(oneAudioLine)
			{
				alreadySpoken = true;
			}
		}
	}
	
	/// <summary>
	/// Starts the after stage the same way; when its lines run out NextLine hides the listed
	/// objects and frees the player.
	/// </summary>
	private void SpeakAfter()
	{
		
		speakingBefore = false;
		speakingAfter = true;
		speakingDuring = false;
		
		text.text = lineAfter1;
		currentLineTimer = lineAfter1Timer;
		StartCoroutine("NextLineTimer");
		if(dialogue && !alreadySpoken)
		{
			dialogueAudio.FindAndPlay(lineNumberAfter);
			if(oneAudioLine)
			{
				alreadySpoken = true;
			}
		}
	}
	
	/// <summary>
	/// Waits firstTimedLineTimer seconds, then shows the first timed line and starts the timer
	/// chain; it runs beside the animation rather than before or after it.
	/// </summary>
	private IEnumerator SpeakTimed()
	{
		yield return new WaitForSeconds(firstTimedLineTimer);
		speakingBefore = false;
		speakingAfter = false;
		speakingDuring = true;
		
		text.text = timedText1;
		currentLineTimer = timedText1Timer;
		
		if(dialogue && !alreadySpoken)
		{
			dialogueAudio.FindAndPlay(lineNumberDuring);
			if(oneAudioLine)
			{
				alreadySpoken = true;
			}
		}

		StartCoroutine("NextLineTimer");
	}

	/// <summary>
	/// One timer step: waits the current line's duration and then advances the text.
	/// </summary>
	private IEnumerator NextLineTimer()
	{
		yield return new WaitForSeconds(currentLineTimer);
		
		NextLine();
	}
	
	/// <summary>
	/// Advances the active stage by one line. With two before lines the counter goes from 0 to 1
	/// and shows the second line; on the next call it reaches 2, resets to 0, clears the text and
	/// ends the stage. With a count of zero the first test fails and nothing happens.
	/// </summary>
	private void NextLine()
	{
		int sentenceCount = 0;
		string[] lines;
		float[] lineTimers;
		
		if (speakingBefore)
		{
			sentenceCount = beforeSentenceCount;
			lines = linesBefore;
			lineTimers = lineBeforeTimers;
		}
		else if(speakingDuring)
		{
			sentenceCount = timedSentenceCount;
			lines = timedLines;
			lineTimers = timedLinesTimer;

		}
		else
		{
			sentenceCount = afterSentenceCount;
			lines = linesAfter;
			lineTimers = lineAfterTimers;
		}
		
		// The count is a limit on the shared counter; a count below the current index leaves the
		// stage where it is.
		if(currentSentenceCount < sentenceCount)
		{
			currentSentenceCount ++;
			
			// End of the stage: the counter is reset here so the next stage starts at its first
			// line.
			if(currentSentenceCount >= sentenceCount)
			{
				currentSentenceCount = 0; 
				text.text = string.Empty;
				// The before stage ends by starting the animation (and the timed lines); the timed
				// stage only clears its text, and the after stage releases the player.
				if(speakingBefore)
				{
					PlayAnimation();
					if(TimedText)
					{
						StartCoroutine(SpeakTimed());
					}
					speakingBefore = false;
				}
				
				
				else if(speakingAfter)
				{
					foreach(GameObject Object in objectsToHideAfterSpeakAfter)
					{
						Object.SetActive(false);
					}
					FreePlayer();
				}
				
			}
			
			else 
			{
				// The line and its timer share an index, so the line and timer arrays must line up
				// slot for slot.
				text.text = lines[currentSentenceCount];
				
				currentLineTimer = lineTimers[currentSentenceCount];
				StartCoroutine("NextLineTimer");
			}
		}
		
	}

	/// <summary>
	/// After otherObjectToAnimateTimer seconds, shows the object again and plays either the named
	/// clip or its default clip.
	/// </summary>
	private IEnumerator AnimateOtherObject(GameObject thing)
	{

		yield return new WaitForSeconds(otherObjectToAnimateTimer);
		thing.GetComponent<Renderer>().enabled = true;
		tk2dSpriteAnimator anim = thing.GetComponent<tk2dSpriteAnimator>();

		if(thing.GetComponent<AnimationEndAction>() != null)
		{
			if(thing.GetComponent<AnimationEndAction>().changeHeight)
			{
				thing.GetComponent<AnimationEndAction>().ChangeHeight();
			}
		}

		// An empty otherAnimationToAnimate means the animator's default clip is played.
		if(otherAnimationToAnimate != string.Empty)
		{
			anim.Play(otherAnimationToAnimate);
		}
		else
		{
			anim.Play();
		}
	}

	private void CheckOtherAnimationCase(GameObject otherAnimation)
	{
		switch(otherAnimation.gameObject.name)
		{
		case "MachineDoorClosingAnimation":
			break;
		}
	}

	/// <summary>
	/// Plays the current SFXNumber on the SFX manager after a delay; SFXNumber can be replaced by
	/// secondSFXNumber on arrival.
	/// </summary>
	private IEnumerator TriggerSoundEffect(float timer)
	{
		yield return new WaitForSeconds(timer);

		SFXManager play = SFX.GetComponent<SFXManager>();
		play.PlayDesiredSound(SFXNumber);
	}
	
	/// <summary>
	/// Runs the arrival side effects, then picks one path: play an animation whose end calls
	/// HitCompleteDelegate, speak the after lines, or free the player at once.
	/// </summary>
	private void PlayAnimation()
	{
		if(objectToHide)
		{
			StartCoroutine(HideThisItem());
		}
		if(objectToShow)
		{
			StartCoroutine(ShowThisItem());
		}

		if(SFX)
		{
			SFXManager sfx = SFX.GetComponent<SFXManager>();
			sfx.PlayDesiredSound(SFXNumber);
		}

		if(removeInventoryItem)
		{
			cursor.EmptyCurrentSlot();
		}

		foreach(GameObject Object in objectsToActivateOnArrival)
		{
			Object.SetActive(true);
		}

		foreach(GameObject Object in objectsToHideOnArrival)
		{
			Object.SetActive(false);
		}

		if(animateOtherObject)
		{
			foreach(GameObject Object in otherObjectsToAnimate)
			{
				StartCoroutine(AnimateOtherObject(Object));
			}
		}

		// A non-empty arrival clip name or an object to animate both lead to the animation path;
		// objectToAnimate wins when both are set.
		if((animationToPlayOnArrival != string.Empty) || objectToAnimate)
		{
			SynovoBigWorldMovement controller = myPlayer.GetComponent<SynovoBigWorldMovement>();
			controller.animationOveride = true;
			// A separate animation object stands in for the player: the player's mesh and shadow
			// are hidden while it plays, and FreePlayer hides the object and shows them again.
			if(objectToAnimate)
			{
				controller.myAnimationObject.GetComponent<MeshRenderer>().enabled = false;
				if(controller.myShadowAnimation)
				{
					controller.myShadowAnimation.SetActive(false);
				}

				objectToAnimate.SetActive(true);
				tk2dSpriteAnimator myObjectAnimation = objectToAnimate.GetComponent<tk2dSpriteAnimator>();
				myObjectAnimation.Play();
				// Assigning rather than adding replaces any earlier completion handler on this
				// animator, so only HitCompleteDelegate is called.
				myObjectAnimation.AnimationCompleted = HitCompleteDelegate;
			}
			else
			{
				controller.anim.Play(animationToPlayOnArrival);
				
				controller.anim.AnimationCompleted = HitCompleteDelegate;
			}
		}

		else if(speakAfterAnimation)
		{
			SpeakAfter();
		}

		else
		{
			FreePlayer();
		}

		// Checked after the branch above, so the door animation starts alongside whichever path
		// was chosen.
		if(startMachineManager)
		{
			MachineDoor machineDoor = MachineDoorManager.GetComponent<MachineDoor>();
			machineDoor.PlayTeddyDoorAnimation();
		}
	}
	
	private IEnumerator HideThisItem()
	{
		yield return new WaitForSeconds(hideTimer);
		objectToHide.SetActive(false);
	}
	
	private IEnumerator ShowThisItem()
	{
		yield return new WaitForSeconds(showTimer);
		objectToShow.SetActive(true);
	}
	
	/// <summary>
	/// Runs when a clip started by this script ends and matches the clip name to a scene action. A
	/// name with no branch only toggles the After objects, leaving the player frozen.
	/// </summary>
	private void HitCompleteDelegate(tk2dSpriteAnimator mySprite, tk2dSpriteAnimationClip clipId)
	{
		
		
		// These two loops run for every completed clip, before the name is checked.
		foreach(GameObject Object in objectsToActivateAfter)
		{
			Object.SetActive(true);
		}

		foreach(GameObject Object in objectsToHideAfter)
		{
			Object.SetActive(false);
		}

		// Fetched once because several branches reset the player's idle clip after the animation.
		SynovoBigWorldMovement controller = myPlayer.GetComponent<SynovoBigWorldMovement>();

		if(clipId.name == "DadHangOn")
		{
			FreePlayer();
		}

		else if(clipId.name == "JumpCorrectPlant")
		{
			//throw back to start of correct plant
			BugsyAreaSceneManager sceneManage = sceneManager.GetComponent<BugsyAreaSceneManager>();
			sceneManage.LeftInThePlant();

		}

		else if(clipId.name == "UseBirrelFurBugsy")
		{
			cursor.EmptyCurrentSlot();
			GameProgress.current.gotBirrelBit = false;
			GameProgress.current.usedBirrelBit = true;

			//call inventory manager script to change state
			inventoryManager.GetComponent<InventoryManager>().CheckState();
		}
		
		else if(clipId.name == "UseNinaGlove")
		{
			cursor.EmptyCurrentSlot();
			GameProgress.current.hasMagnetron = false;
			GameProgress.current.gaveMagnetron = true;
			
			//call inventory manager script to change state
			InventoryManager Inventory = inventoryManager.GetComponent<InventoryManager>();
			Inventory.CheckState();

			FreePlayer();
		}

		else if(clipId.name == "TryLift")
		{
			// Branches written like this one free the player unless after lines are wanted, in
			// which case SpeakAfter frees the player when its lines end.
			if(!speakAfterAnimation)
			{
				FreePlayer();
			}

			else
			{
				SpeakAfter();
			}
		}

		else if(clipId.name == "EnterLift")
		{
			DamInteriorSceneManager sceneManage = sceneManager.GetComponent<DamInteriorSceneManager>();
			sceneManage.EnteredLift();
		}

		else if(clipId.name == "ExitCanteen")
		{
			CanteenSceneManager sceneManage = sceneManager.GetComponent<CanteenSceneManager>();
			
			if(GameProgress.current.hasMagnetron)
			{
				sceneManage.FoodSplode();
			}
			else
			{
				sceneManage.ExitThroughWindow();
			}
		}

		else if(clipId.name == "ClimbInDamWindow")
		{
			DamSceneManager sceneManage = sceneManager.GetComponent<DamSceneManager>();
			sceneManage.ClimbInWindow();
		}

		else if(clipId.name == "TryDamDoor")
		{
			SpeakAfter();
		}

		else if(clipId.name == "Bite_Up")
		{
			ShrineSceneManager sceneManage = sceneManager.GetComponent<ShrineSceneManager>();
			sceneManage.CutToShedScene();
		}

		else if(clipId.name == "Branch")
		{
			FreePlayer();
		}

		else if(clipId.name == "RetrieveTimingBelt")
		{
			FreePlayer();
			GameProgress.current.gotVine = false;
			cursor.EmptyCursor();
		}

		else if(clipId.name == "ShopWingsReaction")
		{
			FreePlayer();
		}
		else if(clipId.name == "FreakOut")
		{
			MonsterAreaSceneManager sceneManage = sceneManager.GetComponent<MonsterAreaSceneManager>();
			sceneManage.ChangeToLily();
			
		}

		else if(clipId.name == "TellSynovoToDistract")
		{
			sceneManager.GetComponent<MonsterAreaSceneManager>().TellSynovoToDistract();
			FreePlayer();
		}
		else if(clipId.name == "ArriveInShop")
		{
			FreePlayer();
		}
		else if(clipId.name == "JumpSynovoLanding")
		{
			GameProgress.current.landedOnDad = true;
			FreePlayer();
		}

		else if(clipId.name == "GrabWings")
		{
			FreePlayer();
		}
		else if(clipId.name == "FromMachine1")
		{
			FreePlayer();
		}
		else if(clipId.name == "PlaceStoolAndClimbandFall")
		{
			BigWorldLevelLoader loader = levelLoader.GetComponent<BigWorldLevelLoader>();
			loader.FadeOutAndLoadLevel();
		}
		else if(clipId.name == "EndWalkDown")
		{
			FreePlayer();
			GameProgress.current.hasScrewdriver = false;
			cursor.EmptyCurrentSlot();
			ShrineSceneManager sceneManage = sceneManager.GetComponent<ShrineSceneManager>();
			sceneManage.StabbedFlower();
		}
		else if(clipId.name == "Crystal_SynovoGet")
		{
			sceneManager.GetComponent<ShrineSceneManager>().SynovoSaySorry();
			SpeakAfter();
		}
		else if(clipId.name == "PickUp_Left")
		{
			
			NinasLabSceneManager sceneManage = sceneManager.GetComponent<NinasLabSceneManager>();
			cursor.EmptyCurrentSlot();
			GameProgress.current.hasMagnetron = false;
			FreePlayer();
			sceneManage.GaveNinaPiece();
			
		}
		else if(clipId.name == "OpenPortal")
		{
			GameProgress.current.portalOverMonsterOpen = true;
			FreePlayer();
		}
		else if(clipId.name == "LockDoor")
		{
			DamSceneManager sceneManage = sceneManager.GetComponent<DamSceneManager>();
			sceneManage.LockTheDoor();
			cursor.EmptyCurrentSlot();
			GameProgress.current.hasPadlock = false;
			GameProgress.current.lockOnDoor = true;
			FreePlayer();
		}
		else if(clipId.name == "OpenVentA")
		{
			// Hands this object to the scene manager and clears used, so the walk-over can be
			// triggered again after the vent sequence.
			DamSceneManager sceneManage = sceneManager.GetComponent<DamSceneManager>();
			sceneManage.currentWalkOverAnimation = gameObject;
			sceneManage.VentOpenTriggered();
			used = false;
		}
		else if(clipId.name == "OpenVentB")
		{
			DamSceneManager sceneManage = sceneManager.GetComponent<DamSceneManager>();
			sceneManage.currentWalkOverAnimation = gameObject;
			sceneManage.VentOpenTriggered();
			used = false;
		}
		else if(clipId.name == "EnterShedMachine")
		{
			// The cut-scene coroutine ends in a level load, so the player is not freed here.
			StartCoroutine(GoToClonfira());
		}
		else if(clipId.name == "AttachNote")
		{
			if(!speakAfterAnimation)
			{
				FreePlayer();
			}
			else
			{
				SpeakAfter();
			}
			
		}
		else if(clipId.name == "TestShedMachine")
		{
			if(!speakAfterAnimation)
			{
				FreePlayer();
			}
			else
			{
				SpeakAfter();
			}
		}
		else if(clipId.name == "ShrineAnimation")
		{
			// Playing idle after the speak check keeps the player facing the set direction once
			// the animation ends.
			controller.anim.Play("Idle_UpLeft");
			if(!speakAfterAnimation)
			{
				FreePlayer();
			}
			else
			{
				SpeakAfter();
			}
		}
		else if(clipId.name == "Lab_DoorPush")
		{
			if(!speakAfterAnimation)
			{
				FreePlayer();
			}
			else
			{
				SpeakAfter();
			}
			controller.anim.Play("Idle_UpRight");
		}
		else if(clipId.name == "Lab_MachineAttempt")
		{
			if(!speakAfterAnimation)
			{
				FreePlayer();
			}
			else
			{
				SpeakAfter();
			}
			objectToAnimate.SetActive(false);
			foreach(GameObject Object in objectsToActivateAfter)
			{
				Object.SetActive(true);
			}
			controller.anim.Play("Idle_DownRight");

			InputPopUp pop = inputPopUp.GetComponent<InputPopUp>();
			pop.Restore();
			pop.typeOfObject = "Sentence";

		}
		else if(clipId.name == "OpenEngine")
		{
			if(!speakAfterAnimation)
			{
				FreePlayer();
			}
			else
			{
				SpeakAfter();
			}
			controller.anim.Play("Idle_UpRight");
		}
		else if(clipId.name == "ThrowingTimingBelt")
		{
			if(!speakAfterAnimation)
			{
				FreePlayer();
			}
			else
			{
				SpeakAfter();
			}
			controller.anim.Play("Idle_UpRight");
		}
		else if(clipId.name == "ThrowBear")
		{
			// Swaps which note object is visible only while the note has not yet been picked up.
			if(!GameProgress.current.gotNote)
			{
				noteWithDougal.SetActive(true);
				noteWithoutDougal.SetActive(false);
			}


			GameProgress.current.usedTeddy = true;
			controller.anim.Play("Idle_UpRightWithGear");
		}
		else if(clipId.name == "DamLadderStart")
		{
			DamSceneManager loader = sceneManager.GetComponent<DamSceneManager>();
			loader.ArriveAtDoor();
		}
		else if(clipId.name == "ScareCat")
		{
			// Hides the player mesh and leaves the player frozen; this branch does not call
			// FreePlayer.
			myPlayer.GetComponent<SynovoBigWorldMovement>().myAnimationObject.GetComponent<MeshRenderer>().enabled = false;

			myPlayer.SetActive(true);
			GameProgress.current.catMovedOffWall = true;
		}
		else if(clipId.name == "TakePadlock")
		{
			// Order matters: the current slot is emptied and the progress flags flipped before the
			// padlock is placed in a free slot, then progress is saved and the inventory refreshed
			// and shown.
			FreePlayer();
			cursor.EmptyCurrentSlot();
			InventoryManager inventory = inventoryManager.GetComponent<InventoryManager>();
			
			//take key and add padlock
			GameProgress.current.hasDamKey = false;
			GameProgress.current.hasPadlock = true;
			inventory.FindAFreeSlot("Padlock");
			
			//save everything
			inventory.SaveProgress();
			
			//Check for glow and flashing
			inventory.CheckState();
			inventory.DisplayInventory();
			
			DamSceneManager sceneManage = sceneManager.GetComponent<DamSceneManager>();
			sceneManage.VentUnlocked();
		}
		else if (clipId.name == "OpenLetterbox")
		{
			FreePlayer();
		}
		else if (clipId.name == "PokePlant")
		{
			FreePlayer();
		}
		else if(clipId.name == "UseGloveOnMachineFail")
		{
			SpeakAfter();
		}
		else if(clipId.name == "UseGloveOnMachine")
		{
		
			// Release waits 3 seconds so the crystal placement plays out before control returns.
			StartCoroutine(DelayFreePlayer(3.0f));
			GameProgress.current.hasShrineCrystal = false;
			GameProgress.current.crystalInMerrMachine = true;
			cursor.EmptyCurrentSlot();
			ShrineSceneManager sceneManage = sceneManager.GetComponent<ShrineSceneManager>();
			sceneManage.PlacedCrystalInMachine();
		
		
		}
		else if(clipId.name == "PlaceHat")
		{
			GameProgress.current.hasHat = false;
			GameProgress.current.hatOnStand = true;
			cursor.EmptyCurrentSlot();
			ShrineSceneManager sceneManage = sceneManager.GetComponent<ShrineSceneManager>();
			sceneManage.PlacedHat();
			// Chains a second clip on the same object; its completion comes back here under
			// ReactToHat or ReactToHatShort, which end the sequence.
			if(GameProgress.current.flowerStabbed)
			{
				objectToAnimate.GetComponent<tk2dSpriteAnimator>().Play("ReactToHat");
			}
			else
			{
				objectToAnimate.GetComponent<tk2dSpriteAnimator>().Play("ReactToHatShort");
			}
			// Reassigned to be sure the chained clip reports to this handler.
			objectToAnimate.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = HitCompleteDelegate;
		}

		else if(clipId.name == "ReactToHat")
		{
			SpeakAfter();

		}
		else if(clipId.name == "ReactToHatShort")
		{
			FreePlayer();
		}

		else if(clipId.name == "ExitPenWithLily")
		{
			GameProgress.current.gotOutOfPen = true;
			FreePlayer();
		}
		else if(clipId.name == "JugEmptyPutDown")
		{
			GameProgress.current.jugBackOnTable = true;
			FreePlayer();
		}
		else if(clipId.name == "PeerIntoPool")
		{
			// The scene manager takes over from here and is passed this object; the player is not
			// freed in this branch.
			sceneManager.GetComponent<ShrineLilySceneManager>().CutSceneSetUp(gameObject);
		}

		else if(clipId.name == "TakeGlove")
		{
			InventoryManager inventoryMangaer = inventoryManager.GetComponent<InventoryManager>();

			GameProgress.current.gotLilyGlove = true;
			inventoryMangaer.FindAFreeSlot("LilyGlove");
			inventoryMangaer.SaveProgress();
		}
		else if(clipId.name == "Shrine_Synovo_HeyThatLooksLike")
		{
			
			FreePlayer();
		}
	}
	
	/// <summary>
	/// Frees the player after a delay while the animation's scene effects play.
	/// </summary>
	private IEnumerator DelayFreePlayer(float delay)
	{
		yield return new WaitForSeconds(delay);
		FreePlayer();
	}

	/// <summary>
	/// Fixed-timing cut-scene of about 9.5 seconds: shake, stop music, move the camera, play the
	/// break animation and sound, then fade to the next level, move the camera again and unlock an
	/// achievement.
	/// </summary>
	private IEnumerator GoToClonfira()
	{
		CustomCameraShake cam = cameraShaker.GetComponent<CustomCameraShake>();
		cam.ShakeSetUp(5.2f,0.8f,2.0f);
		yield return new WaitForSeconds(0.5f);
		AudioSource music = Camera.main.GetComponent<AudioSource>();
		music.Stop ();
		
				
		yield return new WaitForSeconds(4.5f);
		// The camera is placed by hand at fixed world positions, so this only works in the scene
		// laid out for it.
		Camera.main.transform.position = new Vector3(15.0f,57.0f,-272.0f);
		yield return new WaitForSeconds(0.5f);
		
		sceneManager.GetComponent<ShedLilySceneManager>().crystalBreak.GetComponent<tk2dSpriteAnimator>().Play();
		SFX.GetComponent<SFXManager>().PlayDesiredSound(5);
		yield return new WaitForSeconds(4.0f);
		levelLoader.GetComponent<BigWorldLevelLoader>().FadeOutAndLoadLevel();
		Camera.main.transform.position = new Vector3(15.0f,57.0f,363.0f);
		Hub.Platform.UnlockAchievement(8, null);
	}
	
	/// <summary>
	/// Ends the interaction: clears the text, moves the player if asked, returns control to mouse
	/// or gamepad, restores the player's look and the UI, resets the flags and runs the follow-up
	/// options.
	/// </summary>
	public void FreePlayer()
	{
		text.text = string.Empty;
		
		
		SynovoBigWorldMovement controller = myPlayer.GetComponent<SynovoBigWorldMovement>();

		// The NavMeshAgent is switched off around the move so the agent does not hold the player
		// at the old spot, and switched on again so it binds to the navmesh at the new position.
		if(changePlayerPosition)
		{
			// The scaler is run after the move so the player's size matches the new spot.
			NavMeshAgent playerNav = myPlayer.GetComponent<NavMeshAgent>();
			playerNav.enabled = false;
			myPlayer.transform.position = newPlayerPosition;
			playerNav.enabled = true;

			if(sceneScaler)
			{
				MeshRenderer playerMesh = controller.anim.GetComponent<MeshRenderer>();
				playerMesh.enabled = true;
				sceneScaler.GetComponent<RealTimeScaling>().CallScaler();
			}
		}

		if(changeClickChecker)
		{
			Camera.main.GetComponent<CursorManager>().Inventory.GetComponent<InventoryManager>().ClickSpot = newClickChecker;
		}

		cursor.SetXboxCursorToNormalSpeed();
		
		
		CameraInputChecker camCheck = Camera.main.GetComponent<CameraInputChecker>();
		
		camCheck.UnFreezePlayerInput();
		
		camCheck.UnFreezePlayer();
		
		camCheck.ReturnAnimationControl();

		// An empty animationToPlayAfter leaves the player on whatever clip was last played.
		if(animationToPlayAfter != string.Empty)
			{
			myPlayer.GetComponent<ControllerMovement>().myAnimation.GetComponent<tk2dSpriteAnimator>().Play(animationToPlayAfter);
			camCheck.ForceAnimationOnPlayer(animationToPlayAfter);
			}

		// Control goes to the mouse scripts or the gamepad script depending on which input is
		// active now, not which was active on arrival.
		if(!cursor.FindIfControllerIsBeingUsed())
		{
			camCheck.ReturnAnimationControl();
			
			camCheck.enabled = true;
			myPlayer.GetComponent<SynovoBigWorldMovement>().enabled = true;
		}
		else
		{
			controller.enabled = false;
			myPlayer.GetComponent<ControllerMovement>().enabled = true;
			myPlayer.GetComponent<ControllerMovement>().ResetToIdle(myPlayer.GetComponent<ControllerMovement>().myAnimation.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
		}

		

		if(objectToAnimate)
		{
			objectToAnimate.SetActive(false);
			MeshRenderer playerMesh = controller.anim.GetComponent<MeshRenderer>();
			playerMesh.enabled = true;
			if(controller.myShadowAnimation)
			{
				tk2dSpriteAnimator shadowAnimation = controller.myShadowAnimation.GetComponent<tk2dSpriteAnimator>();
				shadowAnimation.Play("Shadow_IdleLeftRight");
				controller.myShadowAnimation.SetActive(true);
				camCheck.SetPlayerToIdle();
			}
		}

		// Cleared here so ClickedOn works again and the next approach starts from the
		// cancel-allowed state.
		clickedOn = false;
		tooLateToCancel = false;
		used = false;

		cursor.HideCursor = false;
		cursor.ShowInventoryY(true);
		cursor.ShowHotSpots();

		// In gamepad mode the cursor manager is switched off once the UI has been restored.
		if(cursor.FindIfControllerIsBeingUsed())
		{
			cursor.enabled = false;
		}

		ControllerMovement xboxController = myPlayer.GetComponent<ControllerMovement>();
		xboxController.inputFrozen = false;

		if(xboxController.nav == null)
		{
			xboxController.nav = myPlayer.GetComponent<NavMeshAgent>();
		}
		
		// Clears any leftover path, then toggles the agent so it starts from a fresh state at the
		// current position.
		xboxController.nav.ResetPath();
		
		xboxController.nav.enabled = false;
		xboxController.nav.enabled = true;

		// A case runs here only if it was not already run on arrival.
		if(Case != string.Empty && !checkCaseOnArrival)
		{
			CheckCases(Case);
		}

		// After this, Update no longer runs, so the walk-over cannot fire again unless the script
		// is re-enabled.
		if(turnIntoSentenceAfter)
		{
			Sentence sentence = GetComponent<Sentence>(); 
			sentence.enabled = true;
			transform.tag = "Sentence";
			enabled = false;
		}
		
		
		// The object is deactivated, not destroyed, at the very end so every step above has
		// already run.
		if(destroyThisAfter)
		{
			gameObject.SetActive(false);
		}

	}

	/// <summary>
	/// Replaces the animation object, the arrival point and the end point together, so all three
	/// must be set in the scene.
	/// </summary>
	public void ChangeAnimationGameobject()
	{
		objectToAnimate = secondAnimationGameObject;
		desiredPlayerLocation = secondAnimationPlayerStartPosition;
		newPlayerPosition = secondAnimationPlayerEndPosition;
	}
		
			
	/// <summary>
	/// Starts the holder's talking coroutine on the holder itself, so it keeps running if this
	/// object is disabled.
	/// </summary>
	public void StartCustomSentence()
	{
		CustomDialogueHolder holder = customSentenceHolder.GetComponent<CustomDialogueHolder>();
		holder.StartCoroutine(holder.StartTalking()); 
	}

	public void StopSpeakOnArrival()
	{
		speakOnArrival = false;
	}

	public void StopSpeakDuring()
	{
		speakingDuring = false;
	}

	public void StopSpeakAfter()
	{
		speakAfterAnimation = false;
	}

	/// <summary>
	/// Turns off the speak-on-arrival and speak-after options and the timed stage flag; lines
	/// already on screen keep running on their timers.
	/// </summary>
	public void StopAllSpeaking()
	{
		StopSpeakOnArrival();
		StopSpeakDuring();
		StopSpeakAfter();
	}
	
	/// <summary>
	/// Builds a ray from the gamepad cursor or the mouse and cancels the walk if the left button is
	/// held over any other object while canceling is still allowed.
	/// </summary>
	private void CheckPlayerClicks()
	{
		// Checks where the mouse is pointing and then stops if the player clicks elsewhere while moving
		Ray ray = new Ray();

		if(cursor.FindIfControllerIsBeingUsed())
		{
			Vector2 screenPosition = Camera.main.WorldToScreenPoint(cursor.joystickInput.position);
			ray = Camera.main.ScreenPointToRay(screenPosition);
		}
		else
		{
			ray = Camera.main.ScreenPointToRay(_inputWrapper.GetMousePosition());
		}
		
		// Raycast reaches 1000 units; hitting this object itself does not cancel, so clicking it
		// again keeps the walk going.
		if (Physics.Raycast(ray, out hit, 1000) && (_inputWrapper.GetKey(KeyCode.Mouse0)) && hit.transform.gameObject != gameObject)
		{
			if(!tooLateToCancel)
			{
				clickedOn = false;
				StartCoroutine(ResetPlayer());
			}
		}
	}

	/// <summary>
	/// Clears the agent's path a tenth of a second after the cancel, which stops the player where
	/// they are.
	/// </summary>
	private IEnumerator ResetPlayer()
	{
		yield return new WaitForSeconds(0.1f);
		myPlayer.GetComponent<NavMeshAgent>().ResetPath();



	}
	
	/// <summary>
	/// Entry point called from outside; ignored while used is set, so one click starts at most one
	/// sequence.
	/// </summary>
	public void ClickedOn()
	{
		if(!used)
		{
			clickedOn = true;
		}
	}

	/// <summary>
	/// Scene-specific actions keyed by the Case string; an unmatched string does nothing.
	/// </summary>
	private void CheckCases(string Case)
	{
		switch(Case)
		{
		case "HideMerrs":
		{
			ShrineSceneManager sceneManage = sceneManager.GetComponent<ShrineSceneManager>();
			sceneManage.KillAllMerrs();
			break;
		}

		case "ToolboxTalk":
		{
			GetComponent<Sentence>().ClickedOn();
			break;
		}

		// Starts the scene's hiding coroutine and, until the cat has been let in once, swaps in
		// the second vent animation with its completion sent to HitCompleteDelegate.
		case "WhichVent":
		{
			StartCoroutine(sceneManager.GetComponent<DamSceneManager>().VentHiding());
			if(!GameProgress.current.catLetInOnce)
			{
				objectToAnimate = ventAnimationB; 
				myPlayer.GetComponent<SynovoBigWorldMovement>().myAnimationObject.GetComponent<MeshRenderer>().enabled = false;
				ventAnimationB.SetActive(true);
				tk2dSpriteAnimator myObjectAnimation = ventAnimationB.GetComponent<tk2dSpriteAnimator>();
				myObjectAnimation.Play();
				myObjectAnimation.AnimationCompleted = HitCompleteDelegate;
			}

			break;
		}

		case "NinaTalk":
		{
			StartCoroutine(sceneManager.GetComponent<ShrineLilySceneManager>().RadioKnockOverScene());
			break;
		}

		// Stops any camera bumper move before the picture cut, and clears used and clickedOn so
		// the walk-over can be used again afterwards.
		case "CutToPictureLily":
		{
			if(Camera.main.GetComponent<CameraFollow>().currentBumper != null)
			{
				Camera.main.GetComponent<CameraFollow>().currentBumper.GetComponent<CameraBumpMove>().StopMoving();
			}
			sceneManager.GetComponent<HouseLilySceneManager>().GoToPicture();
			used = false;
			clickedOn = false;
			break;
		}

		case "CutToPictureSynovo":
		{
			if(Camera.main.GetComponent<CameraFollow>().currentBumper != null)
			{
				Camera.main.GetComponent<CameraFollow>().currentBumper.GetComponent<CameraBumpMove>().StopMoving();
			}
			sceneManager.GetComponent<HouseSceneManager>().GoToPicture();
			used = false;
			clickedOn = false;
			break;

		}

		case "DamExteriorLadder":
		{
			break;
		}

		case "BrokeGlyphs":
		{
			ShrineSceneManager manage = sceneManager.GetComponent<ShrineSceneManager>();
			manage.HitGlyphsWithGlove();
			GameProgress.current.hasGlove = false;
			
			cursor.EmptyCurrentSlot();
			
			GameProgress.current.hasShrineCrystal = true;
			InventoryManager inventory = inventoryManager.GetComponent<InventoryManager>();
			inventory.FindAFreeSlot("ShrineCrystal");
			inventory.SaveProgress();
			inventory.DisplayInventory();
			break;
		}
		
		case "DougalWithNote":
		{
			GameProgress.current.gotNote = false;
			GameProgress.current.usedNote = true;
			InventoryManager inventory = inventoryManager.GetComponent<InventoryManager>();
			inventory.CheckState();
			break;
		}
			
		// Records the level names in progress and loads the loading scene, which ends this scene.
		case "AnaInGarden":
		{
			GameProgress.current.lastLevel = Application.loadedLevelName;
			GameProgress.current.currentLevel = "Travel";
			GameProgress.current.LevelToLoad = "Travel";

			Application.LoadLevel("LoadingScene");
			break;
		}

		case "LilyShedMachine":
		{
			break;
		}

		// Shows the pick-up object, records progress and deactivates this object, so this
		// walk-over is used once.
		case "Spanner":
		{
			TimingBeltPickUp.SetActive(true);
			GameProgress.current.openedBonnet = true;
			gameObject.SetActive(false);
			break;
		}
		case "TimingBelt":
		{
			GameProgress.current.usedTimingBelt = true;
			GameProgress.current.gotTimingBelt = false;
			timingBeltHanging.SetActive(true);
			InventoryManager inventory = inventoryManager.GetComponent<InventoryManager>();
			inventory.CheckState();
			gameObject.SetActive(false);
			break;
			
		}
		case "TreeBranch":
		{
			GameProgress.current.usedTimingBelt = true;
			break;
		}
		
		case "ShedMachineTest":
		{
			GameProgress.current.lilyTestedShedMachine = true;
			InputPopUp pop = inputPopUp.GetComponent<InputPopUp>();
			pop.typeOfObject = "Sentence";
			pop.Restore();
			break;
		}
		
		}
	}
}
