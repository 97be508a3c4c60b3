/*
 * Keeps `lines` pointing at the array for the current language. Start subscribes to
 * LanguageChanged and picks once, and each later change picks again until OnDestroy unsubscribes.
 * Readers should fetch lines[i] when they show text, not cache the array.
 */
using Assets.Scripts.App;
using Pewter.Core;
using Pewter.Core.Messaging;
using UnityEngine;
using Zenject;

// Sits on a scene's text box; HouseSceneManager and MorningPuzzleManager read `lines` for the current language.
public class LanguageManager : MonoBehaviour, IMessageSubscriber
{
	public string[] lines;
	public string[] englishLines;
	public string[] spanishLines;
	public string[] frenchLines;
	public string[] germanLines;
	public string[] russianLines;
	public string[] portugueseLines;

	[Inject]
	private GameSettings _settings;

	void Start()
	{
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

	private void TranslateText()
	{
		// GameSettings broadcasts only after storing the new value, so this already reads the new
		// language. `lines` refers to the chosen array itself, not a copy.
		switch (_settings.CurrentLanguage)
		{
			case Language.English:
				lines = englishLines;
				break;
			case Language.Spanish:
				lines = spanishLines;
				break;
			case Language.French:
				lines = frenchLines;
				break;
			case Language.German:
				lines = germanLines;
				break;
			case Language.Russian:
				lines = russianLines;
				break;
			case Language.Portuguese:
				lines = portugueseLines;
				break;
		}
	}
}
