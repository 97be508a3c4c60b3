/*
 * Runs a cursor that the game draws itself for point-and-click scenes. Each frame, Update casts a
 * ray from the mouse, or from the joystickInput marker when a gamepad is active. CheckTag then
 * maps the hit object's tag to a cursor texture and a label in cursorText. Clicking an inventory
 * slot loads an item's textures and string key through one of the SetTo methods and sets
 * holdingItem. A later click on a world object broadcasts the item use and dispatches on that
 * object's tag, usually walking the player over, before EmptyCursor returns to the regular cursor.
 * OnGUI draws currentCursor at the pointer, and HandleMessage blocks input and stashes the held
 * item's state while the game is paused or the in-game menu is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.App;
using Pewter.Core;
using Assets;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Zenject;
using Assets.Scripts.Utils;
using Language = Assets.Scripts.App.Language;

/// <summary>
/// Implements IMessageSubscriber so the bus can call HandleMessage for the five message types
/// registered in Start and removed in OnDestroy.
/// </summary>
public class CursorManager : MonoBehaviour, Pewter.Core.Messaging.IMessageSubscriber
{
	//Cursor Textures
	public Texture2D currentCursor;
	/// <summary>
	/// regCursor is the texture that OnGUI draws while the hand is empty; SetToNormal and the pause
	/// handler put currentCursor back to it, and SetToNormal only acts when currentCursor differs
	/// from it.
	/// </summary>
	public Texture2D regCursor;
	/// <summary>
	/// Start fills this from onHoverCursor, so SetToNormal can restore the hover texture after
	/// SetToUseBugsy has replaced onHoverCursor with BugsyOnHover.
	/// </summary>
	public Texture2D regOnHoverCursor;
	/// <summary>
	/// Shown by SetToOnHover when nothing is held; it is overwritten by SetToUseBugsy and reset
	/// from regOnHoverCursor by SetToNormal.
	/// </summary>
	public Texture2D onHoverCursor;
	
	//Inventory item Textures
	public Texture2D simplePuzzleBox;
	/// <summary>
	/// Each item has a plain texture, which is shown while the item is held, and an OnHover
	/// texture, which SetToOnHover shows over hotspots; the SetTo methods below copy one pair into
	/// currentItemTexture and itemOnHoverCursor.
	/// </summary>
	public Texture2D simplePuzzleBoxOnHover; 
	public Texture2D MachineKey;
	public Texture2D MachineKeyOnHover;
	public Texture2D MachineClue;
	public Texture2D Stick;
	public Texture2D StickOnHover;
	public Texture2D Sandwich;
	public Texture2D SandwichOnHover;
	public Texture2D HalfSandwich;
	public Texture2D HalfSandwichOnHover;
	public Texture2D cell;
	public Texture2D cellOnHover;
	public Texture2D Shard;
	public Texture2D ShardOnHover;
	public Texture2D Poker;
	public Texture2D PokerOnHover;
	public Texture2D EmptyWater;
	public Texture2D EmptyWaterOnHover;
	public Texture2D Water;
	public Texture2D WaterOnHover;
	public Texture2D VoltMeter;
	public Texture2D VoltMeterOnHover;
	public Texture2D Mask;
	public Texture2D MaskOnHover;
	public Texture2D Stool;
	public Texture2D StoolOnHover;
	public Texture2D PowerGlobe;
	public Texture2D PowerGlobeOnHover;
	public Texture2D PitchforkAndWoodHammer;
	public Texture2D PitchforkAndWoodHammerOnHover;
	public Texture2D timingBelt;
	public Texture2D timingBeltOnHover;
	public Texture2D sword;
	public Texture2D swordOnHover;
	public Texture2D bone;
	public Texture2D boneOnHover;
	public Texture2D teddyBear;
	public Texture2D teddyBearOnHover;
	public Texture2D note;
	public Texture2D noteOnHover;
	/// <summary>
	/// The held item's plain texture. SetToNormal shows it again while holdingItem is true, and
	/// OnGUI switches to it while the click button is down.
	/// </summary>
	public Texture2D currentItemTexture;
	public Texture2D Bugsy;
	public Texture2D BugsyOnHover;
	public Texture2D damKey;
	public Texture2D damKeyOnHover;
	public Texture2D padlock;
	public Texture2D padlockOnHover;
	public Texture2D feather;
	public Texture2D featherOnHover;
	public Texture2D magnetron;
	public Texture2D magnetronOnHover;
	public Texture2D glove;
	public Texture2D gloveOnHover;
	public Texture2D screwdriver;
	public Texture2D screwdriverOnHover;
	public Texture2D shrineCrsytal;
	public Texture2D shrineCrystalOnHover;
	public Texture2D hat;
	public Texture2D hatOnHover;
	public Texture2D vine;
	public Texture2D vineOnHover;
	public Texture2D birrelFur;
	public Texture2D birrelFurOnHover;
	public Texture2D lilyGlove;
	public Texture2D lilyGloveOnHover;
	
	/// <summary>
	/// OnGUI draws the texture at size / 1.5 and shifts it by size / 2. For example, 48 gives a
	/// 32-pixel texture whose corner is 24 pixels left of and above the pointer, before the offsets
	/// are added.
	/// </summary>
	public float cursorSizeX;
	public float cursorSizeY;
	
	/// <summary>
	/// The key that Update's click switch compares against target tags. It does not always match
	/// the slot name: slot "Water Jug" becomes "EmptyWater", "SimplePuzzleBox" becomes "PuzzleBox"
	/// and "Water Pump" becomes "Shard". SetToNormal writes "Regular".
	/// </summary>
	public string currentItem = string.Empty;
	
	private bool changing;
	
	/// <summary>
	/// When true, SetToOnHover uses itemOnHoverCursor and SetToNormal keeps the item texture, and a
	/// click on the world is treated as using the item rather than picking one up. It is cleared
	/// 0.1 s after EmptyCursor, through DelayFalse.
	/// </summary>
	public bool holdingItem = false;
	
	/// <summary>
	/// The inventory slot whose item is on the cursor. Its image is hidden while the item is held,
	/// and EmptyCursor or the clear-up step in Update re-enables the image.
	/// </summary>
	public GameObject SlotClickedOn;
	public GameObject Inventory;

	/// <summary>
	/// Cached InventoryManager from the Inventory object. SetToNormal, GoToNotes and
	/// EmptyCurrentSlot use it without a null check, so it must be set by Start, OnLevelWasLoaded
	/// or an Xbox/PS/Mouse switch first.
	/// </summary>
	private InventoryManager inventory;
	
	public int cursorTextOffsetx;
	public int cursorTextOffsety;
	public int XboxCursorTextOffsetx;
	public int XboxCursorTextOffsety;
	
	/// <summary>
	/// Added to the pointer position in OnGUI. SetToArrow and ChangeCursorHover overwrite it, and
	/// SetToOnHover or SetToNormal copy the start values back.
	/// </summary>
	public int cursorOffSetx;
	public int cursorOffSety;
	
	/// <summary>
	/// A snapshot of the inspector offsets taken in Start, before any arrow hotspot can change
	/// them.
	/// </summary>
	private int firstCursorOffSetx;
	private int firstCursorOffSety;

	public int XboxCursorOffSetx;
	public int XboxCursorOffSety;
	
	/// <summary>
	/// The hotspot name shown next to the cursor. Update prefixes it with the active "use ... with"
	/// phrase when a companion, hammer or rope is in use.
	/// </summary>
	public string cursorText;
	public GUIStyle cursorTextStyle;
	/// <summary>
	/// The active prefix. TranslateText copies one of the per-language fields below into it, and
	/// until then it holds the English initial value. The same scheme applies to the Dougal, hammer
	/// and vine prefixes.
	/// </summary>
	private string useBugsyWith = "Use Bugsy With ";
	private string englishUseBugsyWith = "Use Bugsy With ";
	private string frenchUseBugsyWith = "Utiliser Bugsy avec ";
	private string germanUseBugsyWith = "Bugsy benutzen: ";
	private string spanishUseBugsyWith = "Usar a Bichifuz con ";
	private string russianUseBugsyWith = "Отправить Багси к: ";
	private string portugueseUseBugsyWith = "Usar Insetinho com ";

	private string useDougalWith = "Use Dougal With ";
	private string englishUseDougalWith = "Use Dougal With ";
	private string frenchUseDougalWith = "Utiliser Dougal avec ";
	private string germanUseDougalWith = "Dougal benutzen: ";
	private string spanishUseDougalWith = "Usar a Dougal con ";
	private string russianUseDougalWith = "Отправить Дугала к: ";
	private string portugueseUseDougalWith = "Usar Dougal com ";

	private string useHammerWith = "Use Hammer With ";
	private string englishUseHammerWith = "Use Hammer With ";
	private string frenchUseHammerWith = "Utiliser le marteau avec ";
	private string germanUseHammerWith = "Hammer benutzen: ";
	private string spanishUseHammerWith = "Usar martillo con ";
	private string russianUseHammerWith = "Применить молот к: ";
	private string portugueseUseHammerWith = "Usar martelo com ";
	
	private string useVineWith = "Use Vine With ";
	private string englishUseVineWith = "Use Vine With ";
	private string frenchUseVineWith = "Utiliser la liane avec ";
	private string germanUseVineWith = "Weinranke benutzen: ";
	private string spanishUseVineWith = "Usar liana con ";
	private string russianUseVineWith = "Применить лиану к: ";
	private string portugueseUseVineWith = "Usar vinha com ";

	/// <summary>
	/// Shared by both raycasts in Update. The click raycast rewrites it, so the click switch always
	/// reads the object hit by the second cast.
	/// </summary>
	public RaycastHit hit;
	
	public bool bedroomScene;
	
	private bool removedItemFromInventory;
	
	public bool talking;
	
	public bool lookingAtInventory;
	
	public bool inventoryOnDisplay;
	
	/// <summary>
	/// A cached value that only FindIfControllerIsBeingUsed refreshes. OnGUI, Update's ray choice
	/// and many click branches read this field directly, so they see the result of the most recent
	/// call.
	/// </summary>
	public bool UsingXboxController = false;
	
	/// <summary>
	/// joyStickCursor is the marker that OnGUI draws in gamepad mode, and joystickInput is the one
	/// whose screen position Update raycasts from. SnapCursor keeps them mirrored in z.
	/// </summary>
	public Transform joyStickCursor;
	public Transform joystickInput;

	public GameObject XboxController;
	
	/// <summary>
	/// While true, OnGUI draws no cursor and Update clears the label and skips all raycasts and
	/// clicks. Most controller item commands set it.
	/// </summary>
	public bool HideCursor;
	
	/// <summary>
	/// Set by WaitForRelease when an item is taken from a slot. While it is true, Update skips the
	/// use-on-target switch, so the same press cannot also use the item. DelayInventoryClickReset
	/// clears it after 0.3 s.
	/// </summary>
	public bool inventorySelectClick;
	
	/// <summary>
	/// These flags choose the label prefix in Update. Dougal, Bugsy and rope also stop Update from
	/// clearing the cursor after a click.
	/// </summary>
	public bool usingDougal = false;
	public bool usingBugsy = false;
	public bool usingSledgehammer = false;
	public bool usingRope;
	public GameObject gameData;
	
	/// <summary>
	/// The held item's hover texture. SetToOnHover shows it, and WaitForRelease turns it into the
	/// inventory sprite, which reads its width and height, so it must be set before that point.
	/// </summary>
	private Texture2D itemOnHoverCursor;
	public bool cursorOnlyLevel;

    /// <summary>
    /// Zenject fills these fields. Start, Update and FindIfControllerIsBeingUsed dereference them,
    /// so the component must pass through container injection before its first frame.
    /// </summary>
    [Inject] private InputMethodSwitcher _inputMethodSwitcher;
    [Inject] private InputWrapper _inputWrapper;
    [Inject] private GameSettings _settings;
    /// <summary>
    /// The public backing field lets other code read the flag, while the property's private setter
    /// limits writes through the property to HandleMessage and UnblockInput.
    /// </summary>
    public bool _inputBlocked;
    public bool InputBlocked
    {
        get { return _inputBlocked; }
        private set { _inputBlocked = value; }
    }
    
    public GameObject sceneManager;

    /// <summary>
    /// Saved by HandleMessage when a pause or menu message arrives while an item is held.
    /// cursorWasHiddenBeforePause is read when the menu closes.
    /// </summary>
    public bool cursorWasHiddenBeforePause = false;
    public bool cursorWasHoldingItemBeforePause = false;
    /// <summary>
    /// Records whether CameraInputChecker was enabled when the pause began, so that resuming
    /// re-enables it only in that case.
    /// </summary>
    private bool cameraInputWasAvailableBeforePause = false;
    public bool paused;
    /// <summary>
    /// Set when the controller's input was already frozen at pause time. DelayReturn then leaves
    /// the player frozen and clears the flag.
    /// </summary>
    public bool playerWasFrozenBeforePause = false;
    public Texture2D cursorBeforePause;
    public Texture2D regOnHoverCursorBeforePause;
    public string currentItemBeforePause;
    public Texture2D currentItemTextureBeforePause;
    public Texture2D currentItemOnHoverBeforePause;


    public GameObject cursorTextHolder;
	public Font bitter;
	public Font poetson;
	
	public bool russian;

	/// <summary>
	/// Both start at the screen centre. For example, at 1920x1080 they are (960, 540); with an odd
	/// width such as 1365, integer division gives 682.
	/// </summary>
	public Vector2 lastTouchPos;
	
	public Vector2 rayPos;

	/// <summary>
	/// The transform that ClampCursor keeps within the camera's horizontal world bounds and the
	/// joystick height limits.
	/// </summary>
	public GameObject cursorTester;

	/// <summary>
	/// World-space corners and rectangle filled by GetScreenWidth. ClampCursor reads only xMin and
	/// xMax.
	/// </summary>
	private Vector3 bottomLeft;
	private Vector3 topRight;
	private Rect cameraRect;

	public float maxHeight;
	public float minHeight;

	/// <summary>
	/// Registers for bus messages in every scene, but in the menu and loading scenes it only sets
	/// the Russian flag. Everything after that early return, including hiding the system cursor and
	/// finding the inventory, happens only in game scenes.
	/// </summary>
	private void Start ()
	{
		lastTouchPos = new Vector2 (Screen.width / 2, Screen.height / 2);
		rayPos = new Vector2 (Screen.width / 2, Screen.height / 2);
		GetScreenWidth ();

		// The subscriptions come before the scene check, so menu scenes still receive
		// LanguageChanged and pause messages.
		Hub.MessageBus.Subscribe((int)MessageTypes.InGameMenuOpened, this);
	    Hub.MessageBus.Subscribe((int)MessageTypes.InGameMenuClosed, this);
	    Hub.MessageBus.Subscribe((int)MessageTypes.LanguageChanged, this);
	    Hub.MessageBus.Subscribe((int)MessageTypes.GamePaused, this);
	    Hub.MessageBus.Subscribe((int)MessageTypes.GameResumed, this);
		
		// The level name is compared as an exact string, so renaming either scene changes which
		// branch runs.
		if(Application.loadedLevelName == "Menu" || Application.loadedLevelName == "LoadingScene")
		{
			SetRussianBool();
			return;
		}
		
		// Captured before any SetToUseBugsy call can overwrite onHoverCursor.
		regOnHoverCursor = onHoverCursor;
		
		// Taken once, from the inspector values, so that later arrow hotspots do not change what
		// counts as the default offset.
		this.firstCursorOffSetx = this.cursorOffSetx;
		this.firstCursorOffSety = this.cursorOffSety;
		
		// The system cursor is hidden because OnGUI draws currentCursor in its place.
		Cursor.visible = false;
		
		this.currentCursor = this.regCursor;
		
		// If Inventory is missing, inventory stays null, and methods that use it without a check
		// will fail until it is assigned.
		if(Inventory != null && Inventory.gameObject != null)
		{
			inventory = Inventory.GetComponent<InventoryManager>();	
		}
		
		// Called from Start in game scenes and again on LanguageChanged.
		TranslateText();
	}

	/// <summary>
	/// Used only in the menu and loading scenes, where TranslateText would need cursorTextHolder.
	/// </summary>
	void SetRussianBool()
	{
	    if (_settings.CurrentLanguage == Language.Russian)
	    {
	        russian = true;
	    }
	    else
	    {
	        russian = false;
	    }
	}

	/// <summary>
	/// Picks the four prefixes and the label font for the current language. A language not in this
	/// chain leaves the previous prefixes and the russian flag unchanged, so the first run keeps
	/// the English initial values.
	/// </summary>
	void TranslateText()
	{
		// Every branch calls CursorText to switch fonts, so cursorTextHolder must carry that
		// component. Only Russian uses the Russian font.
		if(_settings.CurrentLanguage == Language.English)
		{
			cursorTextHolder.GetComponent<CursorText>().ChangeFontToNotRussian();
			useBugsyWith = englishUseBugsyWith;
			useDougalWith = englishUseDougalWith;
			useHammerWith = englishUseHammerWith;
			useVineWith = englishUseVineWith;
			russian = false;
		}
		else if(_settings.CurrentLanguage == Language.Spanish)
		{
			cursorTextHolder.GetComponent<CursorText>().ChangeFontToNotRussian();
			useBugsyWith = spanishUseBugsyWith;
			useDougalWith = spanishUseDougalWith;
			useHammerWith = spanishUseHammerWith;
			useVineWith = spanishUseVineWith;
			russian = false;
		}
		else if(_settings.CurrentLanguage == Language.French)
		{
			cursorTextHolder.GetComponent<CursorText>().ChangeFontToNotRussian();
			useBugsyWith = frenchUseBugsyWith;
			useDougalWith = frenchUseDougalWith;
			useHammerWith = frenchUseHammerWith;
			useVineWith = frenchUseVineWith;
			russian = false;
		}
		else if(_settings.CurrentLanguage == Language.German)
		{
			cursorTextHolder.GetComponent<CursorText>().ChangeFontToNotRussian();
			useBugsyWith = germanUseBugsyWith;
			useDougalWith = germanUseDougalWith;
			useHammerWith = germanUseHammerWith;
			useVineWith = germanUseVineWith;
			russian = false;
		}
		else if(_settings.CurrentLanguage == Language.Portuguese)
		{
			cursorTextHolder.GetComponent<CursorText>().ChangeFontToNotRussian();
			useBugsyWith = portugueseUseBugsyWith;
			useDougalWith = portugueseUseDougalWith;
			useHammerWith = portugueseUseHammerWith;
			useVineWith = portugueseUseVineWith;
			russian = false;
		}
		else if(_settings.CurrentLanguage == Language.Russian)
		{
			cursorTextHolder.GetComponent<CursorText>().ChangeFontToRussian();
			useBugsyWith = russianUseBugsyWith;
			useDougalWith = russianUseDougalWith;
			useHammerWith = russianUseHammerWith;
			useVineWith = russianUseVineWith;
			russian = true;
		}
	}
	
	/// <summary>
	/// Re-fetches InventoryManager each time, so the cached reference follows the current Inventory
	/// object. With no Inventory assigned, this method does nothing, as do the PS and Mouse
	/// versions.
	/// </summary>
	public void ChangeInventoryToXbox()
	{
		if(Inventory == null)
		{
			return;
		}
		
		inventory = Inventory.GetComponent<InventoryManager>();
		inventory.SetUpXboxHUD();	
	}

	public void ChangeInventoryToPS()
	{
		if(Inventory == null)
		{
			return;
		}	
		
		inventory = Inventory.GetComponent<InventoryManager>();	
		inventory.SetUpPlaystationHUD();
	}
	
	public void ChangeInventoryToMouse()
	{
		if(Inventory == null)
		{
			return;
		}
		
		inventory = Inventory.GetComponent<InventoryManager>();
		inventory.SetUpMouseHUD();
	}

	/// <summary>
	/// Unlike the methods above, this one does not check Inventory for null.
	/// </summary>
	public void SelectInventoryNotesButton()
	{
		inventory = Inventory.GetComponent<InventoryManager>();
		inventory.SelectItemsButton();
	}

    /// <summary>
    /// Mirrors the five subscriptions made in Start, so the bus holds no reference to a destroyed
    /// component.
    /// </summary>
    public void OnDestroy()
    {
        Hub.MessageBus.Unsubscribe((int) MessageTypes.InGameMenuOpened, this);
        Hub.MessageBus.Unsubscribe((int) MessageTypes.InGameMenuClosed, this);
        Hub.MessageBus.Unsubscribe((int) MessageTypes.GamePaused, this);
        Hub.MessageBus.Unsubscribe((int) MessageTypes.GameResumed, this);
        Hub.MessageBus.Unsubscribe((int) MessageTypes.LanguageChanged, this);
    }

	/// <summary>
	/// The only place that refreshes UsingXboxController. It compares the injected switcher's
	/// current method with Gamepad.
	/// </summary>
	public bool FindIfControllerIsBeingUsed()
	{
	    UsingXboxController = _inputMethodSwitcher.CurrentInputMethod == InputMethod.Gamepad;
		return UsingXboxController;
	}


	/// <summary>
	/// Applies the height limits to both joystick markers, then recentres each one, so the markers
	/// start from the centre of the new range.
	/// </summary>
	public void SetXboxJoyStickMinAndMax(int cursorMin, int cursorMax, int inputMin, int inputMax)
	{
		JoyStickCursor joystick = this.joyStickCursor.GetComponent<JoyStickCursor>();
		joystick.minHeight = cursorMin;
		joystick.maxHeight = cursorMax;
		joystick.SetToCentre();
		JoyStickCursor inputJoystick = this.joystickInput.GetComponent<JoyStickCursor>();
		inputJoystick.minHeight = inputMin;
		inputJoystick.maxHeight = inputMax;
		inputJoystick.SetToCentre();
	}

	public void SetXboxCursorToCentre()
	{
		JoyStickCursor joystick = this.joyStickCursor.GetComponent<JoyStickCursor>();
		joystick.SetToCentre();
		JoyStickCursor inputJoystick = this.joystickInput.GetComponent<JoyStickCursor>();
		inputJoystick.SetToCentre();
	}

	/// <summary>
	/// On each scene load it re-fetches the inventory and resets the cursor to the regular texture.
	/// The null check on Inventory skips all of this in scenes without an inventory.
	/// </summary>
	void OnLevelWasLoaded()
	{
		if(Inventory == null)
		{
			return;
		}
		
		inventory = Inventory.GetComponent<InventoryManager>();	
		
		currentCursor = regCursor;
		
		// Unity's bool conversion treats a destroyed object as false, so a GameData reference lost
		// across the load is looked up again by tag.
		if(!gameData)
		{
			gameData = GameObject.FindGameObjectWithTag("GameData");
		}
		GameData data = gameData.GetComponent<GameData>();
	}
	
	/// <summary>
	/// A single hover refresh that callers can trigger outside Update. It uses the same mouse or
	/// joystick ray and the same 2000-unit range.
	/// </summary>
	public void RayShootCheckTag()
	{
		Ray ray = Camera.main.ScreenPointToRay (_inputWrapper.GetMousePosition ());
		Ray downRay = Camera.main.ScreenPointToRay (_inputWrapper.GetMousePosition ());
		if(FindIfControllerIsBeingUsed())
		{
			Vector2 screenPos = Camera.main.WorldToScreenPoint (joystickInput.position);
			ray = Camera.main.ScreenPointToRay (screenPos);
			downRay = Camera.main.ScreenPointToRay (screenPos);
		}
		
		// Only the nearest collider is tagged; a miss leaves the cursor and label as they were.
		if(Physics.Raycast (ray, out hit, 2000))
		{
			CheckTag(hit.transform.gameObject, hit.transform.tag);
		}
	}

	/// <summary>
	/// Each frame it runs in this order: scene guard, hidden or paused guard, composing the label,
	/// a hover raycast for CheckTag, and a click raycast that either picks up an item or uses the
	/// held one.
	/// </summary>
	void Update ()
	{
		if(Application.loadedLevelName == "Menu" ||  Application.loadedLevelName == "LoadingScene")
		{
			return;
		}
		
		// Clearing the label here stops a stale hotspot name from staying on screen while the
		// cursor is hidden, paused or blocked.
		if(HideCursor || paused || InputBlocked)
		{
		    cursorTextHolder.GetComponent<CursorText>().cursorText.text = string.Empty;
			return;
		}
	
		// Only one prefix applies, in the order Bugsy, Dougal, hammer, rope. For example, in
		// English with usingBugsy true and cursorText "Door", the label reads "Use Bugsy With
		// Door".
		if(usingBugsy)
		{
	        cursorTextHolder.GetComponent<CursorText>().cursorText.text = useBugsyWith + cursorText;
		}

		else if(usingDougal)
	    {
            cursorTextHolder.GetComponent<CursorText>().cursorText.text = useDougalWith + cursorText;
	    }
		
		else if(usingSledgehammer)
	    {
            cursorTextHolder.GetComponent<CursorText>().cursorText.text = useHammerWith + cursorText;
	    }
		
		else if(usingRope)
        {
            cursorTextHolder.GetComponent<CursorText>().cursorText.text = useVineWith + cursorText;
        }
		
		else
		{
            cursorTextHolder.GetComponent<CursorText>().cursorText.text = cursorText;
		}
		
		// Both rays start from the same point; the first one drives hover and the second one
		// drives the click.
		Ray ray = Camera.main.ScreenPointToRay (_inputWrapper.GetMousePosition ());
		Ray downRay = Camera.main.ScreenPointToRay (_inputWrapper.GetMousePosition ());
		Vector2 screenPos = new Vector2();
		   
          // In gamepad mode the ray starts from the joystickInput marker, whose world position is
          // converted to screen space.
          if(UsingXboxController)
          {
            screenPos = Camera.main.WorldToScreenPoint(joystickInput.position);
            ray = Camera.main.ScreenPointToRay (screenPos);
			downRay = Camera.main.ScreenPointToRay (screenPos);
          }
          
		if(Physics.Raycast (ray, out hit, 2000))
		{
			CheckTag(hit.transform.gameObject, hit.transform.tag);
		}

		// Click handling runs only on the frame that left mouse or the "A" button is pressed, and
		// only when the ray hits something. A press over empty space does nothing here.
		if(Physics.Raycast (downRay, out hit, 2000) && (_inputWrapper.GetKeyDown(KeyCode.Mouse0) || Input.GetButtonDown("A")))
		{
		    // Checked again here, although the early return above already covers InputBlocked.
		    if (InputBlocked)
		        return;

			if(!hit.transform)
			{
				return;
			}
			// While the pointer is over the inventory, a click on anything other than
			// InventoryClickSpace closes the inventory, and handling of the click goes on.
			if(lookingAtInventory == true)
			{
				if(hit.transform.tag != "InventoryClickSpace")
				{
					inventory.HideInventory();
				}
			}
			// Empty-handed: clicking an inventory slot tagged Item lifts its item onto the cursor.
			// Other tags are ignored in this branch.
			if(!holdingItem)
			{
				if(hit.transform.tag == "Item")
				{
					if(talking == true)
					{
						return;
					}
					SlotClickedOn = hit.transform.gameObject;
					
					// SetToOnHover runs while holdingItem is still false, so it shows
					// onHoverCursor. The inventory is hidden even if the slot turns out to be
					// empty.
					Slot slot = hit.transform.GetComponent<Slot>();
					cursorText = slot.cursorText;
					SetToOnHover();
					inventory.HideInventory();
					// The slot image is hidden before the switch, so an item with no SetTo case,
					// such as MachineClue or Voltmeter, leaves the image hidden and holdingItem
					// false.
					if(slot.inUse)
					{
						UnityEngine.UI.Image mySprite = hit.transform.gameObject.GetComponent<UnityEngine.UI.Image>();
						mySprite.enabled = false;
						// Each case loads the textures and item key first and then sets
						// holdingItem. The order matters because later calls to SetToOnHover and
						// SetToNormal read both.
						switch(slot.currentItem)
						{
							case "PowerGlobe":
								SetToPowerGlobe();
								holdingItem = true;
								break;
							case "SimplePuzzleBox":
								SetToSlot1();
								holdingItem = true;
								break;
							case "MachineKey":
								SetToSlot2();
								holdingItem = true;
								break;
							case "MachineClue":
								break;
							case "Stick":
								SetToStick();
								holdingItem = true;
								break;
							case "Sandwich":
								SetToSandwich();
								holdingItem = true;
								break;
							case "Water Pump":
								SetToShard();
								holdingItem = true;
								break;
							case "Note":
								SetToNote();
								holdingItem = true;
								break;
							case "Poker":
								SetToPoker();
								holdingItem = true;
								break;
							case "Water Jug":
								SetToEmptyWater();
								holdingItem = true;
								break;
							case "Cell":
								SetToCell();
								holdingItem = true;
								break;
							case "Water":
								SetToWater();
								holdingItem = true;
								break;
							case "Half Sandwich":
								SetToHalfSandwich();
								holdingItem = true;
								break;
							case "Mask":
								SetToMask();
								holdingItem = true;
								break;
							case "TimingBelt":
								SetToTimingBelt();
								holdingItem = true;
								break;
							case "Sword":
								SetToSword();
								holdingItem = true;
								break;
							case "Stool":
								SetToStool();
								holdingItem = true;
								break;
							case "Voltmeter":
								break;
							case "ShopClickSpot":
								SetToOnHover();
								break;
							case "Teddy":
								SetToTeddy();
								holdingItem = true;
								break;
							case "Padlock":
								SetToPadlock();
								holdingItem = true;
								break;
							case "Rope":
								SetToRope();
								holdingItem = true;
								break;
							case "BirrelFur":
								SetToBirrelFur();
								holdingItem = true;
								break;
							case "LilyGlove":
								SetToLilyGlove();
								holdingItem = true;
								break;
						}
					}
				}
			}
			else if(holdingItem)
			{
				// Holding an item: the use-on-target logic is skipped on the same press that took
				// the item from a slot.
				if(!inventorySelectClick)
				{
					// Broadcast before the tag switch, so subscribers see every use of the held
					// item, including uses on tags that this switch ignores.
					InventoryItemInteraction ii = new InventoryItemInteraction(currentItem, hit.transform.tag);
					Hub.MessageBus.BroadcastMessage((int) Assets.Scripts.App.MessageTypes.InventoryItemUsedOnWorldItem, ii);
					// Plain tags just run the target's Sentence. Item-specific cases usually
					// disable the target's Sentence, tell its component it was used, and walk the
					// player there. With a controller, that means hiding the Y button, freezing
					// input, turning on autoAnimate and usingItemCommand, hiding the cursor and
					// setting a custom destination; with a mouse, it means calling
					// CameraInputChecker.SetPlayerDestination.
					switch(hit.transform.tag)
					{
						case "Bulb":
							hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
							break;
						case "LightSwitch":
							hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
							break;
					    case "ArthurMachine":
					        hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
					        break;
					    case "Letterbox":
					        hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
					        break;
					   case "Shrine":
					        hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
					        break;
					        
					     case "Machine":
					     
					        hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
					        break;
					        
					      // Only objects that carry a Sentence are passed to HitSentence; others
					      // do nothing.
					      case "WalkOverAndAnimate":
					            if(hit.transform.gameObject.GetComponent<Sentence>())
					            {
					               Camera.main.GetComponent<CameraInputChecker>().HitSentence(hit.transform.gameObject);
					            }
					            break;
					            
					    case "Bear":
					        hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
					        break;
					        
					    // Only the ShrineCrystal triggers the walk-and-animate component. Any
					    // other item falls back to the Sentence.
					    case "MerrMachine":
					    	if(currentItem == "ShrineCrystal")
							{
								WalkOverAnimateAndSpeak waaas = hit.transform.gameObject.GetComponent<WalkOverAnimateAndSpeak>();
								waaas.ClickedOn();
								CameraInputChecker cic = Camera.main.GetComponent<CameraInputChecker>();
								if(UsingXboxController)
								{
									HideInventoryY(true);
									ControllerMovement cm = cic.Synovo.GetComponent<ControllerMovement>();
									cm.inputFrozen = true;
									cm.autoAnimate = true;
									cm.usingItemCommand = true;
									HideCursor = true;
									cm.SetCustomDestination(waaas.desiredPlayerLocation);
								}
								else
								{
									cic.SetPlayerDestination(waaas.desiredPlayerLocation);
								}
							}
					        else
							{
								hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
							}
					        break;
					    case "Exit":
					         hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
					        break;
					  case "Mask":
					         hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
					        break;
					    
					     case "Screwdriver":
					     	hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
					        break;
					        
					     case "ArthursStuff":
					     	hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
					        break;

					    // The same pattern as MerrMachine, but keyed on Glove; Glyphs below uses
					    // the same key.
					    case "MerrMachineGloveFail":
					        if(currentItem == "Glove")
							{
								WalkOverAnimateAndSpeak waaas = hit.transform.gameObject.GetComponent<WalkOverAnimateAndSpeak>();
								waaas.ClickedOn();
								CameraInputChecker cic = Camera.main.GetComponent<CameraInputChecker>();
								if(UsingXboxController)
								{
									HideInventoryY(true);
									ControllerMovement cm = cic.Synovo.GetComponent<ControllerMovement>();
									cm.inputFrozen = true;
									cm.autoAnimate = true;
									cm.usingItemCommand = true;
									cm.SetCustomDestination(waaas.desiredPlayerLocation);
									HideCursor = true;
								}
								else
								{
									cic.SetPlayerDestination(waaas.desiredPlayerLocation);
								}
							}
						else
						{
							hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
						}
					        break;
						case "Glyphs":
							if(currentItem == "Glove")
							{
								WalkOverAnimateAndSpeak waaas = hit.transform.gameObject.GetComponent<WalkOverAnimateAndSpeak>();
								waaas.ClickedOn();
								CameraInputChecker cic = Camera.main.GetComponent<CameraInputChecker>();
								if(UsingXboxController)
								{
									HideInventoryY(true);
									ControllerMovement cm = cic.Synovo.GetComponent<ControllerMovement>();
									cm.inputFrozen = true;
									cm.autoAnimate = true;
									cm.usingItemCommand = true;
									cm.SetCustomDestination(waaas.desiredPlayerLocation);
									HideCursor = true;
								}
								else 
								{
									cic.SetPlayerDestination(waaas.desiredPlayerLocation);
								}
							}
							else
							{
								hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
							}
							break;
						// Only Rope does anything here: it marks the RopeAttach as clicked and
						// walks the player to its spot. Other items fall through with no action.
						case "GiantBug":
							if(currentItem == "Rope")
							{
								RopeAttach ra = hit.transform.gameObject.GetComponent<RopeAttach>();
								CameraInputChecker cic = Camera.main.GetComponent<CameraInputChecker>();
								ra.clickedOn = true;
								if(UsingXboxController)
								{
									HideInventoryY(true);
									ControllerMovement cm = cic.Synovo.GetComponent<ControllerMovement>();
									cm.inputFrozen = true;
									cm.autoAnimate = true;
									cm.usingItemCommand = true;
									cm.SetCustomDestination(ra.desiredPlayerLocation);
									HideCursor = true;
								}
								else
								{
									cic.SetPlayerDestination(ra.desiredPlayerLocation);
								}
							}
							break;
						case "VentUnlocked":
							hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
							break;	
						// With the Note, this case also unfreezes the player after setting the
						// destination and records the target as the current sentence. Any other
						// item routes through HitSentence.
						case "ShedDougal":
							CameraInputChecker cici = Camera.main.GetComponent<CameraInputChecker>();
							if(currentItem == "Note")
							{
								Sentence sent = hit.transform.gameObject.GetComponent<Sentence>();
								sent.notAvailable = true;
								WalkOverAnimateAndSpeak waaas = hit.transform.gameObject.GetComponent<WalkOverAnimateAndSpeak>();
								waaas.clickedOn = true;
								if(UsingXboxController)
								{
									HideInventoryY(true);
									ControllerMovement cm = cici.Synovo.GetComponent<ControllerMovement>();
									cm.inputFrozen = true;
									cm.autoAnimate = true;
									cm.usingItemCommand = true;
									HideCursor = true;
									cm.SetCustomDestination(waaas.desiredPlayerLocation);
								}
								else
								{
									cici.SetPlayerDestination(waaas.desiredPlayerLocation);
								}
								cici.UnFreezePlayer();
								cici.currentSentenceClicked = hit.transform.gameObject;
							}
							else
							{
								cici.HitSentence(hit.transform.gameObject);
								
							}
							break;
							
						case "Note":
							Camera.main.GetComponent<CameraInputChecker>().HitSentence(hit.transform.gameObject);
							break;
					
						// Bugsy can be sent to climb only when the spot is not distracting a
						// monster. Otherwise the spot's Sentence runs once, using the Bugsy pop-up
						// when a controller is in use. In both paths the Bugsy collider is
						// re-enabled and the cursor is reset.
						case "BugsyClimbSpot":

					    if(usingBugsy)
						{
							BugsyClimbSpot bcs = hit.transform.gameObject.GetComponent<BugsyClimbSpot>();
							// GetComponent finds CameraInputChecker only if it sits on this same
							// object. Cases that use Camera.main instead look it up on the main
							// camera.
							CameraInputChecker cic = GetComponent<CameraInputChecker>();
							Sentence sent = hit.transform.gameObject.GetComponent<Sentence>();
							// This path clears usingBugsy and holdingItem before SetToNormal, so
							// the cursor returns to the regular texture at once.
							if(!bcs.distractingMonster)
							{
								
								bcs.ToldBugsyToClimb();
								cic.usingBugsyRelease = false;
								sent.notAvailable = true;
								usingBugsy = false;
								cic.Bugsy.GetComponent<Collider>().enabled = true;
								holdingItem = false;
								SetToNormal();
							}
							else
							{
							    // In the distracting case usingBugsy is left as it is; only the
							    // input release, the collider and holdingItem are reset, and only
							    // if the Sentence is still available.
							    if (!sent.notAvailable)
							    {
							        if(FindIfControllerIsBeingUsed())
							        {
							            sent.inputPopUp = cic.bugsyInputPopUp;
							        }

							        sent.ClickedOn();
							        cic.usingBugsyRelease = false;
							        cic.Bugsy.GetComponent<Collider>().enabled = true;

							        holdingItem = false;
							        ShowInventoryY(true);
							    }
							}
							cic.Bugsy.GetComponent<Collider>().enabled = true;
							SetToNormal();
						}
						else
						{
							hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
						}
						break;
						case "HangingBelt":

							Camera.main.GetComponent<CameraInputChecker>().HitSentence(hit.transform.gameObject);
							break;
						// Nina, DoorKnob, Cat, VentLock and TreeBranch below follow the same
						// item-gated walk pattern. Each also records the target as
						// currentSentenceClicked and marks the walk component as clicked instead
						// of calling its ClickedOn.
						case "Nina":
							if(currentItem == "Magnetron")
							{
								Sentence s2 = hit.transform.gameObject.GetComponent<Sentence>();
								s2.notAvailable = true;
								WalkOverAnimateAndSpeak waaas = hit.transform.gameObject.GetComponent<WalkOverAnimateAndSpeak>();
								CameraInputChecker cic = Camera.main.GetComponent<CameraInputChecker>();
								if(UsingXboxController)
								{
									HideInventoryY(true);
									ControllerMovement cm = cic.Synovo.GetComponent<ControllerMovement>();
									cm.inputFrozen = true;
									cm.autoAnimate = true;
									cm.usingItemCommand = true;
									HideCursor = true;
									cm.SetCustomDestination(waaas.desiredPlayerLocation);
								}
								else
								{
									cic.SetPlayerDestination(waaas.desiredPlayerLocation);
								}
								waaas.clickedOn = true;
								cic.currentSentenceClicked = hit.transform.gameObject;
							}
							else
							hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
							break;
						case "DoorKnob":
						if(currentItem == "Padlock")
							{
								Sentence s2 = hit.transform.gameObject.GetComponent<Sentence>();
								s2.notAvailable = true;
								WalkOverAnimateAndSpeak waaas = hit.transform.gameObject.GetComponent<WalkOverAnimateAndSpeak>();
								CameraInputChecker cic = Camera.main.GetComponent<CameraInputChecker>();
								if(UsingXboxController)
								{
									HideInventoryY(true);
									ControllerMovement cm = cic.Synovo.GetComponent<ControllerMovement>();
									cm.inputFrozen = true;
									cm.autoAnimate = true;
									cm.usingItemCommand = true;
									HideCursor = true;
									cm.SetCustomDestination(waaas.desiredPlayerLocation);
								}
								else
								{
									cic.SetPlayerDestination(waaas.desiredPlayerLocation);
								}
								waaas.clickedOn = true;
								cic.currentSentenceClicked = hit.transform.gameObject;
							}
							else
							{
								Camera.main.GetComponent<CameraInputChecker>().HitSentence(hit.transform.gameObject);
							}
							break;
						// Dropping on this tag does nothing in this switch, but the clean-up step
						// after the switch still empties the cursor.
						case "Drop":
							break;
						// Unlike its neighbours, Cat has no fallback, so a wrong item on the cat
						// only gets the clean-up step.
						case "Cat":
							if(currentItem == "Mask")
							{
								Sentence sent = hit.transform.gameObject.GetComponent<Sentence>();
								sent.notAvailable = true;
								WalkOverAnimateAndSpeak waaas = hit.transform.gameObject.GetComponent<WalkOverAnimateAndSpeak>();
								CameraInputChecker cic = Camera.main.GetComponent<CameraInputChecker>();
								if(UsingXboxController)
								{
									HideInventoryY(true);
									ControllerMovement cm = cic.Synovo.GetComponent<ControllerMovement>();
									cm.inputFrozen = true;
									cm.autoAnimate = true;
									cm.usingItemCommand = true;
									HideCursor = true;
									cm.SetCustomDestination(waaas.desiredPlayerLocation);
								}
								else
								{
									cic.SetPlayerDestination(waaas.desiredPlayerLocation);
								}
								waaas.clickedOn = true;
								cic.currentSentenceClicked = hit.transform.gameObject;
								
							}
							break;
						case "DamKey":
						hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
							break;
						case "Microwave":
						hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
							break;
						case "VentLock":
						if(currentItem == "DamKey")
						{
									Sentence sent = hit.transform.gameObject.GetComponent<Sentence>();
									sent.notAvailable = true;
									WalkOverAnimateAndSpeak waaas = hit.transform.gameObject.GetComponent<WalkOverAnimateAndSpeak>();
									CameraInputChecker cic = Camera.main.GetComponent<CameraInputChecker>();
									if(UsingXboxController)
									{
										HideInventoryY(true);
										ControllerMovement cm = cic.Synovo.GetComponent<ControllerMovement>();
										cm.inputFrozen = true;
										cm.autoAnimate = true;
										HideCursor = true;
										cm.SetCustomDestination(waaas.desiredPlayerLocation);
										cm.usingItemCommand = true;
									}
									else
									{
										cic.SetPlayerDestination(waaas.desiredPlayerLocation);
									}
									waaas.clickedOn = true;
									cic.currentSentenceClicked = hit.transform.gameObject;
							
						}
						else
						{
							Camera.main.GetComponent<CameraInputChecker>().HitSentence(hit.transform.gameObject);
						}
							break;
						case "TreeBranch":
							if(currentItem == "TimingBelt")
							{
								Sentence sent = hit.transform.gameObject.GetComponent<Sentence>();
								sent.notAvailable = true;
								WalkOverAnimateAndSpeak waaas = hit.transform.gameObject.GetComponent<WalkOverAnimateAndSpeak>();
								CameraInputChecker cic = Camera.main.GetComponent<CameraInputChecker>();
								if(UsingXboxController)
								{
									HideInventoryY(true);
									ControllerMovement cm = cic.Synovo.GetComponent<ControllerMovement>();
									cm.inputFrozen = true;
									cm.autoAnimate = true;
									cm.usingItemCommand = true;
									HideCursor = true;
									cm.SetCustomDestination(waaas.desiredPlayerLocation);
								}
								else
								{
									cic.SetPlayerDestination(waaas.desiredPlayerLocation);
								}
								waaas.clickedOn = true;
								cic.currentSentenceClicked = hit.transform.gameObject;
							}
							else
							{
								hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
							}
							break;
						// The Teddy acts only in gamepad mode. It switches the walk component to
						// its second animations and overrides the destination with a fixed point,
						// (61.5, -2.3, -107). With a mouse, the Teddy does nothing here.
						case "LilyShedMachine":
							if(currentItem == "Teddy")
							{
								if(UsingXboxController)
								{
									CameraInputChecker cic = Camera.main.GetComponent<CameraInputChecker>();
									WalkOverAnimateAndSpeak waaas = hit.transform.gameObject.GetComponent<WalkOverAnimateAndSpeak>();
									waaas.changeToSecondAnimations = true;
									waaas.desiredPlayerLocation = new Vector3(61.5f, -2.3f, -107);
									waaas.ClickedOn();
									ControllerMovement cm = cic.Synovo.GetComponent<ControllerMovement>();
									cm.usingItemCommand = true;
									cm.inputFrozen = true;
									cm.autoAnimate = true;
									HideCursor = true;
									HideInventoryY(true);
									cm.SetCustomDestination(waaas.desiredPlayerLocation);
								}
							}
							else if(holdingItem)
							{
								// holdingItem is already true in this branch, so every item other
								// than the Teddy routes through HitSentence.
								CameraInputChecker cic = Camera.main.GetComponent<CameraInputChecker>();
								cic.HitSentence(hit.transform.gameObject);
							}
							break;
						// The destination is set before ExitGnome.ClickedOn and DisableTrigger
						// run, and the Sentence is turned off first.
						case "Gnome":
							if(currentItem == "Sword")
							{
								ExitGnome eg = hit.transform.gameObject.GetComponent<ExitGnome>();
								Sentence sent = hit.transform.gameObject.GetComponent<Sentence>();
								sent.notAvailable = true;
								CameraInputChecker cic = Camera.main.GetComponent<CameraInputChecker>();
								if(UsingXboxController)
								{
									HideInventoryY(true);
									ControllerMovement cm = cic.Synovo.GetComponent<ControllerMovement>();
									cm.inputFrozen = true;
									cm.autoAnimate = true;
									HideCursor = true;
									cm.usingItemCommand = true;
									cm.SetCustomDestination(eg.desiredPlayerLocation);
								}
								else
								{
									cic.SetPlayerDestination(eg.desiredPlayerLocation);
								}
								eg.ClickedOn();
								eg.DisableTrigger();
							}
							else
							{
								Camera.main.GetComponent<CameraInputChecker>().HitSentence(hit.transform.gameObject);

							}
							break;
						case "DialPanel":
							Camera.main.GetComponent<CameraInputChecker>().HitSentence(hit.transform.gameObject);
							break;
						case "Bunker":
							Camera.main.GetComponent<CameraInputChecker>().HitSentence(hit.transform.gameObject);
							break;
						case "Tentacle":
							if(currentItem == "Sword")
							{
								Tentacle tentacle = hit.transform.GetComponent<Tentacle>();
								tentacle.HitWithSword();
								
							}
							break;
						
						// Matches "PuzzleBox", the key that SetToSlot1 gives the SimplePuzzleBox
						// slot. It only flags the inventory to move up and records the hand-over
						// in GameProgress.
						case "SleepingLily":
							if(currentItem == "PuzzleBox")
							{
								InventoryManager invManager = Inventory.GetComponent<InventoryManager>();
								invManager.moveUpToHide = true;
								GameProgress.current.givenPuzzleForLily = true;
							}
							break;
						
						// In mouse mode the player and its input are unfrozen before the
						// destination is set, and the target is recorded as the current sentence
						// only in that branch.
						case "LabMachine":
							if(currentItem == "PowerGlobe")
							{
							    Sentence s = hit.transform.gameObject.GetComponent<Sentence>();
								
				                s.notAvailable = true;
								
								LabMachineSlot lbs = hit.transform.gameObject.GetComponent<LabMachineSlot>();
								lbs.ClickedOnWithPowerGlobe();
								CameraInputChecker cic = GetComponent<CameraInputChecker>();
								if(UsingXboxController)
								{
									HideInventoryY(true);
									HideCursor = true;
									ControllerMovement cm = cic.Synovo.GetComponent<ControllerMovement>();
									cm.inputFrozen = true;
									cm.autoAnimate = true;
									cm.usingItemCommand = true;
									cm.SetCustomDestination(lbs.desiredPlayerLocation);
								}
								else
								{
									cic.UnFreezePlayer();
									cic.UnFreezePlayerInput();
									cic.SetPlayerDestination(lbs.desiredPlayerLocation);
									cic.currentSentenceClicked = hit.transform.gameObject;
								}
							}
							else
							{
								hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
							}
							break;
						case "LilyGivePuzzle":
							if(currentItem == "PuzzleBox")
							{
								Sentence sent = hit.transform.gameObject.GetComponent<Sentence>();
								sent.notAvailable = true;
								LilyPuzzleReceiver lilyPR = hit.transform.gameObject.GetComponent<LilyPuzzleReceiver>();
								lilyPR.ClickedOnWithPuzzle();
								CameraInputChecker cic = GetComponent<CameraInputChecker>();
								if(UsingXboxController)
								{
									HideInventoryY(true);
									HideCursor = true;
									ControllerMovement cm = cic.Synovo.GetComponent<ControllerMovement>();
									cm.inputFrozen = true;
									cm.autoAnimate = true;
									cm.usingItemCommand = true;
									cm.SetCustomDestination(lilyPR.desiredPlayerLocation);
								}
								else
								{
									cic.SetPlayerDestination(lilyPR.desiredPlayerLocation);
								}
								cic.currentSentenceClicked = hit.transform.gameObject;
							}
							else
							{
								hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
							}
							break;
						case "Hat":
							hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
							break;
						// Matches "MachineKey" from SetToSlot2, not "Key" from SetToKey, so a key
						// taken through WaitForRelease's Key case does not open this keyhole.
						case "MachineKeyHole":
							if(currentItem == "MachineKey")
							{
								Sentence sent = hit.transform.gameObject.GetComponent<Sentence>();
								sent.notAvailable = true;
								
								MachineKeyHole mhk = hit.transform.gameObject.GetComponent<MachineKeyHole>();
								mhk.ClickedOn();
								CameraInputChecker cic = GetComponent<CameraInputChecker>();
								if(UsingXboxController)
								{
									HideInventoryY(true);
									HideCursor = true;
									ControllerMovement cm = cic.Synovo.GetComponent<ControllerMovement>();
									cm.inputFrozen = true;
									cm.autoAnimate = true;
									cm.usingItemCommand = true;
									cm.SetCustomDestination(mhk.desiredPlayerLocation);
								}
								else
								{
									cic.UnFreezePlayer();
									cic.UnFreezePlayerInput();
									cic.SetPlayerDestination(mhk.desiredPlayerLocation);
								}
								cic.currentSentenceClicked = hit.transform.gameObject;
							}
							else
							{
								hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
							}
							break;
				        case "ClickToSetDestination":
							Sentence sente = hit.transform.gameObject.GetComponent<Sentence>();
							sente.ClickedOn();
							break;
						// This is the reverse of most cases: any item except the Sword runs the
						// Sentence. The Sword records the lamp on CameraInputChecker and calls
						// Lamp.ClickedOn after setting the destination.
						case "Lamp":
							if(currentItem != "Sword")
							{
								hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
							}
							else
							{
								CameraInputChecker cic = GetComponent<CameraInputChecker>();
								Lamp lamp = hit.transform.gameObject.GetComponent<Lamp>();
								cic.currentLampClicked = hit.transform.gameObject;
								if(UsingXboxController)
								{
									HideInventoryY(true);
									HideCursor = true;
									ControllerMovement cm = cic.Synovo.GetComponent<ControllerMovement>();
									cm.inputFrozen = true;
									cm.autoAnimate = true;
									cm.usingItemCommand = true;
									cm.SetCustomDestination(lamp.desiredPlayerLocation);
									lamp.ClickedOn();
								}
								else
								{
									cic.UnFreezePlayer();
									cic.UnFreezePlayerInput();
									cic.SetPlayerDestination(lamp.desiredPlayerLocation);
									lamp.ClickedOn();
								}
							}
							break;
						// The Shard key comes from the "Water Pump" slot. The controller path
						// walks to desiredOpenDoorPosition while the mouse path walks to
						// desiredPosition; both then flag the inventory to move up.
						case "ShedDoor":
							if(currentItem == "Shard")
							{
								ShedDoor shedDoor = hit.transform.gameObject.GetComponent<ShedDoor>();
								shedDoor.usedShard = true;
								shedDoor.ClickedOnWithPump();
								CameraInputChecker cic = GetComponent<CameraInputChecker>();
								if(UsingXboxController)
								{
									HideInventoryY(true);
									HideCursor = true;
									ControllerMovement cm = cic.Synovo.GetComponent<ControllerMovement>();
									cm.autoAnimate = true;
									cm.inputFrozen = true;
									cm.usingItemCommand = true;
									cm.SetCustomDestination(shedDoor.desiredOpenDoorPosition);
								}
								else
								{
									cic.UnFreezePlayer();
									cic.UnFreezePlayerInput();
									cic.SetPlayerDestination(shedDoor.desiredPosition);
								}
								InventoryManager invManager = Inventory.GetComponent<InventoryManager>();
								invManager.moveUpToHide = true;
							}
							else
							{
								hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
							}
							break;
						// No action here, and the clean-up step also excludes CellSlot, so the
						// held item stays on the cursor.
						case "CellSlot":
						break;
						// While using Bugsy, this reaches MonsterAreaSceneManager through
						// CameraInputChecker's sceneManager; otherwise the rope's Sentence runs.
						case "BugRope":
						if(usingBugsy)
						{
							Camera.main.GetComponent<CameraInputChecker>().sceneManager.GetComponent<MonsterAreaSceneManager>().BugsyGrabbingRope();
						}
						else
						{
							hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
						}
						break;
						case "GeneratorSlot":
						if(currentItem == "Cell")
						{
							Sentence sent = hit.transform.gameObject.GetComponent<Sentence>();
							sent.notAvailable = true;
							GeneratorSlot gs = hit.transform.gameObject.GetComponent<GeneratorSlot>();
							gs.clickedOn = true;
							CameraInputChecker cic = Camera.main.GetComponent<CameraInputChecker>();
							if(UsingXboxController)
							{
									
								HideInventoryY(true);
								HideCursor = true;
								ControllerMovement cm = cic.Synovo.GetComponent<ControllerMovement>();
								cm.inputFrozen = true;
								cm.autoAnimate = true;
								cm.usingItemCommand = true;
								cm.SetCustomDestination(gs.desiredPlayerLocation);
							}
							else
							{
								cic.SetPlayerDestination(gs.desiredPlayerLocation);
							}
							cic.currentSentenceClicked = hit.transform.gameObject;
							}
						break;
						// Matches "EmptyWater", which SetToEmptyWater gives the "Water Jug" slot.
						case "Pump":
						   if(currentItem == "EmptyWater")
							{
								Sentence sent = hit.transform.gameObject.GetComponent<Sentence>();
								sent.notAvailable = true;
								PlaceWaterJug pwj = hit.transform.gameObject.GetComponent<PlaceWaterJug>();
								pwj.clickedOn = true;
								CameraInputChecker cic = GetComponent<CameraInputChecker>();
								if(UsingXboxController)
								{
									HideInventoryY(true);
									HideCursor = true;
									ControllerMovement cm = cic.Synovo.GetComponent<ControllerMovement>();
									cm.usingItemCommand = true;
									cm.autoAnimate = true;
									cm.inputFrozen = true;
									cm.SetCustomDestination(pwj.desiredPos);
								}
								else
								{
									cic.UnFreezePlayer();
									cic.UnFreezePlayerInput();
									cic.SetPlayerDestination(pwj.desiredPos);
									cic.currentSentenceClicked = hit.transform.gameObject;
								}
							}
							else
							{
								hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
							}
						break;
						case "Tractor":
							hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
							break;
						
						// This is the only item command here that leaves controller input
						// unfrozen. It also calls Stump.ClickedOn before setting usingPoker.
						case "Stump":
						if(currentItem == "Poker" && !inventorySelectClick)
				{
						Sentence sent = hit.transform.gameObject.GetComponent<Sentence>();
						sent.notAvailable = true;
						Stump stump = hit.transform.gameObject.GetComponent<Stump>();
						CameraInputChecker cic = GetComponent<CameraInputChecker>();
				
					if(FindIfControllerIsBeingUsed())
					{
						HideInventoryY(true);
						HideCursor = true;
						ControllerMovement cm = cic.Synovo.GetComponent<ControllerMovement>();
						cm.usingItemCommand = true;
						cm.autoAnimate = true;
						cm.inputFrozen = false;
						cm.SetCustomDestination(stump.desiredPos);
					}
					else
					{
						cic.UnFreezePlayer();
						cic.UnFreezePlayerInput();
						cic.SetPlayerDestination(stump.desiredPos);
					}
				
					stump.ClickedOn();
					stump.usingPoker = true;
					cic.currentSentenceClicked = hit.transform.gameObject;
							}
						else
						{
							hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
						}
						break;
						case "Glove":
							
							hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
							break;
						// Poker and DogFlap share one body.
						case "Poker":
						case "DogFlap":
							hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
							break;
						case "MonsterSentence":
						hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
							break;
						case "BirrelFur":
							hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
							break;
						case "Vine":
							hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
							break;
						
						// With Bugsy held, nothing happens here; any other item routes through
						// HitSentence.
						case "BugsyUse":
							if(currentItem != "Bugsy")
							{
								Camera.main.GetComponent<CameraInputChecker>().HitSentence(hit.transform.gameObject);	
							}
							break;
				        case "LandSpot":
				            hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
				            break;
						case "Dougal":
							// The single & evaluates both sides. The mask works only when neither
							// Lily progress flag is set; otherwise the Sentence is re-enabled and
							// runs.
							if(currentItem == "Mask" & !(GameProgress.current.LilyWaitingForPuzzle || GameProgress.current.givenPuzzleForLily))
							{
								Sentence sent = hit.transform.gameObject.GetComponent<Sentence>();
								sent.notAvailable = true;
								Dougal dougal = hit.transform.gameObject.GetComponent<Dougal>();
								dougal.ClickedOnWithMask();
								CameraInputChecker cic = GetComponent<CameraInputChecker>();
								
								if(FindIfControllerIsBeingUsed())
								{
									ControllerMovement cm = cic.Synovo.GetComponent<ControllerMovement>();
									cm.inputFrozen = true;
									cm.autoAnimate = true;
									HideCursor = true;
									HideInventoryY(true);
									cm.usingItemCommand = true;
									cm.SetCustomDestination(dougal.desiredPlayerLocation);
								}
								else
								{
								cic.UnFreezePlayer();
								cic.UnFreezePlayerInput();
								cic.SetPlayerDestination(dougal.desiredPlayerLocation);
								}
								cic.currentSentenceClicked = hit.transform.gameObject;
							}
							else
							{
								Sentence sent = hit.transform.gameObject.GetComponent<Sentence>();
								sent.notAvailable = false;
								hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
							}
							break;
						
						// Unlike most item cases, this one does not disable the shelf's Sentence.
						case "BoxOnShelf":
							if(currentItem == "Stool")
							{
								ShedShelves shelves = hit.transform.gameObject.GetComponent<ShedShelves>();
								shelves.ClickedOnWithStool();
								CameraInputChecker cic = GetComponent<CameraInputChecker>();
								if(UsingXboxController)
								{
									HideCursor = true;
									HideInventoryY(true);
									ControllerMovement cm = cic.Synovo.GetComponent<ControllerMovement>();
									cm.usingItemCommand = true;
									cm.SetCustomDestination(shelves.desiredPlayerLocation);
									cm.autoAnimate = true;
									cm.inputFrozen = true;
								}
								else
								{
									cic.SetPlayerDestination(shelves.desiredPlayerLocation);
								}
							}
							else
							{
								Camera.main.GetComponent<CameraInputChecker>().HitSentence(hit.transform.gameObject);
							}
							break;
						
						case "Stool":
							hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
							break;
						
						case "Jug":
						hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
						break;
						
						case "RopeEnd":
							if(currentItem != "Rope")
							{
								Camera.main.GetComponent<CameraInputChecker>().HitSentence(hit.transform.gameObject);
							}
							break;
						
						// The Bone acts only while the dog is waiting for it. Any other item, or
						// the wrong timing, gives only the clean-up step.
						case "DougalBoneWaiting":
							if(currentItem == "Bone")
							{
								DougalBoneWaiting dogWaiting = hit.transform.gameObject.GetComponent<DougalBoneWaiting>();
								if(dogWaiting.waitingOnBone)
								{
									dogWaiting.HitWithBone();
								}
							}
							break;
						
						case "Sentence":
							CameraInputChecker cii = Camera.main.GetComponent<CameraInputChecker>();
							cii.HitSentence(hit.transform.gameObject);
							break;
						
						case "Bugsy":
							break;
						
						case "CatTail":
							if(currentItem == "Feather")
							{
								SceneEvent catTail = hit.transform.gameObject.GetComponent<SceneEvent>();
								catTail.UsedFeatherOnCat();
								
							}
							break;
						
						case "WaterFlower":
							if(currentItem == "Screwdriver")
							{
								WaterPlant wp = hit.transform.gameObject.GetComponent<WaterPlant>();
								wp.ClickedOnWithTool();
								CameraInputChecker cic = Camera.main.GetComponent<CameraInputChecker>();
								if(UsingXboxController)
								{
									HideInventoryY(true);
									HideCursor = true;
									ControllerMovement cm = cic.Synovo.GetComponent<ControllerMovement>();
									cm.autoAnimate = true;
									cm.inputFrozen = true;
									cm.usingItemCommand = true;
									cm.SetCustomDestination(wp.useToolPlayerPosition);
								}
								else
								{
									cic.SetPlayerDestination(wp.useToolPlayerPosition);
								}
							}
							else
							{
								hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
							}
							break;
						case "HatStand":
							if(currentItem == "Hat")
							{
								WalkOverAnimateAndSpeak waaas = hit.transform.gameObject.GetComponent<WalkOverAnimateAndSpeak>();
								waaas.ClickedOn();
								CameraInputChecker cic = Camera.main.GetComponent<CameraInputChecker>();
								if(UsingXboxController)
								{
									HideInventoryY(true);
									HideCursor = true;
									ControllerMovement cm = cic.Synovo.GetComponent<ControllerMovement>();
									cm.inputFrozen = true;
									cm.autoAnimate = true;
									cm.usingItemCommand = true;
									cm.SetCustomDestination(waaas.desiredPlayerLocation);
								}
								else
								{
									cic.SetPlayerDestination(waaas.desiredPlayerLocation);
								}
							}
							else
							{
								hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
							}
							break;
						//Use item on background (escaping rope fn)
						case "Background":
							if(usingRope)
							{
								Camera.main.GetComponent<CameraInputChecker>().UnFreezePlayer();
								Camera.main.GetComponent<CameraInputChecker>().UnFreezePlayerInput();
								EmptyCursor();
								if(FindIfControllerIsBeingUsed())
								{
									HideInventoryY(true);
									HideCursor = true;
									ControllerMovement cm = Camera.main.GetComponent<CameraInputChecker>().Synovo.GetComponent<ControllerMovement>();
									cm.inputFrozen = false;
									cm.autoAnimate = false;
									cm.usingItemCommand = false;
								}
								usingRope = false;
							}
							
							break;
						// Using the rope on a log unfreezes the player before the walk starts.
						// Without the rope, the log routes through HitSentence.
						case "Log":
						if(usingRope)
						{
							WalkOverAnimateAndSpeak waaas = hit.transform.gameObject.GetComponent<WalkOverAnimateAndSpeak>();	
							waaas.ClickedOn();
							CameraInputChecker cic = Camera.main.GetComponent<CameraInputChecker>();
							cic.UnFreezePlayer();
							
							if(UsingXboxController)
							{
								HideInventoryY(true);
								HideCursor = true;
								ControllerMovement cm = cic.Synovo.GetComponent<ControllerMovement>();
								cm.inputFrozen = true;
								cm.autoAnimate = true;
								cm.usingItemCommand = true;
								cm.SetCustomDestination(waaas.desiredPlayerLocation);
							}
							else
							{
								cic.SetPlayerDestination(waaas.desiredPlayerLocation);
							}
						}
						else
						{
							Camera.main.GetComponent<CameraInputChecker>().HitSentence(hit.transform.gameObject);
						}
							break;
						// Empties the cursor directly, without unfreezing the player.
						case "WindowLedgeBackground":
							EmptyCursor();
							break;
						case "BugsyFur":
							WalkOverAnimateAndSpeak waaa = hit.transform.gameObject.GetComponent<WalkOverAnimateAndSpeak>();
							if(currentItem == "BirrelFur")
							{
								waaa.ClickedOn();
								CameraInputChecker cic = Camera.main.GetComponent<CameraInputChecker>();
								if(Camera.main.GetComponent<CursorManager>().FindIfControllerIsBeingUsed())
								{
									HideInventoryY(true);
									HideCursor = true;
									ControllerMovement cm = cic.Synovo.GetComponent<ControllerMovement>();	
									cm.inputFrozen = true;
									cm.autoAnimate = true;
									cm.usingItemCommand = true;
									cm.SetCustomDestination(waaa.desiredPlayerLocation);
								}
								else
								{
									cic.SetPlayerDestination(waaa.desiredPlayerLocation);
								}
							}
							else if(!waaa.clickedOn)
							{
								// Without BirrelFur, the Sentence runs only if the walk component
								// has not already been clicked.
								hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
							}
							break;
						// Matches "Vine", which SetToVine sets. SetToUseRopeWith uses the key
						// "Rope" even though it shows the vine textures.
						case "CliffMonster":
							if(currentItem == "Vine")
							{
								WalkOverAnimateAndSpeak waaas = hit.transform.gameObject.GetComponent<WalkOverAnimateAndSpeak>();
								waaas.ClickedOn();
								CameraInputChecker cic = Camera.main.GetComponent<CameraInputChecker>();
								if(UsingXboxController)
								{
									HideInventoryY(true);
									HideCursor = true;
									ControllerMovement cm = cic.Synovo.GetComponent<ControllerMovement>();	
									cm.inputFrozen = true;
									cm.autoAnimate = true;
									cm.usingItemCommand = true;
									cm.SetCustomDestination(waaas.desiredPlayerLocation);
								}
								else
								{
									cic.SetPlayerDestination(waaas.desiredPlayerLocation);
								}
							}
							else
							{
								hit.transform.GetComponent<Sentence>().ClickedOn();
							}
						break;
						case "BlindButton":
							Camera.main.GetComponent<CameraInputChecker>().HitSentence(hit.transform.gameObject);
							break;
						case "PortalSpot":
							if(currentItem == "LilyGlove")
							{
								WalkOverAnimateAndSpeak waaas = hit.transform.gameObject.GetComponent<WalkOverAnimateAndSpeak>();
								waaas.ClickedOn();
								CameraInputChecker cic = Camera.main.GetComponent<CameraInputChecker>();
								if(Camera.main.GetComponent<CursorManager>().FindIfControllerIsBeingUsed())
								{
									HideInventoryY(true);
									HideCursor = true;
									ControllerMovement cm = cic.Synovo.GetComponent<ControllerMovement>();	
									cm.inputFrozen = true;
									cm.autoAnimate = true;
									cm.usingItemCommand = true;
									cm.SetCustomDestination(waaas.desiredPlayerLocation);
								}
								else
								{
									// In mouse mode the player's pathfinding is reset before the
									// new destination is set.
									cic.ResetPlayerPathfinding();
									cic.SetPlayerDestination(waaas.desiredPlayerLocation);
								}
							}
							else
							{
								hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
							}
							break;
					}
				}
				// After any use, the cursor is emptied, except for the pitchfork and wood hammer,
				// which stay on the cursor.
				if(currentItem != "PitchForkWoodHammer")
				{
					CameraInputChecker cic = Camera.main.GetComponent<CameraInputChecker>();
					// Without a Synovo this returns before the cursor is emptied, so the item
					// stays held.
					if(cic.Synovo == null) return;
					
					ControllerMovement cm = cic.Synovo.GetComponent<ControllerMovement>();
					// Mouse clean-up runs only when the click did not come from an inventory
					// selection, no companion or rope is in use, and the target is neither Water
					// nor CellSlot. In any of those cases the item stays held.
					if(!FindIfControllerIsBeingUsed() && !inventorySelectClick && !usingDougal && !usingBugsy && !usingRope && hit.transform.tag != "Water" && hit.transform.tag != "CellSlot" )
					{
						// The slot image is re-enabled here as well as inside EmptyCursor.
						if(SlotClickedOn)
						{
							Slot slot = SlotClickedOn.GetComponent<Slot>();
							if(slot.inUse)
							{
								UnityEngine.UI.Image mySprite = SlotClickedOn.GetComponent<UnityEngine.UI.Image>();
								mySprite.enabled = true;
							}
						}
						// EmptyCursor drops the item 0.1 s later, so until then the item texture
						// stays visible.
						EmptyCursor();
						
						cic.UnFreezePlayer();
						cic.UnFreezePlayerInput();
						
						if(inventorySelectClick)
						{
							StartCoroutine(DelayInventoryClickReset());
						}
					}
					else if((FindIfControllerIsBeingUsed() && !inventorySelectClick && !usingDougal && !usingBugsy && !usingRope && hit.transform.tag != "Water" && hit.transform.tag != "CellSlot")) 
					{
						// Gamepad clean-up uses the same exclusions as the mouse path and then
						// hands control back to ControllerMovement.
						EmptyCursor();
						cic.UnFreezePlayer();
						cic.UnFreezePlayerInput();
						if(UsingXboxController && cic.Synovo)
						{
							// CameraInputChecker is turned off in gamepad mode, so it does not
							// handle clicks alongside the controller.
							cic.enabled = false;
							// If an item command set up a walk and no dialogue is running,
							// auto-animation stays on so the walk can finish, and the command flag
							// is cleared.
							if(cm.usingItemCommand && !cm.sentenceTalking)
							{
								cm.autoAnimate = true;
								cm.inputFrozen = true;
								cm.usingItemCommand = false;
							}
					
							else if(!cm.firstPersonMode && !cm.sentenceTalking)
							{
								// Control returns to the stick only outside first-person mode and
								// outside dialogue.
								cm.autoAnimate = false;
								cm.inputFrozen = false;
							}
							// Big-world movement and the hotspots are switched off for gamepad
							// play.
							SynovoBigWorldMovement bwm = cic.Synovo.GetComponent<SynovoBigWorldMovement>();
							bwm.enabled = false;
							HideHotSpots();
				
							// The NavMeshAgent is disabled and re-enabled in the same frame.
							cic.Synovo.GetComponent<NavMeshAgent>().enabled = false;
							cic.Synovo.GetComponent<NavMeshAgent>().enabled = true;
					
						
							// Outside first-person mode this component disables itself, so Update
							// stops until something sets enabled again, such as WaitForRelease.
							if(!cm.firstPersonMode)
							{
								this.enabled = false;
							}
						}
					}
					// Clears the inventory-select flag after its 0.3 s delay, whichever clean-up
					// path ran.
					if(inventorySelectClick)
					{
						StartCoroutine(DelayInventoryClickReset());
					}
				}
			}
		}
	}
	/// <summary>
	/// Drops the item 0.1 s after the call and resets the cursor, which now goes to the regular
	/// texture because holdingItem is false.
	/// </summary>
	IEnumerator DelayFalse()
	{
		yield return new WaitForSeconds(0.1f);
		holdingItem = false;
		SetToNormal();
	}
	
	/// <summary>
	/// 0.3 s is long enough to span the rest of the press that picked the item from its slot.
	/// </summary>
	IEnumerator DelayInventoryClickReset()
	{
		yield return new WaitForSeconds(0.3f);
		
		inventorySelectClick = false;
	}
	
	/// <summary>
	/// The call order gives a two-step reset. SetToNormal runs at once while holdingItem is still
	/// true, so it shows the item texture; 0.1 s later DelayFalse clears holdingItem and calls
	/// SetToNormal again, which switches to regCursor.
	/// </summary>
	public void EmptyCursor()
	{
		StartCoroutine(DelayFalse());
		usingRope = false;
		SetToNormal();
		
		// If the item came from a slot that still holds it, the slot image is shown again.
		if(SlotClickedOn)
		{
				Slot slot = SlotClickedOn.GetComponent<Slot>();
			if(slot.inUse)
			{
				UnityEngine.UI.Image mySprite = SlotClickedOn.GetComponent<UnityEngine.UI.Image>();
				mySprite.enabled = true;
			}
		}
	}

	/// <summary>
	/// Hover handling: most tags copy the object's Sentence.cursorString and show the hover
	/// texture, some use a fixed English label, and a few swap in an arrow or custom texture. A tag
	/// not listed leaves the previous texture and label in place until a resetting tag such as
	/// Background is hovered.
	/// </summary>
	private void CheckTag(GameObject hit, string tag)
	{
		// Hover updates are suspended during dialogue, while the pointer is over the inventory and
		// while input is blocked.
		if(talking == true)
		{
			return;
		}
		if(lookingAtInventory == true)
		{
			return;
		}
		if(InputBlocked)
		    return;
		switch(tag)
		{
			case "Crystal":
			cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
			
			case "Link":
			
				SetToOnHover();
				break;
			
			// Lilypads, Background and WindowLedgeBackground clear the label and go back to the
			// regular texture.
			case "Lilypads":
			
				cursorText = string.Empty;
				SetToNormal();
				break;
			
			
			case "Drop":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
			
			case "MerrMachineGloveFail":
			    cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
			
			case "WaterCutScene":
				cursorText = "Water";
				SetToOnHover();
				break;
				
			case "SqueezeSpot":
				cursorText = "Monster";
				SetToOnHover();
				break;
				
			case "PortalSpot":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
				
			
			case "CliffMonster":
			cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
				
			
			case "Log":
			cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
				
			case "SynovoDistract":
				cursorText = "Dad";
				SetToOnHover();
				break;
				
			case "SynovoLanding":
				cursorText = "Dad";
				SetToOnHover();
				break;
				
			case "Trap":
				cursorText = "Lily and Maura";
				SetToOnHover();
				break;
				
			case "BugsyFur":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
				
			case "BugsyUse":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
				
			case "DialPanel":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
				
			
			case "HatStand":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
			SetToOnHover();
				break;
				
			
			case "MerrMachine":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
				
			
			case "Glyphs":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
			
			case "WaterFlower":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
			
			case "Screwdriver":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
				
			
			case "Glove":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
				
			case "Microwave":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
				
			case "NinaWaiting":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
			case "Nina":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
			case "Feather":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
			// Shows the object's custom hover texture only when the hand is empty; while holding,
			// the item hover texture is used instead.
			case "LedgeExit":
				if(!holdingItem)
				{
					ChangeCursorHover(hit.transform.gameObject);
				}
				else
				{
					SetToOnHover();
				}
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				
				break;
			case "BirdLedge":
				SetToOnHover();
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				break;
			case "CatTail":
				SetToOnHover();
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				break;
			case "VentLock":
				SetToOnHover();
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				break;
			case "DamKey":
				SetToOnHover();
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				break;
			case "ClickToSetDestination":
				SetToOnHover();
				ClickToSetDestination cd = hit.transform.gameObject.GetComponent<ClickToSetDestination>();
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				break;	
			case "LakeMonster":
				SetToOnHover();
				cursorText = "Evil Monster";
				break;
			case "ShedDougal":
				SetToOnHover();
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				break;
			
			// Mouse only: the cursor becomes the area's arrow texture and the label is left
			// unchanged.
			case "ShedArea":
				if(!UsingXboxController)
				{
					MoveArea moveArea = hit.transform.gameObject.GetComponent<MoveArea>();
					currentCursor = moveArea.arrow;
				}
				
				break;
			case "Note":
				SetToOnHover();
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				break;
			case "CursorChanger":
				ChangeCursorHover(hit.transform.gameObject);
				break;
			case "OrbInSlot":
				SetToOnHover();
				cursorText = "Orb";
				break;
			case "Bear":
				SetToOnHover();
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				break;
			// The single & evaluates both sides. The arrow sprite is used only when it exists and
			// nothing is held.
			case "WalkOverAndAnimate":
				WalkOverAnimateAndSpeak arrow = hit.GetComponent<WalkOverAnimateAndSpeak>();
				cursorText = arrow.cursorString;
				if(arrow.arrowSprite != null & !holdingItem)
				{
					SetToExitArrow(arrow.arrowSprite);
				}
				else
				{
					SetToOnHover();
				}
				break;
			case "MonsterSentence":
				SetToOnHover();
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				break;
			case "DogFlap":
				SetToOnHover();
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				break;
			// Only the label changes; the cursor texture stays as it was.
			case "Hat":
				 cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				break;
			case "JumpFlower":
				SetToOnHover();
				cursorText = "Flower";
				break;
			case "Rope":
				SetToOnHover();
				cursorText = "Rope";
				break;
			case "Bunker":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
			case "BugsyTrapped":
				cursorText = "Bugsy";
				SetToOnHover();
				break;
			// Mouse only. SetToArrow also changes the offsets, which the next SetToOnHover or
			// SetToNormal resets.
			case "ArrowArea":
				if(!UsingXboxController)
				{
					cursorText = string.Empty;
					SetToArrow(hit.transform.gameObject);
				}
				break;
				
			case "DougalBoneWaiting":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;	
			case "HangingBelt":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;	
			// An exit shows its arrow texture when one is set and the hand is empty, and the hover
			// texture otherwise.
			case "Exit":

			    var ex = hit.GetComponent<BigWorldLevelLoader>();
			    cursorText = ex.cursorString;
			    if (!holdingItem)
			    {
			        if (ex.arrowTexture != null)
			        {
			            SetToExitArrow(ex.arrowTexture);
			        }
			        else
			        {
			            SetToOnHover();
			        }
			    }
			    else
			    {
			        SetToOnHover();
			    }
				
				break;
			case "GiantBug":
				SetToOnHover();
				cursorText = "Giant Bug";
				break;
			case "LabButton":
				SetToOnHover();
				cursorText = "Button";
				break;
			case "LandSpot":
				SetToOnHover();
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				break;	
			case "BugRope":
				SetToOnHover();
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				break;	
			case "RopeEnd":
				SetToOnHover();
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				break;	
			case "BugsyClimbSpot":
					cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
					SetToOnHover();
				break;
			case "Bugsy":
				cursorText = "Bugsy";
				SetToOnHover();
				break;
			case "VentUnlocked":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
			case "Cat":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
			case "DoorKnob":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
			case "FlowerPot":
				cursorText = "Flower Pot";
				SetToOnHover();
				break;
			case "LilyShedMachine":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
			case "Orb":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
			case "MayorAtMachine":
				cursorText = "Mayor";
				SetToOnHover();
				break;
			case "Gnome":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
			case "LilyBear":
				cursorText = "Teddy";
				SetToOnHover();
				break;
			case "ExitShop":
				cursorText = "Exit Shop";
				SetToOnHover();
				break;
			case "Tractor":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
			case "TreeBranch":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
			case "AnaInGarden":
				cursorText = "Ana";
				SetToOnHover();
				break;
			case "DougalWithNote":
				cursorText = "Dougal";
				SetToOnHover();
				break;
			case "GeneratorSlot":
				cursorText = "Generator";
				SetToOnHover();
				break;
			case "CrystalHolder":
				cursorText = "Crystal";
				SetToOnHover();
				break;
			case "Window":
				cursorText = "Window";
				SetToOnHover();
				break;
			case "ClockStop":
				cursorText = "Clock";
				SetToOnHover();
				break;
			case "Lamp":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
			case "Oats":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
			case "DistractDoor":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
			case "Pot":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
			case "TableOats":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
			case "TableBowl":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
			case "TableWater":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
			// Deliberately leaves the cursor and label unchanged.
			case "HoverHotSpot":
				break;
			case "LabMachine":
				SetToOnHover();
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				break;
			case "Cupboard":
				SetToOnHover();
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				break;
			case "Table":
				SetToOnHover();
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				break;
			case "Shrine":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
			case "MachineKeyHole":
				SetToOnHover();
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				break;
			case "ArthursStuff":
				SetToOnHover();
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				break;
			case "DougalClick":
				SetToOnHover();
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				break;
			case "Machine":
				SetToOnHover();
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				break;
			case "Voltmeter":
				cursorText = "Voltmeter";
				SetToOnHover();
				break;
			case "Letters":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
			case "Sentence":
				Sentence sent = hit.GetComponent<Sentence>();
				cursorText = sent.cursorString;
				SetToOnHover();
				break;
			case "LightSwitch":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
			case "Stump":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
			case "ClimbSpot":
				cursorText = "Shelves";
				SetToOnHover();
				break;
			case "Mask":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
			case "Stool":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
			
			case "Jug":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
			
			case "Pump":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
			
			case "Poker":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
			
			// A locked door shows the hover texture. An unlocked one shows the arrow from the
			// BigWorldLevelLoader on the same object, so both components must be present.
			case "ShedDoor":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				ShedDoor shedDoor = hit.transform.gameObject.GetComponent<ShedDoor>();
				if(shedDoor.locked)
				{
					SetToOnHover();
				}
				else
				{
					SetToExitArrow(hit.transform.gameObject.GetComponent<BigWorldLevelLoader>().arrowTexture);
				}
				
				break;
			case "Background":
				cursorText = string.Empty;
				SetToNormal();
				break;
			
			case "WindowLedgeBackground":
				cursorText = string.Empty;
				SetToNormal();
				break;
			
			case "Dougal":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
			
			case "ArthurMachine":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
				
			case "Blind":
				cursorText = "Blind";
				SetToOnHover();
				break;	
				
			case "HeightSwitch":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
				
			case "WeightSwitch":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
				
			case "Handle":
				cursorText = "Slider";
				SetToOnHover();
				break;
				
			case "Bulb":
				cursorText = "?";
				SetToOnHover();
				break;
				
			case "Letterbox":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
				
			case "TriggerChange":
				cursorText = "To Garden";
				SetToOnHover();
				break;
				
			case "LilyGivePuzzle":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
				
			case "BlindButton":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;
			
			case "Water":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;	
				
			// Inventory slots use the slot's own label rather than a Sentence.
			case "Item":
				Slot slot = hit.transform.gameObject.GetComponent<Slot>();
				cursorText = slot.cursorText;
				SetToOnHover();
				break;
			
			case "CellSlot":
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				SetToOnHover();
				break;	
				
			// The object named exactly "puzzleOnShelf" shows "?" instead of its Sentence label.
			case "BoxOnShelf":
				SetToOnHover();
				if(hit.transform.gameObject.name == "puzzleOnShelf")
				{
					cursorText = "?";
				}
				else
				{
					cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				}
				break;
				
			case "ShopClickSpot":
				SetToOnHover();
				break;
			case "ShopReturn":
				SetToOnHover();
				break;
				
			case "PuzzleBox":
				SetToOnHover();
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				break;
				
			case "Tentacle":
				SetToOnHover();
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				break;
				
			case "Birrel":
				SetToOnHover();
				cursorText = "Birrel";
				break;
				
			case "BirrelFur":
				SetToOnHover();
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				break;
			case "Piece":
				SetToOnHover();
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;	
				break;
			case "Key":
				SetToOnHover();
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				break;
			case "Vine":
				SetToOnHover();
				cursorText = hit.transform.gameObject.GetComponent<Sentence>().cursorString;
				break;
		}
	}
	
	private void HoverChange(string name)
	{
		cursorText = name;
		SetToOnHover();
	}
	
	/// <summary>
	/// Highlights the slot and takes its label, showing the hover texture first.
	/// </summary>
	public void InventoryCheckTag(GameObject slot)
	{
		SetToOnHover();
		
		Slot slotscript = slot.GetComponent<Slot>();
		slotscript.SetToHighlighted();
		cursorText = slotscript.cursorText;
	}

	/// <summary>
	/// Recomputes the camera bounds, then clamps cursorTester's x to the visible world width and
	/// its z to joystickInput's height limits.
	/// </summary>
	void ClampCursor()
	{
		GetScreenWidth();
		cursorTester.transform.position = new Vector3(Mathf.Clamp(cursorTester.transform.position.x, cameraRect.xMin, cameraRect.xMax), cursorTester.transform.position.y, Mathf.Clamp(cursorTester.transform.position.z, joystickInput.GetComponent<JoyStickCursor>().minHeight, joystickInput.GetComponent<JoyStickCursor>().maxHeight));
		// Assigning the Vector3 to a Vector2 field keeps only x and y.
		lastTouchPos = new Vector3(Mathf.Clamp(lastTouchPos.x, cameraRect.xMin, cameraRect.xMax), lastTouchPos.y, Mathf.Clamp(cursorTester.transform.position.z, joystickInput.GetComponent<JoyStickCursor>().minHeight, joystickInput.GetComponent<JoyStickCursor>().maxHeight));
	}
	
	/// <summary>
	/// Projects the screen corners (0, 0) and (pixelWidth, pixelHeight) into world space. xMin and
	/// xMax span the visible width that ClampCursor uses.
	/// </summary>
	void GetScreenWidth()
	{
		bottomLeft = Camera.main.ScreenToWorldPoint(Vector3.zero);
		topRight = Camera.main.ScreenToWorldPoint(new Vector3(Camera.main.pixelWidth, Camera.main.pixelHeight));
        cameraRect = new Rect(bottomLeft.x,bottomLeft.y,topRight.x - bottomLeft.x ,topRight.x - bottomLeft.y);
	}
	
	/// <summary>
	/// Draws the game's own cursor each GUI pass, from the mouse position or from the joystickInput
	/// marker, depending on the cached controller flag.
	/// </summary>
	void OnGUI ()
	{
		if(Application.loadedLevelName == "Menu")
		{
			return;
		}
		
		if (!UsingXboxController && !HideCursor)
		{
			if (currentCursor != null)
			{
				// For example, with the mouse at (400, 300), zero offsets and a size of 48, the
				// rect is at (376, 276) and is 32 by 32.
				GUI.DrawTexture(new Rect(Event.current.mousePosition.x + cursorOffSetx - cursorSizeX / 2,
				                          Event.current.mousePosition.y + cursorOffSety - cursorSizeY / 2, cursorSizeX / 1.5f, cursorSizeY / 1.5f), currentCursor);
			}
		}
		
		
		if (UsingXboxController && !HideCursor)
		{
			if(joyStickCursor != null)
			{
				// The marker's world position is converted to screen coordinates for drawing.
				Vector2 screenPos = Camera.main.WorldToScreenPoint(joyStickCursor.position);
				if (currentCursor != null)
				{
					GUI.DrawTexture(new Rect(screenPos.x + cursorOffSetx - cursorSizeX / 2,
				                          screenPos.y + cursorOffSety - cursorSizeY / 2, cursorSizeX / 1.5f, cursorSizeY / 1.5f), currentCursor);
				}
			}
		}
		// While the button is held with an item, the plain item texture replaces any hover
		// texture.
		if(_inputWrapper.GetKey(KeyCode.Mouse0) || Input.GetButton("A"))
          {
         	if(holdingItem)
			{
				currentCursor = currentItemTexture;
			}
         }
	}
	
	/// <summary>
	/// Requires SlotClickedOn and inventory to be set; it empties that slot and lets the inventory
	/// refresh its state.
	/// </summary>
	public void EmptyCurrentSlot()
	{
		Slot SCO = SlotClickedOn.GetComponent<Slot>();
		SCO.EmptyThisSlot();
		inventory.CheckState();	
	}
	//set cursor offsets
	public void SetToArrow(GameObject arrow)
	{
		// The hotspot's ChangeCameraPlayer supplies both the arrow texture and its offsets.
		ChangeCameraPlayer cp = arrow.GetComponent<ChangeCameraPlayer>();
		currentCursor = cp.arrow;
		cursorOffSetx = cp.cursorOffSetX;
		cursorOffSety = cp.cursorOffSetY;
	}
	
	public void ChangeCursorHover(GameObject arrow)
	{
		CursorChangeOnHover cc = arrow.GetComponent<CursorChangeOnHover>();
		currentCursor = cc.sprite;
		cursorText = string.Empty;
		// Offsets change only when the hotspot asks for it; otherwise the current offsets are
		// kept.
		if(cc.changeOffSets)
		{
			cursorOffSetx = cc.xOffSet;
			cursorOffSety = cc.yOffSet;
		}
	}
	
	/// <summary>
	/// Picks the hover texture from the hand state. An empty hand restores the start offsets and
	/// shows onHoverCursor. A held item shows its own hover texture, and Bugsy shows BugsyOnHover.
	/// </summary>
	public void SetToOnHover()
	{
		if(!holdingItem)
		{
			cursorOffSetx = firstCursorOffSetx;
			cursorOffSety = firstCursorOffSety;
			
			currentCursor = onHoverCursor;
		}
		else if(holdingItem && !usingBugsy)
		{
			currentCursor = itemOnHoverCursor;
		}

	    else if (usingBugsy)
	    {
            // Reached only when an item is held and usingBugsy is true, since both other cases
            // come first.
            currentCursor = BugsyOnHover;
	    }
	}
	
	public void SetToEmptyWater()
	{
		currentCursor = EmptyWater;
		currentItem = "EmptyWater";
		currentItemTexture = EmptyWater;
		itemOnHoverCursor = EmptyWaterOnHover;
	}
	
	
	/// <summary>
	/// While the pointer is over a slot, the player's input is frozen and lookingAtInventory stops
	/// CheckTag from overwriting the label. InventoryHoverExit undoes both.
	/// </summary>
	public void InventoryItemHover(Slot slot)
	{
		if(talking == true)
		{
			return;
		}
		
		cursorText = slot.cursorText;
		
		lookingAtInventory = true;
		
		SetToOnHover();
		
		Slot slotscript = slot.GetComponent<Slot>();
		slotscript.SetToHighlighted();
		
		CameraInputChecker cic = GetComponent<CameraInputChecker>();
		cic.FreezePlayerInput();
	}
	
	public void GoToNotes()
	{
		inventory.DisplayNotes();
	}
	
	
	/// <summary>
	/// Waits until the press is released, so the click that picked the slot is not also handled as
	/// a use on the world.
	/// </summary>
	IEnumerator WaitForRelease(GameObject currentSlot)
	{
		while(_inputWrapper.GetKey(KeyCode.Mouse0) || Input.GetButton("A"))
		{
			yield return null;
		}
		// Only an empty hand can take an item; if something is held, the release does nothing.
		if(!holdingItem)
		{
			if(FindIfControllerIsBeingUsed())
			{
				XboxController.SetActive(true);
			}
			// Marked before the item loads, so Update skips using it until
			// DelayInventoryClickReset runs.
			inventorySelectClick = true;
			SlotClickedOn = currentSlot;
			Slot slot = currentSlot.GetComponent<Slot>();
			if(slot.inUse)
			{
				UnityEngine.UI.Image mySprite = currentSlot.GetComponent<UnityEngine.UI.Image>();
				
				inventory.iosCurrentItem = currentSlot.GetComponent<Slot>().HighlightedTexture;
				mySprite.enabled = false;
				
				// The case list differs from Update's slot pickup, adding Bone, Key, DamKey,
				// Feather, Magnetron, Glove, Screwdriver, ShrineCrystal, Hat and Vine. Afterwards
				// the inventory sprite is built from itemOnHoverCursor, so an item with no case
				// reuses whatever hover texture was set last.
				switch(slot.currentItem)
				{
					case "SimplePuzzleBox":
						SetToSlot1();
						holdingItem = true;
						break;
					case "MachineKey":
						SetToSlot2();
						holdingItem = true;
						break;
				    case "Bone":
						SetToBone();
						holdingItem = true;
						break;
					case "Stick":
						SetToStick();
						holdingItem = true;
						break;
					case "Sandwich":
						SetToSandwich();
						holdingItem = true;
						break;
					case "Water Pump":
						SetToShard();
						holdingItem = true;
						break;
					case "Note":
						SetToNote();
						holdingItem = true;
						break;
					case "Poker":
						SetToPoker();
						holdingItem = true;
						break;
					case "Water Jug":
						SetToEmptyWater();
						holdingItem = true;
						break;
					case "Cell":
						SetToCell();
						holdingItem = true;
						break;
					case "Water":
						SetToWater();
						holdingItem = true;
						break;
					case "Half Sandwich":
						SetToHalfSandwich();
						holdingItem = true;
						break;
					case "Mask":
						SetToMask();
						holdingItem = true;
						break;
					case "Stool":
						SetToStool();
						holdingItem = true;
						break;
					case "PowerGlobe":
						SetToPowerGlobe();
						holdingItem = true;
						break;
					case "TimingBelt":
						SetToTimingBelt();
						holdingItem = true;
						break;
					case "Sword":
						SetToSword();
						holdingItem = true;
						break;
					case "Teddy":
						SetToTeddy();
						holdingItem = true;
						break;
					case "Key":
						SetToKey();
						holdingItem = true;
						break;
					case "Padlock":
						SetToPadlock();
						holdingItem = true;
						break;
					case "Rope":
						SetToRope();
						holdingItem = true;
						break;
					case "BirrelFur":
						SetToBirrelFur();
						holdingItem = true;
						break;
					case "LilyGlove":
						SetToLilyGlove();
						holdingItem = true;
						break;
					case "DamKey":
						SetToDamKey();
						holdingItem = true;
						break;
					case "Feather":
						SetToFeather();
						holdingItem = true;
						break;
					case "Magnetron":
						SetToMagnetron();
						holdingItem = true;
						break;
					case "Glove":
						SetToGlove();
						holdingItem = true;
						break;
					case "Screwdriver":
						SetToScrewdriver();
						holdingItem = true;
						break;
					case "ShrineCrystal":
						SetToShrineCrystal();
						holdingItem = true;
						break;
					case "Hat":
						SetToHat();
						holdingItem = true;
						break;
					case "Vine":
						SetToVine();
						holdingItem = true;
						break;
				}
				//INVENTORY CURSOR
				inventory.iosCurrentItem = Sprite.Create(itemOnHoverCursor, new Rect(0.0f, 0.0f, itemOnHoverCursor.width, itemOnHoverCursor.height), new Vector2 (0.5f, 0.5f));
	
				inventory.HideInventory();
				lookingAtInventory = false;
				// With camera input active, the player is stopped where it stands, set to idle and
				// frozen so it cannot walk while the item is held.
				CameraInputChecker cic = Camera.main.GetComponent<CameraInputChecker>();
				if(cic.enabled)
				{
					if(cic.Synovo)
					{
						cic.SetPlayerDestination(cic.Synovo.transform.position);
					}
					cic.SetPlayerToIdle();
					cic.FreezePlayer();
					cic.FreezePlayerInput();
					if(FindIfControllerIsBeingUsed() && cic.Synovo)
					{
						ControllerMovement cm = cic.Synovo.GetComponent<ControllerMovement>();	
						cm.inputFrozen = true;
						SetXboxCursorToCentre();
						cic.Synovo.GetComponent<SynovoBigWorldMovement>().enabled = false;
						// In gamepad mode this re-enables the component, undoing the self-disable
						// in Update's clean-up, and recentres both markers.
						enabled = true;
						
					}
				}
				else
				{
					if(FindIfControllerIsBeingUsed() && cic.Synovo)
					{
						ControllerMovement cm = cic.Synovo.GetComponent<ControllerMovement>();	
						cm.inputFrozen = true;
						SetXboxCursorToCentre();
						enabled = true;
					}
				}

			}
		}
	}
	
	/// <summary>
	/// Ignored during dialogue; otherwise the real work waits for the button release in
	/// WaitForRelease.
	/// </summary>
	public void InventoryClick(GameObject currentSlot)
	{
		if(talking == true)
		{
			return;
		}
		StartCoroutine(WaitForRelease(currentSlot));
	}
	
	public void InventoryHoverExit(GameObject slot)
	{
		if(talking == true)
		{
			return;
		}
		
		lookingAtInventory = false;
		// When an item is held, the cursor and the frozen input are left as they are.
		if(!holdingItem)
		{
			SetToNormal();
			
			CameraInputChecker cic = GetComponent<CameraInputChecker>();
			cic.UnFreezePlayerInput();
		}
		
		Slot slotscript = slot.GetComponent<Slot>();
		slotscript.NotHighlighted();
	}
	
	/// <summary>
	/// Fetches the inventory if it is missing. With disable set, it also turns off the
	/// InventoryManager component, and the label is cleared in either case.
	/// </summary>
	public void HideInventoryY(bool disable)
	{
		if(inventory == null)
		{
			inventory = Inventory.GetComponent<InventoryManager>();
		}
		inventory.HideYButton();
		if(disable)
		{
			inventory.enabled = false;
		}
		cursorText = string.Empty;

	}
	
	/// <summary>
	/// The counterpart of HideInventoryY; it also returns both joystick markers to normal speed.
	/// </summary>
	public void ShowInventoryY(bool enable)
	{
		
		if(inventory == null)
		{
			inventory = Inventory.GetComponent<InventoryManager>();
		}
		inventory.ShowYButton();
		if(enable)
		{
			inventory.enabled = true;
		}
		SetXboxCursorToNormalSpeed();
	}
	
	public void SetXboxCursorToNormalSpeed()
	{
		JoyStickCursor joystick = this.joyStickCursor.GetComponent<JoyStickCursor>();
		joystick.ReturnToNormalSpeed();
		JoyStickCursor inputJoystick = this.joystickInput.GetComponent<JoyStickCursor>();
		inputJoystick.ReturnToNormalSpeed();	
	}
	
	public void SetXboxCursorSpeed(int speed)
	{
		JoyStickCursor joystick = this.joyStickCursor.GetComponent<JoyStickCursor>();
		joystick.SetNewSpeed(speed);
		JoyStickCursor inputJoystick = this.joystickInput.GetComponent<JoyStickCursor>();
		inputJoystick.SetNewSpeed(speed);
	}
	
	//Items
	private void SetToLilyGlove()
	{
		// Like the other item setters, it sets the texture, key, plain texture and hover texture
		// but not holdingItem, which the caller sets.
		currentCursor = lilyGlove;
		currentItem = "LilyGlove";
		currentItemTexture = lilyGlove;
		itemOnHoverCursor = lilyGloveOnHover;
	}
	private void SetToBirrelFur()
	{
		currentCursor = birrelFur;
		currentItem = "BirrelFur";
		currentItemTexture = birrelFur;
		itemOnHoverCursor = birrelFurOnHover;
	}
	
	private void SetToVine()
	{
		currentCursor = vine;
		currentItem = "Vine";
		currentItemTexture = vine;
		itemOnHoverCursor = vineOnHover;
	}
	
	private void SetToHat()
	{
		currentCursor = hat;
		currentItem = "Hat";
		currentItemTexture = hat;
		itemOnHoverCursor = hatOnHover;
	}
	
	private void SetToShrineCrystal()
	{
		currentCursor = shrineCrsytal;
		currentItem = "ShrineCrystal";
		currentItemTexture = shrineCrsytal;
		itemOnHoverCursor = shrineCrystalOnHover;
	}
	
	private void SetToScrewdriver()
	{
		currentCursor = screwdriver;
		currentItem = "Screwdriver";
		currentItemTexture = screwdriver;
		itemOnHoverCursor = screwdriverOnHover;
	}
	
	private void SetToGlove()
	{
		currentCursor = glove;
		currentItem = "Glove";
		currentItemTexture = glove;
		itemOnHoverCursor = gloveOnHover;
	}
	
	private void SetToMagnetron()
	{
		currentCursor = magnetron;
		currentItem = "Magnetron";
		currentItemTexture = magnetron;
		itemOnHoverCursor = magnetronOnHover;
	}
	
	private void SetToFeather()
	{
		currentCursor = feather;
		currentItem = "Feather";
		currentItemTexture = feather;
		itemOnHoverCursor = featherOnHover;
	}
	
	private void SetToDamKey()
	{
		currentCursor = damKey;
		currentItem = "DamKey";
		currentItemTexture = damKey;
		itemOnHoverCursor = damKeyOnHover;
	}
	
	private void SetToBone()
	{
        currentCursor = bone;
        currentItem = "Bone";
        currentItemTexture = bone;
        itemOnHoverCursor = boneOnHover;
	}
	
	private void SetToRope()
	{
		// Uses the Poker textures with the key "Rope". SetToUseRopeWith uses the vine textures for
		// the same key.
		currentCursor = Poker;
		currentItem = "Rope";
		currentItemTexture = Poker;
		itemOnHoverCursor = PokerOnHover;
	}
	
	/// <summary>
	/// Unlike the private setters, it also sets usingRope, which adds the vine prefix in Update and
	/// keeps Update from emptying the cursor after a click.
	/// </summary>
	public void SetToUseRopeWith()
	{
		currentCursor = vine;
		itemOnHoverCursor = vineOnHover;
		currentItem = "Rope";
		currentItemTexture = vine;
		usingRope = true;
	}
	
	private void SetToPadlock()
	{
		currentCursor = padlock;
		currentItem = "Padlock";
		currentItemTexture = padlock;
		itemOnHoverCursor = padlockOnHover;
	}
	
	public void SetToExitArrow(Texture2D arrow)
	{
		currentCursor = arrow;
	}
	
	/// <summary>
	/// Uses the MachineKey textures but the key "Key", which the MachineKeyHole case does not
	/// match.
	/// </summary>
	public void SetToKey()
	{
		currentCursor = MachineKey;
		currentItem = "Key";
		currentItemTexture = MachineKey;
		itemOnHoverCursor = MachineKeyOnHover;
	}
	
	/// <summary>
	/// Sets holdingItem itself and replaces onHoverCursor rather than itemOnHoverCursor.
	/// SetToNormal later restores it from regOnHoverCursor.
	/// </summary>
	public void SetToUseBugsy()
	{
	    currentCursor = Bugsy;
	    currentItem = "Bugsy";
	    currentItemTexture = Bugsy;
	    cursorText = string.Empty;
	    usingBugsy = true;
	    holdingItem = true;
	    onHoverCursor = BugsyOnHover;
	}
	
	public void SetToStool()
	{
		currentCursor = Stool;
		currentItem = "Stool";
		currentItemTexture = Stool;
		itemOnHoverCursor = StoolOnHover;
	}
	
	public void SetToMask()
	{
		currentCursor = Mask;
		currentItem = "Mask";
		currentItemTexture = Mask;
		itemOnHoverCursor = MaskOnHover;
	}
	
	public void SetToTimingBelt()
	{
		currentCursor = timingBelt;
		currentItem = "TimingBelt";
		currentItemTexture = timingBelt;
		itemOnHoverCursor = timingBeltOnHover;
	}
	
	public void SetToPitchforkWoodHammer()
	{
		// usingSledgehammer adds the hammer prefix, and the key "PitchForkWoodHammer" keeps Update
		// from emptying the cursor after a use.
		currentCursor = PitchforkAndWoodHammer;
		currentItem = "PitchForkWoodHammer";
		currentItemTexture = PitchforkAndWoodHammer;
		cursorText = string.Empty;
		usingSledgehammer = true;
		itemOnHoverCursor = PitchforkAndWoodHammerOnHover;
	}
	
	public void SetToPoker()
	{
	
		currentCursor = Poker;
		currentItem = "Poker";
		currentItemTexture = Poker;
		itemOnHoverCursor = PokerOnHover;
	}
	
	public void SetToHalfSandwich()
	{
		currentCursor = HalfSandwich;
		currentItem = "Half Sandwich";
		currentItemTexture = HalfSandwich;
		itemOnHoverCursor = HalfSandwichOnHover;
	}
	
	public void SetToVolmeter()
	{
		currentCursor = VoltMeter;
		currentItem = "Voltmeter";
		currentItemTexture = VoltMeter;
		itemOnHoverCursor = VoltMeterOnHover;
	}
	
	public void SetToWater()
	{
		currentCursor = Water;
		currentItem = "Water";
		currentItemTexture = Water;
		itemOnHoverCursor = WaterOnHover;
	}
	
	public void SetToCell()
	{
		currentCursor = cell;
		currentItem = "Cell";
		currentItemTexture = cell;
		itemOnHoverCursor = cellOnHover;
	}
	
	public void SetToSlot1()
	{
		currentCursor = simplePuzzleBox;
		currentItem = "PuzzleBox";
		currentItemTexture = simplePuzzleBox;
		itemOnHoverCursor = simplePuzzleBoxOnHover;
	}
	
	public void SetToNote()
	{
		currentCursor = note;
		currentItem = "Note";
		currentItemTexture = note;
		itemOnHoverCursor = noteOnHover;
	}
	
	public void SetToShard()
	{
		currentCursor = Shard;
		currentItem = "Shard";
		currentItemTexture = Shard;
		itemOnHoverCursor = ShardOnHover;
	}
	
	public void SetToSlot2()
	{
		currentCursor = MachineKey;
		currentItem = "MachineKey";
		currentItemTexture = MachineKey;
		itemOnHoverCursor = MachineKeyOnHover;
	}
	
	/// <summary>
	/// Sets no hover texture, so hovering shows the last item's itemOnHoverCursor.
	/// </summary>
	public void SetToSlot3()
	{
		currentCursor = MachineClue;
		currentItem = "Paper";
		currentItemTexture = MachineClue;
	}
	
	public void SetToPowerGlobe()
	{
		currentCursor = PowerGlobe;
		currentItem = "PowerGlobe";
		currentItemTexture = PowerGlobe;
		itemOnHoverCursor = PowerGlobeOnHover;
	}
	
	public void SetToTeddy()
	{
		currentCursor = teddyBear;
		currentItem = "Teddy";
		currentItemTexture = teddyBear;
		itemOnHoverCursor = teddyBearOnHover;
	}
	public void SetToSword()
	{
		currentCursor = sword;
		currentItem = "Sword";
		currentItemTexture = sword;
		itemOnHoverCursor = swordOnHover;
	}
	
	public void SetToSandwich()
	{
		currentCursor = Sandwich;
		currentItem = "Sandwich";
		currentItemTexture = Sandwich;
		itemOnHoverCursor = SandwichOnHover;
	}
	
	public void SetToStick()
	{
		currentCursor = Stick;
		currentItem = "Stick";
		currentItemTexture = Stick;
		itemOnHoverCursor = StickOnHover;
	}
	
	/// <summary>
	/// Resets to the regular cursor only when the hand is empty and the cursor is not already
	/// regular. When an item is held, it shows the item's plain texture instead.
	/// </summary>
	public void SetToNormal()
	{
	    if (currentCursor != regCursor && !holdingItem)
		{
			// The x offset is restored only when a Synovo exists outside first-person mode; the y
			// offset is always restored.
			if(Camera.main.GetComponent<CameraInputChecker>().Synovo != null && !Camera.main.GetComponent<CameraInputChecker>().Synovo.GetComponent<ControllerMovement>().firstPersonMode)
			{
				cursorOffSetx = firstCursorOffSetx;
			}
			cursorOffSety = firstCursorOffSety;
			currentCursor = regCursor;
			onHoverCursor = regOnHoverCursor;
			currentItem = "Regular";
			cursorText = string.Empty;
			// This needs inventory to be set, since it hides the iOS use-item button.
			inventory.iosUsingItemButton.SetActive(false);
		}
		if(holdingItem)
		{
			currentCursor = currentItemTexture;
		}
	}
	
	/// <summary>
	/// Swaps once between the regular and hover textures, then waits 0.05 s with nothing after the
	/// wait.
	/// </summary>
	IEnumerator ChangeCursor()
	{
		if(currentCursor == regCursor)
		{
			currentCursor = onHoverCursor;
		}
		else if(currentCursor == onHoverCursor)
		{
			currentCursor = regCursor;
		}
		yield return new WaitForSeconds(0.05f);
		
	}
	
	public void StopChanging()
	{
	}
	
	public void SnapCursor(Vector3 pos)
	{
		// A zero vector is treated as "no position" and leaves both markers where they are.
		if (pos != Vector3.zero)
		{
			// The input marker gets the z value negated. For example, (1, 2, 3) puts joystickInput
			// at (1, 2, -3) and joyStickCursor at (1, 2, 3).
			joystickInput.transform.localPosition = new Vector3(pos.x, pos.y, -pos.z);
			joyStickCursor.transform.localPosition= pos;
		}
	}
	
	/// <summary>
	/// Slows both joystick markers together; SetCursorToNormalSpeed reverses this.
	/// </summary>
	public void SetCursorToSlowSpeed()
	{
		JoyStickCursor joystick = this.joyStickCursor.GetComponent<JoyStickCursor>();
		joystick.SlowDown();
		JoyStickCursor inputJoystick = this.joystickInput.GetComponent<JoyStickCursor>();
		inputJoystick.SlowDown();
	}
	
	public void SetCursorToNormalSpeed()
	{
		JoyStickCursor joystick = this.joyStickCursor.GetComponent<JoyStickCursor>();
		joystick.ReturnToNormalSpeed();
		JoyStickCursor inputJoystick = this.joystickInput.GetComponent<JoyStickCursor>();
		inputJoystick.ReturnToNormalSpeed();
		
	}
	
	
	/// <summary>
	/// Does nothing if no HotspotHider is on this object.
	/// </summary>
	public void HideHotSpots()
	{
		HotspotHider hsh = GetComponent<HotspotHider>();
		if(hsh != null)
		{
			hsh.HideAllHotspots();
		}
		
	}
	
	public void ShowHotSpots()
	{
		HotspotHider hsh = GetComponent<HotspotHider>();
		if(hsh != null)
		{
			hsh.ShowAllHotspots();
		}
		
	}

	public void UnblockInput()
	{
	    InputBlocked = false;
	}

	/// <summary>
	/// A language change re-picks the prefixes. Pause or menu-open blocks input and stashes the
	/// held item. Resume or menu-close restores input only once no ModalDialogue-tagged objects
	/// remain.
	/// </summary>
	public void HandleMessage<T>(int messageType, T data) where T : struct
	{
	    if (messageType == (int) MessageTypes.LanguageChanged)
	    {
	        TranslateText();
	    }
        else if (messageType == (int) MessageTypes.InGameMenuOpened || messageType == (int) MessageTypes.GamePaused)
	    {
	        InputBlocked = true;
	        paused = true;
	        cursorText = string.Empty;

	        // The held item's state is saved, then the cursor is set to regular directly, with
	        // holdingItem false, so the pause menu shows the plain cursor.
	        if (holdingItem)
	        {
	            cursorWasHoldingItemBeforePause = holdingItem;
	            cursorBeforePause = currentCursor;
	            currentItemBeforePause = currentItem;
	            currentItemTextureBeforePause = currentItemTexture;
	            currentItemOnHoverBeforePause = itemOnHoverCursor;

	            currentCursor = regCursor;
	            onHoverCursor = regOnHoverCursor;
	            currentItem = "Regular";
	            cursorText = string.Empty;

	            holdingItem = false;
	        }
	        else
	        {
	            SetToNormal();
	        }

	        // Whether camera input was enabled is recorded before it is disabled, so resuming
	        // turns it back on only if it had been on.
	        if (GetComponent<CameraInputChecker>() != null)
	        {
	            if (GetComponent<CameraInputChecker>().enabled)
	            {
	                cameraInputWasAvailableBeforePause = true;
	            }

	            GetComponent<CameraInputChecker>().enabled = false;
	        }

	        // For the menu while the cursor is hidden, the player's movement components are also
	        // turned off and controller input is frozen.
	        if (HideCursor && messageType == (int) MessageTypes.InGameMenuOpened && GetComponent<CameraInputChecker>() != null)
	        {
	            if (GetComponent<CameraInputChecker>().enabled)
	            {
	                cameraInputWasAvailableBeforePause = true;
	            }

	            GetComponent<CameraInputChecker>().enabled = false;

	            if (GetComponent<CameraInputChecker>().Synovo != null)
	            {
	                if (GetComponent<CameraInputChecker>().Synovo.GetComponent<ControllerMovement>().inputFrozen)
	                {
	                    // A frozen player is remembered as frozen before the pause unless exactly
	                    // two ModalDialogue-tagged objects exist.
	                    if (GameObject.FindGameObjectsWithTag("ModalDialogue").Length != 2)
	                    {
	                        playerWasFrozenBeforePause = true;
	                    }
	                }

	                GetComponent<CameraInputChecker>().Synovo.GetComponent<SynovoBigWorldMovement>().enabled = false;
	                GetComponent<CameraInputChecker>().Synovo.GetComponent<ControllerMovement>().enabled = false;
	                GetComponent<CameraInputChecker>().Synovo.GetComponent<ControllerMovement>().inputFrozen = true;
	            }
	        }
	    }
        else if (messageType == (int) MessageTypes.InGameMenuClosed || messageType == (int) MessageTypes.GameResumed)
	    {
	        // Input stays blocked while any ModalDialogue-tagged object remains, so Update keeps
	        // returning early.
	        if (GameObject.FindGameObjectsWithTag("ModalDialogue").Length == 0)
	        {
	            // Camera input and movement come back after 0.1 s rather than at once.
	            if (cameraInputWasAvailableBeforePause)
	            {
	                StartCoroutine(SlightCameraDelayReturn());
	                StartCoroutine(DelayReturn());
	            }

	            cameraInputWasAvailableBeforePause = false;

	            paused = false;
	            InputBlocked = false;
	        }

	        // If the cursor was hidden before the pause, it is hidden again when the menu closes
	        // with no dialogues left, and movement is restored through DelayReturn.
	        if (cursorWasHiddenBeforePause && messageType == (int) MessageTypes.InGameMenuClosed &&
	            GameObject.FindGameObjectsWithTag("ModalDialogue").Length == 0)
	        {
	            HideCursor = true;
	            cursorWasHiddenBeforePause = false;
	            StartCoroutine(DelayReturn());
	        }

	        // paused is cleared even when dialogues keep InputBlocked set.
	        paused = false;
	    }
	}

    /// <summary>
    /// Assumes CameraInputChecker is on this object; the caller checks only the saved flag.
    /// </summary>
    IEnumerator SlightCameraDelayReturn()
    {
        yield return new WaitForSeconds(0.1f);
        GetComponent<CameraInputChecker>().enabled = true;
    }

	/// <summary>
	/// After 0.1 s, gamepad mode gives control back to ControllerMovement unless the player was
	/// frozen before the pause, and mouse mode re-enables big-world movement. Nothing happens while
	/// the inventory is on display.
	/// </summary>
	IEnumerator DelayReturn()
	{
		yield return new WaitForSeconds(0.1f);
		if (GetComponent<CameraInputChecker>() != null && GetComponent<CameraInputChecker>().Synovo != null & !inventoryOnDisplay)
		{
			if (FindIfControllerIsBeingUsed() & !playerWasFrozenBeforePause)
			{
				GetComponent<CameraInputChecker>().Synovo.GetComponent<ControllerMovement>().enabled = true;
				GetComponent<CameraInputChecker>().Synovo.GetComponent<ControllerMovement>().inputFrozen = false;
				GetComponent<CameraInputChecker>().Synovo.GetComponent<SynovoBigWorldMovement>().enabled = false;
			}
			else if(!FindIfControllerIsBeingUsed())
			{
				GetComponent<CameraInputChecker>().Synovo.GetComponent<SynovoBigWorldMovement>().enabled = true;
			}
		}
		// Cleared in every case, so the frozen state carries over only one resume.
		playerWasFrozenBeforePause = false;
	}
}
