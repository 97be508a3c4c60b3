/*
 * Wires up an in-game pause menu's four text buttons (settings, save, load, exit) and the
 * inventory's game centre button, once Start has found the scene's InventoryManager and
 * GameMenuManager. Clicks are forwarded to those two managers. Hover and focus events go through
 * SelectButton and DeselectButton, so the InventoryManager does the highlighting. Start also links
 * controller navigation between these buttons and a sibling inventory settings button, loads a
 * level thumbnail, and switches off the game centre button's shadow after a short frame-counted
 * delay. Every handler relies on Start having found both managers.
 */
using Assets.Scripts.App;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections;
using Assets.Scripts.Utils;
using Zenject;

namespace Assets.Scripts
{
    public class InGameMenu : MonoBehaviour
    {
        [SerializeField]
        GameObject _settingsButton;
        [SerializeField]
        GameObject _saveGameButton;
        [SerializeField]
        GameObject _loadGameButton;
        [SerializeField]
        GameObject _exitButton;
        [SerializeField]
        Image _levelImage;
        [SerializeField]
        GameObject savingAnimation;
		
        /// <summary>
        /// Both managers are found by FindObjectOfType in Start; the save handler looks them up
        /// again if they are still null.
        /// </summary>
        InventoryManager _inventoryManager;
        GameMenuManager _gameMenuManager;

        public void Start()
        {
            _inventoryManager = FindObjectOfType<InventoryManager>();
            _gameMenuManager = FindObjectOfType<GameMenuManager>();

            // If either manager is missing, nothing below runs, so no click or hover handler is
            // wired and the buttons do nothing.
            if (_inventoryManager == null || _gameMenuManager == null)
            {
                Debug.LogError("[InGameMenu] The current scene is missing either an InventoryManager or a GameMenuManager but needs one of both for the in game menu to work");
                return;
            }

            SetLevelLoadImage();
            SetNavigation();

            AddOnClickHandler(_settingsButton, OnSettingsButtonClicked);
            AddOnClickHandler(_saveGameButton, OnSaveGameButtonClicked);
            AddOnClickHandler(_loadGameButton, OnLoadGameButtonClicked);
            AddOnClickHandler(_exitButton, OnExitButtonClicked);
            // The game centre button belongs to the InventoryManager, so it can only be reached
            // through that reference after the null check above.
            AddOnClickHandler(_inventoryManager.gameCenterButton, OnGameCentreClicked);

            AddEventTriggers(_settingsButton, OnSettingsButtonSelected, OnSettingsButtonDeselected);
            AddEventTriggers(_saveGameButton, OnSaveGameButtonSelected, OnSaveGameButtonDeselected);
            AddEventTriggers(_loadGameButton, OnLoadGameButtonSelected, OnLoadGameButtonDeselected);
            AddEventTriggers(_exitButton, OnExitButtonSelected, OnExitButtonDeselected);
            AddEventTriggers(_inventoryManager.gameCenterButton, OnGameCentreButtonSelected, OnGameCentreButtonDeselected);
            // Adds a second pair of Select and Deselect entries to the game centre button, on top
            // of those from the line above, and both pairs fire.
            AddEventTriggerToGameCentre(_inventoryManager.gameCenterButton, OnGameCentreButtonSelected, OnGameCentreButtonDeselected);
            StartCoroutine(DelayGameCenter());
        }

        /// <summary>
        /// Counts frames, not seconds: the timer grows by 0.3 per yielded frame, so it passes 5.0
        /// after 17 frames (16 × 0.3 = 4.8 is still below), whatever the frame rate. After that the
        /// game centre button's Shadow is switched off.
        /// </summary>
        IEnumerator DelayGameCenter()
        {
            float timer = 0.0f;
            while (timer < 5.0f)
            {
                timer += 0.3f;
                yield return null;
            }
            _inventoryManager.gameCenterButton.GetComponent<Shadow>().enabled = false;
            Debug.Log("DONE");
        }

        /// <summary>
        /// Looks up the inventory settings button by name as a sibling of this menu, under the same
        /// parent.
        /// </summary>
        void SetNavigation()
        {
            // Make sure we can still navigate between inventory settings button and our options
            var optionsButtonTransform = gameObject.transform.parent.FindChild("SettingsButton");
            if (optionsButtonTransform == null)
            {
                Debug.LogError("[InGameMenu] Couldn't find the inventory settings button. It should be called 'SettingsButton' and be a child of the in-game menu's parent");
                return;
            }

            var optionsButton = optionsButtonTransform.GetComponent<Button>();

             SetNavigationToInventorySettingsButton(_settingsButton, optionsButton);
             SetNavigationToInventorySettingsButton(_saveGameButton, optionsButton);
             SetNavigationToInventorySettingsButton(_loadGameButton, optionsButton);
             SetNavigationToInventorySettingsButton(_exitButton, optionsButton);

            // Set up the button to enter our options
            var navigation = optionsButton.navigation;
            navigation.selectOnLeft = _settingsButton.GetComponent<Button>();
            optionsButton.navigation = navigation;
        }

