using System.Collections;
using Assets.Scripts;
using UnityEngine;

// The shelves with the puzzle box on top (tag "BoxOnShelf"). Climbing their steps breaks them (brokeShelves, after which
// HouseSceneManager lets the stool be picked up); with the stool Synovo climbs, falls and the box falls to the floor.
public class ShedShelves : WalkOverTo
{
	public bool stepsBroken;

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

	protected override void Start()
	{
		base.Start();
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
			myPlayer.GetComponent<ControllerMovement>().SetCustomDestination(desiredPlayerLocation);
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

	protected override void Arrived()
	{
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
		Release();
	}

	void ClimbWithStool()
	{
		GameProgress.current.hasStool = false;
		GameProgress.current.stoolUsedOnShelves = true;
		GameProgress.current.puzzleOnFloor = true;
		cursor.EmptyCurrentSlot();

		myPlayer.SetActive(false);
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
		myPlayer.SetActive(true);
		puzzleOnShelf.SetActive(false);
		puzzleOnFloor.SetActive(true);
		Release();
	}

	void Release()
	{
		FreePlayer(inputPopUp);
		interactedWith = false;
	}
}
