/*
 * Runs the main menu and the in-game menu. It loads levels by storing the target in
 * GameProgress.current.LevelToLoad and loading the loading scene, saves and loads through
 * SaveLoad, and shows yes/no dialogues before actions that would lose progress. Each dialogue
 * broadcasts ModalDialogueOpened and ModalDialogueClosed, which this same class receives to switch
 * the main menu buttons off and on, and it stops time while it waits. On the menu scene a
 * coroutine replays a timed animation, and OnGUI draws a custom cursor texture when mouse and
 * keyboard are in use.
 */
using System;
using System.Collections;
using Assets.Scripts.App;
using Assets.Scripts.Scenes;
using UnityEngine;
using Pewter.Core;
using Pewter.Core.Messaging;
using Pewter.Platform;
using Zenject;

public class GameMenuManager : MonoBehaviour, IMessageSubscriber
{
    public string levelToLoad;
    public GameObject[] objectsToActivate;

    public bool showingMenu;
    /// <summary>
    /// Must be true for a release of the A button to free the player in Update; FreePlayer clears
    /// it.
    /// </summary>
    private bool needToFreePlayer;
    /// <summary>
    /// Marks the main-menu instance. When false, Start looks up the InventoryManager and Update may
    /// free the player; when true, Russian fonts are applied.
    /// </summary>
    public bool mainMenu;

    public GameObject levelSelectButtons;
    /// <summary>
    /// True while the scene select menu is shown; a release of the B button or the D key then
    /// returns to the main buttons.
    /// </summary>
    public bool showingSceneSelect;
    public GameObject breakfastButton;

    public GameObject[] MainMenuButtons;

    /// <summary>
    /// Its active state tells NewGame whether to ask before overwriting.
    /// </summary>
    public GameObject continueButton;
    public GameObject newGameButton;

    public GameObject inventoryManager;
    private InventoryManager inventory;

    public GameObject SceneMenu;
    public GameObject mainMenuButtonCanvas;

    /// <summary>
    /// Added to the mouse position before the cursor texture is drawn in OnGUI.
    /// </summary>
    public float cursorOffSetx;
    public float cursorOffSety;

    /// <summary>
    /// Full cursor size. OnGUI offsets the corner by half of it but draws the texture at two thirds
    /// of it.
    /// </summary>
    public float cursorSizeX;
    public float cursorSizeY;

    public Texture2D regularCursor;
    public Texture2D onHoverCursor;
    /// <summary>
    /// Texture drawn by OnGUI; SetToRegular and SetToOnHover switch it between the regular and
    /// hover cursors.
    /// </summary>
    public Texture2D currentCursor;

    public GameObject gameData;

    private IPlatform _platform;
    public GameObject menuMusic;
    /// <summary>
    /// Injected by Zenject. OnGUI and the dialogues read these, and Start logs a message when the
    /// settings were not injected.
    /// </summary>
    [Inject] InputMethodSwitcher _inputMethodSwitcher;
    [Inject] GameSettings _settings;
    [Inject] ModalDialogue.Factory _modalDialogueFactory;

    public GameObject liftMusic;
    public GameObject pressAnyKey;

    public GameObject continueText, newGameText, settingsText, creditsText, quitText, changeUserText;

    public Font frank;
    public Font bitter;

    public GameObject lightUpAnimation;
    public GameObject shaker;
    public GameObject mouse;
    public GameObject sfxManager;
    public GameObject whiteFlash;

    /// <summary>
    /// Looks up the inventory only outside the main menu, switches from menuMusic to liftMusic once
    /// after an ending, swaps fonts for Russian, starts the menu animation on the menu scene, and
    /// subscribes to dialogue messages.
    /// </summary>
    public void Start()
    {
        this.currentCursor = this.regularCursor;
        Cursor.visible = false;
        if (!this.mainMenu)
        {
            this.inventory = this.inventoryManager.GetComponent<InventoryManager>();
        }

        // The flag is cleared right away, so liftMusic plays only on the first menu visit after an
        // ending.
        if (GameProgress.current != null && GameProgress.current.lastLevelWasEnding && mainMenu == true)
        {
            this.menuMusic.SetActive(false);
            this.liftMusic.SetActive(true);
            GameProgress.current.lastLevelWasEnding = false;
        }

        if (_settings == null)           
        {
            UnityEngine.Debug.Log("SETTINGS WAS NULL");
        }
        else if (_settings.CurrentLanguage == global::Assets.Scripts.App.Language.Russian)
        {
            this.ChangeFontToRussian();
        }
       

        if (Application.loadedLevelName == "Menu")
        {
            StartCoroutine(this.MachineSceneLoop());
        }

        Hub.MessageBus.Subscribe((int) MessageTypes.ModalDialogueOpened, this);
        Hub.MessageBus.Subscribe((int) MessageTypes.ModalDialogueClosed, this);
    }

