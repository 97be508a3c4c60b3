/*
 * Keeps a debug level menu alive across scene loads, focuses it when enabled, and sends picks to
 * LoadingScene after storing the chosen object's name.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DebugLevelSelect : MonoBehaviour {
	public GameObject menu;

	void Start(){
		DontDestroyOnLoad (this.gameObject);
	}
	void OnEnable(){
		menu.GetComponent<UnityEngine.UI.Selectable> ().Select ();
	}
	void OnLevelWasLoaded(){
		DontDestroyOnLoad (this.gameObject);
	}
	public void LoadLevel(GameObject levelToLoad){
		GameProgress.current.LevelToLoad = levelToLoad.name;
		Application.LoadLevel ("LoadingScene");
	}
}
