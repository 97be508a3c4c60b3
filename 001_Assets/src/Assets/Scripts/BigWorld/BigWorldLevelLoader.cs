/*
 * Moves the player from a world-map scene into another level through a black fade. A click sets
 * clickedOn, and Update then waits for the player to come near desiredPlayerLocation. On arrival
 * it freezes input, plays a door sound, shows either a resting pose or a scripted walk-off, and
 * starts raising the blackFade alpha. When the alpha reaches 1 it writes the source and target
 * levels into GameProgress.current and loads LoadingScene, which reads the target from
 * LevelToLoad. A quick second click on the same object skips the walk, OnTriggerEnter runs the
 * same sequence for trigger-based doors, and the hover text follows the current language through
 * the message bus.
 */
using UnityEngine;
using System.Collections;
using Assets.Scripts.App;
using Assets.Scripts.Utils;
using Pewter.Core.Messaging;
using Zenject;

public class BigWorldLevelLoader : MonoBehaviour, IMessageSubscriber {

	/// <summary>
	/// Set by ClickedOn and cleared when the arrival sequence starts, a click elsewhere cancels the
	/// walk, or the door turns out to be locked; while true, Update checks the distance every
	/// frame.
	/// </summary>
	public bool clickedOn;
	public GameObject myPlayer;
	
	private tk2dSpriteAnimator synovoAnim;
	private tk2dSpriteAnimator doorAnim;
	
	/// <summary>
	/// Scene to reach; it is stored as currentLevel and LevelToLoad in GameProgress before
	/// LoadingScene is loaded.
	/// </summary>
	public string level;
	public bool open;
	/// <summary>
	/// Point the player walks to: within 20 units input is frozen and cancelling is blocked, and
	/// within 5 units the door sequence fires.
	/// </summary>
	public Vector3 desiredPlayerLocation;
	private bool walkUpRightInDoor;
	
	public GameObject doorAnimation;
	public GameObject blackFade;
	/// <summary>
	/// While true, Update adds 0.8 alpha per second to blackFade, so starting from 0 the level
	/// loads after about 1.25 seconds.
	/// </summary>
	public bool fadeBlack;
	public bool animationRequired;
	public AudioSource doorOpen;
	public GameObject mySynovo;
	public GameObject readingSynovo;
	
	/// <summary>
	/// When true, the fade object is activated again before each fade starts.
	/// </summary>
	public bool turnFadeOff;
	/// <summary>
	/// A locked door still lets the player walk up, but at the stop point clickedOn is only cleared
	/// and no fade starts.
	/// </summary>
	public bool locked;
	
	/// <summary>
	/// Hover text for this object, overwritten by TranslateHoverText from one of the language
	/// fields below.
	/// </summary>
	public string cursorString;
	public string englishCursorString;
	public string spanishCursorString;
	public string frenchCursorString;
	public string germanCursorString;
	public string russianCursorString;
	public string portugueseCursorString;	
	
	private RaycastHit hit;
	private bool checkDistanceToLoseControl;
	/// <summary>
	/// Once set at 20 units, a click on another object no longer cancels the walk; nothing in this
	/// class clears it again.
	/// </summary>
	public bool tooLateToCancel;
	/// <summary>
	/// Armed when the mouse button or the A button is released, and cleared one second after
	/// ClickedOn; while armed, a second press on this object starts the fade at once.
	/// </summary>
	private bool checkForDoubleClick;
	public string animationToPlay;
	private CursorManager cursor;
	
	public bool noDoubleClickAllowed;
	public bool monsterTrigger;
	public GameObject lakeMonster;
	
	public string restingAnimation;
	
	/// <summary>
	/// When true, on arrival the nav agent is disabled and the player is moved toward
	/// walkOffDestination at walkOffSpeed units per second while the screen darkens.
	/// </summary>
	public bool walkOff;
	public Vector3 walkOffDestination;
	/// <summary>
	/// Set once the walk-off starts, so that Update keeps moving the player every frame until the
	/// scene changes.
	/// </summary>
	private bool movePlayer;
	public float walkOffSpeed;
	public string walkOffAnimation;
	
	public GameObject SFX;
	private SFXManager doorSound;
	public AudioClip myDoorSound;
	
	/// <summary>
	/// Lets OnTriggerEnter start the sequence when the Player-tagged collider enters, without any
	/// click.
	/// </summary>
	public bool triggerBased;
	