    public void OnDestroy()
    {
        Hub.MessageBus.Unsubscribe((int) MessageTypes.ModalDialogueOpened, this);
        Hub.MessageBus.Unsubscribe((int) MessageTypes.ModalDialogueClosed, this);
    }

    /// <summary>
    /// One cycle waits 2 s and starts the animation, 3 s later plays sound 0 and shakes the camera,
    /// 1 s later lights up, 1.63 s later flashes white for 0.04 s, and hides the animation after 15
    /// s, about 22.67 s in all. WaitForSeconds uses scaled time, so the cycle stalls while a
    /// dialogue holds Time.timeScale at 0.
    /// </summary>
    IEnumerator MachineSceneLoop()
    {
        yield return new WaitForSeconds(2f);
        this.mouse.SetActive(true);
        this.mouse.GetComponent<tk2dSpriteAnimator>().StopAndResetFrame();
        this.mouse.GetComponent<tk2dSpriteAnimator>().Play();
        yield return new WaitForSeconds(3f);
        this.sfxManager.GetComponent<SFXManager>().PlayDesiredSound(0);
        this.shaker.GetComponent<CustomCameraShake>().ShakeSetUp(3.0f, 0.1f, 0.5f);

        yield return new WaitForSeconds(1f);
        this.lightUpAnimation.SetActive(true);
        yield return new WaitForSeconds(1.63f);
        this.whiteFlash.SetActive(true);
        // The tagged effect object is optional; when it is absent only the white flash object is
        // shown.
        GameObject razer = GameObject.FindGameObjectWithTag("Razer");
        if (razer != null)
        {
            razer.GetComponent<RazerEffect>().SetAllWhite();
        }
        yield return new WaitForSeconds(0.04f);
        if (razer != null)
        {
            razer.GetComponent<RazerEffect>().SetAllBlue();
        }
        this.whiteFlash.SetActive(false);
        yield return new WaitForSeconds(15f);
        this.mouse.SetActive(false);
        // A fresh coroutine takes over and this one ends, so only one cycle runs at a time.
        StartCoroutine(this.MachineSceneLoop());
    }

    /// <summary>
    /// Only the main menu's text objects get the bitter font; in-game menus keep theirs.
    /// </summary>
    private void ChangeFontToRussian()
    {
        if (mainMenu)
        {
            this.pressAnyKey.GetComponent<UnityEngine.UI.Text>().font = this.bitter;
            this.changeUserText.GetComponent<UnityEngine.UI.Text>().font = this.bitter;
            this.continueText.GetComponent<UnityEngine.UI.Text>().font = this.bitter;
            this.newGameText.GetComponent<UnityEngine.UI.Text>().font = this.bitter;
            this.settingsText.GetComponent<UnityEngine.UI.Text>().font = this.bitter;
            this.creditsText.GetComponent<UnityEngine.UI.Text>().font = this.bitter;
            this.quitText.GetComponent<UnityEngine.UI.Text>().font = this.bitter;
        }
    }

    IEnumerator DelayButtonHighlight()
    {
        yield return new WaitForSeconds(.1f);
    }

    void DeSelectAllMenuButtons()
    {
        foreach(GameObject button in MainMenuButtons)
        {
            button.GetComponent<UnityEngine.UI.Selectable>().enabled = false;
            button.GetComponent<UnityEngine.UI.Selectable>().enabled = true;
        }
    }

    bool UsingController()
    {
        string[] activeJoysticks;
        activeJoysticks = Input.GetJoystickNames();
        for (int i = 0; i < activeJoysticks.Length; i++)
        {
            if (activeJoysticks[i].ToLower() == "controller (xbox one for windows)" || activeJoysticks[i].ToLower() == "windows.xbox.input.gamepad")
            {
                return true;
            }
        }


        return false;
    }

