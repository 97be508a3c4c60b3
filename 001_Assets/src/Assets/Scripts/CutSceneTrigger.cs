/*
 * When an object tagged Player enters this trigger, shows a notice object, waits four seconds,
 * records the current level as the last level and DamExterior as the next, and loads the
 * LoadingScene.
 */
using UnityEngine;
using System.Collections;

public class CutSceneTrigger : MonoBehaviour {

	public GameObject playingAnimationText;

	// Use this for initialization
	void Start ()
    {

	}
	
	void OnTriggerEnter (Collider other)
    {
		if (other.transform.tag == "Player") {
			playingAnimationText.SetActive (true);
			StartCoroutine (DelayLevelChange());
		}
	}

	IEnumerator DelayLevelChange () {
		yield return new WaitForSeconds (4);
		GameProgress.current.lastLevel = Application.loadedLevelName;
		GameProgress.current.currentLevel = "DamExterior";
		GameProgress.current.LevelToLoad = "DamExterior";
		Application.LoadLevel ("LoadingScene");
	}
}
