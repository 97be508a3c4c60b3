/*
 * Moves this object to newPosition timer seconds after Start, but only when fromActivation is set.
 */
using UnityEngine;
using System.Collections;

public class ChangeObjectHeightAfterTimer : MonoBehaviour {

	public float timer;
	public bool fromActivation;
	public Vector3 newPosition;

	void Start () {
		if (fromActivation) {
			StartCoroutine (WaitToChange ());
		}
	}

	IEnumerator WaitToChange(){
		yield return new WaitForSeconds (timer);
		gameObject.transform.position = newPosition;
	}
}
