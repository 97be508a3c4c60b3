/*
 * Runs the main menu scene. Start subscribes to two message-bus message types, finds the main-menu
 * and press-start canvases, and restores normal time and audio. On platforms other than Xbox One
 * and the three Windows Store player types, it then loads the saved settings into
 * GameSettingsContainer, shows the menu, and reveals Continue when any save exists. Opening
 * Options disables the four menu buttons until the settings UI raises MenuClosed. With a gamepad,
 * a button is kept focused through EventSystem, and OnDestroy unsubscribes the same two message
 * types that Start subscribed.
 */
using System;
using System.Collections;
using Assets.Scripts.App;
using Assets.Scripts.Utils;
using Pewter.Core.Messaging;
using Debug = UnityEngine.Debug;
using Pewter.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Pewter.Platform.Interfaces;
using Zenject;

namespace Assets.Scripts.Scenes
{
    /// <summary>
    /// Implements IMessageSubscriber so that Hub.MessageBus can deliver the subscribed messages to
    /// HandleMessage.
    /// </summary>
    public class Menu : MonoBehaviour, IMessageSubscriber
    {
        private const string MainMenuCanvas = "MainMenuCanvas";
        private const string PlayerEngagementCanvas = "PlayerEngagementCanvas";
        /// <summary>
        /// Longer names keep their first 16 characters and gain "...", so a 20-character name is
        /// shown as 19 characters.
        /// </summary>
        private const int MaxGamerNameLengthBeforeElliding = 16;

        private enum MenuState
        {
            WaitingForInput,
            LoggingIn,
            ShowingMenu //user may navigate the menu if logged in, if not do a silent login before showing menu
        }


        [Inject]
        private GameSettings _settings;

        [SerializeField] GameObject _playButton;
        [SerializeField] GameObject _changeProfileButton;
        [SerializeField] GameObject _continueGameButton;
        [SerializeField] GameObject _quitButton;
        [SerializeField] GameObject _optionsButton;
        [SerializeField] GameObject _menuContainer;

        [Inject]
        private GameSettingsUI.Factory _gameSettingsUIFactory;
        [Inject]
        private InputMethodSwitcher _inputMethodSwitcher;
        [Inject]
        private ModalDialogue.Factory _modalDialogueFactory;

        /// <summary>
        /// These are looked up by name in Start and stay null until then, so ShowMainMenu and
        /// StartEngagementProcess depend on Start having run first.
        /// </summary>
        private GameObject _mainMenuCanvas;
        private GameObject _pressStartCanvas;

        private uint _currentJoystickId;
        private bool _engagementScreenVisible;
        private bool _signInCancelledScreenVisible;
        private MenuState _menuState;

        public Font frank;
        public Font bitter;


        public void Start()
        {
            // Each subscription here is matched by an Unsubscribe in OnDestroy, so the bus does
            // not keep calling a destroyed menu.
            Hub.MessageBus.Subscribe((int)MessageTypes.XboxUserChangedWhileSuspended, this);
            Hub.MessageBus.Subscribe((int)MessageTypes.InputMethodChanged, this);

            _mainMenuCanvas = gameObject.FindGameObjectWithComponent<Canvas>(MainMenuCanvas);
            _pressStartCanvas = gameObject.FindGameObjectWithComponent<Canvas>(PlayerEngagementCanvas);

            // Undoes the audio pause that ModalDialogue.Show sets, and runs time at normal speed,
            // so the menu is live when the scene loads.
            Time.timeScale = 1;
            AudioListener.pause = false;

            if (Application.isConsolePlatform)
                _quitButton.SetActive(false);

            _pressStartCanvas.SetActive(false);

            // Only platforms outside this check load settings and show the menu from Start; on
            // Xbox One and the Windows Store players, Start leaves the main canvas as it was.
            if (Application.platform == RuntimePlatform.XboxOne)
            {
            }
            else if (Application.platform != RuntimePlatform.WSAPlayerX86 && Application.platform != RuntimePlatform.WSAPlayerX64 && Application.platform != RuntimePlatform.WSAPlayerARM)
            {
                LoadSettingsThenShowMainMenu();
            }
        }

