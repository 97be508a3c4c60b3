using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Assets.Scripts.App;
using Pewter.Core.Messaging;
using Pewter.Core;
using Zenject;

public class FrontGardenSceneManager : MonoBehaviour, IMessageSubscriber
{
	public GameObject FrontDoor;
	public GameObject runningOutOfDoor;
	public GameObject playerSynovo;
	public GameObject talkingAnimation;
	public GameObject[] myCams;
	public Vector3 desiredNinaCameraPosition;
	public GameObject levelLoader;
	public GameObject dialogueAudio;
	public GameObject pathBeforeCrystal;
	public GameObject pathAfterCrystal;
	public GameObject mouse;
	public GameObject music;
	public GameObject musicArthur;
	public GameObject musicArthurNews;
	public GameObject motorbike;
	public GameObject brokenGnome;
	public GameObject regularGnome;
	public GameObject inputPopUpLetter;
	private Text text;
	public GameObject textDisplayBox;
	public GameObject sfxManager;
	private SFXManager sfx;

	[Inject] private GameSettings _settings;

	public string line1;
	public string englishLine1;
	public string spanishLine1;
	public string frenchLine1;
	public string germanLine1;
	public string russianLine1;
	public string portugueseLine1;

	public string line2;
	public string englishLine2;
	public string spanishLine2;
	public string frenchLine2;
	public string germanLine2;
	public string russianLine2;
	public string portugueseLine2;

	public string line3;
	public string englishLine3;
	public string spanishLine3;
	public string frenchLine3;
	public string germanLine3;
	public string russianLine3;
	public string portugueseLine3;

	public string line4;
	public string englishLine4;
	public string spanishLine4;
	public string frenchLine4;
	public string germanLine4;
	public string russianLine4;
	public string portugueseLine4;

	public string line5;
	public string englishLine5;
	public string spanishLine5;
	public string frenchLine5;
	public string germanLine5;
	public string russianLine5;
	public string portugueseLine5;

	public string line6;
	public string englishLine6;
	public string spanishLine6;
	public string frenchLine6;
	public string germanLine6;
	public string russianLine6;
	public string portugueseLine6;

	public string line7;
	public string englishLine7;
	public string spanishLine7;
	public string frenchLine7;
	public string germanLine7;
	public string russianLine7;
	public string portugueseLine7;

	public string line8;
	public string englishLine8;
	public string spanishLine8;
	public string frenchLine8;
	public string germanLine8;
	public string russianLine8;
	public string portugueseLine8;

	public string line9;
	public string englishLine9;
	public string spanishLine9;
	public string frenchLine9;
	public string germanLine9;
	public string russianLine9;
	public string portugueseLine9;

	public string line10;
	public string englishLine10;
	public string spanishLine10;
	public string frenchLine10;
	public string germanLine10;
	public string russianLine10;
	public string portugueseLine10;

	void Start ()
	{
		// The cursor is hidden on every load, whether or not the cutscene below runs.
		Cursor.visible = false;

		//The Nina Intro - needs to run each time they return home. The Nina Intro finishes with Synovo running into the garden to pick up the gnome
		//that he smashed before leaving.
		if(GameProgress.current != null && GameProgress.current.arrivingBackInShed == true)
		{
			regularGnome.SetActive(false);
			brokenGnome.SetActive(true);
			mouse.SetActive(false);
			musicArthur.SetActive(true);
			music.SetActive(false);
			motorbike.SetActive(true);
			CursorManager cursor = Camera.main.GetComponent<CursorManager>();
			cursor.HideHotSpots();
			cursor.HideInventoryY(true);
			cursor.HideCursor = true;

			CameraInputChecker playerScript = Camera.main.GetComponent<CameraInputChecker>();
			// Turning off CameraInputChecker blocks player input for the whole cutscene; nothing
			// in this class turns it back on.
			playerScript.enabled = false;
			
			playerSynovo.SetActive(false);
			runningOutOfDoor.SetActive(true);
			tk2dSpriteAnimator runningOutOfDoorAnimation = runningOutOfDoor.GetComponent<tk2dSpriteAnimator>(); //Gets sprite animation for Synovo
			runningOutOfDoorAnimation.Play(); 	// Plays the sprite animation for Synovo coming out of the door
			// The callback fires when the run-out clip ends. It is the only path to DelayFade and
			// the level load.
			runningOutOfDoorAnimation.AnimationCompleted = this.HitCompleteDelegate; //Calls the delegate when the anim is finished
			foreach(GameObject camera in myCams) //Zooms the camera out
			{
				camera.GetComponent<Camera>().orthographicSize = 160f;
			}
			sfx = sfxManager.GetComponent<SFXManager>();
			sfx.PlayDesiredSound(5); //Door opens sfx
			StartCoroutine(MoveCamera());
			StartCoroutine(DelayTalk());
		}
		
		// Runs whether or not the cutscene ran, so the path swap also applies on ordinary visits.
		if(GameProgress.current != null && (GameProgress.current.arthurMachineHasCell || GameProgress.current.hasArthurPiece))
		{
			inputPopUpLetter.SetActive(false);
			pathBeforeCrystal.SetActive(false);
			pathAfterCrystal.SetActive(true);
		}

		Hub.MessageBus.Subscribe((int)MessageTypes.LanguageChanged, this);
		// Start translates at its end, but the first subtitle is read 5 seconds later, so the
		// lines are filled in before use.
		TranslateText();
	}