	public Texture2D arrowTexture;
	/// <summary>
	/// While true, Update raises the blackFade alpha without ever loading a level.
	/// </summary>
	public bool justFade;
	
	[Inject] private GameSettings _settings;
	[Inject] private InputWrapper _inputWrapper;
	
	public bool fadeMusicOut;
	public GameObject[] musicTracksToFadeOut;

	// Use this for initialization
	void Start () {
		// The overlay is activated so that the BlacknessFade on it can fade in from black; this
		// Subscribe is paired with the Unsubscribe in OnDestroy.
		blackFade.SetActive(true);
		cursor = Camera.main.GetComponent<CursorManager>();
		Pewter.Core.Hub.MessageBus.Subscribe((int)MessageTypes.LanguageChanged, this);
		TranslateHoverText();
	}
	
	public void HandleMessage<T>(int messageType, T data) where T : struct {
		if (messageType == (int)MessageTypes.LanguageChanged)
		{
			TranslateHoverText();
		}
	}
	
	void TranslateHoverText()
	{
		// If no branch matches the language, cursorString keeps its previous value.
		if (_settings.CurrentLanguage == Language.Spanish) {
			cursorString = spanishCursorString;
		} else if (_settings.CurrentLanguage == Language.English) {
			cursorString = englishCursorString;
		} else if (_settings.CurrentLanguage == Language.French) {
			cursorString = frenchCursorString;
		} else if (_settings.CurrentLanguage == Language.German) {
			cursorString = germanCursorString;
		} else if (_settings.CurrentLanguage == Language.Russian) {
			cursorString = russianCursorString;
		} else if (_settings.CurrentLanguage == Language.Portuguese) {
			cursorString = portugueseCursorString;
		}
	}
	
	void OnLevelWasLoaded()
	{
		blackFade.SetActive(true);
	}
	
