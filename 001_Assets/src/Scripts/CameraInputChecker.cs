/*
 * Turns mouse clicks and "A" button presses into raycasts from the main camera, then hands the tag
 * and object of the nearest hit to one large switch. Most cases send the player to a position
 * stored on the target's component and mark the target clicked, or make it speak through its
 * Sentence. Which handler runs depends on state kept in the main camera's CursorManager:
 * currentItem, holdingItem, usingBugsy, usingRope and usingDougal. SetPlayer must fill player,
 * synovo and bugsy before any handler runs, so Start and OnLevelWasLoaded call it. Releasing the
 * button ends the Bugsy mode only after a 0.2 second delay has passed. The public helpers let
 * other scripts freeze, animate, move or re-route input for the player.
 */
using UnityEngine;
using System.Collections;
using Zenject;
using RSG;
using Assets.Scripts.Utils;
using Promise = RSG.Promise;

public class CameraInputChecker : MonoBehaviour
{

	/// <summary>
	/// Zenject injects this wrapper, which supplies the mouse button state and pointer position;
	/// the "A" button is read straight from Input instead.
	/// </summary>
	[Inject]
	InputWrapper _inputWrapper;

	/// <summary>
	/// Holds the result of the last raycast, and it persists between frames. Inside CheckHit, the
	/// parameter named hit hides this field.
	/// </summary>
	RaycastHit hit;
    /// <summary>
    /// Whether Synovo is assigned decides which character SetPlayer picks. Nearly every handler
    /// also checks it, and those handlers do nothing when only Lily is set.
    /// </summary>
    public GameObject Synovo, Lily;
    /// <summary>
    /// player and synovo are cached by SetPlayer. When Synovo is unassigned, synovo keeps whatever
    /// value it had before.
    /// </summary>
    GameObject player;
    SynovoBigWorldMovement synovo;
    Transform joystickInput;

    /// <summary>
    /// The main camera's CursorManager. Its item and mode flags decide which branch of CheckHit
    /// runs, and several methods look it up again before using it.
    /// </summary>
    CursorManager cursor;

    /// <summary>
    /// Set true by DelayBugsyClick 0.2 seconds after Bugsy mode starts. Update ends Bugsy mode on
    /// release only when both this flag and cursor.usingBugsy are true.
    /// </summary>
    public bool usingBugsyRelease;
    public GameObject Bugsy;
    /// <summary>
    /// Cached from the Bugsy object by SetPlayer and used by SetBugsyDestination. It stays null if
    /// Bugsy is unassigned.
    /// </summary>
    Bugsy bugsy;
    /// <summary>
    /// Set when the Teddy item is used on the shed machine and cleared on the next button release.
    /// While it is set, the empty-handed branches of HitLilyShedMachine are skipped.
    /// </summary>
    bool usingBearOnMachine;
	/// <summary>
	/// When currentSentenceClicked is set, the next release clears its Sentence.notAvailable and
	/// then nulls it. sceneManager must be assigned for the BackButton, SynovoDistract and BugRope
	/// cases. HitLamp stores currentLampClicked.
	/// </summary>
	public GameObject currentSentenceClicked, sceneManager, currentLampClicked, bugsyInputPopUp;
    /// <summary>
    /// Checked only when Synovo is unassigned; in that case it decides whether holding "A" raycasts
    /// from the joystick cursor.
    /// </summary>
    public bool firstPersonMode;

    /// <summary>
    /// Lets the BackButton reach the puzzle and scene-manager handlers at most once. This class
    /// sets it but never clears it.
    /// </summary>
    bool alreadyClicked;

	// Use this for initialization
	void Start () 
	{
		// Hides the operating system pointer.
		Cursor.visible = false;
        // Player references are resolved before the cursor is cached, so handlers that need both
        // find them set.
        SetPlayer();
        cursor = Camera.main.GetComponent<CursorManager>();

        CursorManager cursorScript = GetComponent<CursorManager>();
       
    }
    /// <summary>
    /// Resolves the player references again after each scene load, because the assigned objects may
    /// have changed.
    /// </summary>
    void OnLevelWasLoaded()
    {
        SetPlayer();
    }
    /// <summary>
    /// Synovo takes priority. Lily becomes the player only when Synovo is unassigned, and in that
    /// case the synovo field is left as it was.
    /// </summary>
    public void SetPlayer()
    {
        if (Synovo)
        {
            player = Synovo;
            synovo = player.GetComponent<SynovoBigWorldMovement>();
        }
        else
        {
            player = Lily;
        }
        if (Bugsy)
        {
            bugsy = Bugsy.GetComponent<Bugsy>();
        }
    }

	/// <summary>
	/// Runs three independent checks every frame: mouse held, "A" held in first-person mode, and
	/// release of either button. The release check runs after the raycasts, so a press and release
	/// in the same frame still reaches CheckHit first.
	/// </summary>
	void Update()
    {

        // GetKey is true on every frame the button is held. A single press can therefore run
        // ShootRay and CheckHit many times, and handlers guard against repeats with flags such as
        // clickedOn or notAvailable.
        if (_inputWrapper.GetKey(KeyCode.Mouse0))
        {
            ShootRay(_inputWrapper.GetMousePosition());
        }

        if (Input.GetButton("A"))
        {
            // With Synovo, first-person mode is read from its ControllerMovement; without Synovo,
            // the local firstPersonMode field is used instead.
            if (Synovo)
            {
                if (Synovo.GetComponent<ControllerMovement>().firstPersonMode)
                {
                    // Projects the CursorManager's joystick cursor object into screen space. The
                    // Vector2 widens to a Vector3 with z set to 0, which is all ScreenPointToRay
                    // needs.
                    Vector2 pos = Camera.main.WorldToScreenPoint(cursor.joystickInput.transform.position);
                    ShootRay(pos);
                }
            }
            else
            {
                if (firstPersonMode)
                {
                    Vector2 pos = Camera.main.WorldToScreenPoint(cursor.joystickInput.transform.position);
                    ShootRay(pos);
                }
            }
        }
        // Either the mouse or "A" being released ends the transient click modes below.
        if (_inputWrapper.GetKeyUp(KeyCode.Mouse0)||Input.GetButtonUp("A"))
        {
           // Both flags are required, so a release within 0.2 seconds of entering Bugsy mode
           // leaves the mode active.
           if(cursor.usingBugsy && usingBugsyRelease)
           {
               usingBugsyRelease = false;
               cursor.usingBugsy=false;
               // Re-enables the collider that HitBugsyUse turned off, so Bugsy can be clicked
               // again.
               Bugsy.GetComponent<Collider>().enabled = true;
               cursor.holdingItem = false;
               cursor.currentItem = "Regular";
               cursor.SetToNormal();
               // With a controller, Synovo's controller input is unfrozen, this component and the
               // CursorManager are disabled, the input popup is restored, and the controller
               // cursor object is activated. With the mouse, only the player is unfrozen.
               if (cursor.FindIfControllerIsBeingUsed())
               {
                   ControllerMovement controller = Synovo.GetComponent<ControllerMovement>();
                   controller.inputFrozen = false;
                   this.enabled = false;
                   InputPopUp input = bugsyInputPopUp.GetComponent<InputPopUp>();
                   input.Restore();
                   cursor.HideCursor = true;
                   cursor.enabled = false;
                   cursor.XboxController.SetActive(true);
               }
               else
               {
                   UnFreezePlayer();
               }
               // Both branches show the inventory again after Bugsy mode ends.
               cursor.ShowInventoryY(true);
              
           }
           if (usingBearOnMachine)
           {
               usingBearOnMachine = false;
           }
           // Makes the last clicked sentence available again once the button is released.
           if(currentSentenceClicked)
           {
               Sentence sentence = currentSentenceClicked.GetComponent<Sentence>();
               sentence.notAvailable = false;
               currentSentenceClicked = null;
           }
        }
	}

	/// <summary>
	/// Casts up to 1000 units from the screen point. Hits are ignored while
	/// cursor.inventorySelectClick is set, so a click spent selecting an inventory slot does not
	/// also act on the world.
	/// </summary>
	void ShootRay(Vector3 position)
	{
		Ray ray = Camera.main.ScreenPointToRay (position);
		if(Physics.Raycast (ray,out hit, 1000)&&!cursor.inventorySelectClick)
		{
			CheckHit(hit.transform.tag,hit.transform.gameObject);
		}
	}
    /// <summary>
    /// Only the first name opens an external page; the other two names match but do nothing here.
    /// </summary>
    void HitStoreLink(string name)
    {
        switch (name)
        {
            case "SteamStoreLink":
                Application.OpenURL("http://store.steampowered.com/app/423590/");
                break;
            case "PlaystationStoreLink":
                break;
            case "XboxOneStoreLink":
                break;
        }
    }
    
