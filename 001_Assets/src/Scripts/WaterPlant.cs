using System.Collections;
using UnityEngine;

// The shrine's water flower (tag "WaterFlower"). Empty-handed Synovo walks up and pokes it; with the screwdriver he
// stabs it, which ends as WalkOverAnimateAndSpeak's "EndWalkDown" clip does: the screwdriver leaves the inventory and
// ShrineSceneManager.StabbedFlower() lets the water out.
public class WaterPlant : WalkOverTo
{
	public Vector3 pokePlayerPosition;
	public Vector3 useToolPlayerPosition;

	public string pokeAnimation;
	public float pokeTime = 1.0f;
	public GameObject stabAnimation;

	public GameObject sceneManager;
	public GameObject inputPopUp;

	private bool usingTool;
	private bool interactedWith;

	public void ClickedOn()
	{
		if (!interactedWith)
		{
			usingTool = false;
			desiredPlayerLocation = pokePlayerPosition;
			clickedOn = true;
		}
	}

	public void ClickedOnWithTool()
	{
		if (!interactedWith)
		{
			usingTool = true;
			desiredPlayerLocation = useToolPlayerPosition;
			clickedOn = true;
		}
	}

	protected override void Arrived()
	{
		interactedWith = true;
		FreezePlayer();
		if (usingTool)
		{
			Stab();
		}
		else
		{
			StartCoroutine(Poke());
		}
	}

	IEnumerator Poke()
	{
		if (!string.IsNullOrEmpty(pokeAnimation))
		{
			Camera.main.GetComponent<CameraInputChecker>().ForceAnimationOnPlayer(pokeAnimation);
		}
		yield return new WaitForSeconds(pokeTime);
		Release();
	}

	void Stab()
	{
		myPlayer.SetActive(false);
		stabAnimation.SetActive(true);
		tk2dSpriteAnimator anim = stabAnimation.GetComponent<tk2dSpriteAnimator>();
		anim.AnimationCompleted = HitCompleteDelegate;
		anim.Play();
	}

	void HitCompleteDelegate(tk2dSpriteAnimator mySprite, tk2dSpriteAnimationClip clipId)
	{
		stabAnimation.SetActive(false);
		myPlayer.SetActive(true);
		Release();

		GameProgress.current.hasScrewdriver = false;
		cursor.EmptyCurrentSlot();
		sceneManager.GetComponent<ShrineSceneManager>().StabbedFlower();
	}

	void Release()
	{
		FreePlayer(inputPopUp);
		interactedWith = false;
	}
}