        public void OnDestroy()
        {
            Hub.MessageBus.Unsubscribe((int)MessageTypes.XboxUserChangedWhileSuspended, this);
            Hub.MessageBus.Unsubscribe((int)MessageTypes.InputMethodChanged, this);
        }

        public IEnumerator WaitForGamepadInput()
        {
            yield return null;

        }

        public void ShowOptions()
        {
            // The factory builds a fresh settings UI each call, so every open gets its own
            // MenuClosed subscription.
            var options = _gameSettingsUIFactory.Create();

            // clear the parent of the transform so it isn't placed within the corner weirdly
            options.transform.parent = null;
            options.GetComponent<GameSettingsUI>().MenuClosed += OnSettingsClosed;

            // Gamepad users start on the subtitles toggle, so navigation begins inside the options
            // screen rather than on the menu behind it.
            if (EventSystem.current != null && _inputMethodSwitcher.CurrentInputMethod == InputMethod.Gamepad)
            {
                EventSystem.current.SetSelectedGameObject(options.GetComponent<GameSettingsUI>().SubtitlesOnToggle.gameObject);
                options.GetComponent<GameSettingsUI>().SubtitlesOnToggle.Select();
            }

            if (_inputMethodSwitcher.CurrentInputMethod == InputMethod.Gamepad)
                options.GetComponent<GameSettingsUI>().SubtitlesOnToggle.Select();
            // The menu buttons stay non-interactable while options are open; OnSettingsClosed
            // turns them back on.
            DisableButton(_playButton);
            DisableButton(_optionsButton);
            DisableButton(_continueGameButton);
            DisableButton(_quitButton);
        }

        public void OnContinueClicked()
        {
            // A suspend-state save wins over the regular save. DataNotFound falls back to
            // SaveLoad.Load, while any other result deletes the suspend save so it is used only
            // once, installs its progress as current, and opens the loading scene.
            Hub.Platform.LoadGame<GameProgress>("xbox_suspend_state").Done(result =>
            {
                if (result.Result == LoadResult.DataNotFound)
                {
                    SaveLoad.Load(GameConstants.SaveGameName);
                }
                else
                {
                    // the file should only exist when the game has been restarted
                    Hub.Platform.DeleteSaveGame("xbox_suspend_state");
                    var suspendedGameProgress = result.Data;

                    GameProgress.current = suspendedGameProgress;
                    GameProgress.current.LevelToLoad = suspendedGameProgress.currentLevel;

                    SceneManager.LoadScene(GameConstants.LoadingScene);
                }
            }, rej =>
            {
                // A failed load is only logged, and the menu stays as it is.
                Debug.Log("Something went wrong while loading the save game: " + rej.Message);
            });

        }

        void SelectContinueOrPlayButton()
        {
            //Unselects the old menu button
            if (EventSystem.current != null)
            {
                // Clearing the selection before setting the new one makes EventSystem treat the
                // choice as a fresh selection.
                EventSystem.current.SetSelectedGameObject(null);
                //then selects the new one.
                EventSystem.current.SetSelectedGameObject(_continueGameButton.activeSelf
                    ? _continueGameButton
                    : _playButton);
            }
        }

        public void ChangeUser()
        {
        }

        private void SetSignedInPlayerText(string gamerName)
        {
            // Null becomes empty so that the length check below cannot throw.
            if (string.IsNullOrEmpty(gamerName))
                gamerName = string.Empty;

            if (gamerName.Length > MaxGamerNameLengthBeforeElliding)
                gamerName = gamerName.Substring(0, MaxGamerNameLengthBeforeElliding) + "...";

            // If the "SignedInUser" text object is not found, the method returns without showing
            // any name.
            var signedInUser = gameObject.FindGameObjectWithComponent<Text>("SignedInUser");

            if (signedInUser == null)
                return;

            signedInUser.SetActive(true);
            signedInUser.GetComponent<Text>().text = gamerName;
        }