	/// <summary>
	/// Dispatches on the hit's tag. Guards on !cursor.holdingItem restrict a case to empty-handed
	/// clicks. A guard like currentItem != "Glove" ignores the click when that specific item is
	/// held. Unlisted tags fall to default and do nothing.
	/// </summary>
	void CheckHit(string tag,GameObject hit)
	{
		switch (tag)
        {
            // These three checks are independent. The puzzle handler and the scene-manager handler
            // share alreadyClicked, so only the first one present ever fires. ReturnUnSolved runs
            // whenever the puzzle box's clickedExit is set.
            case "BackButton":
                if (GetComponent<ArthurRoomMachinePuzzle>() && !alreadyClicked)
                {
                    GetComponent<ArthurRoomMachinePuzzle>().HitBackButton();
                    alreadyClicked = true;
                }
                if (GetComponent<PuzzleBoxInputChecker>() && GetComponent<PuzzleBoxInputChecker>().clickedExit)
                {
                    GetComponent<PuzzleBoxInputChecker>().ReturnUnSolved();
                }
                if(sceneManager && !alreadyClicked)
                {
                    // Goes through ShrineSceneManager to its dialPanel's DialPanel to free the
                    // player, so the sceneManager object must carry that chain.
                    sceneManager.GetComponent<ShrineSceneManager>().dialPanel.GetComponent<DialPanel>().FreePlayer();
                    alreadyClicked = true;
                }
                break;
            case "Link":
                HitStoreLink(hit.name);
                // Disabling the collider stops later frames of the same held click from opening
                // the page again.
                hit.GetComponent<Collider>().enabled = false;
                break;
            case "Drop":
                if(cursor.currentItem != "Magnetron")
                {
		            HitSentence(hit);
                }
                break;
            case "Lilypads":
                // Stops the walk by targeting the player's current position, then toggles the
                // movement script off and on.
                SetPlayerDestinationToCurrentPosition();
                ResetPlayScript();
                break;
            case "MerrMachineGloveFail":
                if(cursor.currentItem!="Glove") 
                HitSentence(hit); 
                break;
            case "WaterCutScene":
                if (!cursor.holdingItem)
                    HitWalkOverAndAnimate(hit);
                break;
            case "PortalSpot":
                if(cursor.currentItem != "LilyGlove")
                    HitSentence(hit); 
                break;
            case "SqueezeSpot":
                HitWalkOverAndAnimate(hit);
                break;
            case "Log":
                if(!cursor.usingRope)
                HitSentence(hit);
                break;
            case "SynovoLanding":
                if (!cursor.holdingItem)
                    HitWalkOverAndAnimate(hit);
                break;
            case "CliffMonster":
                if (cursor.currentItem != "Vine")  HitSentence(hit); 
                break;
            case "SynovoDistract":
                if (!cursor.holdingItem)
                {
                    // Requires sceneManager to carry a MonsterAreaSceneManager, which starts the
                    // distraction.
                    MonsterAreaSceneManager manager = sceneManager.GetComponent<MonsterAreaSceneManager>();
                    manager.TellSynovoToDistract();
                }
                break;
            case "Trap":
                HitWalkOverAndAnimate(hit);
                break;

            case "BugsyFur":
                // Skips the sentence once the object's WalkOverAnimateAndSpeak is marked
                // clickedOn, so that component must be present.
                if (cursor.currentItem != "BirrelFur" && !hit.transform.gameObject.GetComponent<WalkOverAnimateAndSpeak>().clickedOn) HitSentence(hit);
                break;
            case "Microwave":
               
                if (!cursor.holdingItem )
                {
                    // Handled inline: the player walks to the item's spot and the item is marked
                    // clicked, the same steps as HitCoalBunker minus its currentItem check.
                    ItemPickUp item = hit.GetComponent<ItemPickUp>();
                    SetPlayerDestination(item.desiredPlayerLocation);
                    item.ClickedOn();
                }
                break;
            case "NinaWaiting":
                  if(cursor.currentItem != "Magnetron") 
                    HitSentence(hit); 
                break;

            case "Nina":
                // Holding the Magnetron sends the player over to animate; any other state just
                // speaks.
                if (cursor.currentItem == "Magnetron")
                    HitWalkOverAndAnimate(hit);
                else
                HitSentence(hit);
                break;
            case "LedgeExit":
                  // The SceneEvent is fetched before the branch, so the object needs it even when
                  // the click ends up only speaking.
                  SceneEvent  sceneEvent = hit.GetComponent<SceneEvent>();
                  if (!cursor.holdingItem)
                     sceneEvent.TellManagerClickedExit();
                  else 
                     HitSentence(hit.transform.gameObject);
                break;
            case "CatTail":
                    if(cursor.currentItem != "Feather")
		            HitSentence(hit);
		         break;
            case "BirdLedge":
                HitSentence(hit);
                break;

            case "Feather":
                SceneEvent scene = hit.GetComponent<SceneEvent>();
                scene.PickedUpFeather();
                break;

            case "Exit":
                // Only empty-handed clicks act. With Synovo the click goes through the level
                // loader; otherwise SendLilyToExit is called.
                if (!cursor.holdingItem)
                {   if (Synovo)
		                SendSynovoToExit(hit);
                    else
                        SendLilyToExit(hit);
                }
                 break;
            case "LandSpot":
                if (!cursor.holdingItem)
               HitWalkOverAndAnimate(hit);
                break;
            case "PuzzleBox":
                    HitItemPickUp(hit); 
		           break;
		     case "ArthurMachine":
                 if (!cursor.holdingItem)
		            HitArthurMachine(hit);
 		           break;
              case "Letterbox":
                  if (!cursor.holdingItem)
		            HitLetterbox(hit);
		           break;
           case "LilyGivePuzzle":
		        HitLilyPuzzleReady(hit);
		           break;
        	case "TriggerChange":
		        HitTrigger(hit);
		          break;
            case "ShedArea":
                    HitShedArea(hit);
		          break;
            case "MachineKeyHole":
                HitMachineKeyHole(hit);
                break;
            case "Machine":
                HitSentence(hit);
                break;
            case "Pump":
                HitPump(hit);
                break;
            case "Poker":
                if (!cursor.holdingItem)
                    HitItemPickUp(hit);
                break;
            case "ShedDoor":
                    if (!cursor.holdingItem)
                        HitShedDoor(hit);
                break;
            case "LightSwitch":
                    if (!cursor.holdingItem)
                        HitLightSwitch(hit);
                break;
            case "Mask":
                    if (!cursor.holdingItem)
                        HitMask(hit);
                break;
            case "BoxOnShelf":
                    if (!cursor.holdingItem)
                        HitPuzzleBox(hit);
                break;
            case "ArthursStuff":
                if (!cursor.holdingItem)
                    HitArthursStuff(hit);
                break;
            case "OrbInSlot":            
                    HitItemPickUp(hit);            
                break;
            case "Stool":
                if(!cursor.holdingItem)
                    HitItemPickUp(hit);
                break;
            case "Jug":
                if(!cursor.holdingItem)
                    HitItemPickUp(hit);
                break;
            case "Dougal":
                  HitDougal(hit);              
                break;
            case "BlindButton":
                if(!cursor.holdingItem)
                      HitBlindButton(hit);
                else
                 HitSentence(hit);
                break;           
            case "ShopClickSpot":
                  HitShopClickSpot(hit);
               
			break;
            case "ShopReturn":
                HitShopReturn(hit);                
             break;
            case "Sentence":
                 HitSentence(hit);                 
                break;
            case "Shrine":
                    if (!cursor.holdingItem)
                         HitWalkOverAndAnimate(hit);
                    else
                        HitSentence(hit);
                 break;
            // Speaks when empty-handed or holding the Pitchfork. Any other held item goes to
            // ClickedOnStump, which speaks only for "Regular" or empty. For example, holding
            // "Rope" runs neither.
            case "Stump":
                if(!cursor.holdingItem||cursor.currentItem=="Pitchfork")
                 HitSentence(hit);
                else 
                 ClickedOnStump(hit);
                 break;
            case "LabMachine":
                HitLabSlot(hit);
                break;
            case "Lamp":
                HitLamp(hit);
                break;
            case "Cupboard":
                HitCupboard(hit);
                break;
            case "Table":
                HitTable();
                break;
            case "DougalClick":
                HitDougalClick();
                break;
            case "Oats":
                HitOats(hit);
                break;
            case "DistractDoor":
                HitDoorDistract();
                break;
            case "Pot":
                HitPot(hit);
                break;
            case "TableOats":
                HitTableOats();
                break;
            case "TableBowl":
                HitTableBowl();
                break;
            case "TableWater":
                HitTableWater();
                break;
            case "GeneratorSlot":
                HitGenerator(hit.transform.gameObject);
                break;
            case "ClockStop":
                HitClockStop(hit.transform.gameObject);
                break;
            case "CrystalHolder":
                HitCrystalHolder(hit.transform.gameObject);
                break;
            case "DougalWithNote":
                HitDougalWithNote(hit.transform.gameObject);
                break;
            case "AnaInGarden":
                HitAnaInGarden(hit.transform.gameObject);
                break;
            case "Window":
                HitWindow(hit.transform.gameObject);
                break;
            case "Tractor":
                if(!cursor.holdingItem)
                HitTractorBelt(hit.transform.gameObject);
                break;
            case "ExitShop":
                HitExitShop(hit.transform.gameObject);
                break;
            case "Gnome":
                HitGnome(hit.transform.gameObject);
                break;
            case "LilyBear":
                HitTeddyBear(hit.transform.gameObject);
                break;
            case "MayorAtMachine":
                HitMayorAtMachine(hit.transform.gameObject);
                break;
            // The Orb and Bugsy tags are matched explicitly and take no action here.
            case "Orb":
                break;
            case "FlowerPot":
                HitFlowerPot(hit.transform.gameObject);
                break;
            case "DoorKnob":
                // Acts only when empty-handed and the knob has not been clicked. The walk then
                // targets the knob's NoObjectWalkOver object, whose own WalkOverAnimateAndSpeak
                // supplies the destination.
                if (!cursor.holdingItem&& !hit.gameObject.GetComponent<WalkOverAnimateAndSpeak>().clickedOn)
                {
                    WalkOverAnimateAndSpeak walk = hit.gameObject.GetComponent<WalkOverAnimateAndSpeak>();
                    HitWalkOverAndAnimate(walk.NoObjectWalkOver);
                }
                break;
            case "VentUnlocked":
                if (!cursor.holdingItem)
                    HitWalkOverAndAnimate(hit.transform.gameObject);
                break;
            case "VentLock":
                if (cursor.currentItem != "DamKey")
                    HitSentence(hit.transform.gameObject);
                break;
            case "Bugsy":
                break;
            case "RopeEnd":
                if (!cursor.holdingItem)
                    HitRopeUse();
                break;
            case "BugRope":
                // In Bugsy mode the scene manager handles the grab; otherwise the rope just
                // speaks.
                if (cursor.usingBugsy)
                {
                    MonsterAreaSceneManager manager = sceneManager.GetComponent<MonsterAreaSceneManager>();
                    manager.BugsyGrabbingRope();
                }
                else
                    HitSentence(hit);
                break;
            case "LilyShedMachine":
                HitLilyShedMachine(hit.transform.gameObject);
                break;
            case "LabButton":
                HitLabButton(hit.transform.gameObject);
                break;            
            case "Bunker":
                HitCoalBunker(hit.transform.gameObject);
                break;
            case "HangingBelt":
                HitHangingBelt(hit.transform.gameObject);
                break;
            case "ArrowArea":
                HitArrowChangeArea(hit.transform.gameObject);
                break;
            case "BugsyTrapped":
                if (!cursor.holdingItem)
                    HitBugsyTrapped(hit.transform.gameObject);
                break;
            case "Rope":
                HitItemPickUp(hit.transform.gameObject);
                break;
            case "JumpFlower":
                HitJumpFlower(hit.transform.gameObject);
                break;
            case "DogFlap":
                if (!cursor.holdingItem)
                    HitWalkOverAndAnimate(hit.transform.gameObject);
                break;
            case "Birrel":
                HitBirrel(hit.transform.gameObject);
                break;
            case "BirrelFur":
                HitItemPickUp(hit.transform.gameObject);
                break;
            case "Bear":
                if(!cursor.holdingItem)
                HitItemPickUp(hit.transform.gameObject);
                else
                    HitSentence(hit.transform.gameObject);
                break;
            case "WalkOverAndAnimate":
                // Holding an item speaks. Being in Bugsy mode also speaks, but only if the object
                // has a Sentence; without one, Bugsy mode falls through to the walk-over.
                if (cursor.holdingItem || (cursor.usingBugsy && hit.transform.gameObject.GetComponent<Sentence>()))
                    HitSentence(hit.transform.gameObject);
                else
                    HitWalkOverAndAnimate(hit.transform.gameObject);
                break;
            case "Hat":
                HitHat(hit.gameObject);
                break;
            case "TreeBranch":
                if(cursor.currentItem != "TimingBelt")
                    HitSentence(hit);
                break;
            case "Note":
                if(!cursor.holdingItem)
                HitItemPickUp(hit);
                else
                    HitSentence(hit);
                break;
            case "ShedDougal":
                    HitShedDougal(hit);
                break;
            case "ClickToSetDestination":
                if(!cursor.holdingItem)
                    HitClickDestination(hit);
                break;
            case "Cat":
                if( cursor.currentItem != "Mask")
                            HitSentence(hit);
              break;
            case "DamKey":
                if (!cursor.holdingItem)
                    HitItemPickUp(hit);
                break;
            case "Glove":
                if(!cursor.holdingItem)
                    HitItemPickUp(hit);
                break;
            case "Screwdriver":
                 HitItemPickUp(hit);
                break;
            case "Glyphs":
                if(cursor.currentItem != "Glove")
                    HitSentence(hit);
                break;           
            case "WaterFlower":
                // Unlike most cases, the target's ClickedOn runs before the destination is set,
                // and the position used is pokePlayerPosition.
                if(!cursor.holdingItem)
                    {
                        WaterPlant water = hit.GetComponent<WaterPlant>();
                        water.ClickedOn();
                        SetPlayerDestination(water.pokePlayerPosition);
                    }
                break;

            case "MerrMachine":
                if(cursor.currentItem != "ShrineCrystal")
                    HitSentence(hit);
                break;
            case "HatStand":
                if(cursor.currentItem != "Hat")
                     HitSentence(hit);
                break;
            case "DialPanel":
                if(!cursor.holdingItem)
                    HitDialPanel(hit);
                break;
            case "BugsyUse":
                if(!cursor.holdingItem)
                HitBugsyUse(hit);
                break;
            case "Vine":
                HitItemPickUp(hit);
                break;
            case "MonsterSentence":
                HitSentence(hit);
                break;
            case "BugsyClimbSpot":
                if(!cursor.usingBugsy)
                    HitSentence(hit);
                break;
            case "Tentacle":
                if (cursor.currentItem != "Sword")
                    HitSentence(hit);
                break;
            default:
               
                break;
        }
	}
    
