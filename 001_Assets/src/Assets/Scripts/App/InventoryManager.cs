using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.App;
using Assets.Scripts.Utils;
using Pewter.Core;
using Pewter.Core.Messaging;
using Zenject;

/// <summary>
/// Implements IMessageSubscriber so the message bus can call HandleMessage for the message types
/// subscribed in Start. While the component is disabled, Update does not run, so the toggle keys do
/// nothing. ShowOptions, DisableInventoryAfterAnimation and the modal-dialogue messages use this to
/// block the keys.
/// </summary>
public class InventoryManager : MonoBehaviour, IMessageSubscriber
{
    /// <summary>
    /// Injected by Zenject. ShowOptions uses it to build a fresh settings modal each time it is
    /// called.
    /// </summary>
    [Inject]
    private GameSettingsUI.Factory _gameSettingsUIFactory;

    public bool playingAsLily = false;
	
	private bool cursorChange = false;

	/// <summary>
	/// True while the panel is out. Update reads it to decide whether a toggle shows or hides the
	/// panel. DisplayInventory, DisplayNotes and HideInventory set it themselves, so it stays
	/// correct when they are called from UI buttons rather than from Update.
	/// </summary>
	public bool showingDisplay = false;
	public bool moveDownToShow=false;
	public bool moveUpToHide=false;

    /// <summary>
    /// SetUpMouseHUD and the controller HUD setups swap this object's Image sprite.
    /// ToggleButtonsInteractivity also uses it as the root for every Selectable, including inactive
    /// ones, that is switched on or off together.
    /// </summary>
    public GameObject InventoryBackground;
    public float HeightOfInventory;
    private float startHeight;

	private RaycastHit hit;

	private Vector3 slot1StartPos;
	private Vector3 slot2StartPos;
	private Vector3 slot3StartPos;

	/// <summary>
	/// Set to true by FirsTimeDisplay. WaitToAllowInput sets it back to false 0.5 s later in scaled
	/// time, so the flag lasts longer while the game is paused.
	/// </summary>
	public bool firstTimeShowing = false;

	public GameObject currentSelection;
	public GameObject noteCloseUp;
	private bool showingNote = false;

	/// <summary>
	/// Only its Renderer is toggled: FirsTimeDisplay enables it, and ShowingTipText disables it
	/// after 3 s.
	/// </summary>
	public GameObject inventoryText;

	//InventorySlot Images
	public Sprite puzzleBoxTexture;
	/// <summary>
	/// FindAFreeSlot pairs each of these normal sprites with an item name and copies it into the
	/// slot's currentTexture and Image. Some names share a sprite, for example MachineKey and Key.
	/// </summary>
	public Sprite machineKeyTexture;
	public Sprite machineClueNoteTexture;
	public Sprite sandwichTexture;
	public Sprite halfSandwichTexture;
	public Sprite stickTexture;
	public Sprite shardTexture;
	public Sprite pokerTexture;
	public Sprite cellTexture;
	public Sprite waterEmptyTexture;
	public Sprite waterTexture;
	public Sprite voltMeterTexture;
	public Sprite maskTexture;
	public Sprite stoolTexture;
	public Sprite powerBulbTexture;
	public Sprite emptyTexture;
	public Sprite valveTexture;
	public Sprite boneTexture;
	public Sprite timingBeltTexture;
	public Sprite swordTexture;
	public Sprite teddyBearTexture;
	public Sprite noteTexture;
    public Sprite damKeyTexture;
    public Sprite padlockTexture;
    public Sprite featherTexture;
    public Sprite magnetronTexture;
    public Sprite gloveTexture;
    public Sprite screwdriverTexture;
    public Sprite shrineCrystalTexture;
    public Sprite hatTexture;
    public Sprite vineTexture;
    public Sprite birrelFurTexture;
    public Sprite lilyGloveTexture;

    public bool showingItemAsCursor = false;
    private GameObject slotTheNoteWasFrom;

    public bool playerNotNeeded = false;


    /// <summary>
    /// SetSlots copies this reference into currentInventory. All Animator and RectTransform access
    /// goes through currentInventory, so SetSlots must have run (it does in Start) before the panel
    /// is shown or resized.
    /// </summary>
    public GameObject normalInventory;
	public GameObject currentInventory;
	/// <summary>
	/// Array order matters. FindAFreeSlot fills the lowest-index slot that is not in use, and
	/// ShowXboxInventory selects the first in-use slot. Each element is expected to carry a Slot,
	/// an Image and a Selectable.
	/// </summary>
	public GameObject[] currentSlots;
	/// <summary>
	/// Shown only on the notes tab. ShowXboxInventory calls HoverHintButtonExit on each one, so
	/// each element needs a HintManager.
	/// </summary>
	public GameObject[] notes;
	/// <summary>
	/// The settings tab content. HideInventory expects an InGameMenu component on it.
	/// SetSaveButtonInteractiveState reads its first four Button children by position.
	/// </summary>
	public GameObject settings;
    GameObject XboxController;

	//Images
	public Sprite NotesBackground;
	public Sprite ItemsBackground;
	public Sprite SettingsBackground;
	public GameObject BackgroundObject;

	public GameObject itemsButton;
	public GameObject notesButton;
	public GameObject settingsButton;

	//Sprite highlighted versions.
	public Sprite puzzleBoxHighlighted;
	public Sprite machineKeyHighlighted;
	public Sprite sandwichHighlighted;
	public Sprite halfSandwichHighlighted;
	public Sprite stickHighlighted;
	public Sprite shardHighlighted;
	public Sprite pokerHighlighted;
	public Sprite cellHighlighted;
	public Sprite waterEmptyHighlighted;
	public Sprite WaterHighlighted;
	public Sprite maskHighlighted;
	public Sprite stoolHighlighted;
	public Sprite powerBulbHighlighted;
	public Sprite boneTextureHighlighted;
	public Sprite timingBeltTextureHighlighted;
	public Sprite swordTextureHighlighted;
	public Sprite teddyBearTextureHighlighted;
	public Sprite noteTextureHighlighted;
	public Sprite damKeyTextureHighlighted;
	public Sprite padlockTextureHighlighted;
	public Sprite featherTextureHighlighted;
	public Sprite magnetronTextureHighlighted;
	public Sprite gloveTextureHighlighted;
	public Sprite screwdriverTextureHighlighted;
	public Sprite shrineCrystalHighlighted;
	public Sprite hatHighlighted;
	public Sprite vineHighlighted;
	public Sprite birrelFurHighlighted;
    public Sprite lilyGloveHighlighted;

    //Objects for changing the text if you highlight it.
    public GameObject itemsText;
    public GameObject notesText;

    /// <summary>
    /// revealHide plays on show, hide and tab changes. move plays when a tab or option label is
    /// highlighted.
    /// </summary>
    public AudioSource inventoryNoises;
    public AudioClip revealHide;
    public AudioClip move;

   //Help Images
    public Sprite itemsMouseWheel;
    public Sprite notesMouseWheel;
    public Sprite settingsMouseWheel;
    public Sprite backButtonMouseButton;
    public Sprite iOSBackButton;

    public GameObject backButton;
    /// <summary>
    /// The 0.5 s coroutines swap these two buttons: after showing, only hideInventoryButton is
    /// active, and after hiding, only dropDownButton is. Both must be assigned, or neither
    /// coroutine changes anything.
    /// </summary>
    public GameObject dropDownButton;
    public GameObject hideInventoryButton;
    /// <summary>
    /// Activated in DisplayInventory and deactivated in HideInventory, so it is active only while
    /// the panel is out.
    /// </summary>
    public GameObject ClickSpot;
    bool wasEnabledOnPause = false;//used when returning from settings to work out if the player was inventory free when settings was called.

    public Sprite xboxNotesBackground;
    public Sprite xboxItemsBackground;
    public Sprite xboxSettingsBackground;
    public Sprite xboxBackButton;

    public Sprite psNotesBackground;
    public Sprite psItemsBackground;
    public Sprite psSettingsBackground;
    public Sprite psBackButton;

    public Sprite appleTVNotesBackground;
    public Sprite appleTVItemsBackground;
    public Sprite appleTVSettingsBackground;

    //Used to keep track of if the options menu is shown or not.
    //made public so that gameManager can check it when it sends the Home/Menu Command (on Android).
    public bool ShowingSettings = false;

	/// <summary>
	/// Lets HandleMessage re-enable the component after the last modal dialogue closes only if it
	/// was enabled when a dialogue opened. A component already disabled for another reason stays
	/// off.
	/// </summary>
	bool inventoryWasOnAtPause;//set to true on pause if inventory is on
    [Inject]
    private GameSettings _settings;


    //used to change the sizes of the click cator before you can see it on screen
    public GameObject[] clickCheckers;
    public Vector3[] clickCheckerPositions;
    public Vector3[] clickCheckerSizes;

    public Sprite iosUsingItemBackground, iosCurrentItem;
    public GameObject iosUsingItemButton;

    /// <summary>
    /// Hidden at Start. OptionsButtonSelect and OptionsButtonDeselect compare against it so that
    /// only its Shadow is toggled, because it is treated as having no Text to recolour.
    /// </summary>
    [SerializeField]
    public GameObject gameCenterButton;

    /// <summary>
    /// Injected. The MenuClosed handler in ShowOptions reads it to decide whether gamepad focus
    /// should return to the button that opened the options.
    /// </summary>
    [Inject]
    private InputMethodSwitcher _inputMethodSwitcher;

