/*
 * Keeps one game-wide object alive across scene loads. It counts play time outside the menu,
 * loading and credits scenes, rebuilds the inventory from progress flags after each gameplay scene
 * loads, and reacts to bus messages about saving, the engaged controller and the input method.
 * Start and OnLevelWasLoaded apply the same singleton rule: the first instance stores itself in
 * the static field and is kept, and later copies destroy their game object. After a gameplay load,
 * the current input method is pushed to the main camera's components, then SetUpProgress copies
 * progress fields and refills the inventory from GameProgress.current.
 */
using System;
using Assets.Scripts.App;
using UnityEngine;
using UnityEngine.SceneManagement;
using Pewter.Core.Messaging;
using Pewter.Core;
using System.Linq;
using Pewter.Platform;
using Assets.Scripts.Scenes;
using Zenject;

public class GameData : MonoBehaviour, IMessageSubscriber
{
    /// <summary>
    /// Means no controller has been reported yet. Awake and ResetActiveGamepadId store it, and an
    /// XboxUserEngaged message replaces it with the sent id.
    /// </summary>
    public const int UnassignedControllerId = -1;
    /// <summary>
    /// Set by the first instance to reach Start or OnLevelWasLoaded; any later copy destroys its
    /// own game object instead.
    /// </summary>
    private static GameData instance;

    public string lastLevel;
    /// <summary>
    /// Cached player found by the Player tag. This object outlives scene loads, so a reference to a
    /// destroyed player compares equal to null and is searched for again in OnLevelWasLoaded.
    /// </summary>
    public GameObject myPlayer;
    /// <summary>
    /// Found by the Inventory tag in SetUpInventory, and left null when the scene has no such
    /// object.
    /// </summary>
    public GameObject inventoryManager;
    private InventoryManager inventory;
    /// <summary>
    /// Holds GameProgress.current.LevelToLoad as it stood when SetUpProgress last ran, not the name
    /// of the loaded scene.
    /// </summary>
    public string currentLevel;

    private GameObject sleepyParticles;

    public bool firstInputChecked;

    /// <summary>
    /// Filled by Zenject injection. OnLevelWasLoaded reads CurrentInputMethod from it, so injection
    /// must be done before the first gameplay scene load.
    /// </summary>
    [Inject]
    public InputMethodSwitcher InputMethodSwitcher { get; private set; }

    public static GameData Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Changed only by SavesDisabled and SavesEnabled messages; Start turns it on.
    /// </summary>
    public bool SavesEnabled { get; private set; }

    public int ActiveControllerId { get; private set; }

    /// <summary>
    /// Runs before Start, so the id is already unassigned before the subscription in Start can
    /// deliver an XboxUserEngaged message.
    /// </summary>
    void Awake()
    {
        this.ActiveControllerId = UnassignedControllerId;
    }