	public void OnDestroy()
	{
		Hub.MessageBus.Unsubscribe((int)MessageTypes.LanguageChanged, this);
	}

	public void HandleMessage<T>(int messageType, T data) where T : struct
	{
		if (messageType == (int)Assets.Scripts.App.MessageTypes.LanguageChanged)
		{
			TranslateText();
		}
	}

	/// <summary>
	/// Overwrites line1 to line10 from one language's set. An unlisted language leaves the previous
	/// text in place.
	/// </summary>
	private void TranslateText()
	{
		if (_settings.CurrentLanguage == Language.English)
		{
			line1 = englishLine1;
			line2 = englishLine2;
			line3 = englishLine3;
			line4 = englishLine4;
			line5 = englishLine5;
			line6 = englishLine6;
			line7 = englishLine7;
			line8 = englishLine8;
			line9 = englishLine9;
			line10 = englishLine10;
		}
		else if (_settings.CurrentLanguage == Language.Spanish)
		{
			line1 = spanishLine1;
			line2 = spanishLine2;
			line3 = spanishLine3;
			line4 = spanishLine4;
			line5 = spanishLine5;
			line6 = spanishLine6;
			line7 = spanishLine7;
			line8 = spanishLine8;
			line9 = spanishLine9;
			line10 = spanishLine10;
		}
		
		else if (_settings.CurrentLanguage == Language.French)
		{
			line1 = frenchLine1;
			line2 = frenchLine2;
			line3 = frenchLine3;
			line4 = frenchLine4;
			line5 = frenchLine5;
			line6 = frenchLine6;
			line7 = frenchLine7;
			line8 = frenchLine8;
			line9 = frenchLine9;
			line10 = frenchLine10;
		}
		
		else if (_settings.CurrentLanguage == Language.German)
		{
			line1 = germanLine1;
			line2 = germanLine2;
			line3 = germanLine3;
			line4 = germanLine4;
			line5 = germanLine5;
			line6 = germanLine6;
			line7 = germanLine7;
			line8 = germanLine8;
			line9 = germanLine9;
			line10 = germanLine10;
		}
		
		else if (_settings.CurrentLanguage == Language.Russian)
		{
			line1 = russianLine1;
			line2 = russianLine2;
			line3 = russianLine3;
			line4 = russianLine4;
			line5 = russianLine5;
			line6 = russianLine6;
			line7 = russianLine7;
			line8 = russianLine8;
			line9 = russianLine9;
			line10 = russianLine10;
		}

		else if (_settings.CurrentLanguage == Language.Portuguese)
		{
			line1 = portugueseLine1;
			line2 = portugueseLine2;
			line3 = portugueseLine3;
			line4 = portugueseLine4;
			line5 = portugueseLine5;
			line6 = portugueseLine6;
			line7 = portugueseLine7;
			line8 = portugueseLine8;
			line9 = portugueseLine9;
			line10 = portugueseLine10;
		}
	}

	/// <summary>
	/// Starts the audio and the subtitle chain 5 seconds after Start.
	/// </summary>
	IEnumerator DelayTalk()
	{
		yield return new WaitForSeconds(5f);
		StartCoroutine(SubtitlesForSynovoNina());
		DialogueAudio speakAudio = (DialogueAudio)dialogueAudio.GetComponent<DialogueAudio>();
		speakAudio.FindAndPlay(2); //Synovo saying the first bit
	}