    /// <summary>
    /// Start sets up references, the message subscriptions and the input-specific HUD. The
    /// subscriptions here must match the unsubscriptions in OnDestroy one for one.
    /// </summary>
    void Start ()
    {
        gameCenterButton.SetActive(false);
        CursorManager curs = Camera.main.GetComponent<CursorManager>();
        if (curs != null)
        {
            // The CursorManager's GameData reference can still be empty if this runs first, so it
            // is filled by tag lookup. If no object carries the GameData tag, the GetComponent
            // call below throws.
            if (!curs.gameData)//The check to see if this script was called before the game manager.
            {
                curs.gameData = GameObject.FindGameObjectWithTag("GameData");
            }
            GameData gd = curs.gameData.GetComponent<GameData>();
        }

        //Check the status of the items if ansy were on in the inventory
        SetSlots();
        //Setup to listen to messages.
        Pewter.Core.Hub.MessageBus.Subscribe((int)MessageTypes.SavesDisabled, this);
        Pewter.Core.Hub.MessageBus.Subscribe((int)MessageTypes.SavesEnabled, this);

        Pewter.Core.Hub.MessageBus.Subscribe((int)MessageTypes.ModalDialogueOpened, this);
        Pewter.Core.Hub.MessageBus.Subscribe((int)MessageTypes.ModalDialogueClosed, this);
        Pewter.Core.Hub.MessageBus.Subscribe((int)MessageTypes.ModalDialogueOpening, this);

        Pewter.Core.Hub.MessageBus.Subscribe((int)MessageTypes.LanguageChanged, this);


        // With a controller in use, the lowercased joystick names are compared against fixed
        // strings, and the first name that matches picks a controller HUD and stops the loop. If
        // no name matches, no HUD setup runs and the backgrounds keep their Inspector sprites.
        // Without a controller, the mouse HUD is set up.
        if (Camera.main.GetComponent<CursorManager>().FindIfControllerIsBeingUsed())
        {
            string[] names = Input.GetJoystickNames();
            for (int x = 0; x < names.Length; x++)
            {
                if (names[x].ToLower() == "controller (xbox one for windows)" || names[x].ToLower()== "windows.xbox.input.gamepad")
                {
                    SetUpXboxHUD();
                    break;
                }
                else if (names[x].ToLower() == "wireless controller")
                {
                    SetUpPlaystationHUD();
                    break;
                }
            }
        }
        else
        {
            SetUpMouseHUD();
        }

        // Sets the starting state of the save button. Later changes arrive as SavesDisabled and
        // SavesEnabled messages through HandleMessage.
        if (!Assets.Scripts.Utils.SaveGameHelper.IsSavingEnabled())
        {
            SetSaveButtonInteractiveState(false);
        }
    }

    /// <summary>
    /// Sets the panel Animator's IOS flag and moves and resizes each click checker to its stored
    /// value by matching index. If backButton exists, it gets the touch back-button sprite.
    /// </summary>
    private void SetUpIOSHUD()
    {
        currentInventory.GetComponent<Animator>().SetBool("IOS", true);
        for (int x = 0; x < clickCheckers.Length; x++)
        {
            clickCheckers[x].transform.localPosition = clickCheckerPositions[x];
            clickCheckers[x].transform.localScale = clickCheckerSizes[x];
        }

        //change the inventory background
        if(backButton!=null)
        {
            Image backImage = backButton.GetComponent<Image>();
            backImage.sprite = iOSBackButton;
        }
    }
	
    private void SetInventoryImages()
    {
    }

    /// <summary>
    /// Removes every subscription made in Start, so the bus holds no reference to this component
    /// once Unity destroys it.
    /// </summary>
    public void OnDestroy()
    {
        Pewter.Core.Hub.MessageBus.Unsubscribe((int)MessageTypes.SavesDisabled, this);
        Pewter.Core.Hub.MessageBus.Unsubscribe((int)MessageTypes.SavesEnabled, this);

        Pewter.Core.Hub.MessageBus.Unsubscribe((int)MessageTypes.ModalDialogueOpened, this);
        Pewter.Core.Hub.MessageBus.Unsubscribe((int)MessageTypes.ModalDialogueClosed, this);
        Pewter.Core.Hub.MessageBus.Unsubscribe((int)MessageTypes.ModalDialogueOpening, this);

        Pewter.Core.Hub.MessageBus.Unsubscribe((int)MessageTypes.LanguageChanged, this);
    }

    /// <summary>
    /// When the CursorManager reports the panel as hidden, the background shows the items-tab mouse
    /// sprite at once. When the panel is on display, the visible tab keeps its sprite, and the new
    /// backgrounds take effect on the next tab change.
    /// </summary>
    public void SetUpMouseHUD()
    {
        Image image = InventoryBackground.GetComponent<Image>();
        if (!Camera.main.GetComponent<CursorManager>().inventoryOnDisplay)
        {
            image.sprite = itemsMouseWheel;
        }
        ItemsBackground = itemsMouseWheel;
        NotesBackground = notesMouseWheel;
        ItemsBackground = itemsMouseWheel;
        SettingsBackground = settingsMouseWheel;

        if (backButton != null)
        {
            Image backImage = backButton.GetComponent<Image>();
            backImage.sprite = backButtonMouseButton;
        }
        // DisplayInventory hides the hot spots, so they are shown again here only while the panel
        // is hidden. This avoids showing them over an open panel.
        if (!showingDisplay)
        {
            Camera.main.GetComponent<CursorManager>().ShowHotSpots();
        }
    }
    /// <summary>
    /// Unlike the mouse setup, this replaces the background sprite at once whether or not the panel
    /// is open, and stores the controller sprites for all three tabs.
    /// </summary>
    public void SetUpXboxHUD()
    {
        Image image = InventoryBackground.GetComponent<Image>();
        image.sprite = xboxItemsBackground;
        NotesBackground = xboxNotesBackground;
        ItemsBackground = xboxItemsBackground;
        SettingsBackground = xboxSettingsBackground;


        if (backButton != null)
        {
            Image backImage = backButton.GetComponent<Image>();
            backImage.sprite = xboxBackButton;
        }
    }
    /// <summary>
    /// Same as SetUpXboxHUD with the other controller's sprites: it replaces the current background
    /// at once and stores one sprite for each tab plus the back button.
    /// </summary>
    public void SetUpPlaystationHUD()
    {
        Image image = InventoryBackground.GetComponent<Image>();
        image.sprite = psItemsBackground;
        NotesBackground = psNotesBackground;
        ItemsBackground = psItemsBackground;
        SettingsBackground = psSettingsBackground;

        if (backButton != null)
        {
            Image backImage = backButton.GetComponent<Image>();
            backImage.sprite = psBackButton;
        }
    }

    /// <summary>
    /// Unity calls this after a scene loads. It repeats Start's GameData lookup and resets
    /// currentInventory, but only when the main camera still has a CursorManager.
    /// </summary>
    void OnLevelWasLoaded()
    {
        CursorManager curs = Camera.main.GetComponent<CursorManager>();
        if (curs != null)
        {
            if (!curs.gameData)//The check to see if this script was called before the game manager.
            {
                curs.gameData = GameObject.FindGameObjectWithTag("GameData");
            }

            SetSlots();
        }
    }

    public void SetSlots()
    {
        currentInventory = normalInventory;
    }
	
	// Update is called once per frame
	//Any movement and shows the inventory if needed

	void Update () {
		if (Input.GetAxis("Mouse ScrollWheel")> 0f )
		{
			if(showingDisplay==true)
			{
				showingDisplay = false;
				HideInventory();
			}
		} 
		else if (Input.GetAxis("Mouse ScrollWheel") < 0f)
		{
			if(showingDisplay==false)
			{
				showingDisplay = true;
				DisplayInventory();
			}
		}else if (Input.GetKeyDown (KeyCode.I) || Input.GetButtonDown("Y"))
		{
			if(showingDisplay==true)
			{
				showingDisplay = false;
				HideInventory();
            }
			else
			{
				showingDisplay = true;
				DisplayInventory();
            }
		}
	}
	//a function used to put the inventory away, positions it again and moves it down so that only the tip is showing.
	private void HideXboxInventory()
	{
		CursorManager curs = Camera.main.GetComponent<CursorManager>();
        CameraInputChecker controll = Camera.main.GetComponent<CameraInputChecker>();
        if (curs.FindIfControllerIsBeingUsed())
        {
            if (curs.holdingItem)
            {
                curs.SetXboxCursorToCentre();
                curs.enabled = true;
            }
            else
            {
                if (controll.Synovo == null)
                {
                    // Fetches the controller object from the CursorManager on first use and keeps
                    // it in the field, so later calls reuse it.
                    if (!XboxController)
                        XboxController = curs.XboxController;
                    XboxController.SetActive(true);
                }
                if (controll.Synovo != null)
                {
                    ControllerMovement controller = controll.Synovo.GetComponent<ControllerMovement>();
                    if ( !controller.firstPersonMode)

                {
                        curs.enabled = false;
                    controller.inputFrozen = false;
                        controller.autoAnimate = false;
                        if (!curs.holdingItem)
                    {
                        // Fetches the NavMeshAgent lazily. ResetPath runs only when the agent is
                        // enabled, Synovo is active and no item command is running, because a path
                        // on an inactive object cannot be cleared and a running item command keeps
                        // its path.
                        if (!controller.nav)
                        {
                            controller.nav = controll.Synovo.GetComponent<UnityEngine.AI.NavMeshAgent>();
                        }
                        if (controller.nav.enabled && controll.Synovo.activeSelf && !controller.usingItemCommand)
                        {
                            controller.nav.ResetPath();
                        }
                    }
                }
                    else
                    {
                        curs.SetXboxCursorToCentre();
                        curs.enabled = true;
                        controll.enabled = true;
                    }
            }
            }
        }
        else
        {
            curs.HideCursor = false;
            curs.lookingAtInventory = false;
        }

        // While an item is still held, player input stays frozen, so the held item can be used
        // before the player moves again.
        if (!curs.holdingItem)
        {
            controll.UnFreezePlayerInput();
        }
		
		// Every slot, in use or not, is made non-interactable and deactivated, so gamepad
		// navigation cannot land on a hidden slot.
		foreach (GameObject slot in currentSlots)
		{
			
			UnityEngine.UI.Selectable button = slot.GetComponent<UnityEngine.UI.Selectable>();
			button.interactable = false;
			slot.SetActive (false);
		}
        // Switches Synovo back to ControllerMovement and turns off SynovoBigWorldMovement. The
        // code assumes both components are on the same object.
        if (controll.Synovo != null && controll.Synovo.GetComponent<ControllerMovement>())
        {
            controll.Synovo.GetComponent<ControllerMovement>().enabled = true;
            SynovoBigWorldMovement bigWorld = controll.Synovo.GetComponent<SynovoBigWorldMovement>();
            bigWorld.enabled = false;
        }
		UnityEngine.UI.Selectable NotesBut = notesButton.GetComponent<UnityEngine.UI.Selectable> ();
		NotesBut.interactable = false;
		UnityEngine.UI.Selectable ItemsBut = itemsButton.GetComponent<UnityEngine.UI.Selectable> ();
		ItemsBut.interactable = false;
        if (settingsButton)
        {
            UnityEngine.UI.Selectable SettingsBut = settingsButton.GetComponent<UnityEngine.UI.Selectable>();
            SettingsBut.interactable = false;
        }
	}
	
