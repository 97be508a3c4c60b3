/*
 * Fades a black overlay by changing its material alpha. At start it lowers alpha by 0.6 per second
 * until clear; afterwards it can darken on command or clear again. FadeOutAndLoadLevel darkens and
 * loads LoadingScene after 1.5 seconds, passing the level through GameProgress. FadeOut darkens
 * for 2 seconds, then snaps alpha to 0.
 */
using UnityEngine;
using System.Collections;
using Assets.Scripts.App;

public class BlacknessFade : MonoBehaviour {
	
	Color fadedOutColor;
	public bool fadedOut;
	
	public bool fadeOutCommand;
	public string levelToLoad;
	
	public bool andAgain;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	if (fadedOut == false)
		{
			
			Color fader = GetComponent<Renderer>().material.color;
			fader.a -= 0.6f * Time.deltaTime;
			GetComponent<Renderer>().material.color = fader;
			
			// From fully opaque this takes about 1.7 seconds; after that the other branches apply,
			// with fadeOutCommand taking priority over andAgain.
			if (fader.a <= 0)
			{
				fadedOut = true;
			}
	} else if (fadeOutCommand)
	{
		Color fader = GetComponent<Renderer>().material.color;
			fader.a += 1f * Time.deltaTime;
			GetComponent<Renderer>().material.color = fader;
	}
	else if (andAgain)
	{
		Color fader = GetComponent<Renderer>().material.color;
			fader.a -= 0.6f * Time.deltaTime;
			GetComponent<Renderer>().material.color = fader;
	}
	}
	
	public void FadeOutAndLoadLevel (string LevelToLoad) {
		levelToLoad = LevelToLoad;
		fadeOutCommand = true;
		StartCoroutine(LoadLevelAfterSecond());
	}
	
	public void FadeOut () {
		fadeOutCommand = true;
		StartCoroutine(StopFadeCommand());
	}
	
	IEnumerator StopFadeCommand () {
		yield return new WaitForSeconds(2);
		fadeOutCommand = false;
		Color fader = GetComponent<Renderer>().material.color;
			fader.a = 0f;
			GetComponent<Renderer>().material.color = fader;
	}
	
	private IEnumerator LoadLevelAfterSecond()
    {
		yield return new WaitForSeconds(1.5f);
		if (GameProgress.current != null )
		{
			GameProgress.current.LevelToLoad = levelToLoad;
		}
		Application.LoadLevel("LoadingScene");
    }
	
}
