using System.Collections;
using UnityEngine;

public class DougalMorningState : MonoBehaviour
{
	public bool facingLeft;
	public bool yawning;

	// The timings of MorningPuzzleManager.SweaterYawnCycle: chewing for 3 s, then a 1.2 s yawn.
	public float chewTime = 3.0f;
	public float yawnTime = 1.2f;

	private bool sweaterTaken;

	void OnEnable()
	{
		if (!sweaterTaken)
		{
			StartCoroutine(YawnCycle());
		}
	}

	IEnumerator YawnCycle()
	{
		while (true)
		{
			yawning = false;
			yield return new WaitForSeconds(chewTime);
			yawning = true;
			yield return new WaitForSeconds(yawnTime);
		}
	}

	public void RotateLeft()
	{
		facingLeft = true;
	}

	public void RotateRight()
	{
		facingLeft = false;
	}

	// Shows and plays this object's clip, whose end MorningPuzzleManager handles as "DougalLostSweaterGainStick".
	public void SweaterHasBeenTaken()
	{
		sweaterTaken = true;
		StopAllCoroutines();
		yawning = false;
		gameObject.SetActive(true);
		tk2dSpriteAnimator anim = GetComponent<tk2dSpriteAnimator>();
		if (anim != null)
		{
			anim.Play();
		}
	}
}