    /// <summary>
    /// Reads button releases each frame. A frees the player in game scenes when needToFreePlayer is
    /// set, and B or the D key backs out of the scene select to the main menu buttons.
    /// </summary>
    void Update()
    {
        if (Input.GetButtonUp("A")
            && needToFreePlayer == true
            && mainMenu == false)
        {
            FreePlayer();
        }

        if (Input.GetButtonUp("B") || Input.GetKeyUp(KeyCode.D))
        {
            if (showingSceneSelect == true)
            {
                this.SceneMenu.SetActive(false);
                this.mainMenuButtonCanvas.SetActive(true);
                this.levelSelectButtons.SetActive(false);
                this.showingSceneSelect = false;
                foreach (GameObject button in MainMenuButtons)
                {
                    button.SetActive(true);
                    // Selecting the new game button gives gamepad navigation a starting point on
                    // the restored buttons.
                    UnityEngine.UI.Selectable theButton = newGameButton.GetComponent<UnityEngine.UI.Selectable>();
                    theButton.Select();
                }

            }
        }
    }

    public void SetToOnHover()
    {
        this.currentCursor = this.onHoverCursor;
    }

    public void SetToRegular()
    {
        this.currentCursor = this.regularCursor;
    }

    /// <summary>
    /// Swaps the main button canvas for the scene menu and selects the breakfast button, so gamepad
    /// navigation starts on it.
    /// </summary>
    public void ShowSceneSelect()
    {
        this.SceneMenu.SetActive(true);
        this.mainMenuButtonCanvas.SetActive(false);
        UnityEngine.UI.Selectable theButton = breakfastButton.GetComponent<UnityEngine.UI.Selectable>();
        theButton.Select();
        this.showingSceneSelect = true;
        foreach (GameObject button in MainMenuButtons)
        {
            button.SetActive(false);
        }
    }

    /// <summary>
    /// The flag is cleared before unfreezing, so one button release frees the player once. Nothing
    /// is unfrozen while the camera's input checker is disabled.
    /// </summary>
    private void FreePlayer()
    {
        this.needToFreePlayer = false;
        var camInput = Camera.main.GetComponent<CameraInputChecker>();
        if (camInput.enabled)
        {
            camInput.UnFreezePlayer();
            camInput.UnFreezePlayerInput();
        }
    }

    public void PlayShow(GameObject myPlay)
    {
        myPlay.SetActive(true);

    }

    public void PlayHide(GameObject myPlay)
    {
        myPlay.SetActive(false);
    }

    /// <summary>
    /// Draws only when mouse and keyboard is the current input method. The corner is offset by half
    /// the full size, but the drawn size is two thirds of it: with mouse x 100, offset 0 and size
    /// 60, the texture spans x 70 to 110.
    /// </summary>
    void OnGUI()
    {       
        if (this._inputMethodSwitcher.CurrentInputMethod == InputMethod.MouseAndKeyboard && this.currentCursor != null)
        {
            GUI.DrawTexture(new Rect(Event.current.mousePosition.x + cursorOffSetx - cursorSizeX / 2, Event.current.mousePosition.y + cursorOffSety - cursorSizeY / 2, cursorSizeX/1.5f, cursorSizeY/1.5f), this.currentCursor);
        }
    }

    void DisplayMenu()
    {
        inventory = inventoryManager.GetComponent<InventoryManager>();
        inventory.DisplayInventory();
        inventory.ChangeToSettings();
        CursorManager cursorMan = Camera.main.GetComponent<CursorManager>();
        cursorMan.ShowInventoryY(true);
    }

    public void HideMenu()
    {
        inventory = inventoryManager.GetComponent<InventoryManager>();
        inventory.HideInventory();
    }


    /// <summary>
    /// The target scene travels in GameProgress.current.LevelToLoad, which GameData.SetUpProgress
    /// copies after the load, so GameProgress.current must be set.
    /// </summary>
    public void LoadALevel(string LevelToLoad)
    {
        GameProgress.current.LevelToLoad = LevelToLoad;
        Application.LoadLevel("LoadingScene");
    }