    /// <summary>
    /// Sets up gamepad focus when the panel opens. A held item goes back: its slot Image is
    /// re-enabled if the slot is still in use, and the cursor is emptied. Movement is then frozen
    /// and disabled, and the first in-use slot in array order gets focus. For example, with slots
    /// [free, Stick, Key], the Stick slot is selected and highlighted, and the Key slot is only
    /// made interactable.
    /// </summary>
    private void ShowXboxInventory()
    {
        CursorManager curs = Camera.main.GetComponent<CursorManager>();
        if (curs.holdingItem)
        {
            Slot slot = curs.SlotClickedOn.GetComponent<Slot>();
            if (slot.inUse)
            {
                Image ActiveTexture = slot.GetComponent<Image>();
                ActiveTexture.enabled = true;
            }
            curs.EmptyCursor();
        }
        UnityEngine.UI.Selectable NotesBut = notesButton.GetComponent<UnityEngine.UI.Selectable>();
        NotesBut.interactable = true;
        // Clears any hover hint state left on the notes, so none stays shown when the panel
        // reopens with gamepad focus.
        foreach (GameObject note in notes)
        {
            note.GetComponent<HintManager>().HoverHintButtonExit();
        }
        


        if (settingsButton)
        {
            UnityEngine.UI.Selectable SettingsBut = settingsButton.GetComponent<UnityEngine.UI.Selectable>();
            SettingsBut.interactable = true;
        }

        curs.HideCursor = true;
        curs.lookingAtInventory = true;
        CameraInputChecker controll = Camera.main.GetComponent<CameraInputChecker>();
            if (controll.Synovo != null && controll.Synovo.GetComponent<ControllerMovement>())
            {
                ControllerMovement controller =controll. Synovo.GetComponent<ControllerMovement>();
                controller.inputFrozen = true;
                controller.enabled = false;
            }

            if (XboxController != null)
            {
                XboxController.SetActive(false);
            }
            // Each slot is first reset to its not-highlighted look so that at most one slot ends
            // up highlighted. The tab labels are dimmed just before the chosen slot is selected.
            bool slotSelected = false;
            foreach (GameObject slot in currentSlots)
            {
               
                Slot slt = slot.GetComponent<Slot>();
                slt.SetToControllerNotHighlighted();

                if (slt.inUse == true)
                {
                    UnityEngine.UI.Selectable button = slot.GetComponent<UnityEngine.UI.Selectable>();
                    button.interactable = true;
                    if (!slotSelected)
                    {
                        NotesButtonDeSelect();
                    SettingsButtonDeSelect(settingsButton);
                       ItemsButtonDeSelect();
                    
                        button.Select();
                        slt.SetToHighlighted();
                    slotSelected = true;
                    }
                }

            }

            // When no slot is in use, focus goes to the Items tab, so the gamepad still has a
            // selected element.
            if(!slotSelected)
        {
            if (itemsButton != null)
                SelectItemsButton();
        }
    }

    /// <summary>
    /// Makes the Items tab interactable before selecting it, because a non-interactable Selectable
    /// does not take selection.
    /// </summary>
    public void SelectItemsButton()
    {
        UnityEngine.UI.Selectable ItemsBut = itemsButton.GetComponent<UnityEngine.UI.Selectable>();
        ItemsBut.interactable = true;
        ItemsBut.Select();
    }

    /// <summary>
    /// Waits 0.1 s in scaled time, then makes in-use slots interactable and selects and highlights
    /// the first one. Unlike ShowXboxInventory, it neither resets the other slots' highlight nor
    /// dims the tab labels.
    /// </summary>
    IEnumerator DelayHighlight()
    {
        yield return new WaitForSeconds(.1f);
        bool oneSelected = false;
        
        foreach (GameObject slot in currentSlots)
        {
            Slot slt = slot.GetComponent<Slot>();
            if (slt.inUse == true)
            {
                UnityEngine.UI.Selectable button = slot.GetComponent<UnityEngine.UI.Selectable>();
                button.interactable = true;
                if (!oneSelected)
                {
                    button.Select();
                    slt.SetToHighlighted();
                    oneSelected = true;
                }

            }

        }
    }

    /// <summary>
    /// Scales x and y uniformly and keeps z at 1. For example, 0.8 gives a scale of (0.8, 0.8, 1).
    /// </summary>
    public void ChangeInventorySize(float sizeToChangeTo)
    {
        RectTransform rect = currentInventory.GetComponent<RectTransform>();
        rect.localScale = new Vector3(sizeToChangeTo, sizeToChangeTo, 1);
    }

    /// <summary>
    /// Starts both timers before opening the panel: firstTimeShowing clears after 0.5 s and the tip
    /// text hides after 3 s, both in scaled time.
    /// </summary>
    public void FirsTimeDisplay()
    {
        firstTimeShowing = true;
        StartCoroutine(WaitToAllowInput());
        inventoryText.transform.GetComponent<Renderer>().enabled = true;
        StartCoroutine(ShowingTipText());

        DisplayInventory();
        
    }

    /// <summary>
    /// Opens the panel. It clears the cursor and any tool-use modes, freezes the player and stops
    /// its movement or animation, activates the in-use slots and the three tabs, and then starts
    /// the show animation. Gamepad focus is set up only after the slots are active, because
    /// inactive objects cannot be selected.
    /// </summary>
    public void DisplayInventory()
    {
        if(ClickSpot)
        {
            ClickSpot.SetActive(true);
        }
        // The sound plays only when nothing is already playing, so toggling quickly does not stack
        // overlapping reveal sounds.
        if (inventoryNoises&&!inventoryNoises.isPlaying)
        {
            inventoryNoises.PlayOneShot(revealHide);
        }
        CursorManager curs = Camera.main.GetComponent<CursorManager>();
        curs.HideHotSpots();
        // Any item on the cursor is dropped first, because the player may have switched from
        // controller to mouse on the way to the inventory.
        curs.EmptyCursor ();//in case the player swaps from controller to mouse whilst running to inventory.
        curs.SetToNormal();

        //used to clear the player from using dougal or rope.
        curs.usingDougal = false;
        curs.usingRope = false;
        curs.usingSledgehammer = false;
        curs.usingBugsy = false;
        // Turns the Bugsy collider back on, if Bugsy exists, after the using-Bugsy mode is
        // cleared.
        if ((Camera.main.GetComponent<CameraInputChecker>().Bugsy != null))
        {
            Camera.main.GetComponent<CameraInputChecker>().Bugsy.GetComponent<Collider>().enabled = true;
        }

        curs.lookingAtInventory = true;
        curs.cursorText = string.Empty;
        CameraInputChecker controll = Camera.main.GetComponent<CameraInputChecker>();
        controll.usingBugsyRelease = false;
        controll.SetPlayerToIdle();
        controll.FreezePlayer();

        // With a controller, Synovo's animation is reset to idle using the name of the clip that
        // is playing now, and the animator is fetched lazily if missing. With a mouse, the
        // destination is set to the current position and pathfinding is reset, so the player stops
        // where it is.
        if (curs.FindIfControllerIsBeingUsed())
        {
            if (controll.Synovo)
            {
                ControllerMovement controller = controll.Synovo.GetComponent<ControllerMovement>();
                if (!controller.anim)
                {
                    controller.anim = controller.myAnimation.GetComponent<tk2dSpriteAnimator>();
                }
                controller.ResetToIdle(controller.anim.CurrentClip.name);
            }

        }
        else
        {
            controll.SetPlayerDestinationToCurrentPosition();
            controll.ResetPlayerPathfinding();
        }
			
        // Only in-use slots are activated and enabled. Free slots stay as they were, so empty
        // slots do not appear.
        foreach (GameObject slot in currentSlots)
        {
            Slot slt = slot.GetComponent<Slot>();
            if (slt.inUse == true)
            {
                UnityEngine.UI.Selectable button = slot.GetComponent<UnityEngine.UI.Selectable>();
                button.interactable = true;
                button.enabled = true;
                slot.SetActive(true);
            }
        }
		UnityEngine.UI.Selectable ItemsBut = itemsButton.GetComponent<UnityEngine.UI.Selectable> ();
		ItemsBut.interactable = true;
        ItemsBut.enabled = true;
		UnityEngine.UI.Selectable NotesBut = notesButton.GetComponent<UnityEngine.UI.Selectable> ();
		NotesBut.interactable = true;
        NotesBut.enabled = true;
		UnityEngine.UI.Selectable SettingsBut = settingsButton.GetComponent<UnityEngine.UI.Selectable> ();
		SettingsBut.interactable = true;
        SettingsBut.enabled = true;

        // Re-enables every Selectable under InventoryBackground, including inactive ones. This
        // undoes a disable left by ShowOptions or a modal dialogue.
        ToggleButtonsInteractivity(true);
		
		notesButton.SetActive (true);
		itemsButton.SetActive (true);
		settingsButton.SetActive (true);
		showingDisplay = true;
        // Hide is cleared before Show is set, so the Animator never sees both flags true at once.
        Animator inventroyAnim = currentInventory.GetComponent<Animator>();
        inventroyAnim.SetBool("HideInventory", false);
        inventroyAnim.SetBool("ShowInventory", true);

        curs.inventoryOnDisplay = true;
        if (curs.FindIfControllerIsBeingUsed())
        {
            // Runs after the slots and tabs are active so that Select can take effect. It may
            // empty the cursor again, which is why SetToNormal follows.
            ShowXboxInventory();
        }
        // inventorySelectClick stays true until DelayInventoryClickReset clears it 0.1 s after the
        // panel is hidden.
        curs.inventorySelectClick = true;
        curs.SetToNormal();
        
        StartCoroutine(SlightDelayForButtons());
    }
    /// <summary>
    /// Waits 0.5 s, then shows the hide button in place of the drop-down button.
    /// SlightDelayForButtons2 does the opposite. Neither is stopped by the other, so a quick show
    /// and hide runs both.
    /// </summary>
    IEnumerator SlightDelayForButtons()
    {
        yield return new WaitForSeconds(.5f);
        if (dropDownButton && hideInventoryButton)
        {
            dropDownButton.SetActive(false);
            hideInventoryButton.SetActive(true);
        }
    }
    /// <summary>
    /// Resumes the game first if the settings tab paused it. Then it deactivates every slot and the
    /// settings content and activates every note, so only notes are visible.
    /// </summary>
    public void ChangeToNotes()
    {
        UnpauseIfWasPaused();
        ShowingSettings = false;
        inventoryNoises.PlayOneShot(revealHide);
        Image image = BackgroundObject.GetComponent<Image>();
        image.sprite = NotesBackground;
					foreach (GameObject slot in currentSlots)
						{
							slot.SetActive(false);
						}
				settings.SetActive (false);
				foreach (GameObject note in notes)
						{
							note.SetActive(true);
						}

	}
    /// <summary>
    /// Opens the achievements screen of Unity's Social API. What appears depends on the active
    /// social platform.
    /// </summary>
    public void GoToGameCentre()
    {
        Social.ShowAchievementsUI();
    }
	/// <summary>
	/// Shows only the settings content and pauses the game by setting timeScale to 0 and
	/// broadcasting GamePaused. While paused, WaitForSeconds coroutines such as the 0.5 s button
	/// swaps do not advance until UnpauseIfWasPaused restores timeScale.
	/// </summary>
	public void ChangeToSettings()
    {
        ShowingSettings = true;
        inventoryNoises.PlayOneShot(revealHide);
        Image image = BackgroundObject.GetComponent<Image>();
        RectTransform rt = BackgroundObject.GetComponent<RectTransform>();
        image.sprite = SettingsBackground;
					foreach (GameObject slot in currentSlots)
						{
							slot.SetActive(false);
						}
				foreach (GameObject note in notes)
						{
							note.SetActive(false);
						}
				settings.SetActive (true);
        Time.timeScale = 0;
        Pewter.Core.Hub.MessageBus.BroadcastMessage((int)Assets.Scripts.App.MessageTypes.GamePaused);
    }

