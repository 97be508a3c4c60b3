/*
 * Shows and plays a randomly chosen reply made of a text line and its audio clip. TextResponses is
 * refilled from per-language fields at Start and on every LanguageChanged message from the hub's
 * message bus, and OnDestroy unsubscribes. ChooseRandomResponse picks one index for both text and
 * audio. The DelayGoingBlank coroutine then waits out the clip, frees the player through the given
 * sentence object and clears the text; Stop cancels that wait.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Pewter.Core;
using Pewter.Core.Messaging;
using Assets.Scripts.App;
using Zenject;
using Assets.Scripts.Utils;



public class BadObjectCombinationResponseHolder : MonoBehaviour, IMessageSubscriber {



    [Inject]
    private GameSettings _settings;


	/// <summary>
	/// Slots 0 to 2 are overwritten on translation, so the array needs at least three entries.
	/// audioResponses is read with the same index and needs at least as many.
	/// </summary>
	public string[] TextResponses;
	public AudioClip[] audioResponses;
	public GameObject textDisplayBox;
	private Text text;
	private AudioSource source;
	private GameObject sentence;
	//the languages to go in the array
	public string englishLine1;
	public string spanishLine1;
	public string frenchLine1;
	public string germanLine1;
	public string russianLine1;
	public string portugueseLine1;
	public string englishLine2;
	public string spanishLine2;
	public string frenchLine2;
	public string germanLine2;
	public string russianLine2;
	public string portugueseLine2;
	public string englishLine3;
	public string spanishLine3;
	public string frenchLine3;
	public string germanLine3;
	public string russianLine3;
	public string portugueseLine3;




	private void Start()
	{
        Hub.MessageBus.Subscribe((int)MessageTypes.LanguageChanged, this);


        // This runs before source and text are fetched, which is fine because it only touches the
        // string array.
        TranslateText();

		source = GetComponent<AudioSource>();
		text = textDisplayBox.GetComponent<Text>();
	}

    public void HandleMessage<T>(int messageType, T data) where T : struct
    {
        if (messageType == (int)MessageTypes.LanguageChanged)
        {




            TranslateText();
        }
    }

    private void TranslateText()
    {
        // A language outside these six leaves the array unchanged.
        if (_settings.CurrentLanguage == Language.English)
        {
            TextResponses[0] = englishLine1;
            TextResponses[1] = englishLine2;
            TextResponses[2] = englishLine3;
        }
        else if (_settings.CurrentLanguage == Language.Spanish)
        {
            TextResponses[0] = spanishLine1;
            TextResponses[1] = spanishLine2;
            TextResponses[2] = spanishLine3;
        }
        else if (_settings.CurrentLanguage == Language.French)
        {
            TextResponses[0] = frenchLine1;
            TextResponses[1] = frenchLine2;
            TextResponses[2] = frenchLine3;
        }
        else if (_settings.CurrentLanguage == Language.German)
        {
            TextResponses[0] = germanLine1;
            TextResponses[1] = germanLine2;
            TextResponses[2] = germanLine3;
        }
        else if (_settings.CurrentLanguage == Language.Russian)
        {
            TextResponses[0] = russianLine1;
            TextResponses[1] = russianLine2;
            TextResponses[2] = russianLine3;
        }
        else if (_settings.CurrentLanguage == Language.Portuguese)
        {
            TextResponses[0] = portugueseLine1;
            TextResponses[1] = portugueseLine2;
            TextResponses[2] = portugueseLine3;
        }
    }

    private void OnDestroy()
    {
        Hub.MessageBus.Unsubscribe((int)MessageTypes.LanguageChanged, this);
    }

    public void Stop()
	{
		source.Stop();
		// The coroutine was started by name, which is what lets it be stopped by name here. Once
		// it is stopped, FreePlayer is not called and the text is not cleared by it.
		StopCoroutine("DelayGoingBlank");
	}

	public void ChooseRandomResponse(GameObject currentSentence)
	{
		sentence = currentSentence;
		// Example: with three responses the index is 0, 1 or 2, since the int upper bound is
		// excluded.
		var chooseIndex = Random.Range(0, TextResponses.Length);
		text.text = TextResponses[chooseIndex];
		source.clip = audioResponses[chooseIndex];
		source.Play();
		StartCoroutine("DelayGoingBlank", source.clip.length);
	}

	IEnumerator DelayGoingBlank(float timer)
	{
		yield return new WaitForSeconds(timer);
		// This uses the sentence saved by the latest ChooseRandomResponse call.
		var freePlayer = sentence.GetComponent<Sentence>();
		freePlayer.FreePlayer();
		text.text = string.Empty;
		// When the Bugsy item was in use, the cursor goes back to Regular and Bugsy's collider is
		// re-enabled.
		if (Camera.main.GetComponent<CursorManager>().usingBugsy)
		{
			Camera.main.GetComponent<CameraInputChecker>().usingBugsyRelease = false;
			Camera.main.GetComponent<CursorManager>().usingBugsy = false;
			Camera.main.GetComponent<CursorManager>().SetToNormal();
			Camera.main.GetComponent<CursorManager>().currentItem = "Regular";
			Camera.main.GetComponent<CameraInputChecker>().Bugsy.GetComponent<Collider>().enabled = true;
		}
	}
}