    /// <summary>
    /// On the menu scene it broadcasts PreviousGameContinued and loads at once; elsewhere the load
    /// runs only if the player confirms losing unsaved progress.
    /// </summary>
    public void LoadGame()
    {
        if (Application.loadedLevelName == global::Assets.Scripts.GameConstants.MenuScene) {
            Hub.MessageBus.BroadcastMessage((int)MessageTypes.PreviousGameContinued);
            SaveLoad.Load("savedGames.gd");
        } else {
            StartCoroutine(this.ShowLostProgressDialogue(() => {
                SaveLoad.Load("savedGames.gd");
            }));
        }
    }

    public void SaveGame()
    {
        SaveLoad.Save("savedGames.gd");
    }

    /// <summary>
    /// Time.timeScale is global and survives scene loads, so it is reset to 1 before the current
    /// scene reloads.
    /// </summary>
    public void ReLoadLevel()
    {
        Time.timeScale = 1.0f;
        Application.LoadLevel(Application.loadedLevelName);
    }

    /// <summary>
    /// With the continue button inactive a new game starts at once; otherwise the overwrite warning
    /// decides.
    /// </summary>
    public void NewGame()
    {
        if (!continueButton.activeSelf)
        {
            this.GoToNewGame();
        }
        else
        {
            StartCoroutine(this.ShowNewGameWarning());
        }
        Cursor.visible = false;
    }

    /// <summary>
    /// While a dialogue is open, the main menu buttons' Selectable components are disabled so input
    /// cannot move to them; closing re-enables them. A null button array leaves things unchanged.
    /// </summary>
    public void HandleMessage<T>(int messageType, T data)
        where T : struct
    {
        if (messageType == (int)MessageTypes.ModalDialogueOpened) {
            if (this.MainMenuButtons == null) {
                return;
            }
            foreach (GameObject button in this.MainMenuButtons) {
                button.GetComponent<UnityEngine.UI.Selectable>().enabled = false;
            }
        } else if (messageType == (int)MessageTypes.ModalDialogueClosed) {
            if (this.MainMenuButtons == null) {
                return;
            }
            foreach (GameObject button in this.MainMenuButtons) {
                button.GetComponent<UnityEngine.UI.Selectable>().enabled = true;
            }
        }
    }

    /// <summary>
    /// Replaces all progress with a fresh object that carries the chosen start level, a new session
    /// id and zero play time, broadcasts NewGameStarted, then loads the loading scene.
    /// Time.timeScale is reset because it is global and survives the load.
    /// </summary>
    private void GoToNewGame()
    {
        Time.timeScale = 1.0f;
        GameProgress.current = new GameProgress();
        GameProgress.current.LevelToLoad = this.levelToLoad;
        GameProgress.current.SessionID = Guid.NewGuid();
        GameProgress.current.steamPlaythroughTime = 0;
        Hub.MessageBus.BroadcastMessage((int)MessageTypes.NewGameStarted);

        this.LoadLevel();
    }

    private void LoadLevel()
    {
        Application.LoadLevel("LoadingScene");
    }

    /// <summary>
    /// Asks first; only on Yes is GameQuit broadcast and the menu scene loaded.
    /// </summary>
    public void QuitToMenu()
    {
        StartCoroutine(this.ShowLostProgressDialogue(() =>
        {
            Hub.MessageBus.BroadcastMessage((int)MessageTypes.GameQuit);
            Application.LoadLevel("Menu");
        }));
    }

    /// <summary>
    /// Goes through the loading scene with Credits as the target, like LoadALevel.
    /// </summary>
    public void GoToCredits()
    {
        GameProgress.current.LevelToLoad = "Credits";
        Application.LoadLevel("LoadingScene");
    }

    public void QuitApplication()
    {
        Application.Quit();
    }