    /// <summary>
    /// Makes the settings cog interactable before selecting it, because a non-interactable
    /// Selectable does not take selection.
    /// </summary>
    public void SelectSettingsCog()
    {
        settingsButton.GetComponent<UnityEngine.UI.Selectable>().interactable = true;
        settingsButton.GetComponent<UnityEngine.UI.Selectable>().Select();
    }

    /// <summary>
    /// Opens the panel straight on the notes tab. Unlike DisplayInventory, it does not freeze the
    /// player, reset the cursor, or activate the tab buttons. It checks UsingXboxController rather
    /// than FindIfControllerIsBeingUsed before setting up gamepad focus.
    /// </summary>
    public void DisplayNotes()
    {
        ShowingSettings = false;
        ChangeToNotes ();
        CursorManager curs = Camera.main.GetComponent<CursorManager> ();
        showingDisplay = true;
        Animator inventoryAnim = currentInventory.GetComponent<Animator>();
        inventoryAnim.SetBool("HideInventory", false);
        inventoryAnim.SetBool("ShowInventory", true);

        curs.inventoryOnDisplay = true;
        if (curs.UsingXboxController)
        {
            ShowXboxInventory();
        }
        curs.inventorySelectClick = true;
    }

    /// <summary>
    /// The whole switch is skipped when BackgroundObject is missing. Otherwise it reactivates only
    /// in-use slots, hides the settings content if it is assigned, and hides every note.
    /// </summary>
    public void ChangeToItems()
    {
        ShowingSettings = false;
        UnpauseIfWasPaused();
        if (BackgroundObject)
        {
            inventoryNoises.PlayOneShot(revealHide);
            Image image = BackgroundObject.GetComponent<Image>();
            image.sprite = ItemsBackground;

            foreach (GameObject slot in currentSlots)
            {
                Slot slotGame = slot.GetComponent<Slot>();
                if (slotGame.inUse == true)
                {
                    slot.SetActive(true);
                }

            }


            if (settings != null)
            {
                settings.SetActive(false);
            }
            foreach (GameObject note in notes)
            {
                note.SetActive(false);
            }
        }
    }

    //a function used to put the inventory away, positions it again and moves it down so that only the tip is showing.
    public void HideInventory()
    {
        ShowingSettings = false;
        UnpauseIfWasPaused();
        if (!inventoryNoises.isPlaying)
        {
            inventoryNoises.PlayOneShot(revealHide);
        }
        CursorManager curs = Camera.main.GetComponent<CursorManager>();
        curs.ShowHotSpots();
        curs.UnblockInput();
        curs.HideCursor = false;
        curs.paused = false;
        curs.lookingAtInventory = false;
        if(ClickSpot)
        {
            ClickSpot.SetActive(false);
        }

        foreach (GameObject slot in currentSlots)
        {
            UnityEngine.UI.Selectable button = slot.GetComponent<UnityEngine.UI.Selectable>();
            button.interactable = false;
            slot.SetActive(false);
        }

		// The settings content must carry InGameMenu. Its buttons are dehighlighted so none still
		// looks selected when the panel reopens.
		settings.GetComponent<Assets.Scripts.InGameMenu> ().DeHighlightEachButton();
        notesButton.SetActive(false);
        itemsButton.SetActive(false);
        settingsButton.SetActive(false);
		showingDisplay = false;
        Animator inventoryAnim = currentInventory.GetComponent<Animator>();
        inventoryAnim.SetBool("ShowInventory", false);
        inventoryAnim.SetBool("HideInventory", true);
        curs.inventoryOnDisplay = false;
        ChangeToItems();
        if (curs.FindIfControllerIsBeingUsed())
        {
            HideXboxInventory();
        }
    
        // Input is unfrozen and inventorySelectClick is cleared 0.1 s later rather than at once,
        // so anything checking the flag during that window still sees an inventory click.
        StartCoroutine(DelayInventoryClickReset());
        StartCoroutine(SlightDelayForButtons2());
    }
    /// <summary>
    /// Waits 0.5 s, then swaps back to the drop-down button, reversing SlightDelayForButtons.
    /// </summary>
    IEnumerator SlightDelayForButtons2()
    {
        yield return new WaitForSeconds(.5f);
        if (dropDownButton && hideInventoryButton)
        {
            dropDownButton.SetActive(true);
            hideInventoryButton.SetActive(false);
        }
    }

    /// <summary>
    /// A public coroutine for callers to start. It waits 1 s in scaled time and then disables this
    /// component, which stops Update's toggle keys until something enables it again.
    /// </summary>
    public IEnumerator DisableInventoryAfterAnimation()
    {
        Animator anim = currentInventory.GetComponent<Animator>();
        yield return new WaitForSeconds(1);
        this.enabled = false;

    }
    /// <summary>
    /// After 0.1 s it clears the inventory click flag and unfreezes the player and its input. With
    /// a controller and a Synovo that is not in first-person mode, it then disables the
    /// CameraInputChecker, matching the non-first-person branch of HideXboxInventory.
    /// </summary>
    IEnumerator DelayInventoryClickReset()
    {

        yield return new WaitForSeconds(.1f);
        CursorManager curs = Camera.main.GetComponent<CursorManager>();
        curs.inventorySelectClick = false;
        CameraInputChecker free = Camera.main.GetComponent<CameraInputChecker>();
        free.UnFreezePlayer();
        free.UnFreezePlayerInput();
        if (curs.FindIfControllerIsBeingUsed()&&free.Synovo!=null)
        {
            if (!free.Synovo.GetComponent<ControllerMovement>().firstPersonMode)
                free.enabled = false;
        }
    }

