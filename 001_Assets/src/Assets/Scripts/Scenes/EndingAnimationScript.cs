/*
 * Plays the game's ending: the dialogue audio and timed subtitles, a video paused and resumed
 * around the credits music, a sound effect, then a fade and a camera move to the credits. After
 * that it fades in the closing words, marks the progress to return to the menu and fades out. The
 * subtitle text comes from per-language arrays that are copied into lines at Start and again on
 * each LanguageChanged message. IPhoneEnding is a shorter path that skips the video and dialogue.
 * Achievements are unlocked partway through either path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.App;
using Pewter.Core;
using Pewter.Core.Messaging;
using Zenject;

namespace Assets.Scripts.Scenes 
{
	public class EndingAnimationScript : MonoBehaviour, IMessageSubscriber
	{
		/// <summary>
		/// Compared against steamPlaythroughTime in seconds, so 60 minutes becomes 3600.
		/// </summary>
		private const int SpeedRunTimeInMinutes = 60;
		[SerializeField] private GameObject _dialogueHolder;
		[SerializeField] private GameObject _creditsMusic;
		[SerializeField] private GameObject _levelLoader;
		public GameObject subtitles;
		private Text text;
		public GameObject sfxManager;
		[Inject] private GameSettings _settings;
		public string[] lines;
		public string[] englishLines;
		public string[] spanishLines;
		public string[] frenchLines;
		public string[] germanLines;
		public string[] russianLines;
		public string[] portugueseLines;
		public GameObject blackness2;
		public GameObject[] wordsToFadeIn;
		public GameObject curveMusic;
		[SerializeField] private GameObject curveCredits; 
		[SerializeField] private GameObject blackness; 
		[SerializeField] private GameObject videoPlane; 
		[SerializeField] private GameObject endingAnimationMusic; 
		[SerializeField] private GameObject producerLine;
		
		public void Start()
		{
			Hub.MessageBus.Subscribe((int)MessageTypes.LanguageChanged, this);
			// Runs before the null checks, so lines is filled even when the sequence is not
			// started.
			TranslateText();
			
			// If either object is missing, the whole sequence is abandoned.
			if (_dialogueHolder == null)
			{
				Debug.LogWarning("The _dialogueHolder field is null");
				return;
			}

			if (_creditsMusic == null)
			{ 
				Debug.LogWarning("The _creditsMusic field is null");
				return;
			}

			StartCoroutine(RunSequence());
		}

		private IEnumerator IPhoneEnding()
		{
			videoPlane.GetComponent<VideoPlayer>().enabled = false;
			endingAnimationMusic.SetActive(false);
			// This is the same credits position that RunSequence moves the camera to.
			Camera.main.transform.position = new Vector3(-986, 0, 76.12f);
			blackness.GetComponent<BlacknessFade>().FadeOut();
			yield return new WaitForSeconds(3);
			UnlockAchievements();	
			producerLine.GetComponent<Text>().text = "Jordan Vale/Casey Moor";
			curveCredits.SetActive(true);
			StartCoroutine(FadeWordsIn());
			yield return new WaitForSeconds(8);
			if (GameProgress.current == null)
			{
				GameProgress.current = new GameProgress();
			}
			
			GameProgress.current.LevelToLoad = GameConstants.MenuScene;
			GameProgress.current.lastLevelWasEnding = true;
			_levelLoader.GetComponent<BigWorldLevelLoader>().FadeOutAndLoadLevel();
		}

		public void HandleMessage<T>(int messageType, T data) where T : struct
		{
			if (messageType == (int) MessageTypes.LanguageChanged)
			{
				TranslateText();
			}
		}

		void TranslateText()
		{
			// Copies element by element, so lines must be at least as long as the chosen array;
			// extra entries keep their old text, and a language not listed here leaves lines
			// unchanged.
			if (_settings.CurrentLanguage == Language.English)
			{
				for (int x = 0; x < englishLines.Length; x++)
				{
					lines[x] = englishLines[x];
				}
			}

			else if (_settings.CurrentLanguage == Language.Spanish)
			{
				for (int x = 0; x < spanishLines.Length; x++)
				{
					lines[x] = spanishLines[x];
				}
			}

			else if (_settings.CurrentLanguage == Language.French)
			{
				for (int x = 0; x < frenchLines.Length; x++)
				{
					lines[x] = frenchLines[x];
				}
			}
			
			else if (_settings.CurrentLanguage == Language.German)
			{
				for (int x = 0; x < germanLines.Length; x++)
				{
					lines[x] = germanLines[x];
				}
			}

			else if (_settings.CurrentLanguage == Language.Portuguese)
			{
				for (int x = 0; x < portugueseLines.Length; x++)
				{
					lines[x] = portugueseLines[x];
				}
			}
			
			else if (_settings.CurrentLanguage == Language.Russian)
			{
				for (int x = 0; x < russianLines.Length; x++)
				{
					lines[x] = russianLines[x];
				}
			}
		}

		void OnDestroy()
		{
			Hub.MessageBus.Unsubscribe((int)MessageTypes.LanguageChanged, this);
		}

		IEnumerator RunSequence()
		{
			// Cached before SubtitlesTiming starts, because that coroutine writes through this
			// field.
			text = subtitles.GetComponent<Text>();			
			
			_dialogueHolder.GetComponent<DialogueAudio>().FindAndPlay(0);
			StartCoroutine(SubtitlesTiming());
			// The waits add up to 62+3+1+126+3+2 = 197 seconds before the camera moves to the
			// credits, then 8 more before the level loader fades out.
			yield return new WaitForSeconds(62);
			videoPlane.GetComponent<VideoPlayer>().Pause();		
			yield return new WaitForSeconds(3);
			UnlockAchievements();	
			_creditsMusic.SetActive(true);
			yield return new WaitForSeconds(1);
			videoPlane.GetComponent<VideoPlayer>().Play();
			yield return new WaitForSeconds(126);
			// Plays entry 0 of the SFX manager's clips array.
			sfxManager.GetComponent<SFXManager>().PlayDesiredSound(0);
			yield return new WaitForSeconds(3);
			blackness.GetComponent<BlacknessFade>().FadeOut();
			yield return new WaitForSeconds(2);
			Camera.main.transform.position = new Vector3(-986, 0, 76.12f);
			curveCredits.SetActive(true);
			StartCoroutine(FadeWordsIn());
			yield return new WaitForSeconds(8);
			// Creates fresh progress if none exists, so the ending flags can still be set.
			if (GameProgress.current == null)
			{
				GameProgress.current = new GameProgress();
			}
			
			GameProgress.current.LevelToLoad = GameConstants.MenuScene;
			GameProgress.current.lastLevelWasEnding = true;
			_levelLoader.GetComponent<BigWorldLevelLoader>().FadeOutAndLoadLevel();
		}

		IEnumerator FadeWordsIn()
		{	
			blackness2.GetComponent<BlacknessFade>().enabled = true;
			yield return new WaitForSeconds(2);
			curveMusic.SetActive(true);
			// Each frame adds Time.deltaTime, about one alpha unit per second, to every word; only
			// the first word's alpha decides when the loop stops.
			while (wordsToFadeIn[0].GetComponent<Text>().color.a < 255)
			{
				foreach (GameObject words in wordsToFadeIn)
				{
					words.GetComponent<Text>().color = new Color(words.GetComponent<Text>().color.r, words.GetComponent<Text>().color.g, words.GetComponent<Text>().color.b, words.GetComponent<Text>().color.a + (1 * Time.deltaTime));	
				}
				
				yield return null;
			}
			
			foreach (GameObject words in wordsToFadeIn)
			{
				words.GetComponent<Text>().color = new Color(words.GetComponent<Text>().color.r, words.GetComponent<Text>().color.g, words.GetComponent<Text>().color.b, 255);				
			}
		}

		IEnumerator SubtitlesTiming()
		{
			yield return new WaitForSeconds(3.2f);
			yield return new WaitForSeconds(1);
			yield return new WaitForSeconds(2.7f);
			text.text = lines[0];
			yield return new WaitForSeconds(2.8f);
			text.text = lines[1];
			yield return new WaitForSeconds(4f);
			text.text = string.Empty;		
			yield return new WaitForSeconds(3);
			yield return new WaitForSeconds(2);
			text.text = string.Empty;		
			yield return new WaitForSeconds(10.5f);
			text.text = lines[2];			
			yield return new WaitForSeconds(1.5f);
			text.text = string.Empty;			
			yield return new WaitForSeconds(1.2f);
			text.text = lines[3];				
			yield return new WaitForSeconds(4);
			text.text = string.Empty;			 
		}
		
		private void UnlockAchievements()
		{
			// Each unlock receives a condition delegate; the first two require that no solution
			// and no hint were ever used.
			Hub.Platform.UnlockAchievement(13, () => !GameProgress.current.usedAtLeastOneSolution);
			
			Hub.Platform.UnlockAchievement(20, () => !GameProgress.current.usedAtLeastOneHint);

			// Requires a playthrough under 3600 seconds.
			Hub.Platform.UnlockAchievement(22, () => GameProgress.current.steamPlaythroughTime < TimeSpan.FromMinutes(SpeedRunTimeInMinutes).TotalSeconds);
			
			// The cast makes the null bind as a Func<bool> condition.
			Hub.Platform.UnlockAchievement(23, (Func<bool>)null);
		}
	}
}