    /// <summary>
    /// Marks the rope clicked, then walks the player there. With a controller, ControllerMovement
    /// is frozen and auto-animated toward the rope's location; with the mouse, the normal
    /// destination path is used.
    /// </summary>
    public void HitMonsterRopeGrab(GameObject hit)
    {
        BugRope rope = hit.transform.GetComponent<BugRope>();
        rope.clickedOn = true;
        if (cursor.UsingXboxController)
        {
            ControllerMovement controller = Synovo.GetComponent<ControllerMovement>();
            controller.inputFrozen = true;
            controller.autoAnimate = true;
            controller.SetCustomDestination(rope.desiredPlayerLocation);
        }
        else
        {
            SetPlayerDestination(rope.desiredPlayerLocation);
        }
    }
    /// <summary>
    /// Walks to the panel's spot and flags it clicked.
    /// </summary>
    void HitDialPanel(GameObject panel)
    {
        DialPanel dial = panel.GetComponent<DialPanel>();
        SetPlayerDestination(dial.desiredPlayerLocation);
        dial.clickedOn = true;        
    }
    /// <summary>
    /// An overridden clicker ignores the click entirely.
    /// </summary>
    void HitClickDestination(GameObject destination)
    {
        ClickToSetDestination clicker = destination.GetComponent<ClickToSetDestination>();
        if (!clicker.overridden)
        {
            SetPlayerDestination(clicker.desiredPlayerPosition);
        }
    }
    /// <summary>
    /// Speaks only when the Note item is not held and the sentence is still available.
    /// </summary>
    void HitShedDougal(GameObject dougal)
    {
        Sentence sentence = dougal.GetComponent<Sentence>();
        if (cursor.currentItem != "Note" && !sentence.notAvailable)
            HitSentence(dougal);
    }
    /// <summary>
    /// Without a held item and outside bear use: if the machine was tested and the note is unused,
    /// it speaks; if untested, it walks over. If it was tested and the note is used, nothing
    /// happens. Separately, holding "Teddy" sets usingBearOnMachine, switches to second animations
    /// with another fixed destination and walks over. Returning to the untested walk-over resets
    /// the destination and clears second animations.
    /// </summary>
    void HitLilyShedMachine(GameObject machine)
    {
        Sentence sentence = machine.GetComponent<Sentence>();
        if (GameProgress.current.lilyTestedShedMachine && !sentence.notAvailable && !GameProgress.current.usedNote)
        {
            // The sentence branch also clears changeToSecondAnimations so a later walk-over uses
            // the first set of animations.
            if ((cursor.currentItem == string.Empty || cursor.currentItem == "Regular") && !usingBearOnMachine)
            {
                WalkOverAnimateAndSpeak walk = machine.GetComponent<WalkOverAnimateAndSpeak>();
                if(walk.changeToSecondAnimations)
                {
                    walk.changeToSecondAnimations = false;
                }
                HitSentence(machine);
            }
            
        }
        else if(!GameProgress.current.lilyTestedShedMachine)
        {
            if ((cursor.currentItem == string.Empty || cursor.currentItem == "Regular") && !usingBearOnMachine)
            {
                WalkOverAnimateAndSpeak walk = machine.GetComponent<WalkOverAnimateAndSpeak>();
                if (walk.changeToSecondAnimations)
                {
                    walk.desiredPlayerLocation = new Vector3(58.9f, -2.3f, -107.2f);
                    walk.changeToSecondAnimations = false;
                }
                HitWalkOverAndAnimate(machine);
            }
        }

        if (cursor.currentItem == "Teddy")
        {
            usingBearOnMachine = true;
            WalkOverAnimateAndSpeak walk = machine.GetComponent<WalkOverAnimateAndSpeak>();
            walk.changeToSecondAnimations = true;
            walk.desiredPlayerLocation = new Vector3(61.5f, -2.3f, -107f);
            HitWalkOverAndAnimate(machine);
        }
        
    }
    /// <summary>
    /// Parameterless overload; CheckHit calls the GameObject overload below.
    /// </summary>
    void HitGnome()
    {
        
    }
    /// <summary>
    /// Hat clicks are just sentence clicks.
    /// </summary>
    void HitHat(GameObject hit)
    {
        HitSentence(hit);
    }
    /// <summary>
    /// Sets the destination from the target's WalkOverAnimateAndSpeak before calling ClickedOn. The
    /// target must carry that component.
    /// </summary>
    void HitWalkOverAndAnimate(GameObject hit)
    {
        WalkOverAnimateAndSpeak walk = hit.GetComponent<WalkOverAnimateAndSpeak>();
        SetPlayerDestination(walk.desiredPlayerLocation);
        walk.ClickedOn();
        
    }
    /// <summary>
    /// Walks to the Birrel's spot and flags it clicked; HitBugsyTrapped and HitJumpFlower below
    /// follow the same pattern with their own components.
    /// </summary>
    void HitBirrel(GameObject hit)
    {
        Birrel birrel = hit.GetComponent<Birrel>();
        SetPlayerDestination(birrel.desiredPlayerLocation);
        birrel.clickedOn = true;
    }
    void HitBugsyTrapped(GameObject hit)
    {
        BugsyTrapped trapped = hit.GetComponent<BugsyTrapped>();
        SetPlayerDestination(trapped.desiredPlayerLocation);
        trapped.clickedOn = true;
    }
    void HitJumpFlower(GameObject hit)
    {
        JumpFlower jumpFlower = hit.GetComponent<JumpFlower>();
        SetPlayerDestination(jumpFlower.desiredPlayerLocation);
        jumpFlower.clickedOn = true;
    }
    /// <summary>
    /// Areas marked onlyTriggerBased ignore clicks.
    /// </summary>
    void HitArrowChangeArea(GameObject hit)
    {
        ChangeCameraPlayer changeArea = hit.GetComponent<ChangeCameraPlayer>();
        if (!changeArea.onlyTriggerBased)
        {
            changeArea.clickedOn = true;
            SetPlayerDestination(changeArea.desiredPlayerLocation);
        }
    }
    /// <summary>
    /// Holding an item speaks instead of walking.
    /// </summary>
    void HitHangingBelt(GameObject hit)
    {
        if (!cursor.holdingItem)
        {
            HangingBelt hanging = hit.GetComponent<HangingBelt>();
            hanging.clickedOn = true;
            SetPlayerDestination(hanging.desiredPlayerLocation);
        }
        else
            HitSentence(hit);
    }
    /// <summary>
    /// Needs both no held item and a "Regular" or empty cursor item before walking over.
    /// </summary>
    void HitCoalBunker(GameObject hit)
    {
        ItemPickUp item = hit.GetComponent<ItemPickUp>();

        if (!cursor.holdingItem)
        {
            if (cursor.currentItem == string.Empty || cursor.currentItem == "Regular")
            {
                SetPlayerDestination(item.desiredPlayerLocation);
                item.ClickedOn();
            }
        }
       
    }
    /// <summary>
    /// Same walk-then-flag pattern as the other button handlers.
    /// </summary>
    void HitLabButton(GameObject hit)
    {
        LabButton button = hit.GetComponent<LabButton>();
        SetPlayerDestination(button.desiredPlayerLocation);
        button.clickedOn = true;        
    }
    /// <summary>
    /// The usingRope guard makes repeat frames of a held click enter only once. With a controller,
    /// the cursor is re-enabled and centred and hot spots are shown. With the mouse, the player
    /// stops, drops to the idle of its current clip and is frozen. Both paths then put the cursor
    /// in rope mode.
    /// </summary>
    public void HitRopeUse()
    {
        if (!cursor.usingRope)
        {
            if (cursor.FindIfControllerIsBeingUsed())
            {
                ControllerMovement controller = Synovo.GetComponent<ControllerMovement>();
                controller.autoAnimate = false;
                // Passes the name of the currently playing clip so ResetToIdle can pick the
                // matching idle.
                controller.ResetToIdle(controller.myAnimation.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
                cursor.enabled = true;
                cursor.HideCursor = false;
                cursor.SetToNormal();
                cursor.XboxController.SetActive(true);
                cursor.SetXboxCursorToCentre();
                
                cursor.HideInventoryY(true);
                cursor.ShowHotSpots();
            }
            else
            {
                SetPlayerDestinationToCurrentPosition();

                player.GetComponent<SynovoBigWorldMovement>().ResetToIdle(player.GetComponent<SynovoBigWorldMovement>().myAnimationObject.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
                FreezePlayer();
            }
            cursor.cursorText = string.Empty;
            cursor.usingRope = true;
            cursor.holdingItem = true;
            cursor.SetToUseRopeWith();
            
                 
        }
    }
    /// <summary>
    /// Refreshes the cursor reference and disables Bugsy's collider on every call, even when the
    /// climbable state stops anything else happening. The release code in Update re-enables it.
    /// </summary>
    public void HitBugsyUse(GameObject hit)
    {
        cursor = Camera.main.GetComponent<CursorManager>();
        Bugsy buggy = hit.GetComponent<Bugsy>();
       
        hit.GetComponent<Collider>().enabled = false;
        if (!buggy.climbableState)
        {
            if (!cursor.usingBugsy)
            {
                if (cursor.FindIfControllerIsBeingUsed())
                { 
                    ControllerMovement controller = Synovo.GetComponent<ControllerMovement>();
                    controller.autoAnimate = false;
                    controller.ResetToIdle(controller.myAnimation.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
                    cursor.enabled = true;
                    cursor.HideCursor = false;
                    cursor.SetToNormal();
                    cursor.XboxController.SetActive(true);
                    cursor.SetXboxCursorToCentre();
                    cursor.HideInventoryY(true);
                    cursor.ShowHotSpots();
                }
                else
                {
                    SetPlayerDestinationToCurrentPosition();

                    player.GetComponent<SynovoBigWorldMovement>().ResetToIdle(player.GetComponent<SynovoBigWorldMovement>().myAnimationObject.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
                    FreezePlayer();
                }
                 // Starts the 0.2 second timer that arms usingBugsyRelease; until it fires, a
                 // button release leaves Bugsy mode on.
                 StartCoroutine(DelayBugsyClick());
                cursor.cursorText = string.Empty;
                cursor.usingBugsy = true;
                cursor.holdingItem = true;
                cursor.SetToUseBugsy();
            }
        }
    }
    
    /// <summary>
    /// Relies on bugsy being set by SetPlayer.
    /// </summary>
    public void SetBugsyDestination(Vector3 destination)
    {
        bugsy.SetDestination(destination);
    }
    /// <summary>
    /// Waits 0.2 seconds of scaled time before allowing a release to end Bugsy mode.
    /// </summary>
    IEnumerator DelayBugsyClick()
    {
        yield return new WaitForSeconds(0.2f);
        usingBugsyRelease = true;
    }
    /// <summary>
    /// Routes the destination through the main camera's CameraInputChecker rather than this
    /// instance.
    /// </summary>
    void HitFlowerPot(GameObject hit)
    {
        CameraInputChecker camInput = Camera.main.GetComponent<CameraInputChecker>();
        ItemPickUp item = hit.GetComponent<ItemPickUp>();
      
        if (!cursor.holdingItem)
        {
            camInput.SetPlayerDestination(item.desiredPlayerLocation);
            item.ClickedOn();
        }
    }
    /// <summary>
    /// Adds "PowerGlobe" to a free slot, saves, and sets two progress flags. It then disables the
    /// target's CheckHitOnRelease and swaps its listed objects. Next it plays "OrbPickUp" and
    /// immediately hands animation control back. Finally it re-enables this component, sets
    /// joystick bounds of -180 to 0 on both axes, shows the inventory, moves the camera to a fixed
    /// local position and enables its Animator.
    /// </summary>
    public void HitOrb(GameObject hit)
    {
        CursorManager cursor = Camera.main.GetComponent<CursorManager>();
        InventoryManager inv = cursor.Inventory.GetComponent<InventoryManager>();
        inv.FindAFreeSlot("PowerGlobe");
        // Saving runs after FindAFreeSlot so the new slot contents are included.
        inv.SaveProgress();
        GameProgress.current.hasLabDoorKey = true;
        GameProgress.current.hasHat = true;
        CheckHitOnRelease clicked = hit.GetComponent<CheckHitOnRelease>();
        clicked.enabled = false;
        ListHolder list = hit.GetComponent<ListHolder>();
        list.ActivateObjects();
        list.DeActivateObjects();
        ArthursStuff arthursStuff = hit.GetComponent<ArthursStuff>();
        ForceAnimationOnPlayer("OrbPickUp");
        ReturnAnimationControl();
        // Reads the synovo field, so SetPlayer must have found Synovo before this runs.
        if(synovo.myShadowAnimation != null)
        {
            tk2dSpriteAnimator shadow = synovo.myShadowAnimation.GetComponent<tk2dSpriteAnimator>();
            shadow.Play("Shadow_IdleDiagonal");
        }
        this.enabled = true;
        cursor.SetXboxJoyStickMinAndMax(-180, 0, -180, 0);
        cursor.SetXboxCursorToCentre();
        inv.DisplayInventory();
        Camera.main.transform.localPosition = new Vector3(40, 254, -89);
        Animator camera = Camera.main.GetComponent<Animator>();
        camera.enabled = true;
    }
    void HitArthursStuff(GameObject hit)
    {
        CameraInputChecker camInput = Camera.main.GetComponent<CameraInputChecker>();
        ArthursStuff arthur = hit.GetComponent<ArthursStuff>();
        camInput.SetPlayerDestination(arthur.desiredPlayerLocation);
        arthur.clickedOn = true;        
    }
    void HitMayorAtMachine(GameObject hit)
    {
        CameraInputChecker camInput = Camera.main.GetComponent<CameraInputChecker>();
        MayorAtMachine stuff = hit.GetComponent<MayorAtMachine>();
        camInput.SetPlayerDestination(stuff.desiredPlayerLocation);
        stuff.clickedOn = true;
    }
    /// <summary>
    /// Acts only with a "Regular" or empty item and no held item.
    /// </summary>
    void HitTeddyBear(GameObject hit)
    {
        if (cursor.currentItem == "Regular" || cursor.currentItem == string.Empty)
        {
            ItemPickUp item = hit.GetComponent<ItemPickUp>();
            CameraInputChecker camInput = Camera.main.GetComponent<CameraInputChecker>();
           
            if (!cursor.holdingItem)
            {
                camInput.SetPlayerDestination(item.desiredPlayerLocation);
                item.ClickedOn();           
            }
        }
    }
    void HitGnome(GameObject hit)
    {
        if (cursor.currentItem == "Regular" || cursor.currentItem == string.Empty)
        {
            HitSentence(hit);
        }
    }
    void HitExitShop(GameObject hit)
    {
        ExitShop shop = hit.GetComponent<ExitShop>();
        shop.ClickedOn();
    }

    /// <summary>
    /// Has no guard of its own; the Tractor case in CheckHit checks holdingItem first.
    /// </summary>
    void HitTractorBelt(GameObject hit)
    {
        ItemPickUp item = hit.GetComponent<ItemPickUp>();
        CameraInputChecker camInput = Camera.main.GetComponent<CameraInputChecker>();

       
            camInput.SetPlayerDestination(item.desiredPlayerLocation);
            item.ClickedOn();
       
    }
    /// <summary>
    /// Ignores the clicked object and just starts the player's BikeMove.
    /// </summary>
    void HitWindow(GameObject hit)
    {
        BikeMove move = player.GetComponent<BikeMove>();
        move.Move = true;
    }
    void HitAnaInGarden(GameObject hit)
    {
        WalkOverAnimateAndSpeak walk = hit.GetComponent<WalkOverAnimateAndSpeak>();
        CameraInputChecker camInput = Camera.main.GetComponent<CameraInputChecker>();
        camInput.SetPlayerDestination(walk.desiredPlayerLocation);
        walk.ClickedOn();
    }
    void HitDougalWithNote(GameObject hit)
    {
        WalkOverAnimateAndSpeak walk = hit.GetComponent<WalkOverAnimateAndSpeak>();
        CameraInputChecker camInput = Camera.main.GetComponent<CameraInputChecker>();
        camInput.SetPlayerDestination(walk.desiredPlayerLocation);
        walk.ClickedOn();
    }
    /// <summary>
    /// Triggers the holder without moving the player.
    /// </summary>
    void HitCrystalHolder(GameObject hit)
    {
        ItemPickUp stand = hit.GetComponent<ItemPickUp>();      
        stand.ClickedOn();
    }
    void HitClockStop(GameObject hit)
    {
        ClockStopper clock = hit.GetComponent<ClockStopper>();
        CameraInputChecker camInput = Camera.main.GetComponent<CameraInputChecker>();
        camInput.SetPlayerDestination(clock.desiredPlayerLocation);
        clock.clickedOn = true;
    }
    void HitGenerator(GameObject hit)
    {
        if (cursor.currentItem == "Regular" || cursor.currentItem == string.Empty)
        {
            HitSentence(hit);
        }
    }
    /// <summary>
    /// Hides the cursor and, unless Lily is already talking, plays one line with a 1.8 second timer
    /// and its audio.
    /// </summary>
    void HitTableWater()
    {
        if (cursor.currentItem == "Regular" || cursor.currentItem == string.Empty)
        {
            cursor.HideCursor = true;
            LilyBreakfast breakfast = Lily.GetComponent<LilyBreakfast>();

            if (!breakfast.talking)
            {
               
                breakfast.line1 = breakfast.lines[18];
                breakfast.line1Timer = 1.8f;
                breakfast.audioLine.FindAndPlay(5);
                StartCoroutine(breakfast.Talk(1,true, true));
            }
        }
    }
    /// <summary>
    /// Sets talking after starting Talk, so later frames of the same held click see it and do not
    /// restart the line.
    /// </summary>
    void HitTableBowl()
    {
        if (cursor.currentItem == "Regular" || cursor.currentItem == string.Empty)
        {
            LilyBreakfast breakfast = Lily.GetComponent<LilyBreakfast>();
          
            if (!breakfast.talking)
            {
               
                breakfast.line1 = breakfast.lines[19];
                breakfast.line1Timer = 2.8f;
                StartCoroutine(breakfast.Talk(1,true,true));
                breakfast.audioLine.FindAndPlay(4);
                breakfast.talking = true;
            }
        }
    }
    /// <summary>
    /// Works only while Lily is Idle. Dougal's paw takes priority and plays one line. With an empty
    /// cursor, a kicked table with Dougal not yet distracted plays the pot grab and hides the pot.
    /// Any other empty-cursor state plays the hint line.
    /// </summary>
    void HitPot(GameObject hit)
    {
        LilyBreakfast breakfast = Lily.GetComponent<LilyBreakfast>();
        
        if(breakfast.Idle)
        {
        if (breakfast.usingDougalPaw && !breakfast.talking)
        {
                breakfast.talking = true;
                breakfast.line1 = breakfast.lines[16];
                breakfast.line1Timer = 3.8f;
                StartCoroutine(breakfast.Talk(1, true, true));
                breakfast.audioLine.FindAndPlay(15);
        }
        else if( cursor.currentItem == "Regular" || cursor.currentItem == string.Empty)
        {
                if (breakfast.tableKicked && !breakfast.dougalDistracted && !breakfast.talking)
                {
                    breakfast.PlayGetPot();
                    hit.GetComponent<Collider>().enabled = false;
                    hit.SetActive(false);
                }
                else if (!breakfast.talking)
                {
                    breakfast.line1 = breakfast.lines[17];
                    breakfast.line1Timer = 3.0f;
                    breakfast.PlayAudioLine(2);
                    StartCoroutine(breakfast.Talk(1, true, true));

                }
            }
        }
    }
    /// <summary>
    /// Empty-handed and idle plays a line. Holding anything plays the distract point, but only when
    /// the paw is in use, the table is kicked and Dougal is not yet distracted.
    /// </summary>
    void HitDoorDistract()
    {
        LilyBreakfast breakfast = Lily.GetComponent<LilyBreakfast>();
        if (cursor.currentItem == "Regular" || cursor.currentItem == string.Empty)
        {
            if (!breakfast.talking)
            {   
                if (breakfast.Idle)
                {
                    breakfast.line1 = breakfast.lines[20];
                    breakfast.line1Timer = 2.4f;
                    breakfast.PlayAudioLine(1);
                    StartCoroutine(breakfast.Talk(1, true,true));
                }
            }
        }
        else
        {
            if(breakfast.usingDougalPaw && breakfast.tableKicked && !breakfast.dougalDistracted)
            {
                breakfast.PlayDistractPoint();
                
            }
        }
    }
    /// <summary>
    /// Only while Idle. With an empty cursor and the table kicked, the climb succeeds only once
    /// Dougal is distracted, which is the opposite condition from HitPot's grab. Otherwise the
    /// climb fails. An unkicked table gives the hint line, and a held item gives another line.
    /// </summary>
    void HitOats(GameObject hit)
    {
        LilyBreakfast breakfast = Lily.GetComponent<LilyBreakfast>();
        if (breakfast.Idle)
        {
            if (cursor.currentItem == "Regular" || cursor.currentItem == string.Empty)
            {
                if (breakfast.tableKicked)
                {
                    if (breakfast.dougalDistracted)
                    {
                        breakfast.PlayClimbSuccess();
                        hit.GetComponent<Collider>().enabled = false;
                        hit.SetActive(false);
                    }
                    else if (!breakfast.talking)
                        breakfast.PlayClimbFail();
                }
                else if (!breakfast.talking)
                {
                    breakfast.line1 = breakfast.lines[17];
                    breakfast.line1Timer = 3.0f;
                    breakfast.PlayAudioLine(2);
                    StartCoroutine(breakfast.Talk(1, true, true));
                }
            }
            else if (!breakfast.talking)
            {
                breakfast.line1 = breakfast.lines[21];
                breakfast.line1Timer = 4.5f;
                StartCoroutine(breakfast.Talk(1, true, true));
                breakfast.audioLine.FindAndPlay(14);
            }
        }
    }
    /// <summary>
    /// Puts the cursor into Dougal mode: clears the text, sets usingDougal and holdingItem, and
    /// switches to the mask cursor before notifying the breakfast script.
    /// </summary>
    void HitDougalClick()
    {
        if (cursor.currentItem == "Regular" || cursor.currentItem == string.Empty)
        {
            
        LilyBreakfast breakfast = Lily.GetComponent<LilyBreakfast>();
        if (breakfast.Idle)
        {
            cursor.cursorText = string.Empty;  cursor.usingDougal = true;
            cursor.holdingItem =true; cursor.SetToMask();
            breakfast.ClickedDougal();
        }
        }
    }
    /// <summary>
    /// With the paw in use, it plays a line. Empty-handed and idle, the first click kicks the
    /// table. Once bowl, cauldron and oats are all held it plays the stir; otherwise it plays two
    /// lines.
    /// </summary>
    void HitTable()
    {
        LilyBreakfast breakfast = Lily.GetComponent<LilyBreakfast>();
        
        if (breakfast.usingDougalPaw)
        {
            if (!breakfast.talking)
            {
                breakfast.talking = true;
                breakfast.line1 = breakfast.lines[16];
                breakfast.line1Timer = 3.8f;
                StartCoroutine(breakfast.Talk(1, true, true));
                breakfast.audioLine.FindAndPlay(15);
            }
        }
        else if (cursor.currentItem == "Regular" || cursor.currentItem == string.Empty)
        {
            if (breakfast.Idle)
            {
                if (!breakfast.talking)
                {
                    if (!breakfast.tableKicked)
                        breakfast.KickTheTable();

                    else if(breakfast.hasBowl && breakfast.hasCauldron && breakfast.hasOats)
                    {
                        breakfast.PlayStir1();
                    }
                    else
                    {
                        breakfast.talking = true;                      
                        breakfast.line1 = breakfast.lines[22];
                        breakfast.line1Timer = 2.6f;
                        breakfast.line2 = breakfast.lines[23];
                        breakfast.line2Timer = 3.0f;
                        // This assignment overwrites the 2.6 set above, so both lines run with a
                        // 3.0 second timer.
                        breakfast.line1Timer = 3.0f;

                        StartCoroutine(breakfast.Talk(2, true, true));
                        breakfast.audioLine.FindAndPlay(16);
                    }
                }
            }
        }
    }
    /// <summary>
    /// The backFromTable flag makes this a one-time event; the two-line talk and the BackFromTable
    /// coroutine start together.
    /// </summary>
    void HitTableOats()
    {
        if (cursor.currentItem == "Regular" || cursor.currentItem == string.Empty)
        {
            LilyBreakfast breakfast = Lily.GetComponent<LilyBreakfast>();
            
            if (!breakfast.backFromTable)
            {
                breakfast.audioLine.FindAndPlay(19);
                breakfast.line1 = breakfast.lines[24];
                breakfast.line1Timer = 3.2f;
                breakfast.line2 = breakfast.lines[25];
                breakfast.line2Timer = 3.5f;
                StartCoroutine(breakfast.Talk(2,false, true));
                StartCoroutine(breakfast.BackFromTable());
                breakfast.backFromTable = true;
            }
        }
    }
    /// <summary>
    /// Only while Idle. Empty-handed with the table kicked, a locked cupboard runs LockedCupboard
    /// and an unlocked one opens and loses its collider. The paw, used on a kicked table while the
    /// cupboard is still locked, unlocks it. So a later empty-handed click opens it.
    /// </summary>
    void HitCupboard(GameObject hit)
    {
        LilyBreakfast breakfast = Lily.GetComponent<LilyBreakfast>();
        if (breakfast.Idle)
        {
            if (cursor.currentItem == "Regular" || cursor.currentItem == string.Empty)
            {
                if (breakfast.tableKicked && !breakfast.talking)
                {
                    if (!breakfast.cupboardUnLocked)
                        breakfast.LockedCupboard();

                   if (breakfast.cupboardUnLocked)
                    {
                        breakfast.OpenCupboard();
                        hit.GetComponent<Collider>().enabled = false; 
                    }
                }
                else if (!breakfast.talking)
                {
                    breakfast.line1 = breakfast.lines[26];
                    breakfast.line1Timer = 3.2f;
                    breakfast.PlayAudioLine(13);
                    StartCoroutine(breakfast.Talk(1,true,true));
                }
            }
            else if (breakfast.usingDougalPaw && breakfast.tableKicked && !breakfast.cupboardUnLocked)
            {
                breakfast.DougalGnawInstruction();
                breakfast.cupboardUnLocked = true;
            }
        }
    }
    /// <summary>
    /// Reads the CursorManager on this object rather than the cached field.
    /// </summary>
    void HitLilyPuzzleReady(GameObject hit)
    {
        CursorManager cursor = GetComponent<CursorManager>();

        if (cursor.currentItem == "Regular" || cursor.currentItem == string.Empty)
        {
             HitSentence(hit);
            
        }
    }
    /// <summary>
    /// Accepts "Sword" as well as an empty cursor. The lamp is remembered in currentLampClicked,
    /// and the player only walks there when the mouse is in use; ClickedOn runs either way.
    /// </summary>
    public void HitLamp(GameObject hit)
    {
        CursorManager cursor = GetComponent<CursorManager>();
        if (cursor.currentItem == "Regular" || cursor.currentItem == string.Empty||cursor.currentItem=="Sword")
        {
            Lamp lamp = hit.GetComponent<Lamp>();
            currentLampClicked = hit.gameObject;
            if (!cursor.FindIfControllerIsBeingUsed())
            {
                synovo.SetDistinationWithoutRay(lamp.desiredPlayerLocation);               
            }

            lamp.ClickedOn();
        }
    }
    /// <summary>
    /// Holding "Orb" takes no action here; anything else speaks.
    /// </summary>
    void HitLabSlot(GameObject hit)
    {
        CursorManager cursor = GetComponent<CursorManager>();
        
        if (cursor.currentItem == "Orb")
        {
           
        }
        else
        {
            HitSentence(hit);
        }
    }
    /// <summary>
    /// Requires Synovo; marks the button clicked, then walks there.
    /// </summary>
    void HitShopReturn(GameObject hit)
    {
        ShopReturnClick button = hit.GetComponent<ShopReturnClick>();
        if (Synovo)
        {
            button.ClickedOn();
            SetPlayerDestination(button.desiredPlayerLocation);
        }
       
    }
    /// <summary>
    /// Empty-handed or holding the wrong item speaks. Only "MachineKey" triggers the keyhole and
    /// walks the player to it.
    /// </summary>
    void HitMachineKeyHole(GameObject hit)
    {
        CursorManager cursor = GetComponent<CursorManager>();
        
        if (!cursor.holdingItem)
        {
            HitSentence(hit);
        }
        else
        {
            if (cursor.currentItem == "MachineKey")
            {
                MachineKeyHole key = hit.transform.gameObject.GetComponent<MachineKeyHole>();
                key.ClickedOn();
                SetPlayerDestination(key.desiredPlayerLocation);
            }
            else
            {
                HitSentence(hit);
            }
        }
    }
    void ClickedOnStump(GameObject hit)
    {
        CursorManager cursor = GetComponent<CursorManager>();

        if (cursor.currentItem == "Regular" || cursor.currentItem == string.Empty)
        {
            HitSentence(hit);
        }
    }
    /// <summary>
    /// The shared speak path. A sentence marked notAvailable ignores clicks; Update clears that
    /// mark for currentSentenceClicked on release.
    /// </summary>
    public void HitSentence(GameObject hit)
    {
        Sentence sentence = hit.GetComponent<Sentence>();
        if (!sentence.notAvailable)
        {
            sentence.ClickedOn();
        }
    }
    /// <summary>
    /// Same guard and order as HitShopReturn.
    /// </summary>
    void HitShopClickSpot(GameObject hit)
    {
        ShopClickSpot button = hit.GetComponent<ShopClickSpot>();
        if(Synovo)
        {
            button.ClickedOn();
            SetPlayerDestination(button.desiredPlayerLocation);
        }
       
    }
    void HitBlindButton(GameObject hit)
    {
        BlindButton button = hit.GetComponent<BlindButton>();
        if (Synovo)
        {
            button.ClickedOn();
            SetPlayerDestination(button.desiredPlayerLocation);
        }
     
    }
    void HitDougal(GameObject hit)
    {
        CursorManager cursor = GetComponent<CursorManager>();
        if (cursor.currentItem == "Regular" || cursor.currentItem == string.Empty)
        {
            HitSentence(hit);
        }
    }
    /// <summary>
    /// Needs Synovo and an unclicked item. When the cursor is already holding something, the click
    /// empties the cursor instead of picking up; this is reachable from cases such as Rope or Vine
    /// that call this without a holdingItem check.
    /// </summary>
    void HitItemPickUp(GameObject hit)
    {
        ItemPickUp item = hit.GetComponent<ItemPickUp>();
        if (Synovo && ! item.clickedOn)
        {          
                if (!cursor.holdingItem)
                {
                    synovo.SetDistinationWithoutRay(item.desiredPlayerLocation);
                    item.ClickedOn();
                }
                else
                {
                    cursor.EmptyCursor();
                }
           
        }
    }
    /// <summary>
    /// A shelf with broken steps still receives ClickedOn, but the player does not walk to it.
    /// </summary>
    void HitPuzzleBox(GameObject hit)
    {
        ShedShelves puzzlebox = hit.GetComponent<ShedShelves>();
        if (Synovo)
        {
            
            CursorManager cursor = Camera.main.GetComponent<CursorManager>();
            if (cursor.currentItem == "Regular" || cursor.currentItem == string.Empty)
            {
                if(!puzzlebox.stepsBroken)
                synovo.SetDistinationWithoutRay(puzzlebox.desiredPlayerLocation);
                puzzlebox.ClickedOn();
            }
        }
    }
    /// <summary>
    /// Requires Synovo and an empty hand; the player walks over and the mask is picked.
    /// </summary>
    void HitMask(GameObject hit)
    {
        ItemPickUp mask = hit.GetComponent<ItemPickUp>();
        if (Synovo&&!cursor.holdingItem)
        {
            synovo.SetDistinationWithoutRay(mask.desiredPlayerLocation);
            mask.ClickedOn();       
        }
    }
    /// <summary>
    /// Walks to the switch and triggers it.
    /// </summary>
    void HitLightSwitch(GameObject hit)
    {
        ShedLightSwitch switcher = hit.GetComponent<ShedLightSwitch>();
        if (Synovo)
        {          
            synovo.SetDistinationWithoutRay(switcher.desiredPlayerLocation);
            switcher.ClickedOn();          
        }
    }
    /// <summary>
    /// Uses the synovo field with no Synovo check, so it requires SetPlayer to have found Synovo.
    /// </summary>
    void HitPoker(GameObject hit)
    {
        Poker poker = hit.GetComponent<Poker>();       
            synovo.SetDistinationWithoutRay(poker.desiredPos);
            poker.ClickedOn();           
    }

    /// <summary>
    /// The clickedOn check stops repeat frames from re-sending the player.
    /// </summary>
    void HitShedDoor(GameObject hit)
    {
        ShedDoor door = hit.GetComponent<ShedDoor>();
        if (Synovo)
        {
          
            CursorManager cursor = Camera.main.GetComponent<CursorManager>();
            if (!door.clickedOn)
            {
                SetPlayerDestination(door.desiredPosition);
                door.ClickedOn();
            }
        }
    }
    /// <summary>
    /// The pumpHasWaterJug progress flag chooses the path. With the jug, an unclicked pump is
    /// picked up when empty-handed. Without it, the pump only speaks for a "Regular" or empty
    /// cursor.
    /// </summary>
    void HitPump(GameObject hit)
    {
        GameObject dataHolder = GameObject.FindGameObjectWithTag("GameData");
        GameData data = dataHolder.GetComponent<GameData>();
        if (GameProgress.current.pumpHasWaterJug)
        {
            ItemPickUp item = hit.GetComponent<ItemPickUp>();
            
            if (!item.clickedOn && Synovo && !cursor.holdingItem)
            {
                item.ClickedOn();
                synovo.SetDistinationWithoutRay(item.desiredPlayerLocation);
            }
        }
        else
        {
            CursorManager cursor = GetComponent<CursorManager>();

            if(cursor.currentItem == "Regular" || cursor.currentItem == string.Empty)
            {
                HitSentence(hit);
            }
          
        }
    }
    void HitShedMachine(GameObject hit)
    {
        if (Synovo)
        {
        }
    }
    /// <summary>
    /// Fires once, because clickedOn is set here and checked first.
    /// </summary>
    void HitShedArea(GameObject hit)
    {
        BackGardenTransition backGarden = hit.GetComponent<BackGardenTransition>();
        if (Synovo && !backGarden.clickedOn)
        {
            synovo.SetDistinationWithoutRay(backGarden.desiredPlayerLocation);
            backGarden.clickedOn = true;
        }
    }

    /// <summary>
    /// Passes the Synovo object itself to the trigger.
    /// </summary>
    void HitTrigger(GameObject hit)
    {
        CameraZoomChangeTrigger CamTrigger = hit.GetComponent<CameraZoomChangeTrigger>();
        if (Synovo)
        {
           CamTrigger.ClickedOn(Synovo);
        }
    }
    /// <summary>
    /// Ignored once the letterbox is opened or too late to cancel.
    /// </summary>
    void HitLetterbox(GameObject hit)
    {
        Letterbox box = hit.GetComponent<Letterbox>();
        if (!box.Opened && !box.tooLateToCancel && Synovo)
        {
            box.ClickedOn();
            synovo.SetDistinationWithoutRay(box.desiredPosition);
        }
    }
    /// <summary>
    /// The machine is notified before the player starts walking.
    /// </summary>
    void HitArthurMachine(GameObject hit)
    {
        ArthurMachine machine = hit.GetComponent<ArthurMachine>();
        if (Synovo)
        {       
           machine.ClickedOn(Synovo);
            synovo.SetDistinationWithoutRay(machine.desiredPosition);
        }
    }
    /// <summary>
    /// Ignored once the loader is too late to cancel or already clicked, so a held click sends the
    /// player only once.
    /// </summary>
    void SendSynovoToExit(GameObject door)
    {
        BigWorldLevelLoader loader = door.GetComponent<BigWorldLevelLoader>();
        if (!loader.tooLateToCancel && !loader.clickedOn)
        {
            loader.ClickedOn();
            synovo.SetDistinationWithoutRay(loader.desiredPlayerLocation);
        }
    }
    void SendLilyToExit(GameObject door)
    {
    }
  
    /// <summary>
    /// Turns Synovo toward the given object; does nothing for Lily.
    /// </summary>
    public void MakePlayerLook(GameObject objectToLookAt)
    {
        if (Synovo)
        {
            SynovoBigWorldMovement synovoLook = player.GetComponent<SynovoBigWorldMovement>();
            synovoLook.GetDirectionToLookTowards(objectToLookAt);
        }
    }
    /// <summary>
    /// Has no Synovo check, so Synovo must be assigned. It plays only when a shadow animation
    /// object exists.
    /// </summary>
    public void ForceShadowAnimation(string shadowAnim)
    {
        SynovoBigWorldMovement synovoLook = Synovo.GetComponent<SynovoBigWorldMovement>();
        if (synovoLook.myShadowAnimation != null)
        {
            tk2dSpriteAnimator anim = synovoLook.myShadowAnimation.GetComponent<tk2dSpriteAnimator>();
            anim.Play(shadowAnim);
        }
    }
    /// <summary>
    /// The local synovo hides the field; only the component's frozen flag changes.
    /// </summary>
    public void FreezePlayer()
    {
        if (Synovo)
        {
            SynovoBigWorldMovement synovo = Synovo.GetComponent<SynovoBigWorldMovement>();
            synovo.frozen = true;
        }
    }
    /// <summary>
    /// Disabling the sprite animator component stops it updating frames.
    /// </summary>
    public void FreezeAnimation()
    {
        if (Synovo)
        {
            SynovoBigWorldMovement synovo = Synovo.GetComponent<SynovoBigWorldMovement>();
            synovo.anim = synovo.myAnimationObject.GetComponent<tk2dSpriteAnimator>();
            synovo.anim.enabled = false;
        }
    }
    /// <summary>
    /// Leaves the player frozen while the inventory is being viewed, and refreshes the cached
    /// synovo.
    /// </summary>
    public void UnFreezePlayer()
    {
        if (Synovo)
        {
            CursorManager cursor = GetComponent<CursorManager>();
            if (!cursor.lookingAtInventory)
            {
                synovo = Synovo.GetComponent<SynovoBigWorldMovement>();
                synovo.frozen = false;                
            }
            
        }
    }
    /// <summary>
    /// Also disables this component, so Update stops raycasting until UnFreezePlayerInput enables
    /// it again.
    /// </summary>
    public void FreezePlayerInput()
    {
        if (Synovo)
        {
            if (!synovo)
                synovo = Synovo.GetComponent<SynovoBigWorldMovement>();
            synovo.inputFrozen = true;
            this.enabled = false;

        }
    }
    /// <summary>
    /// This component is always re-enabled, but movement input is restored only with the mouse and
    /// the inventory closed.
    /// </summary>
    public void UnFreezePlayerInput()
    {
        if (Synovo)
        {
            CursorManager cursor = GetComponent<CursorManager>();
            if(!cursor.lookingAtInventory&&!cursor.FindIfControllerIsBeingUsed())
                synovo.inputFrozen = false;
            this.enabled = true;
        }
    }
    /// <summary>
    /// Float overload, which goes through the movement script's nav field; an int argument selects
    /// the overload below instead.
    /// </summary>
    public void SetPlayerSpeed(float speed)
    {
        if (Synovo)
        {
            synovo.nav.speed = speed;
        }
    }

    /// <summary>
    /// Fetches the animator again before playing, so it works even if anim was never set.
    /// </summary>
    public void ForceAnimationOnPlayer(string animation)
    {
        if (Synovo)
        {
            SynovoBigWorldMovement script = Synovo.GetComponent<SynovoBigWorldMovement>();
            script.anim = script.myAnimationObject.GetComponent<tk2dSpriteAnimator>();
            script.anim.Play(animation);          
        }
    }
    /// <summary>
    /// AnimationOveride and ReturnAnimationControl set and clear the same flag on the movement
    /// script.
    /// </summary>
    public void AnimationOveride()
    {
        if (Synovo)
        {
            SynovoBigWorldMovement synovo = player.GetComponent<SynovoBigWorldMovement>();
            synovo.animationOveride = true;
        }
    }

    public void ReturnAnimationControl()
    {
        if (Synovo)
        {
            SynovoBigWorldMovement synovo = Synovo.GetComponent<SynovoBigWorldMovement>();
            if(synovo)
             synovo.animationOveride = false;
        }
    }
    public void StopFootStepsAudio()
    {
        if (Synovo)
        {
            SynovoBigWorldMovement synovo = player.GetComponent<SynovoBigWorldMovement>();
            synovo.StopFootStepsAudio();  
        }
    }

    /// <summary>
    /// Stopping is done by setting the destination to the player's own position.
    /// </summary>
    public void SetPlayerDestinationToCurrentPosition()
    {
        if (Synovo)
        {
            SynovoBigWorldMovement synovo = Synovo.GetComponent<SynovoBigWorldMovement>();
            synovo.SetDistinationWithoutRay(Synovo.transform.position);
        }
    }

    /// <summary>
    /// Switches between mouse and controller. Mouse mode applies only if Synovo is active and its
    /// controller input is not frozen. Controller mode enables ControllerMovement only when no
    /// cursor mode, held item, hidden cursor or inventory is active. An open inventory instead
    /// disables the cursor and selects the notes button. The NavMeshAgent is always toggled off and
    /// on afterwards.
    /// </summary>
    public void TellPlayerInputMethod(bool usingMouse)
    {
        SetPlayer();
        cursor = Camera.main.GetComponent<CursorManager>();
        if (Synovo)
        {
            if (usingMouse)
            {
                if (Synovo.activeSelf&&!Synovo.GetComponent<ControllerMovement>().inputFrozen)
                {
                    this.enabled = true;                   
                    cursor.enabled = true;

                    SynovoBigWorldMovement synovoMovement = player.GetComponent<SynovoBigWorldMovement>();
                    synovoMovement.usingXboxController = false;
                    synovoMovement.enabled = true;
                    // Setting the end destination to the current position stops the mouse movement
                    // from resuming toward an old target.
                    synovoMovement.endDestination = player.transform.position;
                    ControllerMovement synovoController = player.GetComponent<ControllerMovement>();
                    synovoController.enabled = false;
                    cursor.UsingXboxController = false;
                    if (!cursor.inventoryOnDisplay)
                    {
                        cursor.ShowHotSpots();
                    }
                    cursor.HideCursor = false;
                }
            }
            else
            {
         
                SynovoBigWorldMovement synovoMovement = player.GetComponent<SynovoBigWorldMovement>();
                synovoMovement.usingXboxController = true;
                synovoMovement.enabled = false;
                cursor.UsingXboxController = true;
                ControllerMovement synovoController = player.GetComponent<ControllerMovement>();
                if (!synovoController.firstPersonMode && !cursor.HideCursor && !cursor.inventoryOnDisplay && !cursor.holdingItem && !cursor.usingBugsy && !cursor.usingDougal && !cursor.usingRope && !cursor.usingSledgehammer)
                {
                    synovoController.enabled = true;
                    cursor.HideCursor = true;
                    cursor.HideHotSpots();
                }
                else if (cursor.inventoryOnDisplay)
                {
                    cursor.enabled = false;
                    cursor.SelectInventoryNotesButton();
                }
                // Controller mode always disables this component, so mouse raycasts stop until
                // mouse mode is restored.
                this.enabled = false;                
            }
            // Toggling the agent off and on resets it. ResetPath is called only when the player
            // object is active.
            player.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
            player.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
            if (player.activeSelf)
            {
                player.GetComponent<UnityEngine.AI.NavMeshAgent>().ResetPath();
            }
        }
    }
	/// <summary>
	/// Forwards to the movement script's post-animation step, for Synovo only.
	/// </summary>
	public void AfterAnimation ()
    {
        if (Synovo)
        {
            SynovoBigWorldMovement synovo = player.GetComponent<SynovoBigWorldMovement>();
            synovo.PostAnimationCall();
        }
	}

	/// <summary>
	/// Falls back to Synovo if player was never set, and enables the movement script before giving
	/// it the destination, so the call works even if the script was disabled.
	/// </summary>
	public void SetPlayerDestination(Vector3 destination)
    {
    if (Synovo)
			{
                if (player == null)
                {
                    player = Synovo;
                }
                SynovoBigWorldMovement script = player.GetComponent<SynovoBigWorldMovement>();
                script.enabled = true;
                script.SetDistinationWithoutRay(destination);
                
			}
    }
    /// <summary>
    /// Int overload; sets speed on the player's NavMeshAgent directly.
    /// </summary>
    public void SetPlayerSpeed(int speed)
    {
        if (Synovo)
        {
            UnityEngine.AI.NavMeshAgent synovoNav = player.GetComponent<UnityEngine.AI.NavMeshAgent>();
            synovoNav.speed =  speed;
        }
    }

    /// <summary>
    /// Disabling and re-enabling the agent resets its pathfinding state.
    /// </summary>
    public void ResetPlayerPathfinding()
    {
		if (Synovo) 
        {
			UnityEngine.AI.NavMeshAgent synovoNav = Synovo.GetComponent<UnityEngine.AI.NavMeshAgent>();
			synovoNav.enabled = false;
			synovoNav.enabled = true;
		} 		
	}

    /// <summary>
    /// Toggles the movement script off and on, so it runs its disable and enable handling.
    /// </summary>
    public void ResetPlayScript()
    {

			if (Synovo) 
			{
				SynovoBigWorldMovement synovoNav = Synovo.GetComponent<SynovoBigWorldMovement>();
				synovoNav.enabled = false;
				synovoNav.enabled = true;
			} 
    }
    /// <summary>
    /// With the mouse only, it drops Synovo to the idle that matches its current clip; with a
    /// controller it does nothing.
    /// </summary>
    public void SetPlayerToIdle()
    {
        if (Synovo)
        {
            cursor = Camera.main.GetComponent<CursorManager>();
            if(!cursor.FindIfControllerIsBeingUsed())
            {
            SynovoBigWorldMovement script = player.GetComponent<SynovoBigWorldMovement>();
            script.anim = script.myAnimationObject.GetComponent<tk2dSpriteAnimator>();
            script.ResetToIdle(script.anim.CurrentClip.name);
            }
        }        
    }

}
