using UnityEngine;

// MonsterAreaSceneManager switches it on right after playing its animation. Name only for the action itself: when that
// animation ends, the scene's objects are switched and an optional message is sent, once.
public class AnimationEndAction : MonoBehaviour
{
	public bool changeHeight;
	public Vector3 newPosition;

	public GameObject[] objectsToActivate;
	public GameObject[] objectsToDeActivate;

	public GameObject messageReceiver;
	public string messageToSend;

	private tk2dSpriteAnimator anim;

	void OnEnable()
	{
		anim = GetComponent<tk2dSpriteAnimator>();
		if (anim != null)
		{
			anim.AnimationCompleted += AnimationEnded;
		}
	}

	void OnDisable()
	{
		if (anim != null)
		{
			anim.AnimationCompleted -= AnimationEnded;
		}
	}

	// As ChangeObjectHeightAfterTimer: the object is moved to where it must play.
	public void ChangeHeight()
	{
		transform.position = newPosition;
	}

	void AnimationEnded(tk2dSpriteAnimator mySprite, tk2dSpriteAnimationClip clipId)
	{
		enabled = false;

		foreach (GameObject item in objectsToActivate)
		{
			item.SetActive(true);
		}
		foreach (GameObject item in objectsToDeActivate)
		{
			item.SetActive(false);
		}

		if (messageReceiver != null && !string.IsNullOrEmpty(messageToSend))
		{
			messageReceiver.SendMessage(messageToSend);
		}
	}
}
