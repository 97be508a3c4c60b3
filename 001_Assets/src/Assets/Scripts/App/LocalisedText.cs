/*
 * A UI Text that treats its authored text as a lookup key, replacing it with the StringLocaliser
 * translation when play starts and again on each LanguageChanged message.
 */
using System;
using Assets.Scripts.App.Localisation;
using UnityEngine;
using UnityEngine.UI;
using Pewter.Core.Messaging;
using Pewter.Core;
using Zenject;

namespace Assets.Scripts.App
{
    [Serializable]
    public class LocalisedText : Text, IMessageSubscriber
    {
        [Inject] private StringLocaliser _stringLocaliser;
        private string _originalText;

        protected override void Start()
        {
            // The text is kept untranslated so that each language change translates from the
            // original key rather than from text already translated.
            _originalText = text;

            // This is skipped outside play mode, so the editor keeps showing the authored text.
            if (Application.isPlaying)
            {
                text = _stringLocaliser.Translate(text);
                Hub.MessageBus.Subscribe((int) MessageTypes.LanguageChanged, this);
            }

            base.Start();
        }

        protected override void OnDestroy()
        {
            // This also runs in edit mode, where Start never subscribed.
            Hub.MessageBus.Unsubscribe((int)MessageTypes.LanguageChanged, this);
            base.OnDestroy();
        }

        public void HandleMessage<T>(int messageType, T data) where T : struct
        {
            if (messageType == (int)MessageTypes.LanguageChanged)
            {
              text = _stringLocaliser.Translate(_originalText);
            }
        }
    }
}
