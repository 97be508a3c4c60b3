/*
 * Keeps the Text component on this object in the font that matches the current language. The font
 * is applied at Start and again on every LanguageChanged message, until OnDestroy unsubscribes.
 */
using Assets.Scripts;
using Assets.Scripts.App;
using Pewter.Core.Messaging;
using Pewter.Core;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class FontAdjuster : MonoBehaviour, IMessageSubscriber
{
    [SerializeField]
    Font frank;
    [SerializeField]
    Font bitter;

    [Inject]
    GameSettings _gameSettings;

    void Start()
    {
        Hub.MessageBus.Subscribe((int)MessageTypes.LanguageChanged, this);

        ChangeFont();
    }

    public void HandleMessage<T>(int messageType, T data) where T : struct
    {
        if (messageType == (int)MessageTypes.LanguageChanged) {
            ChangeFont();
        }
    }

    static void __Compile()
    {
        new Sentence().HandleMessage<Language>(-1, Language.English);
    }

    /// <summary>
    /// Russian uses bitter and every other language uses frank. The Text component is looked up on
    /// each call, so it must sit on this same GameObject.
    /// </summary>
    public void ChangeFont()
    {
        if(_gameSettings.CurrentLanguage == Language.Russian)
        {
            GetComponent<Text>().font = bitter;
        }

        else
        {
            GetComponent<Text>().font = frank;
        }
    }

    public void OnDestroy()
    {
        Hub.MessageBus.Unsubscribe((int)MessageTypes.LanguageChanged, this);
    }
}