    /// <summary>
    /// Puts itemName into the first slot, in array order, whose inUse is false, then stops. If
    /// every slot is in use, nothing happens. Names are not checked for duplicates, so the same
    /// name given twice fills two slots. The name decides the sprites and the translated label; the
    /// label's font is chosen first, bitter for Russian and poetson otherwise.
    /// </summary>
    public void FindAFreeSlot(string itemName)
    {
        for (int x = 0; x < currentSlots.Length; x++)
        {
            Slot currentSlot = currentSlots[x].GetComponent<Slot>();
            if (!currentSlot.inUse)
            {
                currentSlot.currentItem = itemName;
                if (_settings.CurrentLanguage == Language.Russian)
                {
                    currentSlot.itemDescriber.GetComponent<Text>().font =
                        Camera.main.GetComponent<CursorManager>().cursorTextHolder.GetComponent<CursorText>().bitter;
                }
                else
                {
                    currentSlot.itemDescriber.GetComponent<Text>().font =
                        Camera.main.GetComponent<CursorManager>().cursorTextHolder.GetComponent<CursorText>().poetson;
                }

                // Cases match exact, case-sensitive strings, spaces included, as in "Water Pump"
                // and "Half Sandwich". A name with no case sets only currentItem and cursorText,
                // and the slot keeps whatever sprite and label it held before. A language outside
                // the six listed leaves itemDescription unchanged, except in cases that first
                // assign an English default.
                switch (itemName)
                {
                    case "LilyGlove":
                        currentSlot.HighlightedTexture = lilyGloveHighlighted;
                        currentSlot.currentTexture = lilyGloveTexture;
                        if (_settings.CurrentLanguage == Language.English)
                            currentSlot.itemDescription = "Glove";
                        else if (_settings.CurrentLanguage == Language.Spanish)
                            currentSlot.itemDescription = "Guante";
                        else if (_settings.CurrentLanguage == Language.French)
                            currentSlot.itemDescription = "Gant";
                        else if (_settings.CurrentLanguage == Language.German)
                            currentSlot.itemDescription = "Handschuh";
                        else if (_settings.CurrentLanguage == Language.Russian)
                            currentSlot.itemDescription = "Перчатка";
                        else if (_settings.CurrentLanguage == Language.Portuguese)
                            currentSlot.itemDescription = "Luva";
                        break;
                    case "SimplePuzzleBox":
						currentSlot.HighlightedTexture = puzzleBoxHighlighted;
                        currentSlot.currentTexture = puzzleBoxTexture;
                        if (_settings.CurrentLanguage == Language.English)
                            currentSlot.itemDescription = "Puzzle Box";
                        else if (_settings.CurrentLanguage == Language.Spanish)
                            currentSlot.itemDescription = "Rompecabezas";
                        else if (_settings.CurrentLanguage == Language.French)
                            currentSlot.itemDescription = "Boîte à énigme";
                        else if (_settings.CurrentLanguage == Language.German)
                            currentSlot.itemDescription = "Rätselbox";
                        else if (_settings.CurrentLanguage == Language.Russian)
                            currentSlot.itemDescription = "Головоломка";
                        else if (_settings.CurrentLanguage == Language.Portuguese)
                            currentSlot.itemDescription = "Caixa de enigmas";
                        break;
                    // The Water Pump item uses the shard sprites and is labelled as a handle.
                    case "Water Pump":
						currentSlot.HighlightedTexture = shardHighlighted;
                        currentSlot.currentTexture = shardTexture;
                        if (_settings.CurrentLanguage == Language.English)
                            currentSlot.itemDescription = "Handle";
                        else if (_settings.CurrentLanguage == Language.Spanish)
                            currentSlot.itemDescription = "Palanca";
                        else if (_settings.CurrentLanguage == Language.French)
                            currentSlot.itemDescription = "Poignée";
                        else if (_settings.CurrentLanguage == Language.German)
                            currentSlot.itemDescription = "Klinke";
                        else if (_settings.CurrentLanguage == Language.Russian)
                            currentSlot.itemDescription = "Ручка";
                        else if (_settings.CurrentLanguage == Language.Portuguese)
                            currentSlot.itemDescription = "Haste";
                        break;
                    case "Magnetron":
                        currentSlot.HighlightedTexture = magnetronTextureHighlighted;
                        currentSlot.currentTexture = magnetronTexture;
                        if (_settings.CurrentLanguage == Language.English)
                            currentSlot.itemDescription = "Magnetron";
                        else if (_settings.CurrentLanguage == Language.Spanish)
                            currentSlot.itemDescription = "Magnetrón";
                        else if (_settings.CurrentLanguage == Language.French)
                            currentSlot.itemDescription = "Magnétron";
                        else if (_settings.CurrentLanguage == Language.German)
                            currentSlot.itemDescription = "Magnetron";
                        else if (_settings.CurrentLanguage == Language.Russian)
                            currentSlot.itemDescription = "Магнетрон";
                        else if (_settings.CurrentLanguage == Language.Portuguese)
                            currentSlot.itemDescription = "Magnétron";
                        break;
                    case "MachineKey":
						currentSlot.HighlightedTexture = machineKeyHighlighted;
                        currentSlot.currentTexture = machineKeyTexture;
                        if (_settings.CurrentLanguage == Language.English)
                            currentSlot.itemDescription = "Key";
                        else if (_settings.CurrentLanguage == Language.Spanish)
                            currentSlot.itemDescription = "Llave";
                        else if (_settings.CurrentLanguage == Language.French)
                            currentSlot.itemDescription = "Clé";
                        else if (_settings.CurrentLanguage == Language.German)
                            currentSlot.itemDescription = "Schlüssel";
                        else if (_settings.CurrentLanguage == Language.Russian)
                            currentSlot.itemDescription = "Ключ";
                        else if (_settings.CurrentLanguage == Language.Portuguese)
                            currentSlot.itemDescription = "Chave";
                        break;
                    case "Stick":
						currentSlot.HighlightedTexture = stickHighlighted;
                        currentSlot.currentTexture = stickTexture;
                        if (_settings.CurrentLanguage == Language.English)
                            currentSlot.itemDescription = "Stick";
                        else if (_settings.CurrentLanguage == Language.Spanish)
                            currentSlot.itemDescription = "Palo";
                        else if (_settings.CurrentLanguage == Language.French)
                            currentSlot.itemDescription = "Bâton";
                        else if (_settings.CurrentLanguage == Language.German)
                            currentSlot.itemDescription = "Stock";
                        else if (_settings.CurrentLanguage == Language.Russian)
                            currentSlot.itemDescription = "Палка";
                        else if (_settings.CurrentLanguage == Language.Portuguese)
                            currentSlot.itemDescription = "Graveto";
                        break;
                    // The English label is set before the language chain, so a language not in the
                    // chain still gets a label.
                    case "Sandwich":
						currentSlot.HighlightedTexture = sandwichHighlighted;
                        currentSlot.currentTexture = sandwichTexture;
                        currentSlot.itemDescription = "Sandwich";
                        if (_settings.CurrentLanguage == Language.English)
                            currentSlot.itemDescription = "Sandwich";
                        else if (_settings.CurrentLanguage == Language.Spanish)
                            currentSlot.itemDescription = "Bocadillo";
                        else if (_settings.CurrentLanguage == Language.French)
                            currentSlot.itemDescription = "Sandwich";
                        else if (_settings.CurrentLanguage == Language.German)
                            currentSlot.itemDescription = "Sandwich";
                        else if (_settings.CurrentLanguage == Language.Russian)
                            currentSlot.itemDescription = "Бутерброд";
                        else if (_settings.CurrentLanguage == Language.Portuguese)
                            currentSlot.itemDescription = "Sanduíche";
                        break;
                    case "Half Sandwich":
						currentSlot.HighlightedTexture = halfSandwichHighlighted;
                        currentSlot.currentTexture = halfSandwichTexture;
                        if (_settings.CurrentLanguage == Language.English)
                            currentSlot.itemDescription = "Half Sandwich";
                        else if (_settings.CurrentLanguage == Language.Spanish)
                            currentSlot.itemDescription = "Medio bocadillo";
                        else if (_settings.CurrentLanguage == Language.French)
                            currentSlot.itemDescription = "Moitié de sandwich";
                        else if (_settings.CurrentLanguage == Language.German)
                            currentSlot.itemDescription = "Halbes Sandwich";
                        else if (_settings.CurrentLanguage == Language.Russian)
                            currentSlot.itemDescription = "Полбутерброда";
                        else if (_settings.CurrentLanguage == Language.Portuguese)
                            currentSlot.itemDescription = "Metade do sanduíche";
                        break;
                    case "Poker":
						currentSlot.HighlightedTexture = pokerHighlighted;
                        currentSlot.currentTexture = pokerTexture;
                        if (_settings.CurrentLanguage == Language.English)
                            currentSlot.itemDescription = "Pitchfork";
                        else if (_settings.CurrentLanguage == Language.Spanish)
                            currentSlot.itemDescription = "Horca";
                        else if (_settings.CurrentLanguage == Language.French)
                            currentSlot.itemDescription = "Fourche";
                        else if (_settings.CurrentLanguage == Language.German)
                            currentSlot.itemDescription = "Heugabel";
                        else if (_settings.CurrentLanguage == Language.Russian)
                            currentSlot.itemDescription = "Вилы";
                        else if (_settings.CurrentLanguage == Language.Portuguese)
                            currentSlot.itemDescription = "Forquilha";
                        break;
                    case "Cell":
						currentSlot.HighlightedTexture = cellHighlighted;
                        currentSlot.currentTexture = cellTexture;
                        if (_settings.CurrentLanguage == Language.English)
                            currentSlot.itemDescription = "Crystal";
                        else if (_settings.CurrentLanguage == Language.Spanish)
                            currentSlot.itemDescription = "Cristal";
                        else if (_settings.CurrentLanguage == Language.French)
                            currentSlot.itemDescription = "Cristal";
                        else if (_settings.CurrentLanguage == Language.German)
                            currentSlot.itemDescription = "Kristall";
                        else if (_settings.CurrentLanguage == Language.Russian)
                            currentSlot.itemDescription = "Кристалл";
                        else if (_settings.CurrentLanguage == Language.Portuguese)
                            currentSlot.itemDescription = "Cristal";
                        break;
                    case "Water Jug":
						currentSlot.HighlightedTexture = waterEmptyHighlighted;
                        currentSlot.currentTexture = waterEmptyTexture;
                        if (_settings.CurrentLanguage == Language.English)
                            currentSlot.itemDescription = "Empty Jug";
                        else if (_settings.CurrentLanguage == Language.Spanish)
                            currentSlot.itemDescription = "Jarra vacía";
                        else if (_settings.CurrentLanguage == Language.French)
                            currentSlot.itemDescription = "Cruche vide";
                        else if (_settings.CurrentLanguage == Language.German)
                            currentSlot.itemDescription = "Leerer Krug";
                        else if (_settings.CurrentLanguage == Language.Russian)
                            currentSlot.itemDescription = "Пустой кувшин";
                        else if (_settings.CurrentLanguage == Language.Portuguese)
                            currentSlot.itemDescription = "Jarro vazio";
                        break;
                    case "Water":
						currentSlot.HighlightedTexture = WaterHighlighted;
                        currentSlot.currentTexture = waterTexture;
                        if (_settings.CurrentLanguage == Language.English)
                            currentSlot.itemDescription = "Jug of Water";
                        else if (_settings.CurrentLanguage == Language.Spanish)
                            currentSlot.itemDescription = "Jarra de agua";
                        else if (_settings.CurrentLanguage == Language.French)
                            currentSlot.itemDescription = "Cruche d'eau";
                        else if (_settings.CurrentLanguage == Language.German)
                            currentSlot.itemDescription = "Krug mit Wasser";
                        else if (_settings.CurrentLanguage == Language.Russian)
                            currentSlot.itemDescription = "Кувшин с водой";
                        else if (_settings.CurrentLanguage == Language.Portuguese)
                            currentSlot.itemDescription = "Jarro com água";
                        break;
                    // Only the normal sprite is set here, so the slot's highlighted sprite and
                    // label stay as they were before.
                    case "Voltmeter":
                        currentSlot.currentTexture = voltMeterTexture;
                        break;
                    case "Mask":
						currentSlot.HighlightedTexture = maskHighlighted;
                        currentSlot.currentTexture = maskTexture;
                        currentSlot.itemDescription = "Mask";
                        if (_settings.CurrentLanguage == Language.English)
                            currentSlot.itemDescription = "Mask";
                        else if (_settings.CurrentLanguage == Language.Spanish)
                            currentSlot.itemDescription = "Máscara";
                        else if (_settings.CurrentLanguage == Language.French)
                            currentSlot.itemDescription = "Masque";
                        else if (_settings.CurrentLanguage == Language.German)
                            currentSlot.itemDescription = "Maske";
                        else if (_settings.CurrentLanguage == Language.Russian)
                            currentSlot.itemDescription = "Маска";
                        else if (_settings.CurrentLanguage == Language.Portuguese)
                            currentSlot.itemDescription = "Máscara";
                        break;
                    case "Stool":
						currentSlot.HighlightedTexture = stoolHighlighted;
                        currentSlot.currentTexture = stoolTexture;
                        currentSlot.itemDescription = "Stool";
                        if (_settings.CurrentLanguage == Language.English)
                            currentSlot.itemDescription = "Stool";
                        else if (_settings.CurrentLanguage == Language.Spanish)
                            currentSlot.itemDescription = "Escalera de mano";
                        else if (_settings.CurrentLanguage == Language.French)
                            currentSlot.itemDescription = "Escabeau";
                        else if (_settings.CurrentLanguage == Language.German)
                            currentSlot.itemDescription = "Trittleiter";
                        else if (_settings.CurrentLanguage == Language.Russian)
                            currentSlot.itemDescription = "Табуретка";
                        else if (_settings.CurrentLanguage == Language.Portuguese)
                            currentSlot.itemDescription = "Banquinho";
                        break;
                    case "PowerGlobe":
						currentSlot.HighlightedTexture = powerBulbHighlighted;
                        currentSlot.currentTexture = powerBulbTexture;
                        currentSlot.itemDescription = "Orb";
                        if (_settings.CurrentLanguage == Language.English)
                            currentSlot.itemDescription = "Orb";
                        else if (_settings.CurrentLanguage == Language.Spanish)
                            currentSlot.itemDescription = "Orbe";
                        else if (_settings.CurrentLanguage == Language.French)
                            currentSlot.itemDescription = "Sphère";
                        else if (_settings.CurrentLanguage == Language.German)
                            currentSlot.itemDescription = "Kugel";
                        else if (_settings.CurrentLanguage == Language.Russian)
                            currentSlot.itemDescription = "Сфера";
                        else if (_settings.CurrentLanguage == Language.Portuguese)
                            currentSlot.itemDescription = "Orbe";
                        break;
                    // Like Voltmeter, only the normal sprite is set, and the highlighted sprite
                    // and label keep their previous values.
                    case "Valve":
                        currentSlot.currentTexture = valveTexture;
                        break;
                    case "TimingBelt":
						currentSlot.HighlightedTexture = timingBeltTextureHighlighted;
                        currentSlot.currentTexture = timingBeltTexture;
                        currentSlot.itemDescription = "Rope";
                        if (_settings.CurrentLanguage == Language.English)
                            currentSlot.itemDescription = "Rope";
                        else if (_settings.CurrentLanguage == Language.Spanish)
                            currentSlot.itemDescription = "Cuerda";
                        else if (_settings.CurrentLanguage == Language.French)
                            currentSlot.itemDescription = "Courroie";
                        else if (_settings.CurrentLanguage == Language.German)
                            currentSlot.itemDescription = "Seil";
                        else if (_settings.CurrentLanguage == Language.Russian)
                            currentSlot.itemDescription = "Веревка";
                        else if (_settings.CurrentLanguage == Language.Portuguese)
                            currentSlot.itemDescription = "Corda";
                        break;
                    case "Sword":
						currentSlot.HighlightedTexture = swordTextureHighlighted;
                        currentSlot.currentTexture = swordTexture;
                        if (_settings.CurrentLanguage == Language.English)
                            currentSlot.itemDescription = "Sword";
                        else if (_settings.CurrentLanguage == Language.Spanish)
                            currentSlot.itemDescription = "Espada";
                        else if (_settings.CurrentLanguage == Language.French)
                            currentSlot.itemDescription = "Épée";
                        else if (_settings.CurrentLanguage == Language.German)
                            currentSlot.itemDescription = "Schwert";
                        else if (_settings.CurrentLanguage == Language.Russian)
                            currentSlot.itemDescription = "Меч";
                        else if (_settings.CurrentLanguage == Language.Portuguese)
                            currentSlot.itemDescription = "Espada";
                        break;
                    case "Teddy":
						currentSlot.HighlightedTexture = teddyBearTextureHighlighted;
                        currentSlot.currentTexture = teddyBearTexture;
                        if (_settings.CurrentLanguage == Language.English)
                            currentSlot.itemDescription = "Teddy";
                        else if (_settings.CurrentLanguage == Language.Spanish)
                            currentSlot.itemDescription = "Osito";
                        else if (_settings.CurrentLanguage == Language.French)
                            currentSlot.itemDescription = "Nounours";
                        else if (_settings.CurrentLanguage == Language.German)
                            currentSlot.itemDescription = "Teddybär";
                        else if (_settings.CurrentLanguage == Language.Russian)
                            currentSlot.itemDescription = "Мишка";
                        else if (_settings.CurrentLanguage == Language.Portuguese)
                            currentSlot.itemDescription = "Ursinho";
                        break;
                    // Shares its sprites and translations with MachineKey, so the two look the
                    // same in a slot.
                    case "Key":
						currentSlot.HighlightedTexture = machineKeyHighlighted;
                        currentSlot.currentTexture = machineKeyTexture;
                        if (_settings.CurrentLanguage == Language.English)
                            currentSlot.itemDescription = "Key";
                        else if (_settings.CurrentLanguage == Language.Spanish)
                            currentSlot.itemDescription = "Llave";
                        else if (_settings.CurrentLanguage == Language.French)
                            currentSlot.itemDescription = "Clé";
                        else if (_settings.CurrentLanguage == Language.German)
                            currentSlot.itemDescription = "Schlüssel";
                        else if (_settings.CurrentLanguage == Language.Russian)
                            currentSlot.itemDescription = "Ключ";
                        else if (_settings.CurrentLanguage == Language.Portuguese)
                            currentSlot.itemDescription = "Chave";
                        break;
                    // VentLock and Padlock use the same padlock sprites; their English labels
                    // differ in capitalisation.
                    case "VentLock":
						currentSlot.HighlightedTexture = padlockTextureHighlighted;
                        currentSlot.currentTexture = padlockTexture;
                        if (_settings.CurrentLanguage == Language.English)
                            currentSlot.itemDescription = "Padlock";
                        else if (_settings.CurrentLanguage == Language.Spanish)
                            currentSlot.itemDescription = "Candado";
                        else if (_settings.CurrentLanguage == Language.French)
                            currentSlot.itemDescription = "Cadenas";
                        else if (_settings.CurrentLanguage == Language.German)
                            currentSlot.itemDescription = "Vorhängeschloss";
                        else if (_settings.CurrentLanguage == Language.Russian)
                            currentSlot.itemDescription = "Замок";
                        else if (_settings.CurrentLanguage == Language.Portuguese)
                            currentSlot.itemDescription = "Cadeado";
                        break;
                    // Rope is shown with the Poker sprites and uses the same labels as TimingBelt.
                    case "Rope":
						currentSlot.HighlightedTexture = pokerHighlighted;
                        currentSlot.currentTexture = pokerTexture;
                        if (_settings.CurrentLanguage == Language.English)
                            currentSlot.itemDescription = "Rope";
                        else if (_settings.CurrentLanguage == Language.Spanish)
                            currentSlot.itemDescription = "Cuerda";
                        else if (_settings.CurrentLanguage == Language.French)
                            currentSlot.itemDescription = "Courroie";
                        else if (_settings.CurrentLanguage == Language.German)
                            currentSlot.itemDescription = "Seil";
                        else if (_settings.CurrentLanguage == Language.Russian)
                            currentSlot.itemDescription = "Веревка";
                        else if (_settings.CurrentLanguage == Language.Portuguese)
                            currentSlot.itemDescription = "Corda";
                        break;
                    case "Bone":
						currentSlot.HighlightedTexture = boneTextureHighlighted;
                        currentSlot.currentTexture = boneTexture;
                        if (_settings.CurrentLanguage == Language.English)
                            currentSlot.itemDescription = "Bone";
                        else if (_settings.CurrentLanguage == Language.Spanish)
                            currentSlot.itemDescription = "Hueso";
                        else if (_settings.CurrentLanguage == Language.French)
                            currentSlot.itemDescription = "Os";
                        else if (_settings.CurrentLanguage == Language.German)
                            currentSlot.itemDescription = "Knochen";
                        else if (_settings.CurrentLanguage == Language.Russian)
                            currentSlot.itemDescription = "Кость";
                        else if (_settings.CurrentLanguage == Language.Portuguese)
                            currentSlot.itemDescription = "Osso";
                        break;
                    case "BirrelFur":
						currentSlot.HighlightedTexture = birrelFurHighlighted;
                        currentSlot.currentTexture = birrelFurTexture;
                        if (_settings.CurrentLanguage == Language.English)
                            currentSlot.itemDescription = "Birrel Fur";
                        else if (_settings.CurrentLanguage == Language.Spanish)
                            currentSlot.itemDescription = "Pelaje de Ardiélago";
                        else if (_settings.CurrentLanguage == Language.French)
                            currentSlot.itemDescription = "Fourrure de Birrel";
                        else if (_settings.CurrentLanguage == Language.German)
                            currentSlot.itemDescription = "Flederhörnchenpelz";
                        else if (_settings.CurrentLanguage == Language.Russian)
                            currentSlot.itemDescription = "Шерсть Биррела";
                        else if (_settings.CurrentLanguage == Language.Portuguese)
                            currentSlot.itemDescription = "Pelo de morsquilo";
                        break;
                    case "Note":
						currentSlot.HighlightedTexture = noteTextureHighlighted;
                        currentSlot.currentTexture = noteTexture;
                        if (_settings.CurrentLanguage == Language.English)
                            currentSlot.itemDescription = "Note";
                        else if (_settings.CurrentLanguage == Language.Spanish)
                            currentSlot.itemDescription = "Nota";
                        else if (_settings.CurrentLanguage == Language.French)
                            currentSlot.itemDescription = "Papier";
                        else if (_settings.CurrentLanguage == Language.German)
                            currentSlot.itemDescription = "Nachricht";
                        else if (_settings.CurrentLanguage == Language.Russian)
                            currentSlot.itemDescription = "Записка";
                        else if (_settings.CurrentLanguage == Language.Portuguese)
                            currentSlot.itemDescription = "Recado";
                        break;
                    case "DamKey":
						currentSlot.HighlightedTexture = damKeyTextureHighlighted;
                        currentSlot.currentTexture = damKeyTexture;
                        if (_settings.CurrentLanguage == Language.English)
                            currentSlot.itemDescription = "Key";
                        else if (_settings.CurrentLanguage == Language.Spanish)
                            currentSlot.itemDescription = "Llave";
                        else if (_settings.CurrentLanguage == Language.French)
                            currentSlot.itemDescription = "Clé";
                        else if (_settings.CurrentLanguage == Language.German)
                            currentSlot.itemDescription = "Schlüssel";
                        else if (_settings.CurrentLanguage == Language.Russian)
                            currentSlot.itemDescription = "Ключ";
                        else if (_settings.CurrentLanguage == Language.Portuguese)
                            currentSlot.itemDescription = "Chave";
                        break;
                    case "Padlock":
						currentSlot.HighlightedTexture = padlockTextureHighlighted;
                        currentSlot.currentTexture = padlockTexture;
                        if (_settings.CurrentLanguage == Language.English)
                            currentSlot.itemDescription = "PadLock";
                        else if (_settings.CurrentLanguage == Language.Spanish)
                            currentSlot.itemDescription = "Candado";
                        else if (_settings.CurrentLanguage == Language.French)
                            currentSlot.itemDescription = "Cadenas";
                        else if (_settings.CurrentLanguage == Language.German)
                            currentSlot.itemDescription = "Vorhängeschloss";
                        else if (_settings.CurrentLanguage == Language.Russian)
                            currentSlot.itemDescription = "Замок";
                        else if (_settings.CurrentLanguage == Language.Portuguese)
                            currentSlot.itemDescription = "Cadeado";
                        break;
                    case "Feather":
						currentSlot.HighlightedTexture = featherTextureHighlighted;
                        currentSlot.currentTexture = featherTexture;
                        if (_settings.CurrentLanguage == Language.English)
                            currentSlot.itemDescription = "Feather";
                        else if (_settings.CurrentLanguage == Language.Spanish)
                            currentSlot.itemDescription = "Pluma";
                        else if (_settings.CurrentLanguage == Language.French)
                            currentSlot.itemDescription = "Plume";
                        else if (_settings.CurrentLanguage == Language.German)
                            currentSlot.itemDescription = "Feder";
                        else if (_settings.CurrentLanguage == Language.Russian)
                            currentSlot.itemDescription = "Перо";
                        else if (_settings.CurrentLanguage == Language.Portuguese)
                            currentSlot.itemDescription = "Pena";
                        break;
                    case "Glove":
						currentSlot.HighlightedTexture = gloveTextureHighlighted;
                        currentSlot.currentTexture = gloveTexture;
                        if (_settings.CurrentLanguage == Language.English)
                            currentSlot.itemDescription = "Glove";
                        else if (_settings.CurrentLanguage == Language.Spanish)
                            currentSlot.itemDescription = "Guante";
                        else if (_settings.CurrentLanguage == Language.French)
                            currentSlot.itemDescription = "Gant";
                        else if (_settings.CurrentLanguage == Language.German)
                            currentSlot.itemDescription = "Handschuh";
                        else if (_settings.CurrentLanguage == Language.Russian)
                            currentSlot.itemDescription = "Перчатка";
                        else if (_settings.CurrentLanguage == Language.Portuguese)
                            currentSlot.itemDescription = "Luva";
                        break;
                    case "Screwdriver":
						currentSlot.HighlightedTexture = screwdriverTextureHighlighted;
                        currentSlot.currentTexture = screwdriverTexture;
                        if (_settings.CurrentLanguage == Language.English)
                            currentSlot.itemDescription = "Screwdriver";
                        else if (_settings.CurrentLanguage == Language.Spanish)
                            currentSlot.itemDescription = "Destornillador";
                        else if (_settings.CurrentLanguage == Language.French)
                            currentSlot.itemDescription = "Tournevis";
                        else if (_settings.CurrentLanguage == Language.German)
                            currentSlot.itemDescription = "Schraubenzieher";
                        else if (_settings.CurrentLanguage == Language.Russian)
                            currentSlot.itemDescription = "Отвертка";
                        else if (_settings.CurrentLanguage == Language.Portuguese)
                            currentSlot.itemDescription = "Chave de fenda";
                        break;
                    case "ShrineCrystal":
						currentSlot.HighlightedTexture = shrineCrystalHighlighted;
                        currentSlot.currentTexture = shrineCrystalTexture;
                        if (_settings.CurrentLanguage == Language.English)
                            currentSlot.itemDescription = "Crystal";
                        else if (_settings.CurrentLanguage == Language.Spanish)
                            currentSlot.itemDescription = "Cristal";
                        else if (_settings.CurrentLanguage == Language.French)
                            currentSlot.itemDescription = "Cristal";
                        else if (_settings.CurrentLanguage == Language.German)
                            currentSlot.itemDescription = "Kristall";
                        else if (_settings.CurrentLanguage == Language.Russian)
                            currentSlot.itemDescription = "Кристалл";
                        else if (_settings.CurrentLanguage == Language.Portuguese)
                            currentSlot.itemDescription = "Cristal";
                        break;
                    case "Hat":
						currentSlot.HighlightedTexture = hatHighlighted;
                        currentSlot.currentTexture = hatTexture;
                        if (_settings.CurrentLanguage == Language.English)
                            currentSlot.itemDescription = "Hat";
                        else if (_settings.CurrentLanguage == Language.Spanish)
                            currentSlot.itemDescription = "Boina";
                        else if (_settings.CurrentLanguage == Language.French)
                            currentSlot.itemDescription = "Chapeau";
                        else if (_settings.CurrentLanguage == Language.German)
                            currentSlot.itemDescription = "Mütze";
                        else if (_settings.CurrentLanguage == Language.Russian)
                            currentSlot.itemDescription = "Шляпа";
                        else if (_settings.CurrentLanguage == Language.Portuguese)
                            currentSlot.itemDescription = "Chapéu";
                        break;
                    case "Vine":
						currentSlot.HighlightedTexture = vineHighlighted;
                        currentSlot.currentTexture = vineTexture;
                        if (_settings.CurrentLanguage == Language.English)
                            currentSlot.itemDescription = "Vine";
                        else if (_settings.CurrentLanguage == Language.Spanish)
                            currentSlot.itemDescription = "Liana";
                        else if (_settings.CurrentLanguage == Language.French)
                            currentSlot.itemDescription = "Liane";
                        else if (_settings.CurrentLanguage == Language.German)
                            currentSlot.itemDescription = "Weinranke";
                        else if (_settings.CurrentLanguage == Language.Russian)
                            currentSlot.itemDescription = "Лиана";
                        else if (_settings.CurrentLanguage == Language.Portuguese)
                            currentSlot.itemDescription = "Vinha";
                        break;
                }



                // The cursor text is the raw item name, not the translated label, so it stays the
                // same across languages.
                currentSlot.cursorText = itemName;

                // The slot's Image shows the chosen sprite and its GameObject is activated at
                // once, even if the panel is hidden at that moment.
                Image ActiveTexture = currentSlots[x].GetComponent<Image>();
                ActiveTexture.sprite = currentSlot.currentTexture;
                ActiveTexture.enabled = true;
                currentSlots[x].SetActive(true);
                // inUse is set last. DisplayInventory, ChangeToItems and the gamepad selection use
                // it to decide which slots appear and which can get focus.
                currentSlot.inUse = true;
                break;
            }
        }
    }
		//Will be called when you hit the save button in settings
    public void SaveProgress()
    {
		settings.GetComponent<Assets.Scripts.InGameMenu>().OnSaveGameButtonClicked();
    }
	/// <summary>
	/// Has GameData rebuild its inventory data and then writes it to "savedGames.gd" through
	/// SaveLoad. HandleMessage calls it when the language changes. It throws if no object carries
	/// the GameData tag.
	/// </summary>
	public void CheckState()
	{
        GameObject gameData = GameObject.FindGameObjectWithTag("GameData");
        GameData dataScript = gameData.GetComponent<GameData>();
        dataScript.SetUpInventory();

        SaveLoad.Save("savedGames.gd");
    }


