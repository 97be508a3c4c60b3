/*
 * Activates the Settle object and plays its default animation 3.5 seconds after DelaySettle is
 * started as a coroutine.
 */
using UnityEngine;
using System.Collections;

public class DougalSettle : MonoBehaviour {
	public GameObject Settle, IdleRight, IdleLeft;
	tk2dSpriteAnimator settleAnim, idleAnim;
	void Start ()
    {
	
	}

	public IEnumerator DelaySettle()
    {
		yield return new WaitForSeconds (3.5f);
		Settle.SetActive (true);
		settleAnim = Settle.GetComponent<tk2dSpriteAnimator> ();
		settleAnim.Play ();
	}
}
