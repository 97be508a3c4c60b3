using System.Collections;
using Assets.Scripts.App;
using Assets.Scripts.Utils;
using Pewter.Core;
using Pewter.Core.Messaging;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

// What the player says about an object: its hover text and one or two timed lines with their voice clip.
public class Sentence : MonoBehaviour, IMessageSubscriber
{
	public string cursorString;
	public string englishCursorString;
	public string spanishCursorString;
	public string frenchCursorString;
	public string germanCursorString;
	public string russianCursorString;
	public string portugueseCursorString;

	public string line1;
	public string englishLine1;
	public string spanishLine1;
	public string frenchLine1;
	public string germanLine1;
	public string russianLine1;
	public string portugueseLine1;
	public float line1Timer;

	public string line2;
	public string englishLine2;
	public string spanishLine2;
	public float line2Timer;

	public int normalLineNumber;
	public float skipTime;
	public bool notAvailable;

	public GameObject textDisplayBox;
	public GameObject dialogueHolder;
	public GameObject badObjectCombinationResponse;
	public GameObject clickPosition;
	public GameObject inputPopUp;
	public GameObject Synovo;

	[Inject]
	private GameSettings _settings;

	[Inject]
	private InputWrapper _inputWrapper;

	private Text text;
	private DialogueAudio dialogueAudio;
	private CursorManager cursor;
	private bool talking;
	private bool skipRequested;
	private float talkStartTime;

	void Start()
	{
		SetUp();
		Hub.MessageBus.Subscribe((int)MessageTypes.LanguageChanged, this);
		TranslateText();
	}

	void OnDestroy()
	{
		Hub.MessageBus.Unsubscribe((int)MessageTypes.LanguageChanged, this);
	}

	public void HandleMessage<T>(int messageType, T data) where T : struct
	{
		if (messageType == (int)MessageTypes.LanguageChanged)
		{
			TranslateText();
		}
	}

	public void SetUp()
	{
		if (textDisplayBox != null)
		{
			text = textDisplayBox.GetComponent<Text>();
		}
		if (dialogueHolder != null)
		{
			dialogueAudio = dialogueHolder.GetComponent<DialogueAudio>();
		}
		cursor = Camera.main.GetComponent<CursorManager>();
	}

	// Only the second lines in English and Spanish have fields of their own (LilyPuzzleReceiver clears just those);
	// in the other languages line2 keeps what was last written to it.
	public void TranslateText()
	{
		switch (_settings.CurrentLanguage)
		{
			case Language.English:
				cursorString = englishCursorString;
				line1 = englishLine1;
				line2 = englishLine2;
				break;
			case Language.Spanish:
				cursorString = spanishCursorString;
				line1 = spanishLine1;
				line2 = spanishLine2;
				break;
			case Language.French:
				cursorString = frenchCursorString;
				line1 = frenchLine1;
				break;
			case Language.German:
				cursorString = germanCursorString;
				line1 = germanLine1;
				break;
			case Language.Russian:
				cursorString = russianCursorString;
				line1 = russianLine1;
				break;
			case Language.Portuguese:
				cursorString = portugueseCursorString;
				line1 = portugueseLine1;
				break;
		}
	}

	public void ClearLines()
	{
		line1 = string.Empty;
		englishLine1 = string.Empty;
		spanishLine1 = string.Empty;
		frenchLine1 = string.Empty;
		germanLine1 = string.Empty;
		russianLine1 = string.Empty;
		portugueseLine1 = string.Empty;
		line2 = string.Empty;
		englishLine2 = string.Empty;
		spanishLine2 = string.Empty;
	}

	public void ClickedOn()
	{
		if (talking)
		{
			return;
		}
		if (cursor == null)
		{
			SetUp();
		}
		talking = true;

		// CursorManager leaves a pad player frozen after an item use while this is set; FreePlayer lets them go.
		ControllerMovement controller = PlayerController();
		if (controller != null)
		{
			controller.sentenceTalking = true;
		}

		// CameraInputChecker clicks again every frame the mouse is held; it clears both on the release.
		CameraInputChecker input = Camera.main.GetComponent<CameraInputChecker>();
		if (input != null && !cursor.FindIfControllerIsBeingUsed())
		{
			notAvailable = true;
			input.currentSentenceClicked = gameObject;
		}

		if (cursor.holdingItem && badObjectCombinationResponse != null)
		{
			badObjectCombinationResponse.GetComponent<BadObjectCombinationResponseHolder>().ChooseRandomResponse(gameObject);
			return;
		}
		StartCoroutine(SayLines());
	}

	// Called at the end of the lines, and by BadObjectCombinationResponseHolder at the end of its response.
	public void FreePlayer()
	{
		talking = false;
		if (cursor == null)
		{
			SetUp();
		}

		ControllerMovement controller = PlayerController();
		if (controller == null)
		{
			return;
		}
		controller.sentenceTalking = false;

		// With the mouse nothing was frozen for the lines; with the pad, InputPopUp or CursorManager froze the player.
		if (cursor.FindIfControllerIsBeingUsed() && !controller.firstPersonMode)
		{
			controller.inputFrozen = false;
			controller.autoAnimate = false;
			cursor.ShowInventoryY(true);
			if (inputPopUp != null)
			{
				inputPopUp.GetComponent<InputPopUp>().Restore();
			}
		}
	}

	void Update()
	{
		if (talking && skipTime > 0f && Time.time - talkStartTime >= skipTime &&
		    (_inputWrapper.GetKeyDown(KeyCode.Mouse0) || Input.GetButtonDown("A")))
		{
			skipRequested = true;
		}
	}

	private IEnumerator SayLines()
	{
		talkStartTime = Time.time;
		skipRequested = false;
		if (dialogueAudio != null && normalLineNumber >= 0 && normalLineNumber < dialogueAudio.clips.Length)
		{
			dialogueAudio.FindAndPlay(normalLineNumber);
		}

		string[] lines = { line1, line2 };
		float[] timers = { line1Timer, line2Timer };
		for (int i = 0; i < lines.Length && !skipRequested; i++)
		{
			if (string.IsNullOrEmpty(lines[i]))
			{
				continue;
			}
			ShowText(lines[i]);
			float end = Time.time + timers[i];
			while (Time.time < end && !skipRequested)
			{
				yield return null;
			}
			HideText(lines[i]);
		}

		if (skipRequested && dialogueAudio != null)
		{
			dialogueAudio.StopClip();
		}
		FreePlayer();
	}

	private void ShowText(string line)
	{
		if (text != null)
		{
			text.text = line;
		}
	}

	// The box is shared: another speaker may have written to it since.
	private void HideText(string line)
	{
		if (text != null && text.text == line)
		{
			text.text = string.Empty;
		}
	}

	private ControllerMovement PlayerController()
	{
		GameObject player = Synovo;
		if (player == null)
		{
			CameraInputChecker input = Camera.main.GetComponent<CameraInputChecker>();
			if (input != null)
			{
				player = input.Synovo;
			}
		}
		return player != null ? player.GetComponent<ControllerMovement>() : null;
	}
}
