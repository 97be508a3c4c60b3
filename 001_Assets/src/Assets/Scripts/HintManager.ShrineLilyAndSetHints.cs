/*
 * Shows the player a three-level hint for their current puzzle in the Lily shrine, in the language
 * chosen in settings. InShrineLily reads story flags from GameProgress.current to pick one of four
 * puzzle stages, then passes that stage's problem, hint and solution text to SetHints. SetHints
 * keeps the shown problem, hint, solution and reveal count in GameProgress.current, so a player's
 * reveal progress on a puzzle survives until the problem text changes. UpdateHints is the public
 * entry point and hands off to CheckCurrentLevel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Assets.Scripts.App;


public partial class HintManager : MonoBehaviour
{
	/// <summary>
	/// Picks a hint stage by checking the flags in story order; each later branch is reached only
	/// when the earlier ones fail. Because the first branch catches a false sawSynovoFightMerr, the
	/// third and fourth branches run only once that flag is true. GameProgress.current must already
	/// exist here, since its flags are read before SetHints would create one. If the language is
	/// not one of the six listed, nothing is set and the previous hint text stays on screen.
	/// </summary>
	void InShrineLily()
	{
		if (!GameProgress.current.sawSynovoFightMerr)
		{
			if (_settings.CurrentLanguage == Language.English)
			{
				SetHints
					("I wonder if there was something here that could help my Dad.",
					 "The waterfall looked really strange!",
					 "Go look at the waterfall.");
			}

			else if (_settings.CurrentLanguage == Language.French)
			{
				SetHints
					("Je me demande s'il y a quelque chose ici pour aider papa.",
					 "La cascade est très bizarre\u00A0!",
					 "Examinez la cascade.");
			}

			else if (_settings.CurrentLanguage == Language.German)
			{
				SetHints
					("Ich fragte mich, ob es hier etwas gab, was meinem Dad helfen könnte.",
					 "Der Wasserfall sah wirklich seltsam aus.",
					 "Sieh dir den Wasserfall an.");
			}

			else if (_settings.CurrentLanguage == Language.Spanish)
			{
				SetHints
					("Me pregunto si hay algo aquí con lo que pudiera ayudar a mi papá.",
					 "¡La cascada parecía muy extraña!",
					 "Mira en la cascada.");
			}

			else if (_settings.CurrentLanguage == Language.Russian)
			{
				SetHints
					("Интересно, есть ли здесь что - то, что могло помочь моему папе ?",
					 "Водопад выглядит очень странно!",
					 "Посмотрите на водопад");
			}

			else if (_settings.CurrentLanguage == Language.Portuguese)
			{
				SetHints
					("Me pergunto se havia alguma coisa aqui que pudesse ajudar meu pai.",
					 "A cachoeira parece bem estranha!",
					 "Vá olhar a cachoeira."); 
			}
		}

		else if (GameProgress.current.sawSynovoFightMerr & !GameProgress.current.lilyTalkedToNina)
		{
			if (_settings.CurrentLanguage == Language.English)
			{
				SetHints
					("I had to try and save Dougal and my Dad!",
					 "Was that my Grandad's glove on the machine?",
					 "Try to take the glove from the machine.");
			}

			else if (_settings.CurrentLanguage == Language.French)
			{
				SetHints
					("Je dois essayer de sauver Dougal et papa\u00A0!",
					 "Est-ce le gant de papy sur la machine\u00A0?",
					 "Essayez de prendre le gant sur la machine.");
			}

			else if (_settings.CurrentLanguage == Language.German)
			{
				SetHints
					("Ich musste versuchen, Dougal und meinen Vater zu retten!",
					 "War das etwa Großvaters Handschuh da an der Maschine?",
					 "Versuch, dir den Handschuh von der Maschine zu holen.");
			}

			else if (_settings.CurrentLanguage == Language.Spanish)
			{
				SetHints
					("¡Tenía que intentar salvar a Dougal y a papá!",
					 "¿Eso de la máquina era el guante de mi abuelo ? ",
					 "Intenta coger el guante de la máquina.");
			}

			else if (_settings.CurrentLanguage == Language.Russian)
			{
				SetHints
					("Я должна попытаться спасти Дугала и папу!",
					 "Это перчатка моего дедушки там, на машине ? ",
					 "Попробуйте вытащить перчатку из машины");
			}

			else if (_settings.CurrentLanguage == Language.Portuguese)
			{
				SetHints
					("Eu tinha que tentar salvar Dougal e meu pai!",
					 "Aquela é a luva do vovô na máquina ? ",
					 "Tente tirar a luva da máquina."); 
			}
		}

		else if (GameProgress.current.lilyTalkedToNina & !GameProgress.current.gotLilyGlove)
		{
			if (_settings.CurrentLanguage == Language.English)
			{
				SetHints
					("Maybe I could trick the monster into helping.",
					 "The glove was able to open portals!",
					 "Take the glove from the machine.");
			}

			else if (_settings.CurrentLanguage == Language.French)
			{
				SetHints
					("Je pourrais peut-être forcer le monstre à m'aider.",
					 "Le gant permet d'ouvrir des portails.",
					 "Prenez le gant sur la machine.");
			}

			else if (_settings.CurrentLanguage == Language.German)
			{
				SetHints
					("Vielleicht kann ich das Monster austricksen, damit es mir hilft?",
					 "Mit dem Handschuh konnte man Portale öffnen!",
					 "Hol dir den Handschuh von der Maschine.");
			}

			else if (_settings.CurrentLanguage == Language.Spanish)
			{
				SetHints
					("Quizás podía engañar al monstruo para que me ayudara.",
					 "¡El guante podía abrir portales!",
					 "Coge el guante de la máquina.");
			}

			else if (_settings.CurrentLanguage == Language.Russian)
			{
				SetHints
					("Может, мне удастся хитростью заставить чудовище помочь мне",
					 "Перчатка открывает порталы!",
					 "Возьмите перчатку из машины");
			}

			else if (_settings.CurrentLanguage == Language.Portuguese)
			{
				SetHints
					("Talvez eu possa enganar o monstro e fazê-lo ajudar.",
					 "A luva é capaz de abrir portais!",
					 "Pegue a luva na máquina.");
			}
		}

		else if (GameProgress.current.gotLilyGlove)
		{
			if (_settings.CurrentLanguage == Language.English)
			{
				SetHints
					("I had the glove, now I needed the monster.",
					 "The monster was hanging upside down outside.",
					 "Leave this area.");
			}

			else if (_settings.CurrentLanguage == Language.French)
			{
				SetHints
					("J'ai le gant. Je n'ai plus qu'à trouver le monstre.",
					 "Le monstre est suspendu dehors.",
					 "Sortez.");
			}

			else if (_settings.CurrentLanguage == Language.German)
			{
				SetHints
					("Ich hatte den Handschuh, jetzt brauchte ich das Monster.",
					 "Das Monster hing kopfüber draußen.",
					 "Verlass diesen Bereich.");
			}

			else if (_settings.CurrentLanguage == Language.Spanish)
			{
				SetHints
					("Tenía el guante, ahora necesitaba al monstruo.",
					 "El monstruo estaba fuera, colgando boca abajo.",
					 "Sal de esta zona.");
			}

			else if (_settings.CurrentLanguage == Language.Russian)
			{
				SetHints
					("Перчатка у меня, теперь мне нужно чудовище",
					 "Чудовище висит снаружи вверх ногами",
					 "Выйдите из помещения");
			}

			else if (_settings.CurrentLanguage == Language.Portuguese)
			{
				SetHints
					("Eu tinha a luva, mas agora precisava do monstro.",
					 "O monstro estava preso de ponta cabeça lá fora.",
					 "Saia desta área.");
			}
		}
	}

	public void UpdateHints()
	{
		CheckCurrentLevel();
	}

	/// <summary>
	/// The problem string acts as the key for the current puzzle. A new string starts the reveal
	/// sequence again, and the same string restores saved progress. For example, if the language is
	/// switched from English to French, the French problem text differs from the stored English
	/// one, so the reveal count goes back to 0.
	/// </summary>
	void SetHints(string currentProblem_text, string hint_text, string solution)
	{
		// Creates a progress object if none exists, so the state writes below have somewhere to
		// go.
		if (GameProgress.current == null)
		{
			GameProgress.current = new GameProgress();
		}

		var problemText = currentProblem.GetComponent<Text>();
		if (GameProgress.current.currentProblem != currentProblem_text)
		{
			GameProgress.current.currentProblem = currentProblem_text;
			// Both the saved count and the field are set to 0, so a reloaded scene and this
			// instance agree that nothing has been revealed yet.
			GameProgress.current.hintDisplayCount = 0;
			GameProgress.current.currentHint = hint_text;
			GameProgress.current.currentSolution = solution;
			hintDisplayCount = 0;
			//set text
			problemText.text = currentProblem_text;
			var hintText = Hint.GetComponent<Text>();
			hintText.text = hint_text;
			var solutionText = Solution.GetComponent<Text>();
			solutionText.text = solution;
			// Resets the reveal button to its first, "hint" state in the current language.
			var buttonText = hintButtonText.GetComponent<Text>();
			if (_settings.CurrentLanguage == Language.English)
			{
				buttonText.text = "Hint?";
			}

			else if (_settings.CurrentLanguage == Language.French)
			{
				buttonText.text = "Indice?";
			}

			else if (_settings.CurrentLanguage == Language.German)
			{
				buttonText.text = "Hinweis?";
			}

			else if (_settings.CurrentLanguage == Language.Spanish)
			{
				buttonText.text = "¿Pista?";
			}

			else if (_settings.CurrentLanguage == Language.Russian)
			{
				buttonText.text = "Совет?";
			}

			else if (_settings.CurrentLanguage == Language.Portuguese)
			{
				buttonText.text = "Dica?";
			}

			// Also puts the button text's colour back to black and turns off its shadow, in case
			// an earlier state changed them.
			var col = hintButtonText.GetComponent<Text>();
			col.color = Color.black;

			var sha = hintButtonText.GetComponent<Shadow>();
			sha.enabled = false;

			// HideHints runs after all the text has been assigned, so the new strings are in place
			// before the panels are hidden.
			HideHints();
		}
		else
		{
			// Same problem as before, so the text is rebuilt from the saved progress and not from
			// the arguments. The stored hint and solution win even if the new call passed
			// different ones.
			problemText.text = GameProgress.current.currentProblem;
			hintDisplayCount = GameProgress.current.hintDisplayCount;
			var hintText = Hint.GetComponent<Text>();
			hintText.text = GameProgress.current.currentHint;
			var solutionText = Solution.GetComponent<Text>();
			solutionText.text = GameProgress.current.currentSolution;

			// The button is shown first and hidden again only when the count is 2. A count of 0 or
			// 1 therefore always leaves it visible.
			hintButton.SetActive(true);
			var buttonText = hintButtonText.GetComponent<Text>();
			// Count 0 shows only the problem with a "Hint?" button. Count 1 reveals the hint and
			// turns the button into "Solution?". Count 2 reveals both and removes the button. Any
			// other count leaves the panels as they are.
			if (hintDisplayCount == 0)
			{
				if (_settings.CurrentLanguage == Language.English)
				{
					buttonText.text = "Hint?";
				}

				else if (_settings.CurrentLanguage == Language.French)
				{
					buttonText.text = "Indice?";
				}

				else if (_settings.CurrentLanguage == Language.German)
				{
					buttonText.text = "Hinweis?";
				}

				else if (_settings.CurrentLanguage == Language.Spanish)
				{
					buttonText.text = "¿Pista?";
				}

				else if (_settings.CurrentLanguage == Language.Russian)
				{
					buttonText.text = "Совет?";
				}

				else if (_settings.CurrentLanguage == Language.Portuguese)
				{
					buttonText.text = "Dica?";
				}
			}
			else if (hintDisplayCount == 1)
			{
				Hint.SetActive(true);
				if (_settings.CurrentLanguage == Language.English)
				{
					buttonText.text = "Solution?";
				}

				else if (_settings.CurrentLanguage == Language.French)
				{
					buttonText.text = "Solution?";
				}

				else if (_settings.CurrentLanguage == Language.German)
				{
					buttonText.text = "Lösung?";
				}

				else if (_settings.CurrentLanguage == Language.Spanish)
				{
					buttonText.text = "¿Solución?";
				}

				else if (_settings.CurrentLanguage == Language.Russian)
				{
					buttonText.text = "Решение?";
				}

				else if (_settings.CurrentLanguage == Language.Portuguese)
				{
					buttonText.text = "Solução?";
				}
			}
			else if (hintDisplayCount == 2)
			{
				Hint.SetActive(true);
				Solution.SetActive(true);
				hintButton.SetActive(false);
			}
		}

		// Cleared on both paths, so any pending language change counts as handled once the text
		// has been rebuilt.
		languageChanged = false;
	}
}