    public IEnumerator WaitToAllowInput()
    {
        yield return new WaitForSeconds(.5f);
        firstTimeShowing = false;
    }

    /// <summary>
    /// Hides the first-time tip 3 s after FirsTimeDisplay; the time is scaled, so a pause lengthens
    /// it.
    /// </summary>
    IEnumerator ShowingTipText()
    {
        yield return new WaitForSeconds(3);
        inventoryText.transform.GetComponent<Renderer>().enabled = false;
    }

    /// <summary>
    /// Hides the background image and the drop-down button together. ShowYButton restores both.
    /// </summary>
    public void HideYButton()
    {
        Image image = BackgroundObject.GetComponent<Image>();
        image.enabled = false;
        dropDownButton.SetActive(false);
    }

    public void ShowYButton()
    {
        dropDownButton.SetActive(true);
        Image image = BackgroundObject.GetComponent<Image>();
        image.enabled = true;
    }

    /// <summary>
    /// The highlight style used throughout is a white colour with the Shadow on; the matching
    /// deselect sets black with the Shadow off. Here the colour goes on the button's own Image.
    /// </summary>
    public void SettingsButtonSelect(GameObject button)
    {
        inventoryNoises.PlayOneShot(move);
        UnityEngine.UI.Shadow round = button.GetComponent<UnityEngine.UI.Shadow>();
        round.enabled = true;
        UnityEngine.UI.Image image = button.GetComponent<UnityEngine.UI.Image>();
        image.color = Color.white;

    }
    public void SettingsButtonDeSelect(GameObject button)
    {
        UnityEngine.UI.Shadow round = button.GetComponent<UnityEngine.UI.Shadow>();
        round.enabled = false;
        UnityEngine.UI.Image image = button.GetComponent<UnityEngine.UI.Image>();
        image.color = Color.black;

    }

