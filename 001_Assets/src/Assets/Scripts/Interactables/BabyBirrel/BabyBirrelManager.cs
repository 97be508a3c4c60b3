/*
 * Plays a small creature's idle loop by showing one of seven sprite objects at a time and using
 * each clip's completion callback to choose the next. PlayerEnteredArea starts the fly-away clip,
 * and when that clip completes, every sprite is hidden and inPot is set. PlayerLeftArea plays the
 * fly-back clip only while inPot is set and the hat is not on its stand. When any clip other than
 * FlyAway completes, inPot is cleared, the describer objects are restored and a fresh idle clip is
 * picked. GameProgress flags decide which clue and describer objects show.
 */
using System;
using UnityEngine;

public class BabyBirrelManager : MonoBehaviour
{
	public GameObject BirrelBlink;
	public GameObject BirrelLeftTwitch;
	public GameObject BirrelNibble;
	public GameObject BirrelRightTwitch;
	public GameObject BirrelSneeze;
	public GameObject BirrelFlyAway;
	public GameObject BirrelFlyBack;

	public GameObject clonfiraClues;
	public GameObject cubesWithoutClueDescriber;
	public GameObject cubesWithClueDescriber;
	public GameObject hatStandDescriber;
	public GameObject birrelDescriber;

	public bool inPot;
	public bool playerInside;

	private void Start()
	{
		HideAllBirrels();
		BirrelBlink.SetActive(true);
		var anim = BirrelBlink.GetComponent<tk2dSpriteAnimator>();
		anim.Play();
		// The handler is assigned rather than added, so each animator carries only this callback,
		// and that callback is what chains one clip into the next.
		anim.AnimationCompleted = HitCompleteDelegate;
		if (GameProgress.current.flowerStabbed)
		{
			cubesWithClueDescriber.SetActive(true);
			cubesWithoutClueDescriber.SetActive(false);
		}
		if (!GameProgress.current.hatOnStand)
		{
			hatStandDescriber.SetActive(false);
			birrelDescriber.SetActive(true);
		}
	}

	private void HideAllBirrels()
	{
		BirrelBlink.SetActive(false);
		BirrelLeftTwitch.SetActive(false);
		BirrelNibble.SetActive(false);
		BirrelRightTwitch.SetActive(false);
		BirrelSneeze.SetActive(false);
		BirrelFlyAway.SetActive(false);
		BirrelFlyBack.SetActive(false);
	}

	private void SelectRandomBirrel()
	{
		HideAllBirrels();
		tk2dSpriteAnimator anim = BirrelBlink.GetComponent<tk2dSpriteAnimator>();
		// Range with int bounds excludes 5, so only the five idle clips 0 to 4 are picked;
		// fly-away and fly-back are never chosen here.
		switch (UnityEngine.Random.Range(0, 5))
		{
			case 0:
				BirrelBlink.SetActive(true);
				anim = BirrelBlink.GetComponent<tk2dSpriteAnimator>();
				break;
			case 1:
				BirrelLeftTwitch.SetActive(true);
				anim = BirrelLeftTwitch.GetComponent<tk2dSpriteAnimator>();
				break;
			case 2:
				BirrelNibble.SetActive(true);
				anim = BirrelNibble.GetComponent<tk2dSpriteAnimator>();
				break;
			case 3:
				BirrelRightTwitch.SetActive(true);
				anim = BirrelRightTwitch.GetComponent<tk2dSpriteAnimator>();
				break;
			case 4:
				BirrelSneeze.SetActive(true);
				anim = BirrelSneeze.GetComponent<tk2dSpriteAnimator>();
				break;

		}
		anim.Play();
		anim.AnimationCompleted = HitCompleteDelegate;

	}

	public void PlayerEnteredArea()
	{
		playerInside = true;
		// While inPot is set the creature is already gone, so entering again does nothing.
		if (!inPot)
		{
			HideAllBirrels();
			if (GameProgress.current.flowerStabbed)
			{
				clonfiraClues.SetActive(false);
				cubesWithClueDescriber.SetActive(false);
				cubesWithoutClueDescriber.SetActive(true);
			}
			BirrelFlyAway.SetActive(true);
			tk2dSpriteAnimator anim = BirrelFlyAway.GetComponent<tk2dSpriteAnimator>();
			anim.Play();
			anim.AnimationCompleted = HitCompleteDelegate;
			hatStandDescriber.SetActive(true);
			birrelDescriber.SetActive(false);
		}
	}

	public void PlayerLeftArea()
	{
		playerInside = false;
		if (inPot && !GameProgress.current.hatOnStand)
		{
			HideAllBirrels();
			BirrelFlyBack.SetActive(true);
			tk2dSpriteAnimator anim = BirrelFlyBack.GetComponent<tk2dSpriteAnimator>();
			anim.Play();
			anim.AnimationCompleted = HitCompleteDelegate;
		}
	}

	private void HitCompleteDelegate(tk2dSpriteAnimator mySprite, tk2dSpriteAnimationClip clipId)
	{
		// The test matches the clip's name in the animation library; every other clip, including
		// fly-back, falls to the else branch and restarts the idle loop.
		if (clipId.name == "FlyAway")
		{
			HideAllBirrels();
			inPot = true;
		}
		else
		{
			hatStandDescriber.SetActive(false);
			birrelDescriber.SetActive(true);
			inPot = false;
			if (GameProgress.current.flowerStabbed)
			{
				clonfiraClues.SetActive(true);
				cubesWithClueDescriber.SetActive(true);
				cubesWithoutClueDescriber.SetActive(false);
			}
			SelectRandomBirrel();
		}

	}
}
