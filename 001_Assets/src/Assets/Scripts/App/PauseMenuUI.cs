/*
 * Runs the in-game pause menu: three buttons whose text and fonts follow the current language and
 * are redone on each LanguageChanged message. Back or Start input, or Continue, destroys the
 * object, and OnDestroy restores the cursor manager's saved cursor state before raising
 * MenuClosed. Options opens the settings screen through the scene's InventoryManager, and Quit
 * runs a coroutine that shows a confirmation dialogue and returns to the menu scene on Yes. While
 * either child UI is open, a flag blocks the close inputs and the buttons are made
 * non-interactive, then re-enabled when the child closes.
 */
using Zenject;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Assets.Scripts.Scenes;
using Pewter.Core.Messaging;
using Pewter.Core;

namespace Assets.Scripts.App
{
    public class PauseMenuUI : MonoBehaviour, IMessageSubscriber
    {
        [Inject]
        readonly GameSettings _settings = null;

        [Inject]
        readonly ModalDialogue.Factory _modalDialogueFactory = null;

        [SerializeField]
        Button _optionsButton = null;
        [SerializeField]
        Button _continueButton = null;
        [SerializeField]
        Button _quitButton = null;

		[SerializeField]
		GameObject optionsText = null;
		[SerializeField]
		GameObject title = null;
		[SerializeField]
		GameObject continueText = null;
		[SerializeField]
		GameObject quitButtonText = null;

		/// <summary>
		/// Each language array is read by position: 0 options, 1 continue, 2 quit, 3 title, so each
		/// needs at least four entries.
		/// </summary>
		public string[] englishButtonText;
		public string[] spanishButtonText;
		public string[] frenchButtonText;
		public string[] germanButtonText;
		public string[] russianButtonText;
		public string[] portugueseButtonText;

        [Inject]
        readonly InputMethodSwitcher _inputMethodSwitcher = null;

        /// <summary>
        /// Looked up in Start; it stays null in a scene without an InventoryManager, and then
        /// Options only logs a warning.
        /// </summary>
        InventoryManager _inventoryManager;

		readonly Color _deselectedTextColour = new Color(0.69f, 0.57f, 0.19f, 255f);
		readonly Color _selectedTextColour = new Color(0.9f, 0.9f, 0.9f, 255f);

		/// <summary>
		/// Raised at the end of OnDestroy, so listeners hear of the close however the object was
		/// destroyed.
		/// </summary>
		public event EventHandler MenuClosed;

        /// <summary>
        /// These two flags keep Update from closing the pause menu while the settings screen or the
        /// quit dialogue is open.
        /// </summary>
        bool _gameSettingsUIOpen;
        bool _modalDialogueOpen;
		GameObject gameData;

		/// <summary>
		/// Poetson is used for the button texts and frank for the title in every language but
		/// Russian, which uses bitter for all four texts.
		/// </summary>
		[SerializeField]
		Font poetson;

		[SerializeField]
		Font bitter;

		[SerializeField]
		Font frank;

		public void Start()
        {
            bool debugFlag = true;
			// Subscribed before the first translation so later language changes are picked up;
			// OnDestroy unsubscribes.
			Hub.MessageBus.Subscribe(MessageTypes.LanguageChanged, this);
            TranslatePauseMenu();

			if (Application.loadedLevelName == "SplashScreen")
			{
				return;
			}

            // With a gamepad, selecting Continue gives menu navigation a starting point.
            if (_inputMethodSwitcher.CurrentInputMethod == InputMethod.Gamepad)
            {
                EventSystem.current.SetSelectedGameObject(_continueButton.gameObject);
            }
            else if (Camera.main != null && Camera.main.GetComponent<CursorManager>() != null)
            {
                // With debugFlag fixed at true this reduces to HideCursor being true, and in that
                // case the cursor is marked as hidden before the pause.
                bool cursorShouldBeActiveAfterPause = debugFlag == false || Camera.main.GetComponent<CursorManager>().HideCursor == debugFlag;
                Camera.main.GetComponent<CursorManager>().enabled = cursorShouldBeActiveAfterPause;

                if (cursorShouldBeActiveAfterPause)
                {
                    Camera.main.GetComponent<CursorManager>().cursorWasHiddenBeforePause = true;
                }

				// Whatever was chosen above, the cursor manager ends enabled with the cursor
				// shown, so the mouse can reach the menu.
				Camera.main.GetComponent<CursorManager>().enabled = true;
                Camera.main.GetComponent<CursorManager>().HideCursor = false;
            }

            _inventoryManager = FindObjectOfType<InventoryManager>();
        }