	// Update is called once per frame
	void Update () {
		
		if (clickedOn)
		{
			// On the first frame within 20 units, cancelling is blocked and the music fade starts.
			// For mouse players, input is also frozen and animationToPlay is forced; with a
			// controller nothing is frozen here.
			if (!tooLateToCancel && Vector3.Distance(myPlayer.transform.position, desiredPlayerLocation) <= 20)
			{
				tooLateToCancel = true;
				
				if(fadeMusicOut)
				{
					StartCoroutine(FadeMusicOut());
				}
				
			CameraInputChecker check = Camera.main.GetComponent<CameraInputChecker>();
			
			if(!cursor.FindIfControllerIsBeingUsed())
			{
			check.FreezePlayerInput();
			if(animationToPlay != string.Empty)
			{
			check.ForceAnimationOnPlayer(animationToPlay);
			}
			}
			}
			
			// Runs every frame while clickedOn is true, so a click elsewhere can cancel the walk
			// and a quick second click can skip ahead.
			CheckPlayerClicks ();
			
			// Arrival point: if the door is unlocked, the player is frozen and the fade begins;
			// otherwise clickedOn is just cleared.
			if (Vector3.Distance(myPlayer.transform.position, desiredPlayerLocation) <= 5)
			{
			if (locked == false)
			{
				CameraInputChecker check = Camera.main.GetComponent<CameraInputChecker>();

				check.FreezePlayer();
				
					if(SFX)
				{
					doorSound = SFX.GetComponent<SFXManager>();
					doorSound.PlaySoundGiven(myDoorSound);
				}
			if(walkOff == true)
			{
				UnityEngine.AI.NavMeshAgent nav = myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>();
				nav.enabled = false;
				movePlayer = true;
				
				if(cursor.FindIfControllerIsBeingUsed())
				{
				ControllerMovement controlMove = myPlayer.GetComponent<ControllerMovement>();
				controlMove.OverrRideAnimation(walkOffAnimation);
				}
				
				else
				{
				check.AnimationOveride();
				check.ForceAnimationOnPlayer(walkOffAnimation);
				}
				
				// Moves the player only one step here; the movePlayer flag continues the movement
				// in later frames.
				myPlayer.transform.position = Vector3.MoveTowards(myPlayer.transform.position, walkOffDestination, walkOffSpeed * Time.deltaTime);
			}
			else
			{
				if(cursor.FindIfControllerIsBeingUsed())
				{
				ControllerMovement controlMove = myPlayer.GetComponent<ControllerMovement>();
				controlMove.autoAnimate = false;
				
				controlMove.myAnimation.GetComponent<tk2dSpriteAnimator>().Play(restingAnimation);
				controlMove.OverrRideAnimation(restingAnimation);
				}
				
				else
				{
					check.SetPlayerToIdle();
				
					if (restingAnimation != string.Empty)
					{
						check.ForceAnimationOnPlayer(restingAnimation);
					}
				}
			}
				// Hides the cursor, hotspots and inventory so no interaction is possible while the
				// fade runs.
				cursor.HideCursor = true;
				cursor.HideHotSpots();
				cursor.HideInventoryY(true);
				fadeBlack = true;
				if (turnFadeOff == true)
				{
					blackFade.SetActive(true);
				}
				clickedOn = false;
				// Alpha is reset to 0 and BlacknessFade is disabled, so its own fade-in cannot
				// lower the alpha that this class now raises.
				Color fader = blackFade.GetComponent<Renderer>().material.color;
				fader.a = 0f;
				blackFade.GetComponent<Renderer>().material.color = fader;
				blackFade.GetComponent<BlacknessFade>().enabled = false;
			}
			else
			{
				clickedOn = false;
			}
		}
	}//close if clickedOn
		
		if (fadeBlack == true)
		{
			
			Color fader = blackFade.GetComponent<Renderer>().material.color;
			fader.a += 0.8f * Time.deltaTime;
			blackFade.GetComponent<Renderer>().material.color = fader;
			
			// Records the current scene as lastLevel and hands the target to LoadingScene through
			// LevelToLoad; this requires GameProgress.current to exist.
			if (fader.a >= 1)
			{
				
				GameProgress.current.lastLevel = Application.loadedLevelName;
				GameProgress.current.currentLevel = level;
				GameProgress.current.LevelToLoad = level;
				Application.LoadLevel("LoadingScene");
				
			}
			
			// Keeps a player at the door idle while the screen darkens; walk-off players are not
			// frozen, so their walk animation keeps playing.
			if(myPlayer != null)
			{
			if (Vector3.Distance(myPlayer.transform.position, desiredPlayerLocation) <= 5)
			{
				CameraInputChecker check = Camera.main.GetComponent<CameraInputChecker>();
				check.SetPlayerToIdle();
				
				if(walkOff == false)
				{
				check.FreezeAnimation();
				}
			}
			}
			}//close if fadeBlack
	
	if (justFade)
	{
		
			
			Color fader = blackFade.GetComponent<Renderer>().material.color;
			fader.a += 0.8f * Time.deltaTime;
			blackFade.GetComponent<Renderer>().material.color = fader;
			
	}
	
	// Continues the walk-off every frame; with a controller, the animation set through
	// ControllerMovement on arrival is left alone.
	if (movePlayer == true)
	{
		CameraInputChecker check = Camera.main.GetComponent<CameraInputChecker>();
		
		if(cursor.FindIfControllerIsBeingUsed())
		{
		}
		
		else
		{
		check.ForceAnimationOnPlayer(walkOffAnimation);
		}
		
		myPlayer.transform.position = Vector3.MoveTowards(myPlayer.transform.position, walkOffDestination, walkOffSpeed * Time.deltaTime);
	}
	

	}//close update
	
	/// <summary>
	/// Lowers every track by 0.5 volume per second, so a track at 1 falls silent in about 2
	/// seconds. The loop ends when the first track reaches 0, then all tracks are set to 0; it
	/// needs at least one track that has an AudioSource.
	/// </summary>
	private IEnumerator FadeMusicOut()
	{
		while(musicTracksToFadeOut[0].GetComponent<AudioSource>().volume > 0)
		{
		foreach(GameObject track in musicTracksToFadeOut)
		{
		track.GetComponent<AudioSource>().volume -= 0.5f * Time.deltaTime;
		}
		yield return null;
		}
		
		foreach(GameObject track in musicTracksToFadeOut)
		{
		track.GetComponent<AudioSource>().volume = 0f;
		}
		
	}

	void OnDestroy()
	{
		Pewter.Core.Hub.MessageBus.Unsubscribe((int)MessageTypes.LanguageChanged, this);
	}
		
	/// <summary>
	/// Loads the level at once, with no fade or walk, and creates GameProgress.current if it is
	/// missing.
	/// </summary>
	public void JustLoadLevel()
	{
		if(GameProgress.current == null){
			GameProgress.current = new GameProgress();
		}
				GameProgress.current.lastLevel = Application.loadedLevelName;
				GameProgress.current.currentLevel = level;
				GameProgress.current.LevelToLoad = level;
				Application.LoadLevel("LoadingScene");
		
	}
	