        private void ShowMainMenu()
        {
            _mainMenuCanvas.SetActive(true);
            // Alpha is forced to 1 so the menu is fully visible even if its CanvasGroup was faded
            // out.
            _mainMenuCanvas.GetComponent<CanvasGroup>().alpha = 1f;
            _pressStartCanvas.SetActive(false);
        }

        private void StartEngagementProcess()
        {
            // Swaps to the press-start canvas and starts the input coroutine.
            _engagementScreenVisible = true;
            _mainMenuCanvas.SetActive(false);
            _pressStartCanvas.SetActive(true);
            StartCoroutine(WaitForGamepadInput());
        }

        private void LoadSettingsThenShowMainMenu()
        {
            // When no settings are stored, s.Data is null and a default GameSettings supplies the
            // five copied values.
            Hub.Platform.LoadSettings<GameSettings>().Done(s =>
            {
                var settings = s.Data ?? new GameSettings();
                GameSettingsContainer.Settings.SubtitlesOn = settings.SubtitlesOn;
                GameSettingsContainer.Settings.DialogueVolume = settings.DialogueVolume;
                GameSettingsContainer.Settings.MusicVolume = settings.MusicVolume;
                GameSettingsContainer.Settings.SfxVolume = settings.SfxVolume;
                GameSettingsContainer.Settings.CurrentLanguage = settings.CurrentLanguage;

                // The menu is shown only after the settings are applied.
                ShowContinueButtonIfSaveGameExists();
            });
        }

        /// <summary>
        /// Mirrors ShowOptions: all four buttons are re-enabled, and gamepad focus returns to the
        /// Options button that opened the screen.
        /// </summary>
        private void OnSettingsClosed(object sender, EventArgs eventArgs)
        {
            // allow the user to navigate again
            EnableButton(_playButton);
            EnableButton(_optionsButton);
            EnableButton(_continueGameButton);
            EnableButton(_quitButton);

            if (EventSystem.current != null && _inputMethodSwitcher.CurrentInputMethod == InputMethod.Gamepad)
            {
                EventSystem.current.SetSelectedGameObject(_optionsButton);
            }
        }

        private void EnableButton(GameObject gameObject)
        {
            gameObject.GetComponent<Button>().interactable = true;
        }

        private void DisableButton(GameObject gameObject)
        {
            gameObject.GetComponent<Button>().interactable = false;
        }

        private void ShowContinueButtonIfSaveGameExists()
        {
            // The save check is asynchronous, so the menu is shown at once below and shown again
            // when the check completes. Success sets Continue's visibility and chooses focus; an
            // error only hides Continue.
            Hub.Platform.AnySavedGames().Done(saveGameExists =>
            {
                ShowMainMenu();
                _continueGameButton.SetActive(saveGameExists);
                SelectContinueOrPlayButton();
            }, error =>
            {
                _continueGameButton.SetActive(false);
            });
            ShowMainMenu();
        }

        private static void InstallGameSettingsDependency()
        {
            // Does nothing if no MainInstaller exists in the loaded scenes.
            var mainInstaller = FindObjectOfType<MainInstaller>();

            if (mainInstaller != null)
                mainInstaller.InstallGameSettings();
        }

        /// <summary>
        /// Only the message type is used; data is ignored for both subscribed messages.
        /// </summary>
        public void HandleMessage<T>(int messageType, T data) where T : struct
        {
            if (messageType == (int)MessageTypes.XboxUserChangedWhileSuspended)
            {
                StartEngagementProcess();
            }
            else if (messageType == (int)MessageTypes.InputMethodChanged)
            {
                // Focus is restored only when switching to gamepad; other input methods keep the
                // current selection.
                if (_inputMethodSwitcher.CurrentInputMethod == InputMethod.Gamepad)
                {
                    SelectContinueOrPlayButton();
                }
            }
        }

        // Called from button controls to deselect UI elements in the menu so we can easily tell whether the user is aiming at a dialogue
        public void DeselectSelectedButton()
        {
            // Unlike the other selection code here, this does not check EventSystem.current for
            // null.
            EventSystem.current.SetSelectedGameObject(null);
        }
    }
}