        public void Update()
        {
			if (Application.loadedLevelName == "SplashScreen")
			{
				return;
			}

            if (Input.GetButtonUp("Start") || Input.GetKeyUp(KeyCode.Joystick1Button15) || Input.GetKeyUp(KeyCode.Joystick1Button0) ||
                Input.GetButtonUp("B") || Input.GetKeyUp(KeyCode.Escape))
            {
                if (!_gameSettingsUIOpen && !_modalDialogueOpen)
                {
                    // Exactly one object tagged ModalDialogue closes through Continue, exactly two
                    // destroy directly, and any other count ignores the input; both paths end in
                    // OnDestroy.
                    if (GameObject.FindGameObjectsWithTag("ModalDialogue").Length == 1)
                    {
                        OnContinueClicked();
                    }
                    else if (GameObject.FindGameObjectsWithTag("ModalDialogue").Length == 2)
                    {
                        Destroy(this.gameObject);
                    }
                }
            }
        }

		/// <summary>
		/// A language without a branch here leaves the texts and fonts as they were. Each branch
		/// sets the fonts before the strings.
		/// </summary>
		public void TranslatePauseMenu()
		{
			if (_settings.CurrentLanguage == Language.Spanish)
			{
				ChangeToNonRussianFont ();
				optionsText.GetComponent<Text> ().text = spanishButtonText [0];
				continueText.GetComponent<Text> ().text = spanishButtonText [1];
				quitButtonText.GetComponent<Text> ().text = spanishButtonText [2];
				title.GetComponent<Text> ().text = spanishButtonText [3];
			}
			else if (_settings.CurrentLanguage == Language.English)
			{
				ChangeToNonRussianFont ();
				optionsText.GetComponent<Text> ().text = englishButtonText [0];
				continueText.GetComponent<Text> ().text = englishButtonText [1];
				quitButtonText.GetComponent<Text> ().text = englishButtonText [2];
				title.GetComponent<Text> ().text = englishButtonText [3];
			}
			else if (_settings.CurrentLanguage == Language.French)
			{
				ChangeToNonRussianFont ();
				optionsText.GetComponent<Text> ().text = frenchButtonText [0];
				continueText.GetComponent<Text> ().text = frenchButtonText [1];
				quitButtonText.GetComponent<Text> ().text = frenchButtonText [2];
				title.GetComponent<Text> ().text = frenchButtonText [3];
			}
			else if (_settings.CurrentLanguage == Language.German)
			{
				ChangeToNonRussianFont ();
				optionsText.GetComponent<Text> ().text = germanButtonText [0];
				continueText.GetComponent<Text> ().text = germanButtonText [1];
				quitButtonText.GetComponent<Text> ().text = germanButtonText [2];
				title.GetComponent<Text> ().text = germanButtonText [3];
			}
			else if (_settings.CurrentLanguage == Language.Russian)
			{
				ChangeToRussianFont ();
				optionsText.GetComponent<Text> ().text = russianButtonText [0];
				continueText.GetComponent<Text> ().text = russianButtonText [1];
				quitButtonText.GetComponent<Text> ().text = russianButtonText [2];
				title.GetComponent<Text> ().text = russianButtonText [3];
			}
			else if (_settings.CurrentLanguage == Language.Portuguese)
			{
				ChangeToNonRussianFont ();
				optionsText.GetComponent<Text> ().text = portugueseButtonText [0];
				continueText.GetComponent<Text> ().text = portugueseButtonText [1];
				quitButtonText.GetComponent<Text> ().text = portugueseButtonText [2];
				title.GetComponent<Text> ().text = portugueseButtonText [3];
			}
		}

