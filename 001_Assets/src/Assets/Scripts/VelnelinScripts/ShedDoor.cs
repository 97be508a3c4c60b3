/*
 * Handles clicking the shed door. The player walks to a stand point, and the door then opens,
 * jams, or is unlocked with the shard. ClickedOn and ClickedOnWithPump arm clickedOn, with the
 * pump variant also setting usedShard. Each frame, Update commits the walk when the player is
 * within 20 units and starts the interaction within 5 units. Until the walk is committed, a click
 * elsewhere cancels it. Animation ends come back through HitCompleteDelegate, which restores
 * control. The locked state mirrors GameProgress.shedDoorUnLocked into this component and into
 * BigWorldLevelLoader.
 */
using System;
using Assets.Scripts.App;
using Assets.Scripts.Utils;
using Pewter.Core;
using Pewter.Core.Messaging;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class ShedDoor : MonoBehaviour, IMessageSubscriber
{
	/// <summary>
	/// desiredPosition is the stand point for a plain click, and desiredOpenDoorPosition is the
	/// stand point for using the shard.
	/// </summary>
	public Vector3 desiredPosition;
	public Vector3 desiredOpenDoorPosition;
	/// <summary>
	/// Once tooLateToCancel is set within 20 units, CheckPlayerClicks no longer cancels the
	/// approach.
	/// </summary>
	public bool clickedOn,tooLateToCancel;
	public GameObject player;
	private GameData data;
	public bool locked;
	public bool usedShard;
	public GameObject shedDoorAnimation;
	private tk2dSpriteAnimator anim;
	public GameObject textDisplayBox;
	private RaycastHit hit;
	private CursorManager cursor;
	/// <summary>
	/// interactedWith makes the arrival logic fire once per approach; HitCompleteDelegate or
	/// ReturnControl clears it.
	/// </summary>
	public bool interactedWith;
	public GameObject inputPopUp;
	public GameObject dialogueAudio;
	private DialogueAudio speakAudio;
	public GameObject sfxManager;
	private SFXManager sfx;
	public GameObject shedDoorJammedAnimation;
	public GameObject synovoOpenDoorAnimation;

	[Inject] private GameSettings _settings;
    
	[Inject] private InputWrapper _inputWrapper;
    
	public string line1;
	public string englishLine1;
	public string spanishLine1;
	public string frenchLine1;
	public string germanLine1;
	public string russianLine1;
	public string portugueseLine1;

	
	void Start() 
	{
		sfx = sfxManager.GetComponent<SFXManager>();
		speakAudio = dialogueAudio.GetComponent<DialogueAudio>();
		cursor = Camera.main.GetComponent<CursorManager>();
		if (GameProgress.current == null)
		{
			GameProgress.current = new GameProgress();
		}
		// Both this flag and the loader's flag have to agree, because HitCompleteDelegate unlocks
		// them together.
		if (GameProgress.current.shedDoorUnLocked) 
		{
			var doorStraightOn = GetComponent<BigWorldLevelLoader>();
			doorStraightOn.locked = false;
			locked = false;
		}
		else
		{
			locked = true;
		}
		Hub.MessageBus.Subscribe((int)MessageTypes.LanguageChanged,this);
		TranslateText();
	}
	private static void __Compile()
	{
		var test = new ShedDoor();
		test.HandleMessage<Language>(-1, Language.English);
	}
	public void HandleMessage<T>(int messageType, T data) where T : struct
	{
		if (messageType == (int)MessageTypes.LanguageChanged)
		{
			TranslateText();
		}
	}

	private void TranslateText()
	{
		if (_settings.CurrentLanguage == Language.English)
		{
			line1 = englishLine1;
		}
		else if (_settings.CurrentLanguage == Language.Spanish)
		{
			line1 = spanishLine1;
		}
		else if (_settings.CurrentLanguage == Language.French)
		{
			line1 = frenchLine1;
		}
		else if (_settings.CurrentLanguage == Language.German)
		{
			line1 = germanLine1;
		}
		else if (_settings.CurrentLanguage == Language.Russian)
		{
			line1 = russianLine1;
		}
		else if (_settings.CurrentLanguage == Language.Portuguese)
		{
			line1 = portugueseLine1;
		}
	}

	public void OnDestroy()
	{
		Hub.MessageBus.Unsubscribe((int)MessageTypes.LanguageChanged,this);
	}

	/// <summary>
	/// Repeats the lock sync from Start after a level load.
	/// </summary>
	void OnLevelWasLoaded()
	{
		if (GameProgress.current.shedDoorUnLocked == true) 
		{
			var doorStraightOn = GetComponent<BigWorldLevelLoader>();
			doorStraightOn.locked = false;
			locked = false;
		}
		else
		{
			locked = true;
		}
	}
	void Update() 
	{
		if (clickedOn)
		{
			if (!tooLateToCancel)
			{
				// For example, with the shard at 15 units from the open-door point, input freezes
				// and the player is walked the rest of the way.
				if (Vector3.Distance(player.transform.position, desiredOpenDoorPosition) <= 20 && usedShard == true)
				{
					tooLateToCancel = true;
					var sceneWatcher = Camera.main.GetComponent<CameraInputChecker>();
					sceneWatcher.FreezePlayerInput();
					sceneWatcher.SetPlayerDestination(desiredOpenDoorPosition);
			
				}
				if (Vector3.Distance(player.transform.position, desiredPosition) <= 20 & usedShard == false)
				{
					tooLateToCancel = true;
					var sceneWatcher = Camera.main.GetComponent<CameraInputChecker>();
					sceneWatcher.FreezePlayerInput();
					sceneWatcher.SetPlayerDestination(desiredPosition);
				}
			}
			// Runs every frame while armed, so a stray click can cancel the approach until it is
			// committed.
			CheckPlayerClicks();
			// Arrival within 5 units snaps the player onto the exact point before the door action
			// starts.
			if (Vector3.Distance(player.transform.position, desiredOpenDoorPosition) <= 5 && usedShard && !interactedWith)
			{
				var sceneWatcher = Camera.main.GetComponent<CameraInputChecker>();
				sceneWatcher.FreezePlayer();
				interactedWith = true;
				player.transform.position = desiredOpenDoorPosition;
				clickedOn = false;
				cursor.HideHotSpots();
				cursor.HideInventoryY(true);
				cursor.HideCursor = true;
				// usedShard is true here, so an unlocked door opens normally and a locked one is
				// opened with the shard.
				if (locked == false)
				{
					OpenDoor();
				}
				else if (locked == true && usedShard)
				{
					UseShardToOpen();
				}
				else if (locked == true && usedShard == false)
				{
					DoorJammed();
				}
			}
			if (Vector3.Distance(player.transform.position, desiredPosition) <= 5 & usedShard == false && !interactedWith)
			{
				var sceneWatcher = Camera.main.GetComponent<CameraInputChecker>();
				sceneWatcher.FreezePlayer();
				interactedWith = true;
				player.transform.position = desiredPosition;
				clickedOn = false;
				cursor.HideHotSpots();
				cursor.HideInventoryY(true);
				cursor.HideCursor = true;
				// usedShard is false here, so an unlocked door opens and a locked one plays the
				// jammed sequence.
				if (locked == false)
				{
					OpenDoor();
				}
				else if (locked == true && usedShard)
				{
					UseShardToOpen();
				}
				else if (locked == true && usedShard == false)
				{
					DoorJammed();
				}
			}
		}
	}

	public void CheckPlayerClicks()
	{
		var ray = new Ray();
		// With a controller, the ray is cast through the joystick cursor's world position
		// projected to the screen; otherwise it goes through the mouse.
		if(cursor.FindIfControllerIsBeingUsed())
		{
			Vector2 heading = Camera.main.WorldToScreenPoint(cursor.joystickInput.position);
			ray = Camera.main.ScreenPointToRay(heading);
		}
		else
		{
			ray = Camera.main.ScreenPointToRay(_inputWrapper.GetMousePosition());
		}
		// The approach is cancelled when the left button is held while the ray hits something
		// other than the door within 2000 units.
		if (Physics.Raycast(ray,out hit,2000f) && _inputWrapper.GetKey(KeyCode.Mouse0) 
			&& hit.transform.gameObject != this.gameObject && !tooLateToCancel)
		{
			clickedOn = false;
			StartCoroutine(ResetPlayer());
		}
	}

	System.Collections.IEnumerator ResetPlayer()
	{
		yield return new WaitForSeconds(.1f);
		player.GetComponent<UnityEngine.AI.NavMeshAgent>().ResetPath();
	}

	public void ClickedOn()
	{
		clickedOn = true;
	}

	/// <summary>
	/// Hides the player behind the jammed animation; its completion is handled by the
	/// "ShedDoorJammed" case below.
	/// </summary>
	void DoorJammed()
	{
		sfx.PlayDesiredSound(6);
		var sceneWatcher = Camera.main.GetComponent<CameraInputChecker>();
		sceneWatcher.enabled = false;
		if(cursor.FindIfControllerIsBeingUsed() == true)
		{
			var move = sceneWatcher.Synovo.GetComponent<ControllerMovement>();
			move.inputFrozen = true;
			move.autoAnimate = false;
		}
		else
		{
			sceneWatcher.FreezePlayer();
			sceneWatcher.FreezePlayerInput();
		}
		player.SetActive(false);
		shedDoorJammedAnimation.SetActive(true);
		shedDoorJammedAnimation.GetComponent<tk2dSpriteAnimator>().Play();
		// Assigning with = replaces any earlier completion handler on this animator.
		shedDoorJammedAnimation.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = HitCompleteDelegate;
	}

	private void HitCompleteDelegate(tk2dSpriteAnimator mySprite, tk2dSpriteAnimationClip clipId)
	{
		// The clip name picks the branch, and any other clip name does nothing.
		switch (clipId.name)
		{
			// Both locked flags are cleared here, so the loader can let the player through
			// afterwards.
			case "OpenShedDoor":
				locked = false;
				var openDoor = GetComponent<BigWorldLevelLoader>();
				openDoor.locked = false;
				synovoOpenDoorAnimation.SetActive(false);
				player.SetActive(true);
				var sceneWatcher = Camera.main.GetComponent<CameraInputChecker>();
				
				var controlMovement = sceneWatcher.Synovo.GetComponent<ControllerMovement>();
				controlMovement.enabled = true;
				controlMovement.autoAnimate = false;
				if (cursor.FindIfControllerIsBeingUsed() == true)
				{
					// The controller path resets to the idle pose matching the current clip,
					// clears the path and disables the mouse movement component.
					controlMovement.ResetToIdle(controlMovement.myAnimation.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
					controlMovement.nav.ResetPath();
					controlMovement.inputFrozen = false;
					player.GetComponent<SynovoBigWorldMovement>().enabled = false;
				}
				else
				{
					sceneWatcher.UnFreezePlayer();
					sceneWatcher.UnFreezePlayerInput();
					cursor.ShowHotSpots();
					cursor.HideCursor = false;
				}
				cursor.ShowInventoryY(true);
				interactedWith = false;
				break;
			// The player is shown again in the settle pose with line1 and dialogue clip 4, and
			// ReturnControl clears them 3.5 s later.
			case "ShedDoorJammed":
			var sceneWatchers = Camera.main.GetComponent<CameraInputChecker>();
			sceneWatchers.ForceAnimationOnPlayer("Settle_UpRight");
			var tellSynovoWhatToSay = textDisplayBox.GetComponent<Text>();
			speakAudio.FindAndPlay(4);
			tellSynovoWhatToSay.text = line1;
			shedDoorJammedAnimation.SetActive(false);
			player.SetActive(true);
				StartCoroutine(ReturnControl());
				break;
		}
	}

	/// <summary>
	/// Resets every interaction flag, so the door can be clicked again after the jam.
	/// </summary>
	System.Collections.IEnumerator ReturnControl()
	{
		yield return new WaitForSeconds(3.5f);
		var set = textDisplayBox.GetComponent<Text>();
		set.text = string.Empty;
		var play = Camera.main.GetComponent<CameraInputChecker>();
		var move = play.Synovo.GetComponent<ControllerMovement>();
		if (cursor.FindIfControllerIsBeingUsed() == true)
		{
			var bigWorld = play.Synovo.GetComponent<SynovoBigWorldMovement>();
			bigWorld.enabled = false;
			move.inputFrozen = false;
			move.nav.ResetPath();
			// inputPopUp may be unassigned, and Unity's null check skips it in that case.
			if (inputPopUp)
			{
				var show = inputPopUp.GetComponent<InputPopUp>();
				show.Restore();
			}
		}
		else
		{
			play.UnFreezePlayer();
			play.UnFreezePlayerInput();
			cursor.ShowHotSpots();
			play.enabled = true;
		}
		cursor.ShowInventoryY(true);
		cursor.HideCursor = false;
		tooLateToCancel = false;
		interactedWith = false;
		clickedOn = false;
	}

	/// <summary>
	/// Setting usedShard makes Update aim for desiredOpenDoorPosition and take the shard branch on
	/// arrival.
	/// </summary>
	public void ClickedOnWithPump()
	{
		usedShard = true;
		clickedOn = true;
	}

	/// <summary>
	/// Progress records the shard as spent and the door as unlocked at once, before the animation
	/// finishes.
	/// </summary>
	void UseShardToOpen()
	{
		var sceneWatcher = Camera.main.GetComponent<CameraInputChecker>();
		sfx.PlayDesiredSound(2);
		if(cursor.FindIfControllerIsBeingUsed() == true)
		{
			var move = sceneWatcher.Synovo.GetComponent<ControllerMovement>();
			move.autoAnimate = false;
		}
		else
		{
			sceneWatcher.FreezePlayer();
		}
		player.SetActive(false);
		synovoOpenDoorAnimation.SetActive(true);
		synovoOpenDoorAnimation.GetComponent<tk2dSpriteAnimator>().Play();
		synovoOpenDoorAnimation.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = HitCompleteDelegate;
		var gameDataObject = GameObject.FindGameObjectWithTag("GameData");
		var data = gameDataObject.GetComponent<GameData>();
		GameProgress.current.hasShard = false;
		GameProgress.current.shedDoorUnLocked = true;
		// The slot the cursor recorded as clicked is emptied, and then the inventory is rebuilt
		// from the game data.
		Slot currentSelected = cursor.SlotClickedOn.GetComponent<Slot>();
		currentSelected.EmptyThisSlot();
		data.SetUpInventory();
		StartCoroutine(DelayDoor());
	}

	/// <summary>
	/// usedShard stays true through the 2-second delay and is cleared only after the door animation
	/// starts.
	/// </summary>
	System.Collections.IEnumerator DelayDoor()
	{
		yield return new WaitForSeconds(2f);
		anim = shedDoorAnimation.GetComponent<tk2dSpriteAnimator>();
		anim.Play();
		usedShard = false;
	}
	
	/// <summary>
	/// Plays the settle pose for the current input device, then has the level loader open the door.
	/// </summary>
	void OpenDoor()
	{
		if (cursor.FindIfControllerIsBeingUsed())
		{
			var controlMovement = player.GetComponent<ControllerMovement>();
			controlMovement.autoAnimate = false;
			controlMovement.myAnimation.GetComponent<tk2dSpriteAnimator>().Play("Settle_UpRight");
			controlMovement.OverrRideAnimation("Settle_UpRight");
		}
		else
		{
			var changeAnim = Camera.main.GetComponent<CameraInputChecker>();
			changeAnim.ForceAnimationOnPlayer("Settle_UpRight");
		}
		var doorStraightOn = GetComponent<BigWorldLevelLoader>();
		doorStraightOn.OpenShedDoor();
	}
}
