/*
 * Plays a scene opening while the player stays hidden: four subtitle lines run on timers as the
 * orthographic camera slowly widens, then movement, cursor and inventory are handed back. Start
 * hides the cursor and inventory, subscribes to language changes and launches the two coroutines,
 * which run side by side. Language selection fills line1 to line4, which OpeningLines reads later.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Assets.Scripts.App;
using Pewter.Core.Messaging;
using Pewter.Core;
using Zenject;

public class SwampBridgePuzzleSceneManager : MonoBehaviour, IMessageSubscriber
{
	public GameObject dialogueHolder;
	DialogueAudio dialogue;
	public GameObject player;
	public GameObject textDisplayBox;
	public GameObject xboxController;
	public GameObject synovoLookAround;
    [Inject]
    GameSettings _settings;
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
    public GameObject[] phoneLights;



	// Use this for initialization
	void Start ()
	{
		
		Cursor.visible = false;
        Hub.MessageBus.Subscribe(((int)MessageTypes.LanguageChanged), this);
        dialogue = dialogueHolder.GetComponent<DialogueAudio>();
		CameraInputChecker set = Camera.main.GetComponent<CameraInputChecker>();
		CursorManager cursor = Camera.main.GetComponent<CursorManager>();
		cursor.HideInventoryY(true);
		cursor.HideCursor = true;
		StartCoroutine(OpeningLines());
		StartCoroutine(SlowZoomOut());
        // Calling this after StartCoroutine still comes in time, because OpeningLines pauses for
        // one second before it reads any line.
        TranslateText();
    }

    private static void __Compile()
    {
        var manager = new SwampBridgePuzzleSceneManager();
        manager.HandleMessage(-1, Language.English);
    }

    public void HandleMessage<T>(int messageType, T data) where T : struct
    {
        if (messageType == ((int)MessageTypes.LanguageChanged))
        {
            TranslateText();
        }
    }

    /// <summary>
    /// A language outside the six listed leaves line1 to line4 unchanged. A LanguageChanged message
    /// during the opening only affects lines not yet shown; the line on screen keeps its wording.
    /// </summary>
    private void TranslateText()
    {
        if (_settings.CurrentLanguage == Language.English)
        {
            line1 = englishLine1;
            line2 = englishLine2;
            line3 = englishLine3;
            line4 = englishLine4;
        }
        else if (_settings.CurrentLanguage == Language.Spanish)
        {
            line1 = spanishLine1;
            line2 = spanishLine2;
            line3 = spanishLine3;
            line4 = spanishLine4;
        }
        else if (_settings.CurrentLanguage == Language.French)
        {
            line1 = frenchLine1;
            line2 = frenchLine2;
            line3 = frenchLine3;
            line4 = frenchLine4;
        }
        else if (_settings.CurrentLanguage == Language.German)
        {
            line1 = germanLine1;
            line2 = germanLine2;
            line3 = germanLine3;
            line4 = germanLine4;
        }
        else if (_settings.CurrentLanguage == Language.Russian)
        {
            line1 = russianLine1;
            line2 = russianLine2;
            line3 = russianLine3;
            line4 = russianLine4;
        }
        else if (_settings.CurrentLanguage == Language.Portuguese)
        {
            line1 = portugueseLine1;
            line2 = portugueseLine2;
            line3 = portugueseLine3;
            line4 = portugueseLine4;
        }
    }

    private void OnDestroy()
    {
        Hub.MessageBus.Unsubscribe(((int)MessageTypes.LanguageChanged), this);
    }
    IEnumerator SlowZoomOut()
	{
		// Grows the view by 0.4 units per second until it reaches 33, so starting from 31 it takes
		// about 5 seconds. The last frame can step slightly past 33, and a size already at 33 or
		// more is left alone.
		while (Camera.main.orthographicSize < 33f)
		{
			Camera.main.orthographicSize += 0.4f * Time.deltaTime;
			yield return null;
		}
	}


	IEnumerator OpeningLines()
	{
		// Timeline from Start: line1 at 1 s, line2 at 4.5 s, line3 at 7 s, line4 at 11 s, and the
		// text is cleared at 14 s. Only the first dialogue clip is played, together with the first
		// line.
		Text text = textDisplayBox.GetComponent<Text>();
		yield return new WaitForSeconds (1.0f);
		dialogue.FindAndPlay (0);
        text.text = line1;
		yield return new WaitForSeconds (3.5f);
        text.text = line2;
		yield return new WaitForSeconds (2.5f);
        text.text = line3;
		yield return new WaitForSeconds (4.0f);
        text.text = line4;
		yield return new WaitForSeconds (3.0f);
		text.text = string.Empty;
		CameraInputChecker tell = Camera.main.GetComponent<CameraInputChecker>();
		CursorManager cursor = Camera.main.GetComponent<CursorManager>();
		player.SetActive(true);
		synovoLookAround.SetActive(false);
		// Control returns according to the input mode. With a controller, ControllerMovement is
		// enabled and its animator fetched again; otherwise the camera controller is unfrozen and
		// SynovoBigWorldMovement and the cursor come back. The inventory and hotspots are shown in
		// both cases.
		if (cursor.FindIfControllerIsBeingUsed())
		{
			ControllerMovement move = player.GetComponent<ControllerMovement>();
			move.anim = move.myAnimation.GetComponent<tk2dSpriteAnimator>();
			move.enabled = true;
			move.inputFrozen = false;
		}
		else
		{
			tell.UnFreezePlayer();
			tell.UnFreezePlayerInput();
			tell.enabled = true;
			player.GetComponent<SynovoBigWorldMovement>().enabled = true;
			cursor.HideCursor = false;
			cursor.enabled = true;
		}
		cursor.ShowInventoryY(true);
		cursor.ShowHotSpots ();
	}
}