        /// <summary>
        /// Only selectOnRight changes; the button's other navigation settings are kept because the
        /// whole struct is read first.
        /// </summary>
        void SetNavigationToInventorySettingsButton(GameObject button, Button inventorySettingsButton)
        {
            // Set up the button to exit our options
            var navigation = button.GetComponent<Button>().navigation;
            navigation.selectOnRight = inventorySettingsButton;
            
            // Set navigation back to the in-game top menu object
           button.GetComponent<Button>().navigation = navigation;
        }

        /// <summary>
        /// Expects a Button component on the object. Listeners are added and never removed, so
        /// wiring the same button twice would run the handler twice.
        /// </summary>
        void AddOnClickHandler(GameObject gameObject, UnityAction handler)
        {
            var button = gameObject.GetComponent<Button>();
            button.onClick.AddListener(handler);
        }

        /// <summary>
        /// Clears all four menu buttons at once: text goes back to black and the shadow off, then
        /// each goes through DeselectButton so the InventoryManager is told as well. The game
        /// centre button is not touched here.
        /// </summary>
        public void DeHighlightEachButton()
        {
            _settingsButton.GetComponent<Text>().color = Color.black;
            _settingsButton.GetComponent<Shadow>().enabled = false;
            _saveGameButton.GetComponent<Text>().color = Color.black;
            _saveGameButton.GetComponent<Shadow>().enabled = false;
            _loadGameButton.GetComponent<Text>().color = Color.black;
            _loadGameButton.GetComponent<Shadow>().enabled = false;
            _exitButton.GetComponent<Text>().color = Color.black;
            _exitButton.GetComponent<Shadow>().enabled = false;

            DeselectButton(_settingsButton);
            DeselectButton(_saveGameButton);
            DeselectButton(_loadGameButton);
            DeselectButton(_exitButton);
        }

        /// <summary>
        /// Needs an EventTrigger already on the button, since GetComponent does not add one.
        /// Pointer enter and exit cover the mouse, and Select and Deselect cover keyboard or
        /// controller focus. Both map to the same callback pair, so either input highlights the
        /// button the same way.
        /// </summary>
        void AddEventTriggers(GameObject button, UnityAction<BaseEventData> selectedCallback, UnityAction<BaseEventData> deselectedCallback)
        {
            var eventTrigger = button.GetComponent<EventTrigger>();
             AddEventTrigger(eventTrigger, EventTriggerType.PointerEnter, selectedCallback);
             AddEventTrigger(eventTrigger, EventTriggerType.PointerExit, deselectedCallback);
             AddEventTrigger(eventTrigger, EventTriggerType.Select, selectedCallback);
             AddEventTrigger(eventTrigger, EventTriggerType.Deselect, deselectedCallback);
        }

        void AddEventTriggerToGameCentre(GameObject button, UnityAction<BaseEventData> selectedCallback, UnityAction<BaseEventData> deselectedCallback)
        {
            var eventTrigger = button.GetComponent<EventTrigger>();
             AddEventTrigger(eventTrigger, EventTriggerType.Select, selectedCallback);
             AddEventTrigger(eventTrigger, EventTriggerType.Deselect, deselectedCallback);
        }

        /// <summary>
        /// Each call builds a fresh TriggerEvent with one listener and appends a new entry, leaving
        /// any entries already on the trigger in place.
        /// </summary>
        void AddEventTrigger(EventTrigger eventTrigger, EventTriggerType eventTriggerType, UnityAction<BaseEventData> callback)
        {
            var triggerEvent = new EventTrigger.TriggerEvent();
            triggerEvent.AddListener(callback);
            eventTrigger.triggers.Add(new EventTrigger.Entry { 
                eventID = eventTriggerType, 
                callback = triggerEvent
            });
        }

        void OnSettingsButtonSelected(BaseEventData arg0)
        {
            SelectButton(_settingsButton);
        }

        /// <summary>
        /// Makes the settings button interactable and then focuses it; focusing fires the Select
        /// trigger added in Start, which routes through SelectButton.
        /// </summary>
        public void SelectSettingsButton()
        {
            _settingsButton.GetComponent<Selectable>().interactable = true;
            _settingsButton.GetComponent<Selectable>().Select();
        }