		void ChangeToRussianFont()
		{
			optionsText.GetComponent<Text> ().font = bitter;
			continueText.GetComponent<Text> ().font = bitter;
			quitButtonText.GetComponent<Text> ().font = bitter;
			title.GetComponent<Text> ().font = bitter;
		}

		void ChangeToNonRussianFont()
		{
			optionsText.GetComponent<Text> ().font = poetson;
			continueText.GetComponent<Text> ().font = poetson;
			quitButtonText.GetComponent<Text> ().font = poetson;
			title.GetComponent<Text> ().font = frank;
		}

        public void OnDestroy()
        {
			// Unsubscribes before the splash screen early return, so the bus is never left holding
			// this destroyed object.
			Hub.MessageBus.Unsubscribe(MessageTypes.LanguageChanged, this);
			if (Application.loadedLevelName == "SplashScreen")
			{
				return;
			}

			// Check if the scene has a CursorManager (which it will if it has any pause menus other than the confirmation dialogue,
            // which will have already destroyed itself), re-showing the hotspots and de-highlighting inventory items if the user is
            // using a controller (if they are using a mouse the cursor will already be showing).
            Camera mainCamera = Camera.main;
            if (mainCamera != null)
            {
                CursorManager cursorManager = mainCamera.GetComponent<CursorManager>();
                if (cursorManager != null)
                {
					// The cursor is only restored when it was visible before the pause and there
					// are not exactly two objects tagged ModalDialogue.
					if(!mainCamera.GetComponent<CursorManager>().cursorWasHiddenBeforePause && GameObject.FindGameObjectsWithTag("ModalDialogue").Length != 2)
					{
                        cursorManager.HideCursor = false;
						cursorManager.enabled = true;

						// Puts back the item the cursor held before the pause, then clears the
						// flag so a later close does not restore it again.
						if(cursorManager.cursorWasHoldingItemBeforePause){
							cursorManager.currentCursor = cursorManager.cursorBeforePause;
							cursorManager.onHoverCursor = cursorManager.currentItemOnHoverBeforePause;
							cursorManager.currentItem = cursorManager.currentItemBeforePause;
							cursorManager.holdingItem = true;
							cursorManager.cursorWasHoldingItemBeforePause = false;
						}
					}
                }

				// With a controller in use and the inventory shown, its buttons are de-highlighted
				// and the inventory is hidden together with the menu.
				if (cursorManager != null && cursorManager.inventoryOnDisplay && cursorManager.FindIfControllerIsBeingUsed())
				{
					_inventoryManager.settings.GetComponent<InGameMenu>().DeHighlightEachButton();
					_inventoryManager.HideInventory();
				}
            }

            if (MenuClosed != null)
            {
                MenuClosed(this, EventArgs.Empty);
            }
        }

        public void OnContinueClicked()
        {
            Destroy(this.gameObject);
        }

        public void OnOptionsClicked()
        {
            if (_inventoryManager == null)
            {
				Debug.LogWarning("The _inventoryManager field is null.");
                return;
            }

            // When the settings screen closes, the gamepad focus returns to Options and the button
            // toggle is undone, which pairs with the toggle made just below.
            GameSettingsUI gameSettingsUI = _inventoryManager.ShowOptions(_optionsButton.gameObject);
            gameSettingsUI.MenuClosed += (sender, args) =>
            {
                if (_inputMethodSwitcher.CurrentInputMethod == InputMethod.Gamepad)
                {
                    EventSystem.current.SetSelectedGameObject(_optionsButton.gameObject);
                }

                _gameSettingsUIOpen = false;
                ToggleButtonsInteractable();
            };

            _gameSettingsUIOpen = true;
            ToggleButtonsInteractable();
        }

        public void OnQuitClicked()
		{
            // The callback only runs when the player answers Yes: it broadcasts GameQuit and then
            // loads the Menu scene.
            StartCoroutine(ShowLostProgressDialogue(() =>
            {
                Hub.MessageBus.BroadcastMessage(MessageTypes.GameQuit);
				Application.LoadLevel("Menu");
            }));
        }

