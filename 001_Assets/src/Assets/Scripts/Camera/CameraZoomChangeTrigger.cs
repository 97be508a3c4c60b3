/*
 * When the player enters this trigger, or clicks it and then walks within 5 units of a set point,
 * MoveIt applies a configurable set of scene changes. These cover camera bounds and follow mode,
 * an instant or gradual orthographic size change mirrored on up to six extra cameras, a smooth
 * camera move, player speed or position, object activation, cursor settings and a named scene
 * event. Update then steps any gradual zoom each frame and hands input back when it ends, while
 * the MoveCamera coroutine eases the position. CameraFollow.currentZoomChanger records the last
 * trigger entered, so entering a new one stops the previous one through StopControl.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;


public class CameraZoomChangeTrigger : MonoBehaviour {

    /// <summary>
    /// Duration in seconds of the MoveCamera ease; elapsed time is summed from Time.deltaTime and
    /// divided by this value.
    /// </summary>
    public float lengthOfCameraMove=3f;
    /// <summary>
    /// Either gradual flag makes MoveIt set zooming and skip the instant camera snap; when both are
    /// set, Update runs only the zoom-in branch because it is tested first.
    /// </summary>
    public bool gradualZoomOut = false;
    public bool gradualZoomIn = false;
    public bool adjustParametersOfCamera = false;
    public bool adjustPlayerSpeed = false;
    public float desiredPlayerSpeed;
    /// <summary>
    /// Copied into CameraFollow's top, bottom, left and right by MoveIt when
    /// adjustParametersOfCamera is set.
    /// </summary>
    public float top = 0;
    public float bottom = 0;
    public float right = 0;
    public float left = 0;
    /// <summary>
    /// Orthographic size change per second for gradual zooms; with 0 the size never moves and
    /// Update never reaches the branch that ends the zoom.
    /// </summary>
    public float zoomSpeed = 0;
    /// <summary>
    /// Target orthographic size for the main camera and every assigned extra camera; the final snap
    /// in Update uses it exactly, so any overshoot from the last frame step is removed.
    /// </summary>
    public int desiredCameraSize = 0;
    public bool moveCameraToDesiredPosition=false;
    public float cameraMoveSpeed;
    public Vector3 desiredCameraPosition;
    /// <summary>
    /// MoveIt writes this straight into CameraFollow.followTarget, so false stops the camera
    /// following the player rather than leaving following unchanged.
    /// </summary>
    public bool followingPlayerAfter = false;
    public bool movePlayer = false;
    /// <summary>
    /// Chooses the Scaler's active state on the instant path: false deactivates it and true
    /// activates it, so Scaler must be assigned whenever that path runs.
    /// </summary>
    public bool realTimeScalerNeeded = false;
    public bool swapScaler = false;
    public GameObject newScaler;
    public bool moveTarget = false;
    public bool changeWalkSpot = false;
    public GameObject Scaler;
    public Vector3 desiredPlayerPos;
    public Vector3 desiredPlayerSize;
    public bool moveCameraGradual = false;
    public GameObject target;
    public Vector3 desiredTargetPos;
    public GameObject newWalkSpot;
    public string cursorText;
    /// <summary>
    /// When set, entering the trigger does nothing until ClickedOn has been called; the player is
    /// then sent to desiredWalkToPosition.
    /// </summary>
    public bool requiresClick = false;
    /// <summary>
    /// Set by ClickedOn and cleared once MoveIt has run, whether from Update's proximity check or
    /// from OnTriggerEnter, so one click fires the trigger once.
    /// </summary>
    bool clickedOn = false;
    /// <summary>
    /// True while a gradual zoom is running; Update leaves the sizes alone until MoveIt sets it,
    /// and StopControl or a partner trigger can clear it mid-zoom.
    /// </summary>
    public bool zooming = false;
    /// <summary>
    /// When set, MoveIt clears the partner trigger's zooming flag and skips the whole instant
    /// branch: position snap, sizes, parallax reset, scaler and player and target moves.
    /// </summary>
    public bool partnered = false;
    public GameObject partner;
    /// <summary>
    /// Optional extra cameras whose orthographic size changes in step with the main camera;
    /// unassigned slots are skipped by the checks before each use.
    /// </summary>
    public GameObject otherCamera1;
    public GameObject otherCamera2;
    public GameObject otherCamera3;
    public GameObject otherCamera4;
    public GameObject otherCamera5;
    public GameObject otherCamera6;
    public bool resetParrallax = false;
    public bool changeLayer = false;
    public int layerToChangeTo;
    public GameObject inventory;
    public Vector3 desiredWalkToPosition;
    public GameObject player;
    public bool turnObjectsOff = false;
    public bool turnObjectsOn = false;
    public GameObject[] objectsToTurnOff;
    public GameObject[] objectsToTurnOn;
    public GameObject hotSpotToTurnOn;



    bool tooLateToCancel = false;

    /// <summary>
    /// Applied to CursorManager's cursor and cursor-text offsets only at the end of a gradual
    /// zoom-in, with resetCursorOffSets set and a controller in use.
    /// </summary>
    public int xboxControllerOffSetX;
    public int xboxControllerOffSetY;
    public int xboxControllerTextOffSetX;
    public int xboxControllerTextOffSetY;
    /// <summary>
    /// Passed to SetXboxJoyStickMinAndMax in the order cursor min, cursor max, input min, input
    /// max.
    /// </summary>
    public int cursorMaxHeight;
    public int cursorMinHeight;
    public int inputMaxHeight;
    public int inputMinHeight;
    public bool resetCursorOffSets = false;
    public bool changeInventoryClickArea = false;
    public GameObject newClickArea;
    public bool disableColliderOnEnter = false;

    /// <summary>
    /// Selects a scene-manager call in CheckCases after every MoveIt; any other value, including
    /// empty or null, calls nothing.
    /// </summary>
    public string Case;
    public GameObject sceneManager;

    CursorManager cursor;
    public bool directPlayerSomewhere = false;
    public Vector3 crossedOverPosition;

    /// <summary>
    /// With takeControlAway, control is normally returned at the end of a zoom; keepFrozen
    /// suppresses that, and at the end of MoveCamera it actively freezes input.
    /// </summary>
    public bool keepFrozen=false;
    public bool takeControlAway = false;
    public bool keepInventoryDuringZoom = false;

    public bool changeCursorTextOffSet = false;
    public float xCursorOffSet;
    public float yCursorOffSet;
    public GameObject cursorTextHolder;

    public bool setXboxMinAndMax;

    public bool changeCursorSpeed;
    public int newSpeed;
    // Use this for initialization
    void Start () {
        // The cursor manager is read from the main camera once here; MoveIt fetches it again on
        // the zoom-in path.
        cursor = Camera.main.GetComponent<CursorManager>();

        // A trigger with moveCameraGradual already set starts its camera move as soon as it
        // starts, without the player entering it.
        if (this.moveCameraGradual)
        {
            StartCoroutine(MoveCamera());
        }
    }

    /// <summary>
    /// When requiresClick is set, sends the given player walking to desiredWalkToPosition without a
    /// raycast and remembers the click so Update can fire the trigger on arrival; otherwise the
    /// call is ignored.
    /// </summary>
    public void ClickedOn(GameObject player)
    {
        if (this.requiresClick)
        {
            SynovoBigWorldMovement bigWorld = player.GetComponent<SynovoBigWorldMovement>();
            bigWorld.SetDistinationWithoutRay(desiredWalkToPosition);
            this.player = player;
            clickedOn = true;
        }

    }

    // Update is called once per frame
    void Update () {

        // Fires the trigger once the clicked player is within 5 units of the walk target: a player
        // stopping 4 units away counts as arrived, one stopping at 6 does not. Clearing clickedOn
        // afterwards stops it firing again next frame.
        if (this.clickedOn && Vector3.Distance(this.player.transform.position,desiredWalkToPosition)<5f)
        {
            this.MoveIt(this.player);
            clickedOn = false;
        }

        // A gradual zoom steps the size by zoomSpeed times the frame time until it passes the
        // target, then snaps. For example, from 10 to desiredCameraSize 6 with zoomSpeed 2 it
        // takes about two seconds, and a last step ending at 5.98 is corrected to 6 on the next
        // frame.
        if(this.zooming==true)
        {
            if(gradualZoomIn==true)
            {
                if(Camera.main.orthographicSize>desiredCameraSize)
                {
                    Camera.main.orthographicSize -= zoomSpeed * Time.deltaTime;

                    if (otherCamera1)
                        otherCamera1.GetComponent<Camera>().orthographicSize -= zoomSpeed * Time.deltaTime;
                    if (otherCamera2)
                        otherCamera2.GetComponent<Camera>().orthographicSize -= zoomSpeed * Time.deltaTime;
                    if (otherCamera3)
                        otherCamera3.GetComponent<Camera>().orthographicSize -= zoomSpeed * Time.deltaTime;
                    if (otherCamera4)
                        otherCamera4.GetComponent<Camera>().orthographicSize -= zoomSpeed * Time.deltaTime;
                    if (otherCamera5)
                        otherCamera5.GetComponent<Camera>().orthographicSize -= zoomSpeed * Time.deltaTime;
                    if (otherCamera6)
                        otherCamera6.GetComponent<Camera>().orthographicSize -= zoomSpeed * Time.deltaTime;

                }
                else
                {
                    // Control is handed back only when this trigger took it away and is not meant
                    // to keep the player frozen; a controller re-enables ControllerMovement,
                    // otherwise the cursor is shown and CameraInputChecker unfreezes input.
                    if (keepFrozen == false && takeControlAway == true)
                    {


                        if (cursor.FindIfControllerIsBeingUsed() == false)
                        {
                            cursor.HideCursor = false;

                            CameraInputChecker input = Camera.main.GetComponent<CameraInputChecker>();

                            input.UnFreezePlayerInput();
                        }
                        else
                        {
                            ControllerMovement controller = player.GetComponent<ControllerMovement>();
                            controller.inputFrozen = false;
                            controller.autoAnimate = false;
                            controller.enabled = true;
                        }
                        cursor.ShowHotSpots();
                        cursor.ShowInventoryY(true);
                    }
                        // Ends the zoom and removes any overshoot by setting every camera to the
                        // exact target size.
                        zooming = false;
                        Camera.main.orthographicSize = desiredCameraSize;
                        

                        if (otherCamera1)
                            otherCamera1.GetComponent<Camera>().orthographicSize = desiredCameraSize;
                        if (otherCamera2)
                            otherCamera2.GetComponent<Camera>().orthographicSize = desiredCameraSize;
                        if (otherCamera3)
                            otherCamera3.GetComponent<Camera>().orthographicSize = desiredCameraSize;
                        if (otherCamera4)
                            otherCamera4.GetComponent<Camera>().orthographicSize = desiredCameraSize;
                        if (otherCamera5)
                            otherCamera5.GetComponent<Camera>().orthographicSize = desiredCameraSize;
                        if (otherCamera6)
                            otherCamera6.GetComponent<Camera>().orthographicSize = desiredCameraSize;


                        if (resetCursorOffSets == true)
                        {
                            cursor.SetXboxJoyStickMinAndMax(cursorMinHeight, cursorMaxHeight, inputMinHeight, inputMaxHeight);

                            // Offsets are replaced only for controller users; mouse users keep
                            // their current offsets.
                            if (cursor.FindIfControllerIsBeingUsed() == true)
                            {

                                cursor.cursorOffSetx = xboxControllerOffSetX;
                                cursor.cursorOffSety = xboxControllerOffSetY;
                                cursor.cursorTextOffsetx = xboxControllerTextOffSetX;
                                cursor.cursorTextOffsety = xboxControllerTextOffSetY;
                                
                            }
                        }

                    // Applies the joystick limits independently of resetCursorOffSets, so with
                    // both flags set SetXboxJoyStickMinAndMax runs twice with the same values.
                    if (setXboxMinAndMax == true)
                    {
                        cursor.SetXboxJoyStickMinAndMax(cursorMinHeight, cursorMaxHeight, inputMinHeight, inputMaxHeight);
                    }
                }
            }
            else if(gradualZoomOut==true)
            {
                // Grows the size until it is no longer below the target, then snaps, like the
                // zoom-in branch.
                if(Camera.main.orthographicSize<desiredCameraSize)
                {
                    Camera.main.orthographicSize +=zoomSpeed * Time.deltaTime;
                    if (otherCamera1)
                        otherCamera1.GetComponent<Camera>().orthographicSize += zoomSpeed * Time.deltaTime;
                    if (otherCamera2)
                        otherCamera2.GetComponent<Camera>().orthographicSize += zoomSpeed * Time.deltaTime;
                    if (otherCamera3)
                        otherCamera3.GetComponent<Camera>().orthographicSize += zoomSpeed * Time.deltaTime;
                    if (otherCamera4)
                        otherCamera4.GetComponent<Camera>().orthographicSize += zoomSpeed * Time.deltaTime;
                    if (otherCamera5)
                        otherCamera5.GetComponent<Camera>().orthographicSize += zoomSpeed * Time.deltaTime;
                    if (otherCamera6)
                        otherCamera6.GetComponent<Camera>().orthographicSize += zoomSpeed * Time.deltaTime;
                }
                else
                {
                    if (keepFrozen == false && takeControlAway == true)
                    {

                        // Same hand-back as the zoom-in branch, except the mouse path also calls
                        // UnFreezePlayer, and no cursor offsets are changed afterwards.
                        if (cursor.FindIfControllerIsBeingUsed() == true)
                        {
                            ControllerMovement controller = player.GetComponent<ControllerMovement>();
                            controller.inputFrozen = false;
                            controller.autoAnimate = false;
                            controller.enabled = true;

                        }
                        else
                        {
                            cursor.HideCursor = false;

                            CameraInputChecker input = Camera.main.GetComponent<CameraInputChecker>();

                            input.UnFreezePlayerInput();
                            input.UnFreezePlayer();
                        }
                        cursor.ShowHotSpots();
                        cursor.ShowInventoryY(true);
                    }
                        zooming = false;
                        Camera.main.orthographicSize = desiredCameraSize;
                        if (otherCamera1)
                            otherCamera1.GetComponent<Camera>().orthographicSize = desiredCameraSize;
                        if (otherCamera2)
                            otherCamera2.GetComponent<Camera>().orthographicSize = desiredCameraSize;
                        if (otherCamera3)
                            otherCamera3.GetComponent<Camera>().orthographicSize = desiredCameraSize;
                        if (otherCamera4)
                            otherCamera4.GetComponent<Camera>().orthographicSize = desiredCameraSize;
                        if (otherCamera5)
                            otherCamera5.GetComponent<Camera>().orthographicSize = desiredCameraSize;
                        if (otherCamera6)
                            otherCamera6.GetComponent<Camera>().orthographicSize = desiredCameraSize;

                        if (resetCursorOffSets == true)
                        {
                            cursor.SetXboxJoyStickMinAndMax(cursorMinHeight, cursorMaxHeight, inputMinHeight, inputMaxHeight);
                        }

                        if (setXboxMinAndMax == true)
                        {
                            cursor.SetXboxJoyStickMinAndMax(cursorMinHeight, cursorMaxHeight, inputMinHeight, inputMaxHeight);
                        }
                }
            }
        }
	}

    /// <summary>
    /// Applies this trigger's configuration in a fixed order. It takes control, starts any gradual
    /// zoom, sets camera follow and bounds, starts any camera move, adjusts the player and switches
    /// objects. It then either defers to a partner or applies the instant snap, then makes cursor,
    /// scaler and inventory changes, and finally runs the named scene event.
    /// </summary>
    void MoveIt(GameObject player)
    {
        // Control is taken before anything moves; Update or MoveCamera gives it back later unless
        // keepFrozen is set.
        if (takeControlAway == true)
        {
            cursor.HideCursor = true;
            if (cursor.FindIfControllerIsBeingUsed() == true)
            {
                ControllerMovement controller = player.GetComponent<ControllerMovement>();
                controller.inputFrozen = true;
                controller.autoAnimate = true;
            }
            else
            {
                CameraInputChecker input = Camera.main.GetComponent<CameraInputChecker>();

                input.FreezePlayerInput();
            }
        }
        // Setting zooming here only starts the gradual zoom; the size actually changes frame by
        // frame in Update.
        if (this.gradualZoomIn == true)
        {
            cursor = Camera.main.GetComponent<CursorManager>();
            if (cursor.FindIfControllerIsBeingUsed() == true && takeControlAway == true)
            {
                cursor.HideCursor = true;
                cursor.HideHotSpots();

                // A controller user with directPlayerSomewhere is walked automatically to
                // crossedOverPosition while input stays frozen.
                if (cursor.FindIfControllerIsBeingUsed() == true && directPlayerSomewhere == true)
                {
                    ControllerMovement controller = player.GetComponent<ControllerMovement>();
                    controller.inputFrozen = true;
                    controller.autoAnimate = true;
                    controller.SetCustomDestination(crossedOverPosition);
                    cursor.HideInventoryY(true);
                }
                else
                {
                    CameraInputChecker input = Camera.main.GetComponent<CameraInputChecker>();

                    input.FreezePlayerInput();
                    cursor.HideInventoryY(true);
                }
            }

            zooming = true;
        }
        if (this.gradualZoomOut == true)
        {
            if (cursor.FindIfControllerIsBeingUsed() == true && takeControlAway == true)
            {
                cursor.HideCursor = true;
                cursor.HideInventoryY(true);
                cursor.HideHotSpots();

                if (cursor.FindIfControllerIsBeingUsed() == false)
                {
                    CameraInputChecker input = Camera.main.GetComponent<CameraInputChecker>();

                    input.FreezePlayerInput();
                }
            }

            zooming = true;
        }

        // followTarget is overwritten on every run, so each trigger decides whether the camera
        // follows the player afterwards.
        CameraFollow cameraFollower = Camera.main.GetComponent<CameraFollow>();

        if(followingPlayerAfter==true)
        {
            cameraFollower.followTarget = true;
        }
        else
        {
            cameraFollower.followTarget = false;

        }

        // Any bump move the camera is doing is stopped so it does not compete with this trigger's
        // camera changes.
        if(cameraFollower.currentBumper!=null)
        {
            CameraBumpMove bump = cameraFollower.currentBumper.GetComponent<CameraBumpMove>();
            bump.StopMoving();
        }

        if(this.adjustParametersOfCamera==true)
        {           

            CameraFollow cameraF = Camera.main.GetComponent<CameraFollow>();
            cameraF.top = this.top;
            cameraF.bottom = this.bottom;
            cameraF.left = this.left;
            cameraF.right = this.right;

        }

        // moveCameraGradual stays set while the move runs and is cleared by MoveCamera when it
        // finishes.
        if(this.moveCameraToDesiredPosition==true)
        {

            this.moveCameraGradual = true;
              StartCoroutine("MoveCamera");
        }

        if(adjustPlayerSpeed==true)
        {
            // Requires a NavMeshAgent on the player object.
            NavMeshAgent playerAgent = player.GetComponent<NavMeshAgent>();
            playerAgent.speed = desiredPlayerSpeed;
        }
        // These objects are turned off here, and again when MoveCamera finishes if a camera move
        // runs.
        if(turnObjectsOff==true)
        {
            for(int i=0; i< objectsToTurnOff.Length; i++)
            {
                objectsToTurnOff[i].SetActive(false);                  

            }
        }
        // The single hot spot is activated only for mouse users.
        if(hotSpotToTurnOn != null && cursor.FindIfControllerIsBeingUsed()==false)
        {
            hotSpotToTurnOn.SetActive(true);
        }
        if(turnObjectsOn==true)
        {
            for (int i = 0; i < objectsToTurnOn.Length; i++)
            {
                objectsToTurnOn[i].SetActive(true);
              

            }
        }
        if(partnered==true)
        {
            CameraZoomChangeTrigger partner = this.partner.GetComponent<CameraZoomChangeTrigger>();
            partner.zooming = false;
        }
        else
        {
            // Without a gradual zoom, the camera jumps straight to desiredCameraPosition and every
            // camera to desiredCameraSize in the same frame.
            if (gradualZoomOut == false && gradualZoomIn == false)
            {
                Camera.main.transform.position = desiredCameraPosition;
                if (changeCursorTextOffSet == true)
                {
                    cursorTextHolder.GetComponent<CursorText>().xOffSet = xCursorOffSet;
                    cursorTextHolder.GetComponent<CursorText>().yOffSet = yCursorOffSet;
                }
                Camera.main.orthographicSize = desiredCameraSize;

                if (otherCamera1)
                    otherCamera1.GetComponent<Camera>().orthographicSize = desiredCameraSize;
                if (otherCamera2)
                    otherCamera2.GetComponent<Camera>().orthographicSize = desiredCameraSize;
                if (otherCamera3)
                    otherCamera3.GetComponent<Camera>().orthographicSize = desiredCameraSize;
                if (otherCamera4)
                    otherCamera4.GetComponent<Camera>().orthographicSize = desiredCameraSize;
                if (otherCamera5)
                    otherCamera5.GetComponent<Camera>().orthographicSize = desiredCameraSize;
                if (otherCamera6)
                    otherCamera6.GetComponent<Camera>().orthographicSize = desiredCameraSize;

                if (resetParrallax == true)
                {
                    tk2dParallaxCamera resetP = Camera.main.GetComponent<tk2dParallaxCamera>();
                    resetP.ResetOffsets();
                }

                if (realTimeScalerNeeded == false)
                {
                    Scaler.SetActive(false);
                }

                if (realTimeScalerNeeded == true)
                {
                    Scaler.SetActive(true);
                }

                if (movePlayer == true)
                {
                    NavMeshAgent agent = player.GetComponent<NavMeshAgent>();


                    // The agent is disabled while the transform is set and scaled, then
                    // re-enabled, so the player is placed directly at desiredPlayerPos rather than
                    // being held by the agent at its old nav-mesh position.
                    agent.enabled = false;
                    player.transform.position = this.desiredPlayerPos;
                    player.transform.localScale = desiredPlayerSize;
                    agent.enabled = true;
                }

                if (moveTarget == true)
                {
                    target.transform.position = desiredTargetPos;
                }

                clickedOn = false;
            }
        }

        if (resetCursorOffSets == true)
        {
            cursor.SetXboxJoyStickMinAndMax(cursorMinHeight, cursorMaxHeight, inputMinHeight, inputMaxHeight);
        }

        // Scaler must also be assigned here, since it is turned off before newScaler is turned on.
        if(swapScaler == true)
        {
            Scaler.SetActive(false);
            newScaler.SetActive(true);
        }

        if(changeInventoryClickArea == true)
        {
            InventoryManager inven = inventory.GetComponent<InventoryManager>();
            inven.ClickSpot = newClickArea;
        }
        if(changeCursorSpeed==true)
        {
            cursor.SetXboxCursorSpeed(newSpeed);
        }

      

        // The scene event runs last, after every camera and object change above has been applied.
        CheckCases();

    }

    /// <summary>
    /// Eases the main camera from where it is when the coroutine starts to desiredCameraPosition
    /// over lengthOfCameraMove seconds, then handles control and object switching.
    /// </summary>
    IEnumerator MoveCamera()
    {
        float elapsedTime = 0;
        Vector3 startPos = Camera.main.transform.position;


        while (elapsedTime <= this.lengthOfCameraMove)
        {
            elapsedTime += Time.deltaTime;
            // SmoothStep turns linear progress into an ease-in-out. With lengthOfCameraMove 3, at
            // 1.5 seconds t is 0.5 and the camera is halfway; at 0.75 seconds t is 0.25 and
            // SmoothStep gives about 0.156.
            Camera.main.transform.position = Vector3.Lerp(startPos, desiredCameraPosition, Mathf.SmoothStep(0f, 1f, elapsedTime / this.lengthOfCameraMove));
            yield return null;
        }
        // The loop ends on a frame where progress has just passed 1, so the final position is set
        // exactly.
        Camera.main.transform.position = desiredCameraPosition;
        if (changeCursorTextOffSet == true)
        {
            cursorTextHolder.GetComponent<CursorText>().xOffSet = xCursorOffSet;
            cursorTextHolder.GetComponent<CursorText>().yOffSet = yCursorOffSet;
        }

        // Unlike the end of a zoom, only the inventory is shown again here; cursor and movement
        // input are not restored in this branch.
        if (keepFrozen == false && takeControlAway == true)
        {

            cursor.ShowInventoryY(true);
        }

        else if (keepFrozen == true)
        {
            if (cursor.FindIfControllerIsBeingUsed() == true)
            {
                ControllerMovement controller = player.GetComponent<ControllerMovement>();
                controller.inputFrozen = true;
            }
            else
            {
                CameraInputChecker input = Camera.main.GetComponent<CameraInputChecker>();
                input.FreezePlayerInput();
                // Besides freezing input, the input checker and the player's click movement
                // component are disabled, so both stay off until something re-enables them.
                input.enabled = false;

                SynovoBigWorldMovement synovo = player.GetComponent<SynovoBigWorldMovement>();
                synovo.enabled=false;


            }
        }
         moveCameraGradual = false;
        StopCoroutine("MoveCamera");

        if (turnObjectsOff == true)
        {
            foreach (GameObject thing in objectsToTurnOff)
            {
                thing.SetActive(false);
                

            }
        }
    }

    /// <summary>
    /// Runs a scene-specific action on sceneManager, chosen by Case; sceneManager must carry the
    /// matching manager component.
    /// </summary>
    void CheckCases()
    {
        switch (Case)
        {
            case "MeetMerr":
                MerrAreaSceneManager mManager = sceneManager.GetComponent<MerrAreaSceneManager>();
                mManager.MeetMerr();
                break;
            case "MeetBugsy":
                BugsyAreaSceneManager bManager = sceneManager.GetComponent<BugsyAreaSceneManager>();
                bManager.MetBugsy();
                break;
            case "SeeMerrLeave":
                MerrAreaSceneManager mManager2 = sceneManager.GetComponent<MerrAreaSceneManager>();
                mManager2.SeeMerrLeavingShrine();
                break;
        }
        
    }
    
    /// <summary>
    /// Cancels this trigger's pending click and running zoom; called when the player enters another
    /// trigger while this one is recorded as current.
    /// </summary>
    public void StopControl()
    {
        this.zooming = false;
        this.clickedOn = false;
        this.moveCameraGradual = false;
    }

    /// <summary>
    /// Only objects tagged Player count; the entering object becomes this trigger's player.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            player = other.gameObject;
            // A click-gated trigger fires here if the player enters after clicking but before
            // Update saw them within 5 units.
            if (requiresClick == true && clickedOn == true)
            {
                MoveIt(other.gameObject);
                clickedOn = false;
            }
            if (requiresClick == false)
            {
                MoveIt(other.gameObject);
            }
            // Runs on every Player entry, including a click-gated trigger that was not clicked, so
            // entering still stops bumps and replaces the current zoom changer.
            CameraFollow cameraF = Camera.main.GetComponent<CameraFollow>();

            if(cameraF.currentBumper !=null)
            {
                CameraBumpMove bump = cameraF.currentBumper.GetComponent<CameraBumpMove>();
                bump.StopMoving();
            }
            if(cameraF.currentZoomChanger!=null)
            {
                CameraZoomChangeTrigger cTrigger = cameraF.currentZoomChanger.GetComponent<CameraZoomChangeTrigger>();
                // Skips this trigger itself, so re-entering it does not cancel its own zoom.
                if(cTrigger && cTrigger != this)
                cTrigger.StopControl();
            }

            cameraF.currentZoomChanger = this.gameObject;

            // Disabling the collider makes this a one-shot trigger.
            if(disableColliderOnEnter==true)
            {
                this.GetComponent<Collider>().enabled=false;
            }
        }

    }
}