    /// <summary>
    /// Recolours the Notes label text rather than the button, and plays the move sound.
    /// </summary>
    public void NotesButtonSelect()
    {
        inventoryNoises.PlayOneShot(move);
        UnityEngine.UI.Text text = notesText.GetComponent<UnityEngine.UI.Text>();
        text.color = Color.white;
        UnityEngine.UI.Shadow round = notesText.GetComponent<UnityEngine.UI.Shadow>();
        round.enabled = true;
    }
    
    public void NotesButtonDeSelect()
    {
        UnityEngine.UI.Text text = notesText.GetComponent<UnityEngine.UI.Text>();
        text.color = Color.black;
        UnityEngine.UI.Shadow round = notesText.GetComponent<UnityEngine.UI.Shadow>();
        round.enabled = false;
    }

    public void ItemsButtonSelect()
    {
        inventoryNoises.PlayOneShot(move);
        UnityEngine.UI.Text text = itemsText.GetComponent<UnityEngine.UI.Text>();
        text.color = Color.white;
        UnityEngine.UI.Shadow round = itemsText.GetComponent<UnityEngine.UI.Shadow>();
        round.enabled = true;
    }

    public void ItemsButtonDeSelect()
    {
        UnityEngine.UI.Text text = itemsText.GetComponent<UnityEngine.UI.Text>();
        text.color = Color.black;
        UnityEngine.UI.Shadow round = itemsText.GetComponent<UnityEngine.UI.Shadow>();
        round.enabled = false;
    }