    void Start()
    {
        // Hides the system cursor; GameMenuManager draws its own cursor texture in OnGUI instead.
        Cursor.visible = false;

        // Subscribe to messages
        Hub.MessageBus.Subscribe((int)MessageTypes.SavesDisabled, this);
        Hub.MessageBus.Subscribe((int)MessageTypes.SavesEnabled, this);
        Hub.MessageBus.Subscribe((int)MessageTypes.XboxUserEngaged, this);
        Hub.MessageBus.Subscribe((int)MessageTypes.InputMethodChanged, this);

        SavesEnabled = true;

        // Creates empty progress when nothing has been loaded or started yet, so Update and
        // SetUpProgress can read GameProgress.current.
        if (GameProgress.current == null)
        {
            GameProgress.current = new GameProgress();
        }

        // A copy brought in by loading a scene that holds this object finds the kept instance and
        // destroys itself; the subscriptions it made above are removed again in OnDestroy.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
        }
        else
        {

            instance = this;
            DontDestroyOnLoad(gameObject);
            // Progress and inventory are set up only in gameplay scenes; the ending cut scene,
            // menu, loading and credits scenes are skipped.
            if (SceneManager.GetActiveScene().name != "EndingCutScene")
            {
                if (SceneManager.GetActiveScene().name != "Menu")
                {
                    if (SceneManager.GetActiveScene().name != "LoadingScene")
                    {
                        if (SceneManager.GetActiveScene().name != "Credits")
                        {
                            SetUpProgress();
                        }
                    }
                }
            }
        }
    }

    void Update()
    {

        // Play time grows in every scene but the menu, loading and credits scenes, so the ending
        // cut scene also counts. Time.deltaTime is scaled, so the total stops growing while
        // Time.timeScale is 0.
        if (SceneManager.GetActiveScene().name != "Menu" &&
            SceneManager.GetActiveScene().name != "LoadingScene" &&
            SceneManager.GetActiveScene().name != "Credits")
        {
            GameProgress.current.steamPlaythroughTime += Time.deltaTime;
        }
    }

    /// <summary>
    /// Removes the four subscriptions made in Start, both for the kept instance and for destroyed
    /// duplicates.
    /// </summary>
    public void OnDestroy()
    {
        // Unsubscribe from messages
        Hub.MessageBus.Unsubscribe((int)MessageTypes.SavesDisabled, this);
        Hub.MessageBus.Unsubscribe((int)MessageTypes.SavesEnabled, this);
        Hub.MessageBus.Unsubscribe((int)MessageTypes.XboxUserEngaged, this);
        Hub.MessageBus.Unsubscribe((int)MessageTypes.InputMethodChanged, this);
    }

    /// <summary>
    /// Returns to the unassigned state until another XboxUserEngaged message arrives.
    /// </summary>
    public void ResetActiveGamepadId()
    {
        this.ActiveControllerId = UnassignedControllerId;
    }

    /// <summary>
    /// Returns true when at least one connected joystick reports one of three names. Only the first
    /// name is compared case-insensitively; the other two must match exactly.
    /// </summary>
    public bool GetControllerInputs()
    {
        string[] activeJoysticks;
        activeJoysticks = Input.GetJoystickNames();
        bool xbox = false;

        for (int i = 0; i < activeJoysticks.Length; i++)
        {
            if (activeJoysticks[i].ToLower() == "controller (xbox one for windows)" || activeJoysticks[i] == "Windows.Xbox.Input.Gamepad" || activeJoysticks[i] == "wireless controller")
            {
                xbox = true;
                continue;
            }
        }

        if (xbox == true)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Copies progress into the public fields, stores the loaded scene's name as the progress's
    /// current level, then rebuilds the inventory. Start and OnLevelWasLoaded call it only for
    /// gameplay scenes.
    /// </summary>
    private void SetUpProgress()
    {
        lastLevel = GameProgress.current.lastLevel;
        currentLevel = GameProgress.current.LevelToLoad;
        GameProgress.current.currentLevel = Application.loadedLevelName;

        SetUpInventory();
    }

    /// <summary>
    /// Unity calls this after each scene load. Because the object persists, this is where per-scene
    /// references are found again and the inventory is rebuilt.
    /// </summary>
    void OnLevelWasLoaded()
    {
        if (SceneManager.GetActiveScene().name != "EndingCutScene")
        {
            if (SceneManager.GetActiveScene().name != "Menu")
            {
                if (SceneManager.GetActiveScene().name != "LoadingScene")
                {
                    if (SceneManager.GetActiveScene().name != "Credits")
                    {
                        Cursor.visible = false;

                        if (instance != null && instance != this)
                        {
                            Destroy(gameObject);
                        }
                        else
                        {

                            instance = this;
                            DontDestroyOnLoad(gameObject);

                            // Searches only when the cached player is null or destroyed. Rotation
                            // updates on the agent are turned off, so the agent moves the player
                            // without turning it.
                            if (myPlayer == null)
                            {
                                myPlayer = GameObject.FindGameObjectWithTag("Player");
                                if (myPlayer != null)
                                {
                                    if (myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>())
                                    {
                                        myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>().updateRotation = false;
                                    }
                                }
                            }
                            if (GameProgress.current == null)
                            {
                                GameProgress.current = new GameProgress();
                            }

                            if (instance != null && instance != this)
                            {
                                Destroy(gameObject);
                            }
                            else
                            {

                                instance = this;
                                DontDestroyOnLoad(gameObject);

                                // Components on the new scene's main camera start from their own
                                // defaults, so the current input method is applied again before
                                // progress is set up.
                                SetInputType(this.InputMethodSwitcher.CurrentInputMethod);

                                SetUpProgress();
                            }
                        }

                    }
                }
            }
        }
    }

    /// <summary>
    /// Empties and hides every slot, then asks the inventory for a free slot for each item the
    /// progress says is held. Most items count only while held and not yet used, so an item drops
    /// out once its use flag is set.
    /// </summary>
    public void SetUpInventory()
    {
        inventoryManager = GameObject.FindGameObjectWithTag("Inventory");

        if (!inventoryManager)
        {
            return;
        }

        // For example, with hasPoker true and usedPoker false the Poker is put back into a slot;
        // once usedPoker becomes true it is not restored on the next load.
        inventory = inventoryManager.GetComponent<InventoryManager>();
        foreach (GameObject slot in inventory.currentSlots)
        {
            Slot theSlot = slot.GetComponent<Slot>();
            theSlot.EmptyThisSlot();
            slot.SetActive(false);
        }


        // Only one of the two item sets is restored, chosen by playingAsLily on the scene's
        // inventory.
        if (!inventory.playingAsLily)
        {
            if (GameProgress.current.hasPuzzleForLily
                && !GameProgress.current.hasValveKeyForMachine)
            {
                inventory.FindAFreeSlot("SimplePuzzleBox");
            }
            if (GameProgress.current.hasArthurPiece
                && !GameProgress.current.arthurMachineHasCell)
            {
                inventory.FindAFreeSlot("Cell");
            }
            if (GameProgress.current.hasPoker && !GameProgress.current.usedPoker)
            {
                inventory.FindAFreeSlot("Poker");
            }
            if (GameProgress.current.hasShard
                && !GameProgress.current.shedDoorUnLocked)
            {
                inventory.FindAFreeSlot("Water Pump");
            }
            if (GameProgress.current.hasWater
                && !GameProgress.current.arthurMachineHasWater)
            {
                inventory.FindAFreeSlot("Water");
            }
            if (GameProgress.current.hasMask)
            {
                inventory.FindAFreeSlot("Mask");
            }
            if (GameProgress.current.hasEmptyJug)
            {
                inventory.FindAFreeSlot("Water Jug");
            }
            if (GameProgress.current.hasStool
                && !GameProgress.current.stoolUsedOnShelves)
            {
                inventory.FindAFreeSlot("Stool");
            }
            if (GameProgress.current.hasLabDoorKey
                && !GameProgress.current.labDoorOpen)
            {
                inventory.FindAFreeSlot("PowerGlobe");
            }
            if (GameProgress.current.hasValveKeyForMachine)
            {
                inventory.FindAFreeSlot("MachineKey");
            }
            if (GameProgress.current.hasDamKey
                && !GameProgress.current.ventUnLocked)
            {
                inventory.FindAFreeSlot("DamKey");
            }
            if (GameProgress.current.hasPadlock
                && !GameProgress.current.lockOnDoor)
            {
                inventory.FindAFreeSlot("Padlock");
            }
            if (GameProgress.current.hasMagnetron)
            {
                inventory.FindAFreeSlot("Magnetron");
            }
            if (GameProgress.current.hasScrewdriver)
            {
                inventory.FindAFreeSlot("Screwdriver");
            }
            if (GameProgress.current.hasGlove)
            {
                inventory.FindAFreeSlot("Glove");
            }
            if (GameProgress.current.hasHat)
            {
                inventory.FindAFreeSlot("Hat");
            }
            if (GameProgress.current.hasShrineCrystal)
            {
                inventory.FindAFreeSlot("ShrineCrystal");
            }
            if (GameProgress.current.hasFeather)
            {
                inventory.FindAFreeSlot("Feather");
            }
        }

        if (inventory.playingAsLily)
        {
            if (GameProgress.current.gotSword)
            {
                inventory.FindAFreeSlot("Sword");
            }
            if (GameProgress.current.gotTeddy)
            {
                inventory.FindAFreeSlot("Teddy");
            }
            if (GameProgress.current.gotTimingBelt
                && !GameProgress.current.usedTimingBelt)
            {
                inventory.FindAFreeSlot("TimingBelt");
            }
            if (GameProgress.current.gotBone
                && !GameProgress.current.usedBone)
            {
                inventory.FindAFreeSlot("Bone");
            }
            if (GameProgress.current.gotNote
                && !GameProgress.current.usedNote)
            {
                inventory.FindAFreeSlot("Note");
            }
            if (GameProgress.current.gotVine
                && !GameProgress.current.usedVine)
            {
                inventory.FindAFreeSlot("Vine");
            }
            if (GameProgress.current.gotLilyGlove)
            {
                inventory.FindAFreeSlot("LilyGlove");
            }
            if (GameProgress.current.gotBirrelBit)
            {
                inventory.FindAFreeSlot("BirrelFur");
            }
        }

        // Slots are hidden again after filling, so the rebuilt inventory stays out of view until
        // it is shown.
        foreach (GameObject slot in inventory.currentSlots)
        {
            slot.SetActive(false);
        }
    }

    /// <summary>
    /// Dispatches the four subscribed message types; any other type has no effect.
    /// </summary>
    public void HandleMessage<T>(int messageType, T data) where T : struct
    {
        // Handle saves disable changed
        if (messageType == (int)MessageTypes.SavesDisabled)
        {
            SavesEnabled = false;
        }
        
        // Handle saves enable changed
        else if (messageType == (int)MessageTypes.SavesEnabled)
        {
            SavesEnabled = true;
        }

        // Handle Xbox user engaged
        else if (messageType == (int)MessageTypes.XboxUserEngaged)
        {
            // Extract data
            int controllerId = Convert.ToInt32(data);

            // Update state
            this.ActiveControllerId = controllerId;
        }

        // Input Method Changed
        else if (messageType == (int) MessageTypes.InputMethodChanged)
        {
            // The boxed payload is unboxed to InputMethod, so a payload of an unrelated struct
            // type throws InvalidCastException.
            SetInputType((InputMethod)(object)data);
        }
    }

    /// <summary>
    /// Gamepad selects the controller path, and any other input method selects mouse and keyboard.
    /// Each path updates the camera's input checker and inventory display first, then the cursor
    /// manager's controller flag.
    /// </summary>
    private void SetInputType(InputMethod inputMethod)
    {
        if (inputMethod == InputMethod.Gamepad) {
            this.ChangeToController();
            this.SetUsingXboxController();
        }
        else {
            this.ChangeToMouseAndKeyboard();
            this.SetUsingMouse();
        }
    }

    private void SetUsingMouse()
    {
        this.SetActiveInput(true, false);
    }

    private void SetUsingXboxController()
    {
        this.SetActiveInput(false, true);
    }

    /// <summary>
    /// Passes the controller flag to the main camera's CursorManager when one is attached.
    /// </summary>
    private void SetActiveInput(bool usingMouse, bool usingXboxController)
    {
        CursorManager cursorManager = Camera.main.GetComponent<CursorManager>();
        if (cursorManager != null) {
            cursorManager.UsingXboxController = usingXboxController;
        }
    }

    /// <summary>
    /// Tells the camera's input checker that mouse input is in use (true) and switches the
    /// inventory display to mouse; each step is skipped when its component is missing.
    /// </summary>
    private void ChangeToMouseAndKeyboard()
    {
        CameraInputChecker cam = Camera.main.GetComponent<CameraInputChecker>();
        if (cam != null) {
                cam.TellPlayerInputMethod(true);
        }

        CursorManager cursorManager = Camera.main.GetComponent<CursorManager>();
        if (cursorManager != null)
        {
            cursorManager.ChangeInventoryToMouse();
        }

    }

    /// <summary>
    /// Reports controller input to the camera's input checker, then picks inventory icons from the
    /// first connected joystick whose lowercased name matches a known name. With no match, or no
    /// CursorManager, the icons are left as they are.
    /// </summary>
    private void ChangeToController()
    {
        CameraInputChecker cam = Camera.main.GetComponent<CameraInputChecker>();
        if (cam != null) {
            cam.TellPlayerInputMethod(false);
        }
        
        CursorManager cursorManager = Camera.main.GetComponent<CursorManager>();
        if(cursorManager == null)
        {
            return;
        }

        string[] activeJoysticks;
        activeJoysticks = Input.GetJoystickNames();
        
        for (int i = 0; i < activeJoysticks.Length; i++)
        {
            // For example, a joystick named "Wireless Controller" lowercases to the third name and
            // calls ChangeInventoryToPS. The loop stops at the first match, so joystick order
            // decides which icons win when several are attached.
            if (activeJoysticks[i].ToLower() == "controller (xbox one for windows)" || activeJoysticks[i].ToLower() == "windows.xbox.input.gamepad")
            {
                cursorManager.ChangeInventoryToXbox();
                break;
            }
            else if (activeJoysticks[i].ToLower() == "wireless controller")
            {
                cursorManager.ChangeInventoryToPS();
                break;
            }
        }

    }
}