	/// <summary>
	/// The ray is aimed at the controller cursor's world position converted to screen space, or at
	/// the mouse position.
	/// </summary>
	private void CheckPlayerClicks()
	{
		Ray ray = new Ray();
		
			if(cursor.FindIfControllerIsBeingUsed())
			{
				Vector2 screenPos = Camera.main.WorldToScreenPoint(cursor.joystickInput.position);
				ray = Camera.main.ScreenPointToRay(screenPos);
			}
			else
			{
				ray = Camera.main.ScreenPointToRay(_inputWrapper.GetMousePosition());
			}
			
			// While the mouse button is held over another object before tooLateToCancel is set,
			// the walk is cancelled and the nav path is cleared 0.1 seconds later.
			if (Physics.Raycast(ray, out hit, 1000) && _inputWrapper.GetKey(KeyCode.Mouse0))
			{
				if (hit.transform.gameObject != gameObject && tooLateToCancel == false)
				{
					clickedOn = false;
					StartCoroutine(ResetPlayer());
				}
			}
			
			if (_inputWrapper.GetKeyUp(KeyCode.Mouse0) || Input.GetButtonUp("A"))
			{
				checkForDoubleClick = true;
			}
			
			if (checkForDoubleClick == true && !noDoubleClickAllowed)
			{
				if (Physics.Raycast(ray, out hit, 1000))
				{
				if (_inputWrapper.GetKeyDown(KeyCode.Mouse0)  || Input.GetButtonDown("A"))
				{
					if (hit.transform.gameObject == gameObject)
					{
						if (turnFadeOff == true)
						{
							blackFade.SetActive(true);
						}
						cursor.HideCursor = true;
						// Freezes both movement components and disables the cursor and the input
						// checker, so no further input reaches the player during the fade.
						myPlayer.GetComponent<SynovoBigWorldMovement>().inputFrozen = true;
						myPlayer.GetComponent<ControllerMovement>().inputFrozen = true;
						Camera.main.GetComponent<CursorManager>().enabled = false;
						Camera.main.GetComponent<CameraInputChecker>().enabled = false;
						cursor.HideHotSpots();
						cursor.HideInventoryY(true);
						clickedOn = false;
						Color fader = blackFade.GetComponent<Renderer>().material.color;
						fader.a = 0f;
						blackFade.GetComponent<Renderer>().material.color = fader;
						fadeBlack = true;
					}
				}
			}
			}
	}
	
	/// <summary>
	/// After 0.1 seconds, clears the nav agent path to stop the walk, but only if the player object
	/// is active.
	/// </summary>
	private IEnumerator ResetPlayer()
	{
		yield return new WaitForSeconds(.1f);
		if(myPlayer.activeSelf)
		{
		myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>().ResetPath();
		}
	}
	
	/// <summary>
	/// Starts the fade straight away with no walk; GameProgress fields are written now and again
	/// when the fade in Update completes, so GameProgress.current must exist.
	/// </summary>
	public void FadeOutAndLoadLevel() 
	{
		GameProgress.current.lastLevel = Application.loadedLevelName;
		GameProgress.current.currentLevel = level;
		GameProgress.current.LevelToLoad = level;
		fadeBlack = true;
		if (turnFadeOff == true)
		{
			blackFade.SetActive(true);
		}
		Color fader = blackFade.GetComponent<Renderer>().material.color;
		fader.a = 0f;
		blackFade.GetComponent<Renderer>().material.color = fader;
	}
	
	/// <summary>
	/// Ignored once fading has begun; otherwise it starts watching the walk and opens the
	/// one-second double-click window.
	/// </summary>
	public void ClickedOn()
	{
		if (fadeBlack == false)
		{
			clickedOn = true;
		StartCoroutine(SecondClickWindow());
		}
	}
	
	private IEnumerator SecondClickWindow()
	{
		yield return new WaitForSeconds(1.0f);
		checkForDoubleClick = false;
	}
	