        void OnSettingsButtonDeselected(BaseEventData arg0)
        {
            DeselectButton(_settingsButton);
        }

        void OnGameCentreButtonSelected(BaseEventData arg0)
        {
            SelectButton(_inventoryManager.gameCenterButton);
        }

        void OnGameCentreButtonDeselected(BaseEventData arg0)
        {
            DeselectButton(_inventoryManager.gameCenterButton);
        }

        void OnExitButtonSelected(BaseEventData arg0)
        {
            SelectButton(_exitButton);
        }

        void OnExitButtonDeselected(BaseEventData arg0)
        {
            DeselectButton(_exitButton);
        }

        void OnLoadGameButtonSelected(BaseEventData arg0)
        {
            SelectButton(_loadGameButton);
        }

        void OnLoadGameButtonDeselected(BaseEventData arg0)
        {
            DeselectButton(_loadGameButton);
        }

        void OnSaveGameButtonSelected(BaseEventData arg0)
        {
            SelectButton(_saveGameButton);
        }

        void OnSaveGameButtonDeselected(BaseEventData arg0)
        {
            DeselectButton(_saveGameButton);
        }

        void OnSettingsButtonClicked()
        {
            // while the "clicked button" false you need to adjust the highlighting by hand
            var text = _settingsButton.GetComponent<Text>();
            text.color = Color.black;
            var shadow = _settingsButton.GetComponent<Shadow>();
            shadow.enabled = false;

            _inventoryManager.ShowOptions(_settingsButton);
        }

        /// <summary>
        /// Public, so it can run from elsewhere; it re-finds either manager if still null instead
        /// of relying on Start. The saving icon is restarted first, then the save runs. The
        /// inventory is hidden only when the main camera has a CursorManager that reports it on
        /// display.
        /// </summary>
        public void OnSaveGameButtonClicked()
        {
            HideShowSavingIcon();

            if (_gameMenuManager == null)
            {
                _gameMenuManager = FindObjectOfType<GameMenuManager>();
            }

            _gameMenuManager.SaveGame();
            if (_inventoryManager == null)
            {
                _inventoryManager = FindObjectOfType<InventoryManager>();
            }
            if (Camera.main.GetComponent<CursorManager>() != null && Camera.main.GetComponent<CursorManager>().inventoryOnDisplay)
                _inventoryManager.HideInventory();
        }

        /// <summary>
        /// Turning the object off and then on in one call makes its components receive OnDisable
        /// and then OnEnable, even if the icon was already showing.
        /// </summary>
        public void HideShowSavingIcon()
        {
            savingAnimation.SetActive(false);
            savingAnimation.SetActive(true);
        }
       

        /// <summary>
        /// Load and exit call the GameMenuManager with no null check, so they depend on Start
        /// having found it.
        /// </summary>
        void OnLoadGameButtonClicked()
        {
            _gameMenuManager.LoadGame();
        }

        void OnExitButtonClicked()
        {
            _gameMenuManager.QuitToMenu();
        }

        void OnGameCentreClicked()
        {
            _inventoryManager.GoToGameCentre();
        }

        /// <summary>
        /// Highlighting is left to InventoryManager.OptionsButtonSelect; unlike DeselectButton,
        /// there is no null guard here.
        /// </summary>
        void SelectButton(GameObject button)
        {
            _inventoryManager.OptionsButtonSelect(button);
        }

        /// <summary>
        /// Skips when the InventoryManager is missing or the object has no Button, which lets
        /// DeHighlightEachButton run even if Start returned early.
        /// </summary>
        void DeselectButton(GameObject button)
        {
            if ((_inventoryManager != null) && (button.GetComponent<Button>()))
                _inventoryManager.OptionsButtonDeselect(button);
        }

        /// <summary>
        /// Leaves the image untouched when there is no current GameProgress or the Image has no
        /// sprite yet. Otherwise it loads a sprite named after the loaded scene, e.g. a scene
        /// "Forest" loads "LevelThumbnails/Forest" from Resources.
        /// </summary>
        void SetLevelLoadImage()
        {
            if (GameProgress.current == null)
            {
                return;
            }

            if (_levelImage.sprite == null)
            {
                Debug.LogWarning("The reference to the level thumbnail image hasn't been set up in the InGameMenu. Can't set the image");
                return;
            }

            _levelImage.sprite = Resources.Load<Sprite>("LevelThumbnails/" + Application.loadedLevelName);
        }
     
    }
}
