using System.Collections;
using Assets.Scripts;
using Assets.Scripts.Utils;
using UnityEngine;
using Zenject;

// The shelves with the puzzle box on top (tag "BoxOnShelf"). Climbing their steps breaks them (brokeShelves, after which
// HouseSceneManager lets the stool be picked up); with the stool Synovo climbs, falls and the box falls to the floor.
public class ShedShelves : MonoBehaviour
{
	public bool clickedOn;
	public bool tooLateToCancel;
	public bool stepsBroken;
	public GameObject player;
	public Vector3 desiredPlayerLocation;

	public string climbAnimation;
	public float climbTime = 2.0f;
	public GameObject shelfBreak;
	public GameObject shelfBreakDescriber;

	public GameObject stoolAnimation;
	public GameObject puzzleOnShelf;
	public GameObject puzzleOnFloor;
	public GameObject levelLoader;

	public GameObject inputPopUp;

	private bool usingStool;
	private bool interactedWith;
	private CursorManager cursor;
	private RaycastHit hit;

	[Inject]
	private InputWrapper _inputWrapper;

	void Start()
	{
		cursor = Camera.main.GetComponent<CursorManager>();
		if (GameProgress.current == null)
		{
			GameProgress.current = new GameProgress();
		}
		stepsBroken = GameProgress.current.brokeShelves;
	}

	// With the steps broken CameraInputChecker does not walk the player over: the shelves are only described.
	// InputPopUp sets no destination for "Shelf", so the pad walk is started here.
	public void ClickedOn()
	{
		if (interactedWith)
		{
			return;
		}
		if (stepsBroken)
		{
			if (GetComponent<Sentence>() != null)
			{
				Camera.main.GetComponent<CameraInputChecker>().HitSentence(gameObject);
			}
			return;
		}

		usingStool = false;
		clickedOn = true;
		if (cursor.FindIfControllerIsBeingUsed())
		{
			player.GetComponent<ControllerMovement>().SetCustomDestination(desiredPlayerLocation);
		}
	}

	public void ClickedOnWithStool()
	{
		if (interactedWith)
		{
			return;
		}
		usingStool = true;
		clickedOn = true;
	}

	void Update()
	{
		if (!clickedOn || interactedWith)
		{
			return;
		}

		if (!tooLateToCancel && Vector3.Distance(player.transform.position, desiredPlayerLocation) <= 20.0f)
		{
			tooLateToCancel = true;
			CameraInputChecker checker = Camera.main.GetComponent<CameraInputChecker>();
			checker.FreezePlayerInput();
			checker.SetPlayerDestination(desiredPlayerLocation);
		}

		CheckPlayerClicks();

		if (clickedOn && Vector3.Distance(player.transform.position, desiredPlayerLocation) <= 5.0f)
		{
			player.transform.position = desiredPlayerLocation;
			clickedOn = false;
			interactedWith = true;
			FreezePlayer();

			if (usingStool)
			{
				ClimbWithStool();
			}
			else
			{
				StartCoroutine(BreakSteps());
			}
		}
	}

	IEnumerator BreakSteps()
	{
		if (!string.IsNullOrEmpty(climbAnimation))
		{
			Camera.main.GetComponent<CameraInputChecker>().ForceAnimationOnPlayer(climbAnimation);
		}
		shelfBreak.GetComponent<tk2dSpriteAnimator>().Play();

		GameProgress.current.brokeShelves = true;
		stepsBroken = true;
		SaveLoad.Save(GameConstants.SaveGameName);

		yield return new WaitForSeconds(climbTime);

		shelfBreakDescriber.SetActive(true);
		FreePlayer();
	}

	void ClimbWithStool()
	{
		GameProgress.current.hasStool = false;
		GameProgress.current.stoolUsedOnShelves = true;
		GameProgress.current.puzzleOnFloor = true;
		cursor.EmptyCurrentSlot();

		player.SetActive(false);
		stoolAnimation.SetActive(true);
		tk2dSpriteAnimator anim = stoolAnimation.GetComponent<tk2dSpriteAnimator>();
		anim.AnimationCompleted = HitCompleteDelegate;
		anim.Play();
	}

	// WalkOverAnimateAndSpeak ends its "PlaceStoolAndClimbandFall" clip with its level loader's fade; ShedSceneManager
	// then shows the box on the floor from puzzleOnFloor. Without a loader the box is moved here.
	void HitCompleteDelegate(tk2dSpriteAnimator mySprite, tk2dSpriteAnimationClip clipId)
	{
		if (levelLoader)
		{
			levelLoader.GetComponent<BigWorldLevelLoader>().FadeOutAndLoadLevel();
			return;
		}

		stoolAnimation.SetActive(false);
		player.SetActive(true);
		puzzleOnShelf.SetActive(false);
		puzzleOnFloor.SetActive(true);
		FreePlayer();
	}

	void FreezePlayer()
	{
		CameraInputChecker checker = Camera.main.GetComponent<CameraInputChecker>();
		if (cursor.FindIfControllerIsBeingUsed())
		{
			ControllerMovement move = player.GetComponent<ControllerMovement>();
			move.inputFrozen = true;
			move.autoAnimate = false;
		}
		else
		{
			checker.FreezePlayerInput();
			checker.FreezePlayer();
		}
		cursor.HideCursor = true;
		cursor.HideHotSpots();
		cursor.HideInventoryY(true);
	}

	void FreePlayer()
	{
		CameraInputChecker checker = Camera.main.GetComponent<CameraInputChecker>();
		if (cursor.FindIfControllerIsBeingUsed())
		{
			ControllerMovement move = player.GetComponent<ControllerMovement>();
			move.inputFrozen = false;
			move.autoAnimate = false;
			move.nav.ResetPath();
			if (inputPopUp)
			{
				inputPopUp.GetComponent<InputPopUp>().Restore();
			}
		}
		else
		{
			checker.UnFreezePlayer();
			checker.UnFreezePlayerInput();
			checker.ReturnAnimationControl();
			checker.enabled = true;
			cursor.HideCursor = false;
			cursor.ShowHotSpots();
		}
		cursor.ShowInventoryY(true);

		tooLateToCancel = false;
		interactedWith = false;
	}

	void CheckPlayerClicks()
	{
		Ray ray;
		if (cursor.FindIfControllerIsBeingUsed())
		{
			Vector2 screenPosition = Camera.main.WorldToScreenPoint(cursor.joystickInput.position);
			ray = Camera.main.ScreenPointToRay(screenPosition);
		}
		else
		{
			ray = Camera.main.ScreenPointToRay(_inputWrapper.GetMousePosition());
		}

		if (Physics.Raycast(ray, out hit, 1000.0f) && _inputWrapper.GetKey(KeyCode.Mouse0) && hit.transform.gameObject != gameObject && !tooLateToCancel)
		{
			clickedOn = false;
			StartCoroutine(ResetPlayer());
		}
	}

	IEnumerator ResetPlayer()
	{
		yield return new WaitForSeconds(0.1f);
		player.GetComponent<UnityEngine.AI.NavMeshAgent>().ResetPath();
	}
}