    /// <summary>
    /// Returns early for a non-interactable button, so a greyed-out save button keeps the 0.1-alpha
    /// colour from SetSaveButtonInteractiveState. Otherwise selection would turn it fully white.
    /// </summary>
    public void OptionsButtonSelect(GameObject button)
    {
        UnityEngine.UI.Button capCheck = button.GetComponent<UnityEngine.UI.Button>();
        if (!capCheck.interactable)
        {
            return;
        }
        else
        {
            inventoryNoises.PlayOneShot(move);
            if(button== gameCenterButton)
            {
                UnityEngine.UI.Shadow round2 = gameCenterButton.GetComponent<UnityEngine.UI.Shadow>();
                round2.enabled = true;
            }
            else
            {
                UnityEngine.UI.Text text = button.GetComponent<UnityEngine.UI.Text>();
                text.color = Color.white;
                UnityEngine.UI.Shadow round = button.GetComponent<UnityEngine.UI.Shadow>();
                round.enabled = true;
            }
        }
    }
    /// <summary>
    /// The same guard as OptionsButtonSelect: without it, deselecting would reset a disabled save
    /// button to opaque black.
    /// </summary>
    public void OptionsButtonDeselect(GameObject button)
    {
        UnityEngine.UI.Button capCheck = button.GetComponent<UnityEngine.UI.Button>();
        if (!capCheck.interactable)
        {
            return;
        }
        else
        {
            if(button== gameCenterButton)
            {
                UnityEngine.UI.Shadow round2 = gameCenterButton.GetComponent<UnityEngine.UI.Shadow>();
                round2.enabled = false;
            }
            else
            {
                UnityEngine.UI.Text text = button.GetComponent<UnityEngine.UI.Text>();
                text.color = Color.black;
                UnityEngine.UI.Shadow round = button.GetComponent<UnityEngine.UI.Shadow>();
                round.enabled = false;
            }
        }
    }

	/// <summary>
	/// Builds a settings modal, moves it to the scene root, broadcasts InGameMenuOpened, and
	/// disables the panel's buttons and this component. When the modal closes, a gamepad user's
	/// focus returns to the button that opened it. Buttons and this component come back only if no
	/// object tagged ModalDialogue is left. The modal is returned so the caller can use it too.
	/// </summary>
	public GameSettingsUI ShowOptions(GameObject button)
	{
		CameraInputChecker controll = Camera.main.GetComponent<CameraInputChecker>();
        var modal = _gameSettingsUIFactory.Create();
        // Passing false keeps the modal's local position, rotation and scale as they are instead
        // of keeping its world position.
        modal.transform.SetParent(null, false);
        Pewter.Core.Hub.MessageBus.BroadcastMessage((int)MessageTypes.InGameMenuOpened);
        ToggleButtonsInteractivity(false);
        wasEnabledOnPause = this.enabled;//used on return to work out if the game was in progress.
        this.enabled = false;
        modal.MenuClosed += (sender, args) => {


            if (_inputMethodSwitcher.CurrentInputMethod == InputMethod.Gamepad)
            {
                EventSystem.current.SetSelectedGameObject(button);
            }
            if (GameObject.FindGameObjectWithTag("ModalDialogue") == null)
            {
                ToggleButtonsInteractivity(true);
                this.enabled = true;
            }
            Pewter.Core.Hub.MessageBus.BroadcastMessage((int)MessageTypes.InGameMenuClosed);
        };

        return modal;
	}

    /// <summary>
    /// The payload is not used; only messageType decides the action. Opening a dialogue or the
    /// in-game menu disables the buttons and this component and remembers if it was enabled.
    /// Closing re-enables them only when no active object tagged ModalDialogue remains, so the
    /// first of two open dialogues closing changes nothing. A language change is checked separately
    /// and saves through CheckState.
    /// </summary>
    public void HandleMessage<T>(int messageType, T data) where T : struct{
        if (messageType == (int)MessageTypes.SavesDisabled)
        {
            DisableSaveButton();

        }
        else if (messageType == (int)MessageTypes.SavesEnabled)
        {

            EnableSaveButton();
        }
        else if (messageType == (int)MessageTypes.ModalDialogueOpened || messageType == (int)MessageTypes.InGameMenuOpened)
        {
            ToggleButtonsInteractivity(false);

            if (this.enabled)
            {
                inventoryWasOnAtPause = true;
            }
            this.enabled = false;
        }
        else if (messageType == (int)MessageTypes.ModalDialogueClosed)
        {
            if (GameObject.FindGameObjectsWithTag("ModalDialogue").Length == 0)
            {
                ToggleButtonsInteractivity(true);

                if (inventoryWasOnAtPause)
                {
                    this.enabled = true;
                    inventoryWasOnAtPause = false;
                }
            } 
        }

        if (messageType == (int)MessageTypes.LanguageChanged)
        {
            CheckState();
        }
    }

    private void DisableSaveButton()
    {
        SetSaveButtonInteractiveState(false);
    }

    private void EnableSaveButton()
    {
        SetSaveButtonInteractiveState(true);
    }

    /// <summary>
    /// Takes the Buttons under the settings content in hierarchy order and treats the first four as
    /// load, save, continue and home, so at least four are needed. Disabling fades the save text to
    /// alpha 0.1 and links load and continue so vertical navigation skips save. Enabling restores
    /// full alpha and links load down to save and continue up to save.
    /// </summary>
    private void SetSaveButtonInteractiveState(bool interactable)
    {
        var optionsButtons = settings.GetComponentsInChildren<Button>().ToList();
        var loadButton = optionsButtons[0].GetComponent<Button>();
        var saveButton = optionsButtons[1].GetComponent<Button>();
        var continueButton = optionsButtons[2].GetComponent<Button>();
        var homeButton = optionsButtons[3].GetComponent<Button>();

        if (saveButton == null)
        {
            Debug.Log("[InventoryManager] Couldn't find the save game button");
            return;
        }
        saveButton.interactable = interactable;
        if (!interactable)
        {
            saveButton.gameObject.GetComponent<Text>().color = new Color(0, 0, 0, .1f);
            SetUpDownNavigation(loadButton, continueButton, null);
            SetUpDownNavigation(continueButton, homeButton, loadButton);
        }else
        {
            saveButton.gameObject.GetComponent<Text>().color =new Color(0,0,0,1);
            SetUpDownNavigation(loadButton,saveButton,null);
            SetUpDownNavigation(continueButton, homeButton,saveButton);
        }
    }

    /// <summary>
    /// Sets both interactable and enabled on every Selectable under InventoryBackground, including
    /// inactive children. Objects activated later therefore already have the right state. Nothing
    /// happens when InventoryBackground is not assigned.
    /// </summary>
    private void ToggleButtonsInteractivity(bool interactable)
    {
        if(InventoryBackground==null)
        {
            return;
        }

        var inventorySelectables = InventoryBackground.GetComponentsInChildren<Selectable>(true);

        foreach (var selectable in inventorySelectables)
        {
            selectable.interactable = interactable;

            if (interactable)
            {
                selectable.enabled = true;
            }
            else
            {
                selectable.enabled = false;
            }
        }
    }

    /// <summary>
    /// Navigation is a struct, so it is copied, changed and assigned back. A null target clears
    /// that direction. Unity only uses these explicit links when the navigation mode is Explicit.
    /// </summary>
    private void SetUpDownNavigation(Button button, Selectable down, Selectable up)
    {
        var nav = button.navigation;
        nav.selectOnDown = down;
        nav.selectOnUp = up;
        button.navigation = nav;
    }

    /// <summary>
    /// A timeScale of 0 is taken as the sign of a pause, whatever set it. The game resumes at a
    /// timeScale of exactly 1, the audio listener is unpaused and GameResumed is broadcast.
    /// ChangeToNotes, ChangeToItems and HideInventory call this, so leaving the settings tab by any
    /// of them ends the pause.
    /// </summary>
    private void UnpauseIfWasPaused()
    {
        if (Time.timeScale == 0)
        {
            Time.timeScale = 1;
            AudioListener.pause = false;
            Pewter.Core.Hub.MessageBus.BroadcastMessage((int)MessageTypes.GameResumed);
        }
    }
}