	/// <summary>
	/// Counting from Start, lines appear at 5, 7, 10.5, 16.8, 22.4, 24.6, 27.5, 30.9, 33.3 and 38
	/// seconds, and the box is cleared at 42.5. Zoom-in starts with line3, the news music with
	/// line6 and zoom-out with line9.
	/// </summary>
	IEnumerator SubtitlesForSynovoNina ()
	{
		text = (Text) textDisplayBox.GetComponent<Text>();
		
		text.text = line1;
		yield return new WaitForSeconds(2);
		text.text = line2;
		yield return new WaitForSeconds(3.5f);
		StartCoroutine(ZoomCameraIn());
		text.text = line3;
		yield return new WaitForSeconds(6.3f);
		text.text = line4;
		yield return new WaitForSeconds(5.6f);
		text.text = line5;
		yield return new WaitForSeconds(2.2f);
		text.text = line6;
		musicArthurNews.SetActive(true);
		yield return new WaitForSeconds(2.9f);
		text.text = line7;
		yield return new WaitForSeconds(3.4f);
		text.text = line8;
		yield return new WaitForSeconds(2.4f);
		StartCoroutine(ZoomCameraOut());
		text.text = line9;
		yield return new WaitForSeconds(4.7f);
		text.text = line10;
		yield return new WaitForSeconds(4.5f);
		text.text = string.Empty;
	}

	/// <summary>
	/// Grows every listed camera by 1.5 units per second until the main camera reaches 180. From
	/// 145 that takes about 23 seconds.
	/// </summary>
	IEnumerator ZoomCameraOut()
	{
		while(Camera.main.orthographicSize < 180f)
		{
			foreach(GameObject camera in myCams) //Increments Camera 
			{
				camera.GetComponent<Camera>().orthographicSize += 1.5f * Time.deltaTime;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Shrinks by 1 unit per second until the main camera drops to 145. From the 160 set in Start,
	/// that takes about 15 seconds. The loop tests only Camera.main, so the other cameras stop on
	/// the same frame.
	/// </summary>
	IEnumerator ZoomCameraIn()
	{
		while(Camera.main.orthographicSize > 145f)
		{
			foreach(GameObject camera in myCams) //Decrements camera size here
			{
				camera.GetComponent<Camera>().orthographicSize -= 1 * Time.deltaTime;
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Eases the camera over 5 seconds with SmoothStep. At 1.25 seconds t is 0.25, which eases to
	/// about 0.156 of the way. The final assignment lands the camera exactly on the target.
	/// </summary>
	IEnumerator MoveCamera()
	{
		yield return new WaitForSeconds(0.05f);
		Camera.main.GetComponent<tk2dParallaxCamera>().rootPosition = new Vector3(-519f, 597f, -67f);
		float elapsedTime = 0;
		Vector3 startPos = Camera.main.transform.position;
		while (elapsedTime <= 5f) 
		{
			elapsedTime += Time.deltaTime;
			Camera.main.transform.position = Vector3.Lerp(startPos, desiredNinaCameraPosition, (Mathf.SmoothStep(0.0f, 1.0f, elapsedTime /5f)));
			yield return null;
		}
		Camera.main.transform.position = desiredNinaCameraPosition;
	}
	
	/// <summary>
	/// Only the "RunOutOfHouse" clip is acted on; any other clip name falls through with no effect.
	/// </summary>
	void HitCompleteDelegate(tk2dSpriteAnimator mySprite, tk2dSpriteAnimationClip clipId )
	{
		switch ( clipId.name )
		{	
		case "RunOutOfHouse":
			talkingAnimation.SetActive(true);
			runningOutOfDoor.SetActive(false);
			StartCoroutine(DelayFade());
			break;			
		}
	}

	/// <summary>
	/// Counting from the end of the run-out clip, the fade flag is set at 35.5 seconds and the
	/// level loads at 44.5 seconds.
	/// </summary>
	private IEnumerator DelayFade()
	{
		yield return new WaitForSeconds(35.5f);
		BigWorldLevelLoader load = levelLoader.GetComponent<BigWorldLevelLoader>();
		load.justFade = true;
		yield return new WaitForSeconds(9f);
		load.JustLoadLevel();
	}
}
