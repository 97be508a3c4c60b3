/*
 * Drives an options panel whose sliders and toggle take their starting values from the injected
 * GameSettings and write every change straight back into it, with the settings saved when the
 * panel is destroyed. Language choices all go through SetLanguageOptions, which swaps the label
 * fonts between the Russian and non-Russian sets, ticks the chosen language's toggle and stores
 * the language. Message-bus notifications about input method, the in-game menu and modal dialogues
 * show or hide gamepad hint images and enable or disable the controls. Several decisions, such as
 * what the B button does, depend on how many active objects are tagged ModalDialogue at that
 * moment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pewter.Core;
using Pewter.Core.Messaging;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Utils;
using Zenject;

namespace Assets.Scripts.App
{
    public class GameSettingsUI : MonoBehaviour, IMessageSubscriber
    {
        [SerializeField] private Slider _musicVolumeSlider;
        [SerializeField] private Slider _sfxVolumeSlider;
        [SerializeField] private Slider _dialogueVolumeSlider;
        [SerializeField] private Toggle _subtitlesOnToggle;
        [SerializeField] private GameObject backButton;
        [SerializeField] private GameObject inputBlockingPanel;

        /// <summary>
        /// Deselected handlers apply this colour and Selected handlers apply the next one.
        /// </summary>
        private Color _deselectedTextColour = new Color(0.69f, 0.57f, 0.19f, 255);
        private Color _selectedTextColour = new Color(0.9f, 0.9f, 0.9f, 255);

        /// <summary>
        /// Holds the last InputMethodChanged payload; until a message arrives it is the enum's
        /// default value, which decides whether slider focus shows the gamepad hints.
        /// </summary>
        private InputMethod _currentInputMethod;

        /// <summary>
        /// Set in Start when three ModalDialogue objects are active, and lets B still close this
        /// panel when Update later sees more than two.
        /// </summary>
        private bool twoSettingsOpen;

        /// <summary>
        /// Start skips loading values into the controls when this is null.
        /// </summary>
        [Inject] private GameSettings _settings;

        [SerializeField] private GameObject optionsWord;
        [SerializeField] private GameObject subtitlesWord;
        [SerializeField] private GameObject musicWord;
        [SerializeField] private GameObject voiceWord;
        [SerializeField] private GameObject sfxWord;
        [SerializeField] private GameObject backWord;

        [SerializeField] private string[] englishWords;
        [SerializeField] private string[] frenchWords;
        [SerializeField] private string[] germanWords;
        [SerializeField] private string[] spanishWords;
        [SerializeField] private string[] russianWords;
        [SerializeField] private string[] portugueseWords;

        /// <summary>
        /// ChangeFontToRussian puts bitter on every label, while ChangeFontToNotRussian puts frank
        /// on the options and back words and poetson on the rest.
        /// </summary>
        [SerializeField] private Font frank;
        [SerializeField] private Font bitter;
        [SerializeField] private Font poetson;

        /// <summary>
        /// Raised from OnDestroy, so subscribers hear about every way this panel goes away, not
        /// only the Back button.
        /// </summary>
        public event EventHandler MenuClosed;

        public Slider MusicVolumeSlider
        {
            get { return _musicVolumeSlider; }
            set { _musicVolumeSlider = value; }
        }

        public Slider SfxVolumeSlider
        {
            get { return _sfxVolumeSlider; }
            set { _sfxVolumeSlider = value; }
        }

        public Slider DialogueVolumeSlider
        {
            get { return _dialogueVolumeSlider; }
            set { _dialogueVolumeSlider = value; }
        }

        public Toggle SubtitlesOnToggle
        {
            get { return _subtitlesOnToggle; }
            set { _subtitlesOnToggle = value; }
        }

        public void Start()
        {

          // Hides the LB/RB hint images at once, because a zero duration applies the change
          // immediately, so they appear only when a slider gains focus under gamepad input. Union
          // drops any object returned by both searches.
          foreach(var image in gameObject.FindGameObjectsWithComponent<Image>("LB").Union(gameObject.FindGameObjectsWithComponent<Image>("RB")).Select(g => g.GetComponent<Image>()))
          {
            image.CrossFadeAlpha(0, 0, true);
          }

          if (_settings != null)
          {
            // The values are set before the listeners below are attached, so this initial load
            // does not fire the On...Changed handlers and write the same values back.
            MusicVolumeSlider.value = _settings.MusicVolume;
            SfxVolumeSlider.value = _settings.SfxVolume;
            DialogueVolumeSlider.value = _settings.DialogueVolume;
            SubtitlesOnToggle.isOn = _settings.SubtitlesOn;
            // When the system language is in use, no language toggle is ticked here. Otherwise the
            // matching Selected method ticks its toggle, sets the fonts and stores the same
            // language again.
            if (_settings.UseSystemLanguage == false)
            {
              switch (_settings.CurrentLanguage)
              {
                case Language.English:
                    EnglishLanguageSelected(FindLanguageGameObject("English"));
                    break;
                case Language.French:
                    FrenchLanguageSelected(FindLanguageGameObject("French"));
                    break;
                case Language.German:
                    GermanLanguageSelected(FindLanguageGameObject("German"));
                    break;
                case Language.Spanish:
                    SpanishLanguageSelected(FindLanguageGameObject("Spanish"));
                    break;
                case Language.Portuguese:
                    PortugueseLanguageSelected(FindLanguageGameObject("Portuguese"));
                    break;
                case Language.Russian:
                    RussianLanguageSelected(FindLanguageGameObject("Russian"));
                    break;
              }
            }

            // This runs whether or not UseSystemLanguage is set, so a stored Russian language
            // always gets the bitter font.
            if (_settings.CurrentLanguage == Language.Russian)
            {
                ChangeFontToRussian();
            }
          }

          // From here on, every slider or toggle change is written straight into _settings.
          MusicVolumeSlider.onValueChanged.AddListener(OnMusicVolumeChanged);
          SfxVolumeSlider.onValueChanged.AddListener(OnSfxVolumeChanged);
          DialogueVolumeSlider.onValueChanged.AddListener(OnDialogueVolumeChanged);
          SubtitlesOnToggle.onValueChanged.AddListener(OnSubtitlesSettingChanged);

          // Camera.main must exist. With a controller in use, the subtitles toggle is focused now
          // and again 0.1 s later by DelaySelect.
          if(Camera.main.GetComponent<CursorManager>() != null)
          {
              if(Camera.main.GetComponent<CursorManager>().FindIfControllerIsBeingUsed())
              {
                StartCoroutine(DelaySelect());
                _subtitlesOnToggle.GetComponent<Selectable>().Select();
              }
          }

          Hub.MessageBus.Subscribe((int)MessageTypes.InputMethodChanged, this);
          Hub.MessageBus.Subscribe((int)MessageTypes.InGameMenuOpened, this);
          Hub.MessageBus.Subscribe((int)MessageTypes.ModalDialogueClosed, this);

          // Three active ModalDialogue objects at start is the case that the else branch of the B
          // handling in Update relies on.
          if(GameObject.FindGameObjectsWithTag("ModalDialogue").Length == 3)
          {
            twoSettingsOpen = true;
          }
        }

        /// <summary>
        /// This assumes the fixed child path InputBlockingPanel/Panel/Language/&lt;name&gt;.
        /// Transform.Find returns null for a missing path, so .gameObject would throw.
        /// </summary>
        private GameObject FindLanguageGameObject(string language)
        {
          return transform.Find("InputBlockingPanel/Panel/Language/" + language).gameObject;
        }

        /// <summary>
        /// WaitForSeconds uses scaled time, so with a time scale of zero this selection never
        /// happens.
        /// </summary>
        private IEnumerator DelaySelect()
        { 
            yield return new WaitForSeconds(0.1f);
            EventSystem.current.SetSelectedGameObject(_subtitlesOnToggle.gameObject);
        }

        public void Update()
        {
          // B handling depends on the active ModalDialogue count. At two or fewer, OnBackClicked
          // runs unless the inventory is shown, and a count of one runs it as well. At exactly
          // two, the continue button is focused and the object destroyed. Above two, the panel
          // closes only when twoSettingsOpen was set in Start.
          if (Input.GetButtonUp("B"))
          {

            if(GameObject.FindGameObjectsWithTag("ModalDialogue").Length <=2)
            {
                if(Camera.main.GetComponent<CursorManager>().inventoryOnDisplay == false)
                {
                    OnBackClicked();
                }

                // Destroy is deferred to the end of the frame, so this object is still counted by
                // these later checks in the same Update.
                if(GameObject.FindGameObjectsWithTag("ModalDialogue").Length == 1)
                {
                  OnBackClicked();
                }

                if(GameObject.FindGameObjectsWithTag("ModalDialogue").Length == 2)
                {
                  SelectSettingsButton();
                  Destroy(gameObject);
                }
            }
            else
            {
                if(twoSettingsOpen == true)
                {
                  SelectSettingsButton();
                  OnBackClicked();
                }
            }
          }

          // The shoulder buttons nudge whichever focused object has a Slider on itself or its
          // children.
          var go = EventSystem.current.currentSelectedGameObject;

          if (go == null)
          {
              return;
          }

          var component = go.GetComponentInChildren<Slider>();

          if (component != null)
          {
              if (Input.GetButtonDown("RB"))
              {
                  // Slider clamps to its min and max, so with a 0 to 1 range, 0.95 plus 0.1 gives
                  // 1. The change fires onValueChanged, which updates _settings.
                  component.value += 0.1f;
              }
              else if (Input.GetButtonDown("LB"))
              {
                  component.value -= 0.1f;
              }
          }
        }

        public void OnDestroy()
        {
            // The event is copied to a local so that a handler removed between the null check and
            // the call cannot leave it null.
            var handler = MenuClosed;
            if (handler != null) handler(this, EventArgs.Empty);
            SelectSettingsButton();
            // These mirror the three Subscribe calls in Start.
            Hub.MessageBus.Unsubscribe((int) MessageTypes.InputMethodChanged, this);
            Hub.MessageBus.Unsubscribe((int)MessageTypes.InGameMenuOpened, this);
            Hub.MessageBus.Unsubscribe((int)MessageTypes.ModalDialogueClosed, this);
            // Saving here persists the changes however the panel was closed.
            Hub.Platform.SaveSettings(_settings);
        }

        /// <summary>
        /// Public language handlers each pass the clicked language object so that its child Toggle
        /// gets ticked. Only Russian requests the bitter font.
        /// </summary>
        public void EnglishLanguageSelected(GameObject go)
        {
            SetLanguageOptions(false, go, Language.English);
        }

        public void FrenchLanguageSelected(GameObject go)
        {
            SetLanguageOptions(false, go, Language.French);
        }

        public void GermanLanguageSelected(GameObject go)
        {
            SetLanguageOptions(false, go, Language.German);
        }

        public void SpanishLanguageSelected(GameObject go)
        {
            SetLanguageOptions(false, go, Language.Spanish);
        }

        public void RussianLanguageSelected(GameObject go)
        {
            SetLanguageOptions(true, go, Language.Russian);
        }

        public void PortugueseLanguageSelected(GameObject go)
        {
            SetLanguageOptions(false, go, Language.Portuguese);
        }

        /// <summary>
        /// The change handlers attached in Start update _settings immediately, and saving is left
        /// to OnDestroy.
        /// </summary>
        public void OnMusicVolumeChanged(float value)
        {
          _settings.MusicVolume = value;
        }

        public void OnSfxVolumeChanged(float value)
        {
          _settings.SfxVolume = value;
        }

        public void OnDialogueVolumeChanged(float value)
        {
          _settings.DialogueVolume = value;
        }

        public void OnSubtitlesSettingChanged(bool value)
        {
          _settings.SubtitlesOn = value;
        }

        public void OnBackClicked()
        {

          // The in-game menu is optional, and without it the panel simply destroys itself.
          GameObject menu = GameObject.FindGameObjectWithTag("InGameMenu");

          if (menu != null)
          {
              var gm = menu.GetComponent<InGameMenu>();
              gm.HideShowSavingIcon();

              if(Camera.main.GetComponent<CursorManager>().FindIfControllerIsBeingUsed())
              {
                gm.SelectSettingsButton();
              }

          }
          // OnDestroy then raises MenuClosed, calls SelectSettingsButton and saves the settings.
          Destroy(gameObject);
        }

        /// <summary>
        /// Focuses the object tagged ContinueButton, making it interactable first. The sound plays
        /// even when no such object exists.
        /// </summary>
        private void SelectSettingsButton()
        {
            PlayAudio();
            GameObject buttonToSelect = GameObject.FindGameObjectWithTag("ContinueButton");

            if(buttonToSelect != null)
            {
                buttonToSelect.GetComponent<Selectable>().interactable = true;
                buttonToSelect.GetComponent<Selectable>().Select();
            }
        }

        public void OnSliderSelected(GameObject slider)
        {
            PlayAudio();
          // The label is a sibling named Label under the slider's parent. The gamepad hints are
          // shown only under gamepad input.
          slider.transform.parent.FindChild("Label").GetComponent<Text>().color = _selectedTextColour;
          if (_currentInputMethod == InputMethod.Gamepad)
          {
              CrossFadeGamepadButtons(slider.GetComponent<Slider>(), 1);
          }
        }

        public void OnSliderDeselected(GameObject slider)
        {
            slider.transform.parent.FindChild("Label").GetComponent<Text>().color = _deselectedTextColour;
          if (_currentInputMethod == InputMethod.Gamepad)
          {
              CrossFadeGamepadButtons(slider.GetComponent<Slider>(), 0);
          }
        }

        public void OnSubtitlesSelected(GameObject subtitles)
        {
            PlayAudio();
            // Here Label is a direct child of the toggle, unlike the sliders' sibling label.
            subtitles.transform.FindChild("Label").GetComponent<Text>().color = _selectedTextColour;
        }

        public void OnSubtitlesDeselected(GameObject subtitles)
        {
            subtitles.transform.FindChild("Label").GetComponent<Text>().color = _deselectedTextColour;
        }

        public void OnLanguageHighlighted(GameObject language)
        {
            PlayAudio();
            // The language object itself carries the Text component.
            language.transform.GetComponent<Text>().color = _selectedTextColour;
        }

        public void OnLanguageDeHighlighted(GameObject language)
        {
            language.transform.GetComponent<Text>().color = _deselectedTextColour;
        }

        private void ChangeFontToRussian()
        {
            optionsWord.GetComponent<Text>().font = bitter;
            subtitlesWord.GetComponent<Text>().font = bitter;
            musicWord.GetComponent<Text>().font = bitter;
            voiceWord.GetComponent<Text>().font = bitter;
            sfxWord.GetComponent<Text>().font = bitter;
            backWord.GetComponent<Text>().font = bitter;

            // The Language label is optional in the hierarchy, unlike the six word objects, which
            // must all be assigned.
            Transform language = transform.Find("InputBlockingPanel/Panel/Language/Label");

            if (language != null)
            {
              language.GetComponent<Text>().font = bitter;
            }
        }

        private void ChangeFontToNotRussian()
        {
            optionsWord.GetComponent<Text>().font = frank;
            subtitlesWord.GetComponent<Text>().font = poetson;
            musicWord.GetComponent<Text>().font = poetson;
            voiceWord.GetComponent<Text>().font = poetson;
            sfxWord.GetComponent<Text>().font = poetson;
            backWord.GetComponent<Text>().font = frank;

            Transform language = transform.Find("InputBlockingPanel/Panel/Language/Label");

            if (language != null)
            {
              language.GetComponent<Text>().font = poetson;
            }
        }

        public void OnBackSelected(GameObject button)
        {
            PlayAudio();
            // The back button's caption is a child named Text.
            button.transform.FindChild("Text").GetComponent<Text>().color = _selectedTextColour;
        }

        public void OnBackDeselected(GameObject button)
        {
            button.transform.FindChild("Text").GetComponent<Text>().color = _deselectedTextColour;
        }

        public void HandleMessage<T>(int messageType, T data) where T : struct
        {
          if(messageType == (int)MessageTypes.InputMethodChanged)
          {
            // The payload is unboxed to InputMethod, so this message type must carry an
            // InputMethod, as InputMethodSwitcher broadcasts it. Any other payload type throws
            // InvalidCastException.
            _currentInputMethod = (InputMethod)(object)data;

            // Mouse input fades out every LB/RB hint over 0.1 s. Gamepad input fades in only the
            // hints beside the currently focused slider, if there is one.
            if(_currentInputMethod == InputMethod.MouseAndKeyboard)
            {
              foreach (GameObject go in gameObject.FindGameObjectsWithComponent<Image>("LB").Union(gameObject.FindGameObjectsWithComponent<Image>("RB")))
              {
                go.GetComponent<Image>().CrossFadeAlpha(0, 0.1f, true);
              }
            }
            else
            {
              if(EventSystem.current.currentSelectedGameObject != null && EventSystem.current.currentSelectedGameObject.GetComponentInChildren<Slider>() != null)
              {
                  CrossFadeGamepadButtons(EventSystem.current.currentSelectedGameObject.GetComponentInChildren<Slider>(), 1);
              }
            }
          }

          if(messageType == (int)MessageTypes.InGameMenuOpened)
          {
            // With exactly two active ModalDialogue objects the controls are disabled, and a later
            // ModalDialogueClosed restores them through MakeButtonsWorkAgain.
            if(GameObject.FindGameObjectsWithTag("ModalDialogue").Length == 2)
            {
              StopAllButtonsWorking();
            }
          }

          if(messageType == (int)MessageTypes.ModalDialogueClosed)
          {
            // Controls are re-enabled for any count except zero and two, for example one or three,
            // and focus moves to the subtitles toggle.
            if(GameObject.FindGameObjectsWithTag("ModalDialogue").Length != 0 && GameObject.FindGameObjectsWithTag("ModalDialogue").Length != 2)
            {
              MakeButtonsWorkAgain();
            }
          }
        }

        private void MakeButtonsWorkAgain()
        {
          _musicVolumeSlider.GetComponent<Selectable>().enabled = true;
          _sfxVolumeSlider.GetComponent<Selectable>().enabled = true;
          _dialogueVolumeSlider.GetComponent<Selectable>().enabled = true;
          _subtitlesOnToggle.GetComponent<Selectable>().enabled = true;
          backButton.GetComponent<Selectable>().enabled = true;

          _subtitlesOnToggle.GetComponent<Selectable>().Select();
        }

        private void StopAllButtonsWorking()
        {
          // Only the Selectable components are disabled, so the controls stay visible while they
          // stop responding to navigation and input.
          _musicVolumeSlider.GetComponent<Selectable>().enabled = false;
          _sfxVolumeSlider.GetComponent<Selectable>().enabled = false;
          _dialogueVolumeSlider.GetComponent<Selectable>().enabled = false;
          _subtitlesOnToggle.GetComponent<Selectable>().enabled = false;
          backButton.GetComponent<Selectable>().enabled = false;
        }

        /// <summary>
        /// The parameter named gameObject hides the component's own gameObject property inside this
        /// method. Fonts are swapped first, then the first Toggle under the clicked object is
        /// ticked and the language stored, so an object without a Toggle beneath it throws before
        /// _settings changes.
        /// </summary>
        private void SetLanguageOptions(bool useRussianFont, GameObject gameObject, Language language)
        {
            if(useRussianFont)
            {
                ChangeFontToRussian();
            }
            else
            {
                ChangeFontToNotRussian();
            }
            gameObject.GetComponentInChildren<Toggle>().isOn = true;
            _settings.CurrentLanguage = language;
        }

        private void CrossFadeGamepadButtons(Slider slider, int targetAlpha)
        {
          // The hints live in a sibling named GamepadButtons. GetComponentsInChildren also
          // includes an Image on that object itself, at least two Images are required, and only
          // the first two are faded.
          Image[] gamepadButtons = slider.gameObject.GetComponent<RectTransform>().parent.FindChild("GamepadButtons").GetComponentsInChildren<Image>();
          gamepadButtons[0].CrossFadeAlpha(targetAlpha, 0.1f, true);
          gamepadButtons[1].CrossFadeAlpha(targetAlpha, 0.1f, true);
        }

        private void PlayAudio()
        {
          // Sound is optional, and nothing plays when this object has no AudioSource.
          AudioSource source = GetComponent<AudioSource>();
          
          if (source != null)
          {
              source.Play();
          }
        }

        /// <summary>
        /// Zenject factory type for creating panels with their [Inject] members filled.
        /// </summary>
        public class Factory : Factory<GameSettingsUI>
        {
        }
    }
}
