/*
 * Shows a timed sequence of up to ten subtitle lines in a UI Text, playing a numbered audio clip
 * for each non-empty line, then hands control back to the player. Start subscribes to
 * language-change messages, copies the current language's strings into Line1 to Line10, caches the
 * Text and optionally starts the StartTalking coroutine. StartTalking reads the LineN fields as it
 * reaches each step, so a language change mid-sequence affects the lines not yet shown. When the
 * sequence ends, FreePlayer runs its side effects once per run: it activates and deactivates
 * objects, fires a named scene event and restores player input.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Assets.Scripts.App;
using Pewter.Core.Messaging;
using Pewter.Core;
using Zenject;

public class CustomDialogueHolder : MonoBehaviour, IMessageSubscriber {

	/// <summary>
	/// Seconds StartTalking waits, after hiding hotspots, before the first line appears.
	/// </summary>
	public float delayStart;

	/// <summary>
	/// The line actually displayed; TranslateText overwrites it from the matching language field,
	/// so a value typed here survives only if the current language matches none of the six
	/// branches.
	/// </summary>
	public string Line1;
	public string englishLine1;
	public string spanishLine1;
	public string frenchLine1;
	public string germanLine1;
	public string russianLine1;
	public string portugueseLine1;
	public float Line1Timer;
	/// <summary>
	/// Number passed to DialogueAudio.FindAndPlay when this line is shown and its text is not
	/// empty.
	/// </summary>
	public int Line1DialogueNumber;

	public string Line2;
	public string englishLine2;
	public string spanishLine2;
	public string frenchLine2;
	public string germanLine2;
	public string russianLine2;
	public string portugueseLine2;
	public float Line2Timer;
	public int Line2DialogueNumber;

	public string Line3;
	public string englishLine3;
	public string spanishLine3;
	public string frenchLine3;
	public string germanLine3;
	public string russianLine3;
	public string portugueseLine3;
	public float Line3Timer;
	public int Line3DialogueNumber;

	public string Line4;
	public string englishLine4;
	public string spanishLine4;
	public string frenchLine4;
	public string germanLine4;
	public string russianLine4;
	public string portugueseLine4;
	public float Line4Timer;
	public int Line4DialogueNumber;

	public string Line5;
	public string englishLine5;
	public string spanishLine5;
	public string frenchLine5;
	public string germanLine5;
	public string russianLine5;
	public string portugueseLine5;
	public float Line5Timer;
	public int Line5DialogueNumber;

	public string Line6;
	public string englishLine6;
	public string spanishLine6;
	public string frenchLine6;
	public string germanLine6;
	public string russianLine6;
	public string portugueseLine6;
	public float Line6Timer;
	public int Line6DialogueNumber;

	public string Line7;
	public string englishLine7;
	public string spanishLine7;
	public string frenchLine7;
	public string germanLine7;
	public string russianLine7;
	public string portugueseLine7;
	public float Line7Timer;
	public int Line7DialogueNumber;

	public string Line8;
	public string englishLine8;
	public string spanishLine8;
	public string frenchLine8;
	public string germanLine8;
	public string russianLine8;
	public string portugueseLine8;
	public float Line8Timer;
	public int Line8DialogueNumber;

	public string Line9;
	public string englishLine9;
	public string spanishLine9;
	public string frenchLine9;
	public string germanLine9;
	public string russianLine9;
	public string portugueseLine9;
	public float Line9Timer;
	public int Line9DialogueNumber;

	public string Line10;
	public string englishLine10;
	public string spanishLine10;
	public string frenchLine10;
	public string germanLine10;
	public string russianLine10;
	public string portugueseLine10;
	public float Line10Timer;
	public int Line10DialogueNumber;


	public GameObject textDisplayBox;
	/// <summary>
	/// Cached in Start; StartTalking writes into it, so Start must have run before StartTalking is
	/// started from elsewhere.
	/// </summary>
	Text text;
	/// <summary>
	/// When true, FreePlayer also gives movement and cursor control back to the player.
	/// </summary>
	public bool FreePlayerAfterwards;
	/// <summary>
	/// If assigned, freeing the player is delegated to its WalkOverAnimateAndSpeak component
	/// instead of being done through the main camera's components.
	/// </summary>
	public GameObject walkOverAnimateObjectToFree;
	public GameObject dialogueHolder;

	DialogueAudio dialogue;
	/// <summary>
	/// Guard that makes FreePlayer act only once per StartTalking run, even though the nested
	/// branches call it several times.
	/// </summary>
	bool playerFreed;
	/// <summary>
	/// Starts the sequence automatically from Start.
	/// </summary>
	public bool playOnActivate;

	public GameObject sceneManager;
	/// <summary>
	/// Key compared in GetSceneEvent; it has effect only when sceneManager is assigned.
	/// </summary>
	public string sceneEvent;

	public GameObject[] thingsToActivateAfter;
	/// <summary>
	/// These objects are deactivated with SetActive(false), not destroyed.
	/// </summary>
	public GameObject[] thingsToDestroyAfter;

	[Inject] private GameSettings _settings;

	// Use this for initialization
	void Start () {

		// Paired with the Unsubscribe in OnDestroy so the bus does not keep calling a destroyed
		// component.
		Hub.MessageBus.Subscribe((int)MessageTypes.LanguageChanged, this);

        // Runs before any talking starts, so the first line already uses the current language.
        TranslateText();

		text = textDisplayBox.GetComponent <UnityEngine.UI.Text>();

		if (playOnActivate) {
			StartCoroutine (StartTalking());
		}
	}

    /// <summary>
    /// Calls HandleMessage with the type argument Language on a directly constructed instance;
    /// nothing in this class calls this static method.
    /// </summary>
    public static void __Compile()
    {
        new CustomDialogueHolder().HandleMessage<Language>(-1, Language.English);
    }

    /// <summary>
    /// Only the message type is checked; the payload is ignored and the language is read again from
    /// the injected settings.
    /// </summary>
    public void HandleMessage<T>(int messageType, T data) where T : struct
    {
        if (messageType == (int)MessageTypes.LanguageChanged)
        {
            TranslateText();
        }
    }

    /// <summary>
    /// Copies all ten strings for the current language into Line1 to Line10. A language not covered
    /// by these six branches leaves the previous values untouched.
    /// </summary>
    void TranslateText()
    {
        if (_settings.CurrentLanguage == Language.English)
        {
            Line1 = englishLine1;
            Line2 = englishLine2;
            Line3 = englishLine3;
            Line4 = englishLine4;
            Line5 = englishLine5;
            Line6 = englishLine6;
            Line7 = englishLine7;
            Line8 = englishLine8;
            Line9 = englishLine9;
            Line10 = englishLine10;
        }
        else if (_settings.CurrentLanguage == Language.Spanish)
        {
            Line1 = spanishLine1;
            Line2 = spanishLine2;
            Line3 = spanishLine3;
            Line4 = spanishLine4;
            Line5 = spanishLine5;
            Line6 = spanishLine6;
            Line7 = spanishLine7;
            Line8 = spanishLine8;
            Line9 = spanishLine9;
            Line10 = spanishLine10;
        }
        else if (_settings.CurrentLanguage == Language.French)
        {
            Line1 = frenchLine1;
            Line2 = frenchLine2;
            Line3 = frenchLine3;
            Line4 = frenchLine4;
            Line5 = frenchLine5;
            Line6 = frenchLine6;
            Line7 = frenchLine7;
            Line8 = frenchLine8;
            Line9 = frenchLine9;
            Line10 = frenchLine10;
        }
        else if (_settings.CurrentLanguage == Language.German)
        {
            Line1 = germanLine1;
            Line2 = germanLine2;
            Line3 = germanLine3;
            Line4 = germanLine4;
            Line5 = germanLine5;
            Line6 = germanLine6;
            Line7 = germanLine7;
            Line8 = germanLine8;
            Line9 = germanLine9;
            Line10 = germanLine10;
        }
        else if (_settings.CurrentLanguage == Language.Russian)
        {
            Line1 = russianLine1;
            Line2 = russianLine2;
            Line3 = russianLine3;
            Line4 = russianLine4;
            Line5 = russianLine5;
            Line6 = russianLine6;
            Line7 = russianLine7;
            Line8 = russianLine8;
            Line9 = russianLine9;
            Line10 = russianLine10;
        }
        else if (_settings.CurrentLanguage == Language.Portuguese)
        {
            Line1 = portugueseLine1;
            Line2 = portugueseLine2;
            Line3 = portugueseLine3;
            Line4 = portugueseLine4;
            Line5 = portugueseLine5;
            Line6 = portugueseLine6;
            Line7 = portugueseLine7;
            Line8 = portugueseLine8;
            Line9 = portugueseLine9;
            Line10 = portugueseLine10;
        }
    }

    private void OnDestroy()
    {
        Hub.MessageBus.Unsubscribe((int)MessageTypes.LanguageChanged, this);
    }

	/// <summary>
	/// Shows the lines as a chain of nested steps. Each step shows a line, plays its audio if the
	/// text is not empty, then waits that line's timer. The next step runs only if its timer is
	/// non-zero. Example: timers 3, 2, 0 show Line1 for 3 s and Line2 for 2 s, then clear the text
	/// and call FreePlayer inside the Line2 block; the outer FreePlayer calls then return early.
	/// </summary>
	public IEnumerator StartTalking () {

		// Reset so that a repeated run of the sequence can free the player again.
		playerFreed = false;

		// Looked up on every run, so the holder object can be changed between runs.
		dialogue = dialogueHolder.GetComponent <DialogueAudio>();

		// Hotspots are hidden for the whole sequence; FreePlayer shows them again only on the
		// keyboard path.
		Camera.main.GetComponent <CursorManager>().HideHotSpots();
		yield return new WaitForSeconds (delayStart);
                text.text = Line1;
                // An empty line still takes up its timer, which lets a silent pause sit between
                // spoken lines.
                if (text.text != string.Empty)
                {
                    dialogue.FindAndPlay(Line1DialogueNumber);
                }
                yield return new WaitForSeconds(Line1Timer);
                // A zero timer for the next line is the end marker for the sequence.
                if (Line2Timer != 0)
                {
                    text.text = Line2;
                    if (text.text != string.Empty)
                    {
                        dialogue.FindAndPlay(Line2DialogueNumber);
                    }
                    yield return new WaitForSeconds(Line2Timer);
                    if (Line3Timer != 0)
                    {
                        text.text = Line3;
                        if (text.text != string.Empty)
                        {
                            dialogue.FindAndPlay(Line3DialogueNumber);
                        }
                        yield return new WaitForSeconds(Line3Timer);
                        if (Line4Timer != 0)
                        {
                            text.text = Line4;
                            if (text.text != string.Empty)
                            {
                                dialogue.FindAndPlay(Line4DialogueNumber);
                            }
                            yield return new WaitForSeconds(Line4Timer);
                            if (Line5Timer != 0)
                            {
                                text.text = Line5;
                                if (text.text != string.Empty)
                                {
                                    dialogue.FindAndPlay(Line5DialogueNumber);
                                }
                                yield return new WaitForSeconds(Line5Timer);
                                if (Line6Timer != 0)
                                {
                                    text.text = Line6;
                                    if (text.text != string.Empty)
                                    {
                                        dialogue.FindAndPlay(Line6DialogueNumber);
                                    }
                                    yield return new WaitForSeconds(Line6Timer);
                                    if (Line7Timer != 0)
                                    {
                                        text.text = Line7;
                                        if (text.text != string.Empty)
                                        {
                                            dialogue.FindAndPlay(Line7DialogueNumber);
                                        }
                                        yield return new WaitForSeconds(Line7Timer);
                                        if (Line8Timer != 0)
                                        {
                                            text.text = Line8;
                                            if (text.text != string.Empty)
                                            {
                                                dialogue.FindAndPlay(Line8DialogueNumber);
                                            }
                                            yield return new WaitForSeconds(Line8Timer);
                                            if (Line9Timer != 0)
                                            {
                                                text.text = Line9;
                                                if (text.text != string.Empty)
                                                {
                                                    dialogue.FindAndPlay(Line9DialogueNumber);
                                                }
                                                yield return new WaitForSeconds(Line9Timer);
                                                if (Line10Timer != 0)
                                                {
                                                    text.text = Line10;
                                                    if (text.text != string.Empty)
                                                    {
                                                        dialogue.FindAndPlay(Line10DialogueNumber);
                                                    }
                                                    yield return new WaitForSeconds(Line10Timer);
                                                    // After the last possible line, the text is cleared
                                                    // before the player is freed, just as it is at
                                                    // earlier ends.
                                                    text.text = string.Empty;
                                                    FreePlayer();
                                                }
                                                else
                                                {
                                                    text.text = string.Empty;
                                                }
                                                FreePlayer();
                                            }
                                            else
                                            {
                                                text.text = string.Empty;
                                            }
                                            FreePlayer();
                                        }
                                        else
                                        {
                                            text.text = string.Empty;
                                        }
                                        FreePlayer();
                                    }
                                    else
                                    {
                                        text.text = string.Empty;
                                    }
                                    FreePlayer();
                                }
                                else
                                {
                                    text.text = string.Empty;
                                }
                                FreePlayer();
                            }
                            else
                            {
                                text.text = string.Empty;
                            }
                            FreePlayer();
                        }
                        else
                        {
                            text.text = string.Empty;
                        }
                        FreePlayer();
                    }
                    else
                    {
                        text.text = string.Empty;
                    }
                    FreePlayer();
                }
                else
                {
                    text.text = string.Empty;
                }
                // The outermost call, reached on every path; the playerFreed guard turns it into a
                // no-op when an inner call already ran.
                FreePlayer();
	}

	/// <summary>
	/// Dispatches on the inspector string. Each case expects a specific manager component on
	/// sceneManager, and any other value does nothing.
	/// </summary>
	private void GetSceneEvent () {
		switch (sceneEvent) {

			case "DamOpening" :
			DamSceneManager manager = sceneManager.GetComponent <DamSceneManager> ();
			manager.OpeningSceneOver ();
			break;

			case "GoToClonfira" :
			NinasLabSceneManager lab = sceneManager.GetComponent <NinasLabSceneManager> ();
			lab.LoadNextLevel();
			break;

		}
	}

	/// <summary>
	/// Runs the end-of-dialogue effects in a fixed order: activations, deactivations, scene event,
	/// then restoring control. Only the first call after StartTalking resets playerFreed has any
	/// effect.
	/// </summary>
	void FreePlayer () {
		if (playerFreed) {
			return;
		}
		playerFreed = true;
		foreach (GameObject obj in thingsToActivateAfter) {
			obj.SetActive (true);
		}
		foreach (GameObject obj in thingsToDestroyAfter) {
			obj.SetActive (false);
		}
		// Unity's object truth test means the scene event fires only when a manager object is
		// assigned and still exists.
		if (sceneManager) {
			GetSceneEvent();
		}
		if (FreePlayerAfterwards) {
			// If no walk-over object is set, control is restored directly through the main
			// camera's CursorManager and CameraInputChecker.
			if (walkOverAnimateObjectToFree) {
				WalkOverAnimateAndSpeak freePlayer = walkOverAnimateObjectToFree.GetComponent <WalkOverAnimateAndSpeak>();
				freePlayer.FreePlayer();
			} else {

                CursorManager winXCursor = Camera.main.GetComponent<CursorManager>();
                CameraInputChecker freePlayer = Camera.main.GetComponent<CameraInputChecker>();

                // The mouse and keyboard path restores freeze state, input, animation, the
                // inventory, the cursor and hotspots.
                if (!winXCursor.UsingXboxController)
                {
                    freePlayer.UnFreezePlayer();
                    freePlayer.UnFreezePlayerInput();
                    freePlayer.ReturnAnimationControl();
                    freePlayer.enabled = true;
                    winXCursor.ShowInventoryY(true);
                    winXCursor.HideCursor = false;
                    winXCursor.ShowHotSpots();

                }
                else
                {
                    // The controller path only clears the freeze flag on the ControllerMovement of
                    // the checker's Synovo object; the cursor and hotspots stay as they were.
                    ControllerMovement winXPlayer = freePlayer.Synovo.GetComponent<ControllerMovement>();
                    winXPlayer.inputFrozen = false;

                }
			}
		}
	}
}