    /// <summary>
    /// Opens a yes/no dialogue in the current language and waits for it with time stopped. The
    /// opened and closed broadcasts bracket the dialogue, so HandleMessage disables the menu
    /// buttons meanwhile. A new game starts only on Yes; any other result just closes the dialogue.
    /// </summary>
    private IEnumerator ShowNewGameWarning()
    {
        Hub.MessageBus.BroadcastMessage((int)MessageTypes.ModalDialogueOpened);

        string warning = string.Empty;
        string yes = string.Empty;
        string no = string.Empty;
        if (this._settings.CurrentLanguage == Language.English) {
            warning = "Do you want to overwrite the saved data?";
            yes = "Yes";
            no = "No";
        } else if (this._settings.CurrentLanguage == Language.Spanish) {
            warning = "¿Quieres sobrescribir estos datos guardados?";
            yes = "Sí";
            no = "No";
        } else if (this._settings.CurrentLanguage == Language.French) {
            warning = "Écraser ces données sauvegardées?";
            yes = "Oui";
            no = "Non";
        } else if (this._settings.CurrentLanguage == Language.German) {
            warning = "Möchtest due diese gespeicherten Daten überschreiben?";
            yes = "Ja";
            no = "Nein";
        } else if (this._settings.CurrentLanguage == Language.Russian) {
            warning = "перезаписать сохраненные данные?";
            yes = "Да";
            no = "Нет";
        } else if (this._settings.CurrentLanguage == Language.Portuguese) {
            warning = "Deseja substituir esses dados salvos?";
            yes = "Sim";
            no = "Não";
        }

        ModalDialogue dialogue = this._modalDialogueFactory.Create();
        // Moves the dialogue to the scene root; with worldPositionStays false its local position,
        // rotation and scale are kept.
        dialogue.transform.SetParent(null, false);
        dialogue.Show(warning, yes, no);

        // At time scale 0, gameplay and WaitForSeconds stop, but yield return null still resumes
        // each frame, so the loop below keeps polling.
        Time.timeScale = 0f;

        while (dialogue.IsActive) {
            yield return null;
        }

        // Time is restored before the result is acted on, so the new game does not start paused.
        Time.timeScale = 1f;

        if (dialogue.Result == ModalDialogueResult.Yes) {
            this.GoToNewGame();
        }

        // The dialogue is destroyed after the choice is handled, whatever the result.
        GameObject.Destroy(dialogue.gameObject);

        Hub.MessageBus.BroadcastMessage((int)MessageTypes.ModalDialogueClosed);
    }

    /// <summary>
    /// Same flow as the new game warning, but the action comes in as a callback that runs only on
    /// Yes. It is used before loading a save outside the menu scene and before quitting to the
    /// menu.
    /// </summary>
    private IEnumerator ShowLostProgressDialogue(System.Action callback)
    {
        Hub.MessageBus.BroadcastMessage((int)MessageTypes.ModalDialogueOpened);

        string warning = string.Empty;
        string yes = string.Empty;
        string no = string.Empty;
        if (this._settings.CurrentLanguage == Language.English) {
            warning = "You will lose any unsaved progress. Are you sure?";
            yes = "Yes";
            no = "No";
        } else if (this._settings.CurrentLanguage == Language.Spanish) {
            warning = "Perderás los avances no guardados. ¿Estás seguro?";
            yes = "Sí";
            no = "No";
        } else if (this._settings.CurrentLanguage == Language.French) {
            warning = "Vous perdrez votre progression non sauvegardée. Continuer\u00A0?";
            yes = "Oui";
            no = "Non";
        } else if (this._settings.CurrentLanguage == Language.German) {
            warning = "Nicht gespeicherte Fortschritte gehen verloren. Bist du sicher?";
            yes = "Ja";
            no = "Nein";
        } else if (this._settings.CurrentLanguage == Language.Russian) {
            warning = "Весь несохраненный прогресс будет утерян. Вы уверены?";
            yes = "Да";
            no = "Нет";
        } else if (this._settings.CurrentLanguage == Language.Portuguese) {
            warning = "Você perderá todo progresso não salvo. Tem certeza?";
            yes = "Sim";
            no = "Não";
        }

        ModalDialogue dialogue = this._modalDialogueFactory.Create();
        dialogue.transform.SetParent(null, false);
        dialogue.Show(warning, yes, no);

        Time.timeScale = 0f;
        
        while (dialogue.IsActive) {
            yield return null;
        }

        Time.timeScale = 1f;
        // Also clears the global audio pause, so sound plays after the dialogue closes even if it
        // was paused before it opened.
        AudioListener.pause = false;

        if (dialogue.Result == ModalDialogueResult.Yes) {
            callback();
        }

        GameObject.Destroy(dialogue.gameObject);

        Hub.MessageBus.BroadcastMessage((int)MessageTypes.ModalDialogueClosed);
    }
}