        /// <summary>
        /// Button text defaults to English, so a language without a branch falls back to it.
        /// Waiting on the dialogue with yield return null resumes every frame even while
        /// Time.timeScale is 0, as it is during the pause. The toggle at the start and the one at
        /// the end pair up, so the buttons are usable again once the dialogue is gone.
        /// </summary>
        IEnumerator ShowLostProgressDialogue(Action callback)
        {
            ToggleButtonsInteractable();
			Hub.MessageBus.BroadcastMessage (MessageTypes.ModalDialogueOpened);

			string warning = "You will lose any unsaved progress. Are you sure?";
			string yes = "Yes"; string no = "No";

			if (_settings.CurrentLanguage == Language.English) {
				
				warning = "You will lose any unsaved progress. Are you sure?";
				yes = "Yes"; no = "No";


			} 
			else if (_settings.CurrentLanguage == Language.Spanish) {

				warning = "Perderás los avances no guardados. ¿Estás seguro?";
				yes = "Sí"; no = "No";

			}
			else if (_settings.CurrentLanguage == Language.French) {

				// The escaped character is a no-break space, which keeps the question mark on the
				// same line as the word before it.
				warning = "Vous perdrez votre progression non sauvegardée. Continuer\u00A0?";
				yes = "Oui"; no = "Non";

			} 
			else if (_settings.CurrentLanguage == Language.German) {

				warning = "Nicht gespeicherte Fortschritte gehen verloren. Bist du sicher?";
				yes = "Ja"; no = "Nein";

			}
			else if (_settings.CurrentLanguage == Language.Russian) {

				warning = "Весь несохраненный прогресс будет утерян. Вы уверены?";
				yes = "Да"; no = "Нет";

			}
			else if (_settings.CurrentLanguage == Language.Portuguese) {

				warning = "Você perderá todo progresso não salvo. Tem certeza?";
				yes = "Sim"; no = "Não";
			} 

            ModalDialogue dialogue = _modalDialogueFactory.Create();
            dialogue.transform.SetParent(null, false);
            dialogue.Show(warning, yes, no);

            _modalDialogueOpen = true;

            while (dialogue.IsActive)
            {
                yield return null;
            }

            _modalDialogueOpen = false;
            // The callback runs before the dialogue is destroyed, so on Yes the Menu scene load
            // has already been requested by this point.
            if (dialogue.Result == ModalDialogueResult.Yes)
            {
                callback();
            }

            Destroy(dialogue.gameObject);

			Hub.MessageBus.BroadcastMessage (MessageTypes.ModalDialogueClosed);
            ToggleButtonsInteractable();
        }

        public void OnButtonSelected(GameObject button)
        {
            SetButtonTextColour(button, _selectedTextColour);
        }

        public void OnButtonDeselected(GameObject button)
        {
            SetButtonTextColour(button, _deselectedTextColour);
        }

        void SetButtonTextColour(GameObject button, Color colour)
        {
            // GetComponentInChildren also checks the button itself and colours the first Text it
            // finds.
            button.GetComponentInChildren<Text>().color = colour;
        }

        /// <summary>
        /// This flips each button's state instead of setting it, so calls must come in pairs: one
        /// when a child UI opens and one when it closes.
        /// </summary>
        void ToggleButtonsInteractable()
        {
            _optionsButton.interactable = !_optionsButton.interactable;
            _continueButton.interactable = !_continueButton.interactable;
            _quitButton.interactable = !_quitButton.interactable;
        }

        public void HandleMessage<T>(int messageType, T data) where T : struct
		{
			// The message type converts implicitly to its int for this comparison; any other
			// message is ignored.
			if (messageType == MessageTypes.LanguageChanged)
			{
				TranslatePauseMenu();
			}
		}

        /// <summary>
        /// The Zenject factory that MainInstaller binds to the PauseMenu prefab; Create
        /// instantiates the prefab and injects the new menu.
        /// </summary>
        public class Factory : Factory<PauseMenuUI>
        {
        }
    }
}
