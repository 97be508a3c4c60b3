/*
 * Runs the in-game hint panel, which holds a problem text, a hint and a solution that are revealed
 * one step at a time. Their wording follows the current language and the player's progress in the
 * loaded scene. The reveal stage is kept in hintDisplayCount and copied into GameProgress.current,
 * so it survives the panel being disabled and enabled again. A language-change message or OnEnable
 * runs TranslateTextOnShow, which relabels the button, swaps fonts and then calls
 * CheckCurrentLevel to pick the scene's hint set. DisplayNextHint advances the stage, while
 * DisplayCurrentProblem and HideHints show or hide the texts for the stage already reached.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.App;
using Pewter.Core.Messaging;
using Pewter.Core;
using System;
using Zenject;

public partial class HintManager : MonoBehaviour, IMessageSubscriber {
	/// <summary>
	/// Problem text object. Its Text component is included in both font swaps, and
	/// DisplayCurrentProblem activates it.
	/// </summary>
	public GameObject currentProblem;

	/// <summary>
	/// Hint text object. DisplayNextHint will not leave stage 0 while this object's Text is empty.
	/// </summary>
	public GameObject Hint;

	/// <summary>
	/// Solution text object. Stage 2 is reached only when this object's Text is non-empty.
	/// </summary>
	public GameObject Solution;

	/// <summary>
	/// Reveal stage: 0 means nothing revealed, 1 means the hint is shown, and 2 means both hint and
	/// solution are shown. Only DisplayNextHint raises it, and it writes the same value into
	/// GameProgress.current. OnEnable reloads it from there, so the two copies must stay in step.
	/// </summary>
	public int hintDisplayCount;

	/// <summary>
	/// Button that requests the next reveal. It is hidden at stage 2 because nothing is left to
	/// show.
	/// </summary>
	public GameObject hintButton;

	/// <summary>
	/// Label object of the hint button. It must carry both a Text and a Shadow component, because
	/// the hover handlers fetch both without null checks.
	/// </summary>
	public GameObject hintButtonText;

	/// <summary>
	/// Receives controller focus after the solution is revealed, so it must have a Selectable
	/// component.
	/// </summary>
	public GameObject notesButton;

	/// <summary>
	/// Injected settings. CurrentLanguage, read from here, decides every label, font and hint text
	/// in this class.
	/// </summary>
	[Inject]
	GameSettings _settings; 

	bool languageChanged = false;

	/// <summary>
	/// Font put on all four Text components for every handled language except Russian.
	/// </summary>
	public Font poetson;

	/// <summary>
	/// Font put on all four Text components when the language is Russian.
	/// </summary>
	public Font bitter;

	void Start ()
	{
		// Creates an empty progress record if none exists yet, so later reads of
		// GameProgress.current have an object to use.
		if (GameProgress.current == null) {
			GameProgress.current = new GameProgress ();
		}

		// Subscribes to language changes. OnDestroy removes this same subscription.
		Hub.MessageBus.Subscribe((int)MessageTypes.LanguageChanged, this);
	}

	/// <summary>
	/// Bus callback. Only the language-change type triggers work, and the payload is ignored
	/// because the language is read from the injected settings instead.
	/// </summary>
	public void HandleMessage<T>(int messageType, T data)
		where T : struct
	{
		if (messageType == MessageTypes.LanguageChanged) {

			TranslateTextOnShow ();
		}
	}

	static void __Compile ()
	{
		new HintManager ().HandleMessage<Language> (-1, Language.English);
	}

	/// <summary>
	/// Refreshes everything that depends on language, in this order: button label, fonts, then
	/// scene texts through CheckCurrentLevel. The label names what the button reveals next. At
	/// stage 1 it shows the solution prompt, while stages 0 and 2 both show the hint prompt. A
	/// language outside the six checked here leaves the label and fonts untouched but still runs
	/// CheckCurrentLevel.
	/// </summary>
	void TranslateTextOnShow ()
	{

		if (_settings.CurrentLanguage == Language.English) {
			SetFontToNotRussian ();
			// Example: after one reveal (count 1) the English label reads Solution?, and before
			// any reveal (count 0) it reads Hint?.
			if (hintDisplayCount == 1) {
				hintButtonText.GetComponent<Text>().text = "Solution?";
			} else {
				hintButtonText.GetComponent<Text>().text = "Hint?";
			}
				
		}
		else if (_settings.CurrentLanguage == Language.French) {
			SetFontToNotRussian ();
			if (hintDisplayCount == 1) {

				
				hintButtonText.GetComponent<Text>().text = "Solution?";
			} else {

				hintButtonText.GetComponent<Text>().text = "Indice?";
			}
		}
		else if (_settings.CurrentLanguage == Language.German) {
			SetFontToNotRussian ();
			if (hintDisplayCount == 1) {
				hintButtonText.GetComponent<Text>().text = "L\u00F6sung?";
				
			} else {
				hintButtonText.GetComponent<Text>().text = "Hinweis?";
			}
		}

		else if (_settings.CurrentLanguage == Language.Spanish) {
			SetFontToNotRussian ();
			if (hintDisplayCount == 1) {
				hintButtonText.GetComponent<Text>().text = "\u00BFSoluci\u00F3n?";
			} else {
				hintButtonText.GetComponent<Text>().text = "\u00BFPista?";
			}
		}

		else if (_settings.CurrentLanguage == Language.Russian) {
			// Russian is the only branch that switches to the other font. Every other handled
			// language resets to the default font, which is how switching away from Russian
			// restores it.
			SetFontToRussian ();
			
			if (hintDisplayCount == 1) {
				hintButtonText.GetComponent<Text>().text = "\u0420\u0435\u0448\u0435\u043D\u0438\u0435?";
			} else {
				hintButtonText.GetComponent<Text>().text = "\u0421\u043E\u0432\u0435\u0442?";
			}
		}
		else if (_settings.CurrentLanguage == Language.Portuguese) {
			SetFontToNotRussian ();
			
			if (hintDisplayCount == 1) {
				hintButtonText.GetComponent<Text>().text = "Solu\u00E7\u00E3o?";
			} else {
				hintButtonText.GetComponent<Text>().text = "Dica?";
			}
		}
		languageChanged = true;
		// Runs last so the scene's problem, hint and solution texts are rewritten in the new
		// language. It also creates GameProgress.current when missing, which OnEnable relies on
		// for its next step.
		CheckCurrentLevel ();
	}

	/// <summary>
	/// Both font setters must touch the same four Text components. Otherwise a language switch
	/// would leave some text in the previous font.
	/// </summary>
	void SetFontToRussian(){
		hintButtonText.GetComponent<Text> ().font = bitter;
		Hint.GetComponent<Text> ().font = bitter;
		Solution.GetComponent<Text> ().font = bitter;
		currentProblem.GetComponent<Text> ().font = bitter;
	}

	void SetFontToNotRussian(){
		hintButtonText.GetComponent<Text> ().font = poetson;
		Hint.GetComponent<Text> ().font = poetson;
		Solution.GetComponent<Text> ().font = poetson;
		currentProblem.GetComponent<Text> ().font = poetson;
	}

	void OnDestroy(){
		
		// Matches the subscription made in Start, so language-change messages stop reaching this
		// component once it is destroyed.
		Hub.MessageBus.Unsubscribe((int)MessageTypes.LanguageChanged, this);
	}

	void OnEnable ()
	{
		// Runs before the stage is reloaded below, so the label is picked from the field's value
		// as it stood when the panel was last active. It also makes sure GameProgress.current
		// exists before the next line reads it.
		TranslateTextOnShow ();

		hintDisplayCount = GameProgress.current.hintDisplayCount;
		
		// Stage 2 means nothing remains to reveal, so the button is hidden. Stages 0 and 1 keep it
		// visible.
		if (hintDisplayCount == 2) {
			hintButton.SetActive (false);
		} else {
			hintButton.SetActive (true);
		}
	}

	/// <summary>
	/// Hover highlight for the button label: white text with its Shadow turned on.
	/// HoverHintButtonExit reverses both changes.
	/// </summary>
	public void HoverHintButton ()
	{
		Text hoverText = hintButtonText.GetComponent<Text> ();
		hoverText.color = Color.white;

		Shadow hoverTextShadow = hintButtonText.GetComponent<Shadow> ();
		hoverTextShadow.enabled = true;

	}

	/// <summary>
	/// Returns the label to its resting look: black text with the shadow off.
	/// </summary>
	public void HoverHintButtonExit ()
	{
		Text hoverText = hintButtonText.GetComponent<Text> ();
		hoverText.color = Color.black;

		Shadow hoverTextShadow = hintButtonText.GetComponent<Shadow> ();
		hoverTextShadow.enabled = false;

	}

	/// <summary>
	/// Shows the problem and re-shows whatever the current stage has revealed. Stage 0 only
	/// activates the problem and leaves the hint, solution and button objects as they were.
	/// </summary>
	public void DisplayCurrentProblem(){
		currentProblem.SetActive (true);

		//based on number of hints used, display current state
		switch (hintDisplayCount) {
			case 1:
				Hint.SetActive(true);
				hintButton.SetActive(true);
				break;
			case 2:
				Hint.SetActive (true);
				Solution.SetActive (true);
				hintButton.SetActive (false);
				break;
		}

	}

	/// <summary>
	/// Hides only the hint and solution texts. The stage counter and GameProgress are left alone,
	/// so a later DisplayCurrentProblem restores the same view.
	/// </summary>
	public void HideHints(){
		Hint.SetActive (false);
		Solution.SetActive (false);
	}

	/// <summary>
	/// Advances at most one stage per call and saves the new stage into GameProgress.current, along
	/// with a flag recording that a hint or solution was used. Each stage needs its text to be
	/// present: an empty hint keeps stage 0 from advancing, an empty solution keeps stage 1 in
	/// place, and at stage 2 a call does nothing.
	/// </summary>
	public void DisplayNextHint ()
	{
		Text hintButtonTextElement = hintButtonText.GetComponent<Text> ();
		Text hint = Hint.GetComponent<Text> ();
		Text solution = Solution.GetComponent<Text> ();

		// Example: count 0 with a non-empty hint moves to count 1, shows the hint and relabels the
		// button with the solution prompt. A language outside the six checked keeps the old label.
		if (hintDisplayCount == 0 && hint.text != string.Empty) {
			hintDisplayCount = 1;
			GameProgress.current.hintDisplayCount = 1;
			GameProgress.current.usedAtLeastOneHint = true;
			Hint.SetActive (true);
			if (_settings.CurrentLanguage == Language.English) {
				hintButtonTextElement.text = "Solution?";
			} else if (_settings.CurrentLanguage == Language.French) {
				hintButtonTextElement.text = "Solution?";
			}
			else if (_settings.CurrentLanguage == Language.German) {
				hintButtonTextElement.text = "L\u00F6sung?";
			}

			else if (_settings.CurrentLanguage == Language.Spanish) {
				hintButtonTextElement.text = "\u00BFSoluci\u00F3n?";
			}

			else if (_settings.CurrentLanguage == Language.Russian) {
				hintButtonTextElement.text = "\u0420\u0435\u0448\u0435\u043D\u0438\u0435?";
			}
			
			else if (_settings.CurrentLanguage == Language.Portuguese) {
				hintButtonTextElement.text = "Solu\u00E7\u00E3o?";
			}

		} else if (hintDisplayCount == 1 && solution.text != string.Empty) {
			// Moving from stage 1 to 2 reveals the solution and hides the button, since nothing is
			// left to reveal.
			hintDisplayCount = 2;
			GameProgress.current.hintDisplayCount = 2;
			GameProgress.current.usedAtLeastOneSolution = true;
			Solution.SetActive (true);
			hintButton.SetActive (false);
			//check to see if controller is connected, and fire selected event if controller is on
			if (Camera.main.GetComponent<CursorManager> ().FindIfControllerIsBeingUsed ()) {
				// The hint button was just deactivated, so moving selection to the notes button
				// leaves a controller user with a focused control.
				notesButton.GetComponent<Selectable> ().Select ();
			}
			// Called on every move into stage 2, not only the first one for a save.
			Hub.Platform.UnlockAchievement(12, null);
		}
	}

	/// <summary>
	/// Rewrites the hint texts for the loaded scene by dispatching on the scene's name. A name with
	/// no matching case leaves the texts as they were. The null guard keeps the progress record
	/// available to the per-scene handlers when this runs before Start, as it does from OnEnable.
	/// </summary>
	public void CheckCurrentLevel ()
	{
		if (GameProgress.current == null) {
			GameProgress.current = new GameProgress ();
		}
		// Case labels must match scene names exactly. Scenes with a suffixed variant name get
		// their own handler rather than sharing the base scene's.
		switch (Application.loadedLevelName) {
		case "Bedroom":
			InBedroom ();
			break;
		case "House":
			InHouse ();
			break;
		case "FrontGarden":
			InFrontGarden ();
			break;
		case "BackGarden":
			InBackGarden ();
			break;
		case "ArthursRoom":
			InArthursRoom ();
			break;
		case "ShedInterior":
			InShed ();
			break;
		case "Lab":
			InLab ();
			break;
		case "SwampOutsideLab":
			InOutsideLab ();
			break;
		case "SwampBridgePuzzle":
			InSwampBridgePuzzle ();
			break;
		case "MerrArea":
			InMerrArea ();
			break;
		case "Shrine":
			InShrine ();
			break;
		case "DamExterior":
			InDamExterior ();
			break;
		case "Canteen":
			InCanteen ();
			break;
		case "WindowLedge":
			InWindowLedge ();
			break;
		case "DamInterior":
			InDamInterior ();
			break;
		case "NinasLab":
			InNinasLab ();
			break;
		case "MonsterArea":
			InMonsterArea ();
			break;
		case "HouseBreakfast":
			InBreakfast ();
			break;
		case "FrontGardenLily":
			InFrontGardenLily ();
			break;
		case "HouseLily":
			InHouseLily ();
			break;
		case "ArthursRoomLily":
			InArthursRoomLily ();
			break;
		case "BackGardenLily":
			InBackGardenLily ();
			break;
		case "ShedInteriorLily":
			InShedLily ();
			break;
		case "LabLily":
			InLabLily ();
			break;
		case "SwampOutsideLabLily":
			InSwampOutsideLabLily ();
			break;
		case "BugsyArea":
			InBugsyArea ();
			break;
		case "OutsiderArea":
			InOutsiderArea ();
			break;
		case "ShrineLily":
			InShrineLily ();
			break;
		}
	}

	/// <summary>
	/// Picks the bedroom hint set from progress flags tested in story order, and the first matching
	/// branch wins. Most branches pair a finished step with the next step still unset. Example:
	/// hasShirt true and hasStick false selects the second set, whatever the later flags hold. If
	/// no branch matches, such as when pumpHasWaterJug is the only flag set, the texts stay as they
	/// were.
	/// </summary>
	void InBedroom ()
	{
		if (!GameProgress.current.hasShirt && !GameProgress.current.pumpHasWaterJug) {
			// Each call passes three strings in the same order for every language. A language
			// outside the six checked leaves the previous texts in place.
			if (_settings.CurrentLanguage == Language.English) {
				SetHints ("I need to get dressed without waking Lily.", "A shirt is a good place to start.", 
					"Click on the shirt on the ground.");
			}

			else if (_settings.CurrentLanguage == Language.French) {
				SetHints ("Je dois m'habiller sans réveiller Lily." ,"Une chemise serait un bon début\u00A0" ,
					"Cliquez sur la chemise sur le sol.");
			}
			else if (_settings.CurrentLanguage == Language.German) {
				SetHints ("Ich muss mich anziehen, ohne Lily zu wecken." ,"Ein Hemd ist ein guter Anfang." ,
					"Klicke auf das Hemd am Boden.");
			}

			else if (_settings.CurrentLanguage == Language.Spanish) {
				SetHints ("Tengo que vestirme sin despertar a Lily." ,"Empezar con la camiseta es una buena idea." ,
					"Haz clic en la camiseta que hay en el suelo.");
			}

			
			else if (_settings.CurrentLanguage == Language.Russian) {
				SetHints ("Мне нужно одеться, не разбудив Лили","Лучше начать с рубашки" ,"Нажмите на рубашку на полу");
			}
			else if (_settings.CurrentLanguage == Language.Portuguese) {
				SetHints ("Preciso me vestir sem acordar a Lily." ,"Seria bom começar já com a camisa." ,
					"Clique na camisa no chão.");
			}

		} else if (GameProgress.current.hasShirt && !GameProgress.current.hasStick) {
			// Reached once the shirt is taken but the stick is not yet held.
			if (_settings.CurrentLanguage == Language.English) {
				SetHints ("I need to get my trousers without waking Lily." ,"Dougal was chewing on something." ,
					"Click on the stick when Dougal is yawning.");
			}

			else if (_settings.CurrentLanguage == Language.French) {
				SetHints ("Je dois mettre mon pantalon sans réveiller Lily." ,"Dougal mâchouille quelque chose." ,
					"Cliquez sur le bâton quand Dougal baille.");
			}
			else if (_settings.CurrentLanguage == Language.German) {
				SetHints ("Ich muss mir meine Hose holen, ohne Lily zu wecken." ,"Dougal hat auf etwas herumgekaut." ,
					"Klicke das Stöckchen an, wenn Dougal gähnt.");
			}

			else if (_settings.CurrentLanguage == Language.Spanish) {
				SetHints ("Tengo que conseguir mis pantalones sin despertar a Lily." ,"Dougal estaba masticando algo." ,
					"Haz clic en el palo cuando Dougal bostece.");
			}

			
			else if (_settings.CurrentLanguage == Language.Russian) {
				SetHints ("Мне нужно достать брюки, не разбудив Лили","Дугал что-то грызет" , "Нажмите на палку, когда Дугал зевнет");
			}

			else if (_settings.CurrentLanguage == Language.Portuguese) {
				
				
				SetHints ("Preciso pegar minhas calças sem acordar a Lily." ,"Dougal está mastigando alguma coisa." ,
					"Clique no graveto quando Dougal bocejar.");
			}
	
			
		} else if (GameProgress.current.hasStick && !GameProgress.current.hasTrousers) {
			// Holding the stick without the trousers selects this set. It is tested only after the
			// first two branches have failed.
			if (_settings.CurrentLanguage == Language.English) {
				SetHints ("I had the stick. Now what?" ,"The stick provided extra reach." ,
					"Use the stick to reach the trousers.");
			}

			else if (_settings.CurrentLanguage == Language.French) {
				SetHints ("J'ai le bâton. Et maintenant\u00A0?" ,"Le bâton me permet d'attraper des choses éloignées." ,
					"Utilisez le bâton pour attraper le pantalon.");
			}
			else if (_settings.CurrentLanguage == Language.German) {
				SetHints ("Ich hatte den Stock. Was nun?" ,"Der Stock erhöhte meine Reichweite." ,
					"Benutze den Stock, um an die Hose zu kommen.");
			}

			else if (_settings.CurrentLanguage == Language.Spanish) {
				SetHints ("Conseguí el palo. ¿Ahora qué?" ,"El palo ofrecía más alcance." ,
					"Usa el palo para alcanzar los pantalones.");
			}
			
			else if (_settings.CurrentLanguage == Language.Russian) {
				SetHints ("У меня есть палка. И что теперь?","Палка позволяет дотянуться дальше" ,
					"Используйте палку, чтобы достать брюки");
			}
			
			else if (_settings.CurrentLanguage == Language.Portuguese) {
				SetHints ("Peguei o graveto. E agora?" ,"O graveto permite alcançar mais longe." ,
					"Use o graveto para pegar as calças.");
			}
		} else if (GameProgress.current.hasTrousers && !GameProgress.current.hasBoots) {
			// Trousers held and boots not yet taken.
			if (_settings.CurrentLanguage == Language.English) {
				SetHints ("Now I had my trousers, I could get my boots!" ,"I'm sure my boots are around here somewhere." ,
					"Click on the boots beside the bed.");

			}

			else if (_settings.CurrentLanguage == Language.French) {
				SetHints ("J'ai mon pantalon, je peux mettre mes bottes\u00A0!\u00A0" ,"Mes bottes ne doivent pas être loin.\u00A0" ,
					"\u00A0Cliquez sur les bottes au pied du lit.");

			}
			else if (_settings.CurrentLanguage == Language.German) {
				SetHints ("Ich hatte mein Hose, jetzt konnte ich mir meine Stiefel holen!","Meine Stiefel müssen hier irgendwo sein." ,
					" Klicke auf die Stiefel neben dem Bett.");

			}

			else if (_settings.CurrentLanguage == Language.Spanish) {
				SetHints ("¡Ahora que tenía mis pantalones podía coger las botas!" ,"Estoy seguro de que mis botas están por aquí, en algún sitio." ,
					"Haz clic en las botas, junto a la cama.");
			}

			
			else if (_settings.CurrentLanguage == Language.Russian) {
				SetHints ("Теперь брюки у меня, и я могу надеть сапоги!","Уверен, что сапоги где-то тут неподалеку" ,
					"Нажмите на сапоги возле кровати");
			}

			else if (_settings.CurrentLanguage == Language.Portuguese) {
				SetHints ("Agora que estou de calças, posso vestir as minhas botas!" ,"Tenho certeza que estão aqui em algum lugar." ,
					"Clique nas botas ao lado da cama.");
			}
		} else if (GameProgress.current.hasBoots && !GameProgress.current.dougalHasBadBreath) {
			// Boots held, so the next step is the one that sets dougalHasBadBreath.
			if (_settings.CurrentLanguage == Language.English) {
				SetHints ("I need my jumper but Lily is on it!", "Maybe Dougal could help...", 
					"Give the sandwich to Dougal.");
			}
			else if (_settings.CurrentLanguage == Language.French) {
				SetHints ("Il me faut mon pull, mais Lily dort dessus\u00A0!\u00A0", "Dougal pourra peut-être m'aider...", 
					"Donnez le sandwich à Dougal.");
			}
			else if (_settings.CurrentLanguage == Language.German) {
				SetHints ("Ich brauche meinen Pullover, aber Lily liegt darauf!","Vielleicht kann Dougal mir helfen ... " , 
					"Gib Dougal das Sandwich.");
			}

			else if (_settings.CurrentLanguage == Language.Spanish) {
				SetHints ("Necesito mi jersey, ¡pero Lily está encima!","Quizás Dougal podría ser de ayuda...", 
					"Dale el bocadillo a Dougal.");
			}

			else if (_settings.CurrentLanguage == Language.Russian) {
				SetHints ("Мне нужен мой свитер, но на нем лежит Лили!","Может, Дугал поможет…", "Дайте Дугалу бутерброд");
				
			} else if (_settings.CurrentLanguage == Language.Portuguese) {
				SetHints ("Preciso do meu moletom, mas Lily está em cima dele!", "Talvez Dougal possa ajudar...", 
					"Dê o sanduíche para Dougal.");
			}
	
		} else if (GameProgress.current.dougalHasBadBreath && !GameProgress.current.jumperIsFree) {
			// Selected after dougalHasBadBreath is set and until jumperIsFree is set.
			if (_settings.CurrentLanguage == Language.English) {
				SetHints ("I need to move Lily!", "Dougal's breath sure does stink.", "Use the stick to roll Dougal.");
			} else if (_settings.CurrentLanguage == Language.French) {
				SetHints ("Je dois déplacer Lily!", "\u00A0Dougal a vraiment mauvaise haleine.", 
					"Utilisez le bâton pour faire se retourner Dougal.");
			}
			else if (_settings.CurrentLanguage == Language.German) {
				SetHints ("Lily muss sich wegrollen!", " Dougals Atem stinkt bestimmt.", 
					"Benutze den Stock, um Dougal sich wälzen zu lassen.");
			}

			else if (_settings.CurrentLanguage == Language.Spanish) {
				SetHints ("¡Tengo que mover a Lily!", "El aliento de Dougal apesta muchísimo.", 
					"Usa el palo para hacer rodar a Dougal.");
			}

			
			else if (_settings.CurrentLanguage == Language.Russian) {
				SetHints ("Мне нужно подвинуть Лили!","У Дугала воняет из пасти", "Используйте палку, чтобы отогнать Дугала");
			}

			else if (_settings.CurrentLanguage == Language.Portuguese) {
				SetHints ("Preciso fazer Lily se mexer!" ,"O bafo do Dougal é bem fedido.", 
					"Use o graveto para fazer Dougal rolar.");
			
			}
			

		} else if (GameProgress.current.jumperIsFree && !GameProgress.current.dougalChewingJumper) {
			// Selected after jumperIsFree and until dougalChewingJumper is set.
			if (_settings.CurrentLanguage == Language.English) {
				SetHints ("The jumper is free! But now what?","Maybe Dougal could help again.", "Use the sandwich on the jumper.");
			}
			else if (_settings.CurrentLanguage == Language.French) {
				SetHints ("Le pull est libre\u00A0! Et maintenant?\u00A0", "\u00A0Dougal pourra peut-être encore m'aider.", 
					"Utilisez le sandwich sur le pull.");
			}
			else if (_settings.CurrentLanguage == Language.German) {
				SetHints ("Der Pullover ist befreit! Aber was jetzt?" ,"Vielleicht kann Dougal mir noch einmal helfen.",
					"Benutze das Sandwich für den Pullover.");
			}

			else if (_settings.CurrentLanguage == Language.Spanish) {
				SetHints ("¡Ya no está sobre el jersey! ¿Pero ahora qué?","Puede que Dougal me sea útil de nuevo." ,
					"Usa el bocadillo en el jersey.");
			}

			
			else if (_settings.CurrentLanguage == Language.Russian) {
				SetHints ("Свитер свободен! Но что теперь?" ,"Может, снова Дугал поможет",
					"Примените бутерброд к свитеру");
			}

			else if (_settings.CurrentLanguage == Language.Portuguese) {
				SetHints ("O moletom está solto! Mas e agora?" ,"Talvez Dougal possa ajudar novamente.",
					"Use o sanduíche no moletom.");
			}
		} else if (GameProgress.current.dougalChewingJumper && !GameProgress.current.fullyDressed) {
			// Last step before fullyDressed, which ends the bedroom sequence.
			if (_settings.CurrentLanguage == Language.English) {
				SetHints ("I needed the jumper off Dougal!", "Maybe he was interested in a trade?", 
					"Trade the stick for the sweater when he yawns.");
			}

			else if (_settings.CurrentLanguage == Language.French) {
				SetHints ("Je dois prendre le pull à Dougal!" ,"Un échange l'intéressera peut-être.", 
					"Échangez le pull contre le bâton quand il baille.");
			}

			else if (_settings.CurrentLanguage == Language.German) {
				SetHints ("Ich musste mir den Pullover von Dougal holen!" ,"Vielleicht will er ja tauschen?", 
					"Tausche den Pullover gegen den Stock aus, wenn er gähnt.");
			}

			else if (_settings.CurrentLanguage == Language.Spanish) {
				SetHints ("¡Tenía que quitarle el jersey a Dougal!" ,"¿Puede que le interesara un intercambio?", 
					"Cambia el palo por el jersey cuando bostece.");
			}

			
			else if (_settings.CurrentLanguage == Language.Russian) {
				SetHints ("Мне нужно отнять свитер у Дугала!" ,"Быть может, он заинтересован в обмене?", 
					"Замените свитер на палку, когда он зевнет");
			}

			else if (_settings.CurrentLanguage == Language.Portuguese) {
				SetHints ("Eu tinha que tirar meu moletom do Dougal!", "Talvez ele aceite fazer uma troca?", 
					"Troque o graveto pelo suéter quando ele bocejar.");
			}


		} else if (GameProgress.current.fullyDressed) {
			// Final bedroom set, tested only after every earlier branch has failed. Only
			// fullyDressed is checked here, so this set stays until the scene changes.
			if (_settings.CurrentLanguage == Language.English) {
				SetHints ("I'm dressed!", "I can get out of here now.", "Click on the ladder to exit.");
			}

			else if (_settings.CurrentLanguage == Language.French) {
				SetHints ("Je suis habillé\u00A0!" ,"Je peux maintenant sortir d'ici." , "\u00A0Cliquez sur l'échelle pour descendre.");
			}

			else if (_settings.CurrentLanguage == Language.German) {
				SetHints ("Ich bin angezogen!" ,"Jetzt kann es losgehen." , 
					"Klicke auf die Leiter, um den Schlafboden zu verlassen.");
			}

			else if (_settings.CurrentLanguage == Language.Spanish) {
				SetHints ("¡Estoy vestido!" ,"Ahora puedo salir de aquí." , 
					"Haz clic en la escalera para salir.");
			}
			else if (_settings.CurrentLanguage == Language.Russian) {
				SetHints ("Я одет!","Теперь я могу отсюда выйти", "Нажмите на лестницу, чтобы выйти");
			}
			else if (_settings.CurrentLanguage == Language.Portuguese) {
				SetHints ("Me vesti!" ,"Agora posso sair daqui.", "Clique na escada para sair.");
			}
		}
	}
}