	/// <summary>
	/// When unlocked, starts the fade the same way as FadeOutAndLoadLevel; the alpha step below
	/// adds a single frame's increment, and the level itself is loaded by the fade block in Update.
	/// </summary>
	public void OpenShedDoor() 
	{
		if (locked == false)
		{
			if (animationRequired == true)
			{
				doorAnim = doorAnimation.GetComponent<tk2dSpriteAnimator>();
			}
			fadeBlack = true;
			if (turnFadeOff == true)
			{
				blackFade.SetActive(true);
			}
			clickedOn = false;
			Color fader = blackFade.GetComponent<Renderer>().material.color;
			fader.a = 0f;
			blackFade.GetComponent<Renderer>().material.color = fader;
		}
		
			if (fadeBlack == true)
		{
			
			Color fader = blackFade.GetComponent<Renderer>().material.color;
			fader.a += 0.8f * Time.deltaTime;
			blackFade.GetComponent<Renderer>().material.color = fader;
			
			if (fader.a >= 1)
			{
				GameProgress.current.lastLevel = Application.loadedLevelName;
				GameProgress.current.currentLevel = level;
			}
		}
			
		
	}
	
	public void Hit()
	{
	}	
	
	private void HitCompleteDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId)
	{
		if (clipId.name == "OpenDoor_UpRight")
		{

		}
	}
	
	/// <summary>
	/// When the Player-tagged collider enters a trigger-based, unlocked door, runs the same arrival
	/// sequence as Update. The fade and walk-off blocks below advance one step for each call, and
	/// Update carries them on every frame.
	/// </summary>
	void OnTriggerEnter(Collider other) 
	{
		if (other.gameObject.tag == "Player")
		{
		if (triggerBased == true && locked == false)
		{
				CameraInputChecker check = Camera.main.GetComponent<CameraInputChecker>();
				
				check.FreezePlayer();
				
				if(SFX)
				{
					doorSound = SFX.GetComponent<SFXManager>();
					doorSound.PlaySoundGiven(myDoorSound);
				}
			
			if(walkOff == true)
			{
				UnityEngine.AI.NavMeshAgent nav = myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>();
				nav.enabled = false;
				movePlayer = true;
				if(cursor.FindIfControllerIsBeingUsed())
				{
				ControllerMovement controlMove = myPlayer.GetComponent<ControllerMovement>();
				controlMove.OverrRideAnimation(walkOffAnimation);
				}
			
				else
				{
				check.AnimationOveride();
				check.ForceAnimationOnPlayer(walkOffAnimation);
				}
				myPlayer.transform.position = Vector3.MoveTowards(myPlayer.transform.position, walkOffDestination, walkOffSpeed * Time.deltaTime);
			}
			
			else
			{
				if(cursor.FindIfControllerIsBeingUsed())
				{
				ControllerMovement controlMove = myPlayer.GetComponent<ControllerMovement>();
				controlMove.autoAnimate = false;
				controlMove.OverrRideAnimation(restingAnimation);
				}
				
				else
				{
				check.SetPlayerToIdle();
				
				if (restingAnimation != string.Empty)
					{
						check.ForceAnimationOnPlayer(restingAnimation);
					}
				}
			}
			
				cursor.HideCursor = true;
				cursor.HideHotSpots();
				cursor.HideInventoryY(true);
				fadeBlack = true;
				if (turnFadeOff == true)
				{
					blackFade.SetActive(true);
				}
				clickedOn = false;
				Color fader = blackFade.GetComponent<Renderer>().material.color;
				fader.a = 0f;
				blackFade.GetComponent<Renderer>().material.color = fader;
		}
		}			
			if (fadeBlack == true)
		{
			
			Color fader = blackFade.GetComponent<Renderer>().material.color;
			fader.a += 0.8f * Time.deltaTime;
			blackFade.GetComponent<Renderer>().material.color = fader;
			
			if (fader.a >= 1)
			{
				
				GameProgress.current.lastLevel = Application.loadedLevelName;
				GameProgress.current.currentLevel = level;
				GameProgress.current.LevelToLoad = level;
				Application.LoadLevel("LoadingScene");
				
			}
			
			if (Vector3.Distance(myPlayer.transform.position, desiredPlayerLocation) <= 5)
			{
				CameraInputChecker check = Camera.main.GetComponent<CameraInputChecker>();
				check.SetPlayerToIdle();
				
				if(walkOff == false)
				{
				check.FreezeAnimation();
				}
			}
			}//close if fadeBlack
			
		if (movePlayer == true)
	{
		CameraInputChecker check = Camera.main.GetComponent<CameraInputChecker>();
		
		if(cursor.FindIfControllerIsBeingUsed())
		{
		}
		
		else
		{
		check.ForceAnimationOnPlayer(walkOffAnimation);
		}
		
		myPlayer.transform.position = Vector3.MoveTowards(myPlayer.transform.position, walkOffDestination, walkOffSpeed * Time.deltaTime);
	}
	
	}//close OnTriggerEnter
	
}//close class
