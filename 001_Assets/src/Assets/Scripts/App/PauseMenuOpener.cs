using UnityEngine;
using Zenject;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using Assets.Scripts.Scenes;
using Pewter.Core.Messaging;
using Pewter.Core;

namespace Assets.Scripts.App
{
    /// <summary>
    /// The container ticks this every frame. It opens the pause menu on release of Escape or Start,
    /// except in the menu, loading and splash scenes and while any modal dialogue exists.
    /// </summary>
    public class PauseMenuOpener : ITickable
    {
        [Inject]
        PauseMenuUI.Factory _pauseMenuUIFactory;

        bool _pauseMenuActive;

        bool cursorActiveBefore = false;

        public void Tick()
        {
            Scene activeScene = SceneManager.GetActiveScene();

            if (activeScene.name == GameConstants.MenuScene || activeScene.name == GameConstants.LoadingScene || activeScene.name == GameConstants.SplashScreen)
            {
                return;
            }

            // Code can reach this point from within a modal dialogue game object, so check whether this is the case and return if it is.
            if (Object.FindObjectOfType<ModalDialogue>() != null)
            {
                return;
            }
            // Any object with the tag blocks opening, including the pause menu itself:
            // PauseMenuUI.Update treats a tag count of one as the menu alone.
            if (GameObject.FindGameObjectsWithTag("ModalDialogue").Length > 0)
            {
                return;
            }

            // The Up variants fire only on release, so one press opens at most one menu.
            if (Input.GetKeyUp(KeyCode.Escape) || Input.GetButtonUp("Start"))
            {
                if (!_pauseMenuActive)
                {
                    // The menu needs an EventSystem for button selection and navigation. One is
                    // built only when the scene has none.
                    if (Object.FindObjectOfType(typeof(EventSystem)) == null) // Does not contain an EventSystem (but there is already one in prefab menus)
                    {
                        var go = new GameObject("EventSystem");
                        go.AddComponent<EventSystem>();
                        go.AddComponent<CustomStandaloneInputModule>();

                        // setup for controller support
                        var module = go.GetComponent<CustomStandaloneInputModule>();
                        module.forceModuleActive = true;
                        // Held navigation repeats after 0.1 s, and vertical movement reads the
                        // "MenuVertical" axis.
                        module.repeatDelay = 0.1f;
                        module.verticalAxis = "MenuVertical";
                        go.AddComponent<TouchInputModule>().forceModuleActive = true;
                    }
                    ShowPauseMenu();
                }
            }
        }

        void ShowPauseMenu()
        {
            if (_pauseMenuUIFactory == null)
            {
                Debug.LogWarning("Couldn't open the pause menu because the pause menu UI factory is null");
                return;
            }

            PauseMenuUI pauseMenuUI = _pauseMenuUIFactory.Create();
            pauseMenuUI.transform.SetParent(null, false);

            _pauseMenuActive = true;
            // Time.timeScale of 0 stops scaled time, and AudioListener.pause halts audio. Only the
            // MenuClosed handler below sets them back.
            Time.timeScale = 0f;
            AudioListener.pause = true;

            HideHotSpots();

            // PauseMenuUI raises MenuClosed from OnDestroy, so this runs once, when the menu
            // object is destroyed. The game resumes only if no tagged dialogue is left.
            pauseMenuUI.MenuClosed += (sender, args) =>
            {
                _pauseMenuActive = false;
                if (GameObject.FindGameObjectsWithTag("ModalDialogue").Length == 0)
                {
                    // Check if the scene has a CursorManager (if it does, it will be active when any pause menu UI other than the
                    // confirm quit dialogue is open) and, if so, check if it has an inventory displayed. If there is an inventory displayed
                    // and the settings are open, then we know the settings were closed via a back button rather than by opening the
                    // confirm quit dialogue, so the game should remain paused because the inventory is not open.
                    if (Camera.main != null && Camera.main.GetComponent<CursorManager>() != null && Camera.main.GetComponent<CursorManager>().Inventory != null)
                    {
                        if (!Camera.main.GetComponent<CursorManager>().Inventory.GetComponent<InventoryManager>().ShowingSettings)
                        {
                            Time.timeScale = 1f;
                            AudioListener.pause = false;
                        }
                    }
                    else // We know the user is closing the pause menu and there is no inventory, so resume the game.
                    {
                        Time.timeScale = 1f;
                        AudioListener.pause = false;
                    }
                    ShowHotSpots();
					Hub.MessageBus.BroadcastMessage(MessageTypes.InGameMenuClosed);
					Hub.MessageBus.BroadcastMessage(MessageTypes.GameResumed);
                }
				
				// This is sent even when another tagged dialogue remains, to pair with the
				// ModalDialogueOpened broadcast when the menu was shown.
				Hub.MessageBus.BroadcastMessage(MessageTypes.ModalDialogueClosed);
            };

            CursorManager cursorManager = Camera.main != null ? Camera.main.GetComponent<CursorManager>() : null;
            if (cursorManager != null)
            {
                cursorManager.enabled = true;
            }

            Hub.MessageBus.BroadcastMessage(MessageTypes.ModalDialogueOpened);
			Hub.MessageBus.BroadcastMessage(MessageTypes.InGameMenuOpened);
			Hub.MessageBus.BroadcastMessage(MessageTypes.GamePaused);
        }

        static void HideHotSpots()
        {
            CursorManager cursorManager = Camera.main != null ? Camera.main.GetComponent<CursorManager>() : null;

            if (cursorManager == null)
            {
                return;
            }

            // Cursor state is recorded only for controller use. PauseMenuUI.OnDestroy reads
            // cursorWasHiddenBeforePause to decide whether to show the cursor again.
            if (cursorManager.FindIfControllerIsBeingUsed())
            {
                // Set whether the cursor was displayed before the pause menu was shown.
                if (cursorManager.HideCursor || !cursorManager.enabled)
                {
                    cursorManager.cursorWasHiddenBeforePause = true;
                }
                else
                {
                    cursorManager.cursorWasHiddenBeforePause = false;
                }

                cursorManager.HideCursor = true;
            }

            cursorManager.HideHotSpots();
        }

        static void ShowHotSpots()
        {
            Camera camera = Camera.main;

            if (camera == null)
            {
                return;
            }

            CursorManager cursorManager = camera.GetComponent<CursorManager>();
            if (cursorManager == null)
            {
                return;
            }

            cursorManager.ShowHotSpots();
            // The cursor is always unhidden here, whatever its state before the pause.
            cursorManager.HideCursor = false;
        }
    }
}
