/*
 * Restores the back garden's objects to match the shared GameProgress.current flags when the scene
 * starts or a level loads. Start runs SetUp at once, creating GameProgress when it is absent, or
 * after a short wait when a Debugger object is assigned. SetUp caches the camera and player
 * components and calls CheckDataAndSetUpScene. That method branches on lastLevel to place Synovo
 * and set scalers, walk triggers, camera and inventory click spot, then applies the power, shed
 * door and poker flags. SetCorrectPumpAndJugState and SetCorrectJug set the pump and jug objects
 * from the pump flags, and ReturnControl ends each branch by handing input back to controller or
 * mouse movement.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackGardenSceneManager : MonoBehaviour {

    public GameObject gameData;
    private GameData data;

    private CameraFollow myCamera;

    public GameObject Synovo;
    private SynovoBigWorldMovement synovo;

    public GameObject machinePoweredNoise;

    //scalers
    public GameObject fromHouseScaler;
    public GameObject fromShedScaler;

    //just to use for change in camera size
    public GameObject[] myCameras;

    //click spot House
    public GameObject houseClickSpot;

    //click spot Shed
    public GameObject shedClickSpot;

    //machine
    public GameObject MachineParts;
    public GameObject RotatorBlades;

    //pump/well/jug
    public GameObject PumpNeedingWaterJug;
    public GameObject PumpInteractToBreak;
    public GameObject PumpBroken;
    public GameObject PumpFinished;

    //water jug
    public GameObject waterJug;
    public GameObject waterJugHotSpot;
    public GameObject waterJugInputPopUp;
    public Sprite sprite_waterJug;

    //shed door
    public GameObject ShedDoor;
    public GameObject shedDoorAnimation;

    //shed machine
    public GameObject shedMachine;

    //Stump/hammer
    public GameObject Stump;
    public GameObject StumpHotSpot;
    public GameObject[] layersToMove;
    public GameObject machine;
    public GameObject machineDescription;
    public GameObject movingMachineDescription;
    public GameObject Hammer;
    public GameObject HammerHotSpot;

    //shed desciptions
    public GameObject shedDescription;
    public GameObject receiverDescription;
    public GameObject receiverWorkingDescription;

    //inputPopUp
    public GameObject inputPopUpShedDoor;


    //for layer changing
    public int desiredLayer;

    //positions
    public Vector3 fromHousePosition;
    public Vector3 fromHouseHitSpot;
    public Vector3 fromShedPosition;
    public Vector3 fromShedHitSpot;

    public GameObject Debugger;

    public GameObject pumpHandle;
    public GameObject pumpHandleStuck;
    public GameObject pumpHandleFinished;

    public GameObject inventoryClickFromHouse;
    public GameObject inventoryClickFromShed;
    public GameObject inventoryManager;

    public GameObject walkUpTrigger;
    public GameObject walkDownTrigger;

    private CursorManager cursor;

    void Start()
    {
        Cursor.visible = false;
        cursor = Camera.main.GetComponent<CursorManager>();

        // With a Debugger assigned, GameProgress.current is not created here, so it must already
        // exist when the delayed SetUp runs.
        if (Debugger != null)
        {
            StartCoroutine(DelayStart());
        }
        else
        {
            // Progress is created only when absent, so flags carried over from earlier scenes are
            // kept.
            if (GameProgress.current == null)
            {
                GameProgress.current = new GameProgress();
            }
            SetUp();
        }
    }

    System.Collections.IEnumerator DelayStart()
    {
        // The wait makes SetUp run on a later frame than this Start call rather than inside it.
        yield return new WaitForSeconds(0.01f);
        SetUp();
    }

    void OnLevelWasLoaded()
    {
        SetUp();
    }

    void SetUp()
    {
        // Cached here rather than in Start so the delayed and level-loaded paths also get them;
        // the House branch needs synovo.nav.
        myCamera = Camera.main.GetComponent<CameraFollow>();
        synovo = Synovo.GetComponent<SynovoBigWorldMovement>();

        CheckDataAndSetUpScene();
    }

    private void CheckDataAndSetUpScene()
    {
        InventoryManager manager = inventoryManager.GetComponent<InventoryManager>();

        // Fetched again so SetCorrectJug and ReturnControl below have it whichever path reached
        // this method.
        cursor = Camera.main.GetComponent<CursorManager>();

        switch (GameProgress.current.lastLevel)
        {
            // A null lastLevel skips all placement; only the flag checks after the switch run.
            case null:
                break;
            // Empty and BackGarden both start Synovo at fromHousePosition; only BackGarden also
            // swaps the walk triggers to the down one.
            case "":
                //came from house first time in
                Synovo.transform.position = fromHousePosition;
                fromHouseScaler.SetActive(true);
                SetCorrectJug(false);
                manager.ClickSpot = inventoryClickFromHouse;
                ReturnControl();
                break;
            case "BackGarden":
                Synovo.transform.position = fromHousePosition;
                fromHouseScaler.SetActive(true);
                SetCorrectJug(false);
                manager.ClickSpot = inventoryClickFromHouse;
                walkUpTrigger.SetActive(false);
                walkDownTrigger.SetActive(true);
                ReturnControl();
                break;
            // Arriving from the house, the shed click spot replaces the house one and the nav
            // speed is 60, against 25 on the shed side.
            case "House":
                Synovo.transform.position = fromHousePosition;
                fromHouseScaler.SetActive(true);
                houseClickSpot.SetActive(false);
                shedClickSpot.SetActive(true);
                // The agent is fetched when not yet cached so that setting its speed does not hit
                // a null reference.
                if (synovo.nav == null)
                {
                    synovo.nav = synovo.GetComponent<UnityEngine.AI.NavMeshAgent>();
                }
                synovo.nav.speed = 60;
                SetCorrectJug(false);
                manager.ClickSpot = inventoryClickFromHouse;
                walkUpTrigger.SetActive(false);
                walkDownTrigger.SetActive(true);
                ReturnControl();
                break;
            case "ShedInterior":
                //came from shed scene, return parallax camera to shed view
    
                walkUpTrigger.SetActive(true);
                walkDownTrigger.SetActive(false);

                // revert parallax camera and after a moment reset the root offsets
                Camera.main.transform.position = new Vector3(260, 250, -90);
                // Only the shed route resets all four pump objects; the house-side routes call
                // SetCorrectJug(false) alone.
                SetCorrectPumpAndJugState();
                tk2dParallaxCamera parallaxCam = Camera.main.GetComponent<tk2dParallaxCamera>();
                parallaxCam.enabled = false;
                StartCoroutine(DelaySettingRootOffsets());

                walkUpTrigger.SetActive(true);
                walkDownTrigger.SetActive(false);

                Synovo.transform.position = fromShedPosition;

                //reset Nav
                Synovo.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
                Synovo.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;

                //set speeds
                cursor.SetXboxCursorSpeed(70);

                fromShedScaler.SetActive(true);

                foreach (GameObject cam in myCameras)
                {
                    cam.GetComponent<Camera>().orthographicSize = 62;
                }

                ShedDoor.SetActive(true);
                tk2dSpriteAnimator anim = shedDoorAnimation.GetComponent<tk2dSpriteAnimator>();
                anim.Play("DoorOpen");

                Stump.SetActive(true);
                Stump.GetComponent<Collider>().enabled = true;
                // Hot spots appear only for mouse use; with a controller, the shed door input
                // pop-up is shown a little further down instead.
                if (cursor.FindIfControllerIsBeingUsed() == false)
                {
                    StumpHotSpot.SetActive(true);
                }

                houseClickSpot.SetActive(true);
                shedClickSpot.SetActive(false);
                shedDescription.SetActive(true);
                // Exactly one receiver description is enabled, chosen by whether the shed has
                // power.
                if (GameProgress.current.shedPowered == true)
                {
                    receiverWorkingDescription.SetActive(true);
                }
                else
                {
                    receiverDescription.SetActive(true);
                }

                //setting nav agent speed
                synovo.nav = Synovo.GetComponent<UnityEngine.AI.NavMeshAgent>();
                synovo.nav.speed = 25;

                ControllerMovement move = Synovo.GetComponent<ControllerMovement>();
                move.ChangeSpeed(25);

                if (cursor.FindIfControllerIsBeingUsed() == true)
                {
                    inputPopUpShedDoor.SetActive(true);
                }

                // Each listed layer's sprite takes desiredLayer as its sorting order, which
                // changes how those sprites stack against others in the shed-side view.
                foreach (GameObject layer in layersToMove)
                {
                    SpriteRenderer rend = layer.GetComponent<SpriteRenderer>();
                    rend.sortingOrder = desiredLayer;
                }

                // The camera stops following Synovo, so the parallax root alone fixes the view.
                CameraFollow followCam = Camera.main.GetComponent<CameraFollow>();
                followCam.followTarget = false;
                parallaxCam.rootPosition = new Vector3(64, 250, -89);

                parallaxCam.enabled = true;

                manager.ClickSpot = inventoryClickFromShed;
                cursor.SetXboxCursorToCentre();

                // Control comes back only after everything above is placed.
                ReturnControl();
                break;
        }

        //check if power has been turned on and if so play machine there
        if (GameProgress.current.shedPowered == true)
        {
            Animator animator = MachineParts.GetComponent<Animator>();
            animator.enabled = true;

            Animator bladeAnimator = RotatorBlades.GetComponent<Animator>();
            bladeAnimator.enabled = true;

            movingMachineDescription.SetActive(true);
            machineDescription.SetActive(false);

            Animator animator2 = shedMachine.GetComponent<Animator>();
            animator2.enabled = true;

            machinePoweredNoise.SetActive(true);
        }
        // play door opening when shed door is opened in shed
        if (GameProgress.current.shedDoorUnLocked == true)
        {
            tk2dSpriteAnimator anim2 = shedDoorAnimation.GetComponent<tk2dSpriteAnimator>();
            anim2.Play("DoorOpen");

            inputPopUpShedDoor.SetActive(true);
        }
        // if player has used poker set things correctly
        if (GameProgress.current.usedPoker == true)
        {
            Stump.SetActive(false);

            pumpHandleFinished.SetActive(true);
            PumpNeedingWaterJug.SetActive(false);
        }
    }

    /// <summary>
    /// All four pump objects are switched off first, then switched on from the flags. Example:
    /// pumpHasWaterJug true with broken and fixed false enables only PumpInteractToBreak and
    /// pumpHandle. The flags are not mutually exclusive, so more than one can end up active, such
    /// as needing-jug and broken together when no jug is held but pumpBroken is set.
    /// </summary>
    public void SetCorrectPumpAndJugState()
    {
        PumpBroken.SetActive(false);
        PumpFinished.SetActive(false);
        PumpInteractToBreak.SetActive(false);
        PumpNeedingWaterJug.SetActive(false);

        if (GameProgress.current.pumpHasWaterJug == false && GameProgress.current.pumpFixed == false)
        {
            //pump needing water jug
            PumpNeedingWaterJug.SetActive(true);
            PumpNeedingWaterJug.GetComponent<Collider>().enabled = true;
        }

        if (GameProgress.current.pumpHasWaterJug == true && GameProgress.current.pumpBroken == false && GameProgress.current.pumpFixed == false)
        {
            //need to break
            PumpInteractToBreak.SetActive(true);
            PumpInteractToBreak.GetComponent<Collider>().enabled = true;
            pumpHandle.SetActive(true);
        }

        if (GameProgress.current.pumpBroken == true)
        {
            //need to fix
            pumpHandleStuck.SetActive(true);
            PumpBroken.SetActive(true);
            PumpBroken.GetComponent<Collider>().enabled = true;
        }

        if (GameProgress.current.pumpFixed == true)
        {
            pumpHandleFinished.SetActive(true);
            PumpFinished.SetActive(true);
            PumpFinished.GetComponent<Collider>().enabled = true;
        }

        // Covers both pre-broken states, so the plain handle also shows while the pump still needs
        // the jug.
        if (GameProgress.current.pumpBroken == false && GameProgress.current.pumpFixed == false)
        {
            pumpHandle.SetActive(true);
        }

        // Passing true also tags the jug, enables its hot spot and pop-up, and turns its collider
        // on when it is waiting to be collected.
        SetCorrectJug(true);
    }

    /// <summary>
    /// With changeTag false, as on the house-side arrivals, the jug can be shown but is not tagged
    /// or made clickable by the collection branch.
    /// </summary>
    public void SetCorrectJug(bool changeTag)
    {
        // The collider starts off and is turned on again only when the jug sits at the pump or,
        // with changeTag, is waiting to be collected.
        waterJug.GetComponent<Collider>().enabled = false;

        //set pump handle right
        if (GameProgress.current.pumpBroken == false && GameProgress.current.pumpFixed == false)
        {
            pumpHandle.SetActive(true);
        }
        else if (GameProgress.current.pumpFixed == true)
        {
            pumpHandle.SetActive(false);
            pumpHandleStuck.SetActive(false);
            pumpHandleFinished.SetActive(true);
        }
        else
        {
            pumpHandleStuck.SetActive(true);
        }

        //set water jug if the pump has one
        if (GameProgress.current.pumpHasWaterJug == true)
        {
            waterJug.SetActive(true);
            waterJug.GetComponent<Collider>().enabled = true;
            waterJug.GetComponent<ItemPickUp>().hoverSpot.SetActive(false);
        }

        //if pump is fixed but water jug is still in shed move there
        if (GameProgress.current.pumpFixed == true && GameProgress.current.hasWater == false && GameProgress.current.arthurMachineHasWater == false)
        {
            waterJug.GetComponent<ItemPickUp>().hoverSpot.SetActive(true);
            pumpHandle.SetActive(false);
            pumpHandleStuck.SetActive(false);
            pumpHandleFinished.SetActive(true);
            waterJug.SetActive(true);

            SpriteRenderer sprite = waterJug.GetComponent<SpriteRenderer>();
            sprite.sprite = sprite_waterJug;

            if (changeTag)
            {
                waterJug.transform.tag = "Jug";
                //switch on hot spot if need be
                if (cursor.FindIfControllerIsBeingUsed() == false)
                {
                    waterJugHotSpot.SetActive(true);
                }

                waterJugInputPopUp.SetActive(true);
                waterJug.GetComponent<Collider>().enabled = true;
            }
        }
    }

    /// <summary>
    /// Used on the house side. The jug collider stays off, and when the jug is at the pump it is
    /// shown with its hot spot hidden for mouse users; with a controller the hot spot is left
    /// unchanged.
    /// </summary>
    public void UpAtHouseJug()
    {
        waterJug.GetComponent<Collider>().enabled = false;
        if (GameProgress.current.pumpHasWaterJug == true)
        {
            waterJug.SetActive(true);
            if (cursor.FindIfControllerIsBeingUsed() == false)
            {
                waterJugHotSpot.SetActive(false);
            }
        }
    }

    System.Collections.IEnumerator DelaySettingRootOffsets()
    {
        // Even this tiny wait resumes no earlier than a later frame, so the root is rewritten
        // after the branch re-enabled the parallax camera.
        yield return new WaitForSeconds(0.0001f);
        tk2dParallaxCamera root = Camera.main.GetComponent<tk2dParallaxCamera>();
        root.rootPosition = new Vector3(64, 250, -89);
    }

    /// <summary>
    /// Unfreezes ControllerMovement, then enables one movement scheme: stick movement with the
    /// cursor hidden for a controller, or click-to-move with the cursor and hot spots shown for a
    /// mouse.
    /// </summary>
    public void ReturnControl()
    {
        CursorManager cursor = Camera.main.GetComponent<CursorManager>();
        CameraInputChecker cam = Camera.main.GetComponent<CameraInputChecker>();

        ControllerMovement move = Synovo.GetComponent<ControllerMovement>();
        move.inputFrozen = false;
        move.autoAnimate = false;

        if (cursor.FindIfControllerIsBeingUsed() == true)
        {
            //update nav agent
            Synovo.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
            Synovo.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;

            // Click movement is switched off so it and stick movement do not both drive Synovo.
            SynovoBigWorldMovement click = Synovo.GetComponent<SynovoBigWorldMovement>();
            click.enabled = false;

            move.inputFrozen = false;
            move.autoAnimate = false;
            move.enabled = true;
            cursor.HideCursor = true;
        }
        else
        {
            cam.UnFreezePlayer();
            cam.UnFreezePlayerInput();
            cam.ReturnAnimationControl();
            SynovoBigWorldMovement click = Synovo.GetComponent<SynovoBigWorldMovement>();
            // The click target is reset to where Synovo stands, so click movement starts without
            // an old destination.
            Synovo.GetComponent<SynovoBigWorldMovement>().endDestination = Synovo.transform.position;
            click.enabled = true;
            cursor.enabled = true;
            cam.enabled = true;
            cursor.HideCursor = false;
            cursor.ShowHotSpots();
        }

        // The inventory prompt is shown in both input modes.
        cursor.ShowInventoryY(true);
    }
}
