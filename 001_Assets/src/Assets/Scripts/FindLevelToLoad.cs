/*
 * Runs on the loading screen. It sets four localized loading labels, carrying zero to three
 * trailing dots, in the right font for the language. It then loads the next scene in the
 * background and holds back activation while a modal dialogue is open. The next scene is
 * GameProgress.current.LevelToLoad, or the menu scene when that is empty, and the game is saved
 * first unless the target is the menu or credits. Modal state arrives through the message bus, so
 * the subscriptions in Start and OnDestroy must stay paired.
 */
using Pewter.Core;
using Pewter.Core.Messaging;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Assets.Scripts;
using Zenject;
using Assets.Scripts.App;

public class FindLevelToLoad : MonoBehaviour, IMessageSubscriber
{
    public GameObject morningText, toBeContinued;

    [Inject]
    private GameSettings _settings;

    public GameObject loadingButton1, loadingButton2, loadingButton3, loadingButton4;
    public Font frank, bitter;

    bool _modalDialogueOpen = false;

    void Start()
    {
        Hub.MessageBus.Subscribe((int)MessageTypes.ModalDialogueOpened, this);
        Hub.MessageBus.Subscribe((int)MessageTypes.ModalDialogueClosed, this);

        // Creates an empty progress object when none exists, so BackgroundLoad can read
        // LevelToLoad without a null check; an empty LevelToLoad then falls back to the menu.
        if (GameProgress.current == null)
        {
            GameProgress.current = new GameProgress();
        }

        // Setting menu text based on language
        
        if (_settings.CurrentLanguage == Language.English)
        {
            loadingButton1.GetComponent<Text>().text = "Loading";
            loadingButton2.GetComponent<Text>().text = "Loading.";
            loadingButton3.GetComponent<Text>().text = "Loading..";
            loadingButton4.GetComponent<Text>().text = "Loading...";
            ChangeToNonRussianFont();
        }

        else if (_settings.CurrentLanguage == Language.Spanish)
        {
            loadingButton1.GetComponent<Text>().text = "Cargando";
            loadingButton2.GetComponent<Text>().text = "Cargando.";
            loadingButton3.GetComponent<Text>().text = "Cargando..";
            loadingButton4.GetComponent<Text>().text = "Cargando...";
            ChangeToNonRussianFont();
        }

        else if (_settings.CurrentLanguage == Language.French)
        {
            loadingButton1.GetComponent<Text>().text = "Chargement";
            loadingButton2.GetComponent<Text>().text = "Chargement.";
            loadingButton3.GetComponent<Text>().text = "Chargement..";
            loadingButton4.GetComponent<Text>().text = "Chargement...";
            ChangeToNonRussianFont();
        }

        else if (_settings.CurrentLanguage == Language.German)
        {
            loadingButton1.GetComponent<Text>().text = "Lädt";
            loadingButton2.GetComponent<Text>().text = "Lädt.";
            loadingButton3.GetComponent<Text>().text = "Lädt..";
            loadingButton4.GetComponent<Text>().text = "Lädt...";
            ChangeToNonRussianFont();
        }

        else if (_settings.CurrentLanguage == Language.Russian)
        {
            ChangeToRussianFont();
            loadingButton1.GetComponent<Text>().text = "Загрузка";
            loadingButton2.GetComponent<Text>().text = "Загрузка.";
            loadingButton3.GetComponent<Text>().text = "Загрузка..";
            loadingButton4.GetComponent<Text>().text = "Загрузка...";
        }

        else if (_settings.CurrentLanguage == Language.Portuguese)
        {
            ChangeToNonRussianFont();
            loadingButton1.GetComponent<Text>().text = "Carregando";
            loadingButton2.GetComponent<Text>().text = "Carregando.";
            loadingButton3.GetComponent<Text>().text = "Carregando..";
            loadingButton4.GetComponent<Text>().text = "Carregando...";
        }

        StartCoroutine(BackgroundLoad());
    }

    public void OnDestroy()
    {
        Hub.MessageBus.Unsubscribe((int)MessageTypes.ModalDialogueOpened, this);
        Hub.MessageBus.Unsubscribe((int)MessageTypes.ModalDialogueClosed, this);
    }

    void ChangeToRussianFont()
    {
        loadingButton1.GetComponent<Text>().font = bitter;
        loadingButton2.GetComponent<Text>().font = bitter;
        loadingButton3.GetComponent<Text>().font = bitter;
        loadingButton4.GetComponent<Text>().font = bitter;
    }

    void ChangeToNonRussianFont()
    {
        loadingButton1.GetComponent<Text>().font = frank;
        loadingButton2.GetComponent<Text>().font = frank;
        loadingButton3.GetComponent<Text>().font = frank;
        loadingButton4.GetComponent<Text>().font = frank;
    }

    IEnumerator BackgroundLoad()
    {
        string level = GameConstants.MenuScene;
        if (!string.IsNullOrEmpty(GameProgress.current.LevelToLoad))
        {
            // The chained assignment also stores the level as currentLevel before the save below
            // runs.
            level = GameProgress.current.currentLevel = GameProgress.current.LevelToLoad;
        }

        // Writes savedGames.gd only when LevelToLoad names a scene other than the menu or credits;
        // an empty LevelToLoad skips the save.
        if (!string.IsNullOrEmpty(GameProgress.current.LevelToLoad) && GameProgress.current.LevelToLoad != GameConstants.MenuScene && GameProgress.current.LevelToLoad != GameConstants.Credits)
        {
            SaveLoad.Save("savedGames.gd");
        }

        AsyncOperation async = SceneManager.LoadSceneAsync(level);
        // While activation is disabled, Unity holds progress at 0.9. The first loop therefore
        // waits for loading to finish, and the second delays the switch until no modal dialogue is
        // open.
        async.allowSceneActivation = false;
        while (async.progress < 0.9f)
        {
            yield return null;
        }

        while (_modalDialogueOpen)
        {
            yield return null;
        }

        async.allowSceneActivation = true;
    }

    /// <summary>
    /// After 0.5 s, loads LevelToLoad synchronously, or the scene named Menu when LevelToLoad
    /// equals the empty string.
    /// </summary>
    IEnumerator DelayLoading()
    {
        yield return new WaitForSeconds(0.5f);
        if (GameProgress.current.LevelToLoad != string.Empty)
        {
            GameProgress.current.currentLevel = GameProgress.current.LevelToLoad;
            Application.LoadLevel(GameProgress.current.LevelToLoad);
        }

        else
        {
            Application.LoadLevel("Menu");
        }
    }

    /// <summary>
    /// A single flag rather than a count: any Closed message clears it, even if several Opened
    /// messages came before it.
    /// </summary>
    public void HandleMessage<T>(int messageType, T data) where T : struct
    {
        if (messageType == (int)MessageTypes.ModalDialogueOpened)
        {
            _modalDialogueOpen = true;
        }
        else if (messageType == (int)MessageTypes.ModalDialogueClosed)
        {
            _modalDialogueOpen = false;
        }
    }

    public static void __Compile()
    {
        new FindLevelToLoad().HandleMessage<int>(-1, -1);
    }
}
