/*
 * Scripts a walk from one area to another. ClickedOn arms it. The player then walks to
 * startPosition and is led to endPosition while player scale and camera zoom ease toward target
 * values. Finally, scene objects are swapped and this object deactivates itself. Update runs two
 * phases, guarded by clickedOn and transition. The first phase locks input once the player is
 * within 20 units of startPosition and hands over to the second at 5 units. scaleDown and scaleUp
 * pick the direction of scaling and zoom and the finishing steps that run. A click elsewhere
 * before the lock-in cancels the approach.
 */
using UnityEngine;
using System.Collections;
using Assets.Scripts.Utils;
using Zenject;

public class MoveArea : MonoBehaviour
{
    public Texture2D arrow;
    public bool clickedOn;
    public Vector3 startPosition;
    public Vector3 endPosition;
    public bool scaleUp;
    public bool scaleDown;
    public float desiredScale;
    public float scaleSpeed;
    public GameObject oldScaler;
    public GameObject newScaler;
    public GameObject otherMover;
    public GameObject player;
    RaycastHit hit;
    /// <summary>
    /// Becomes true at the 20-unit lock-in. After that, CheckClickState can no longer cancel, and
    /// the freeze-and-animate block does not repeat.
    /// </summary>
    bool tooLateToCancel;
    public string animationToPlay;
    public bool transition;
    /// <summary>
    /// Assigned in ClickedOn, not Start, so Update relies on ClickedOn having run before clickedOn
    /// or transition is set.
    /// </summary>
    CameraInputChecker myCamera;

    public GameObject barrierToMove;
    public GameObject houseLayer;
    public GameObject foregroundLayer;
    public GameObject machineLayer;
    public GameObject rotorBlades;
    /// <summary>
    /// Written to the sorting order of machineLayer and rotorBlades, not to a sorting layer.
    /// </summary>
    public int desiredSortingLayer;
    /// <summary>
    /// An int compared against the float orthographicSize; the clamps below make the exact equality
    /// test reachable.
    /// </summary>
    public int desiredCameraSize;
    public float zoomSpeed;
    public int cameraMoveSpeed;
    public GameObject[] parallaxCameras;
    public int speedToSetPlayerTo;
    /// <summary>
    /// Also assigned in ClickedOn; it supplies the ControllerMovement used on the controller paths.
    /// </summary>
    SynovoBigWorldMovement synovo;

    public GameObject[] objectsToActivate;
    public GameObject[] objectsToDeActivate;

    public bool StopCameraFollowingPlayer;
    public Vector3 desiredCameraPosition;

    public GameObject sceneManager;
    public GameObject inventory;
    public GameObject stump;
    public GameObject stumpHotSpot;
    public GameObject hammer;
    public GameObject hammerHotSpot;
    public bool changeInventoryClicker;
    public GameObject newClickArea;
    public bool usingLily;
    public GameObject shadow;

    bool calledAnimation;

    [Inject]
    private InputWrapper _inputWrapper;

    CursorManager cursor;
    public GameObject otherTrigger;

    public bool delayTexturePop;

    /// <summary>
    /// When set, the player is hidden and this object is shown until AnimationEndPlayerSpawn swaps
    /// them back after 3.1 seconds.
    /// </summary>
    public GameObject AnimationToPlay;

    // Use this for initialization
    void Start ()
    {
        // This is the field. Several blocks below declare a local variable with the same name that
        // hides it, which is why later calls write this.cursor.
        cursor = Camera.main.GetComponent<CursorManager>();
    }
	
	// Update is called once per frame
	void Update ()
    
    {
        // Approach phase: runs every frame from ClickedOn until the player reaches startPosition
        // or a click elsewhere cancels.
        if (clickedOn)
        {
            if (!tooLateToCancel)
            {
                
                // Inside 20 units, input is frozen and a walk animation is forced once. Outside
                // that radius the move can still be cancelled.
                if (Vector3.Distance(player.transform.position, startPosition) <= 20f)
                {
                    
                    if(delayTexturePop)
                    {
                        StartCoroutine(DelayTexturePop());
                    }

                    tooLateToCancel = true;
                    myCamera.FreezePlayerInput();
                    if (scaleDown)
                    {

                        // With a controller, ControllerMovement takes the animation override. With
                        // a mouse, CameraInputChecker forces it, using the gear variant when
                        // usingLily is set.
                        if (cursor.FindIfControllerIsBeingUsed())
                        {
                            ControllerMovement controller = player.GetComponent<ControllerMovement>();
                            controller.autoAnimate = false;
                            controller.OverrRideAnimation("Walk_Right");
                        }
                        else
                        {
                            if (usingLily)
                            {
                                myCamera.ForceAnimationOnPlayer("Walk_RightWithGear");
                            }
                            else
                            {
                                myCamera.ForceAnimationOnPlayer("Walk_Right");
                            }

                        }

                    }
                    else
                    {
                        // In the non-scaleDown direction only the controller path is adjusted
                        // here: nav speed 40 and a down-left walk.
                        if (cursor.FindIfControllerIsBeingUsed())
                        {
                            ControllerMovement controller = player.GetComponent<ControllerMovement>();
                            controller.autoAnimate = false;
                            controller.nav.speed = 40f;
                            controller.OverrRideAnimation("Walk_DownLeft");
                        }
                        
                    }
                }
            }
            // Called on every approach frame, but it only clears clickedOn while tooLateToCancel
            // is still false.
            CheckClickState();

            // Within 5 units the player is snapped onto startPosition, clickedOn ends the approach
            // and transition is set. The transition block below then runs in this same frame.
            if (Vector3.Distance(player.transform.position, startPosition) <= 5f)
            {
                if(shadow)
                {
                    shadow.SetActive(false);
                }
                
                    myCamera.AnimationOveride();
                    myCamera.ForceAnimationOnPlayer(animationToPlay);
                    clickedOn = false;
                    player.transform.position = startPosition;
                    // Path when a cutscene object is assigned: the player stays inactive for 3.1
                    // seconds while the scaling and zoom of the transition still run.
                    if (AnimationToPlay)
                    {
                        player.SetActive(false);
                        AnimationToPlay.SetActive(true);
                        StartCoroutine(AnimationEndPlayerSpawn(3.1f));
                    }

                    transition = true;
                    if (scaleUp)
                    {
                        ControllerMovement controllerMove = synovo.GetComponent<ControllerMovement>();
                        controllerMove.ChangeSpeed(20f);

                    }
                    barrierToMove.SetActive(false);
                    oldScaler.SetActive(false);

                    // A local variable that hides the cursor field for the rest of this block.
                    CursorManager  cursor = Camera.main.GetComponent<CursorManager>();
                    cursor.HideCursor = true;
                    cursor.HideInventoryY(true);




                // scaleDown applies player speed and sorting order on departure. scaleUp applies
                // the same values only on completion further down.
                if (scaleDown)
                {
                   myCamera.SetPlayerSpeed(speedToSetPlayerTo);
                    Uni2DSprite moveUp = machineLayer.GetComponent<Uni2DSprite>();
                    moveUp.SortingOrder = desiredSortingLayer;
                    SpriteRenderer move = rotorBlades.GetComponent<SpriteRenderer>();
                    move.sortingOrder = desiredSortingLayer;
                }
                else
                {
                        // The back-garden manager and the stump or hammer state are updated here
                        // only when usingLily is false.
                        if (!usingLily)
                        {
                            BackGardenSceneManager manager = sceneManager.GetComponent<BackGardenSceneManager>();
                            manager.UpAtHouseJug();
                            SetCorrectStumpOrHammerArrival();
                        }
                }

                foreach (GameObject cur in objectsToDeActivate)
                {
                    
                        cur.SetActive(false);
                    
                }

            }
        }

        // Transition phase: runs every frame until scale, zoom and distance to endPosition all
        // reach their targets.
        if (transition)
        {
            myCamera.ForceAnimationOnPlayer(animationToPlay);
            // With StopCameraFollowingPlayer set, follow is switched off and the camera glides to
            // desiredCameraPosition. Otherwise it glides and turns follow back on once within 1
            // unit.
            if(StopCameraFollowingPlayer)
            {
                CameraFollow followCamera = Camera.main.GetComponent<CameraFollow>();
                followCamera.followTarget = false;
                // MoveTowards moves at most cameraMoveSpeed units per second and never overshoots.
                // For example, speed 30 at 60 fps gives at most 0.5 units per frame.
                Camera.main.transform.position = Vector3.MoveTowards(Camera.main.transform.position, desiredCameraPosition, Time.deltaTime * cameraMoveSpeed);
            }
            else
            {
                Camera.main.transform.position = Vector3.MoveTowards(Camera.main.transform.position, desiredCameraPosition, Time.deltaTime * cameraMoveSpeed);
                if (Vector3.Distance(Camera.main.transform.position, desiredCameraPosition) <= 1f )
                {
                    CameraFollow followCamera = Camera.main.GetComponent<CameraFollow>();
                    followCamera.followTarget = true;
                }
      
            }

            // The destination is set again on every frame of the transition, through whichever
            // input path is active.
            if (!cursor.FindIfControllerIsBeingUsed())
            {
                myCamera.SetPlayerDestination(endPosition);
            }
            else
            {
                ControllerMovement controllerMove = synovo.GetComponent<ControllerMovement>();
                controllerMove.SetCustomDestination(endPosition);
            }


            if (scaleDown)
            {
                
                // Shrinks x and y by scaleSpeed per second, then clamps to desiredScale. For
                // example, scale 1.2 toward 1 at scaleSpeed 0.5 and 60 fps loses about 0.0083 per
                // frame and clamps after about 24 frames.
                if (player.transform.localScale.x > desiredScale)
                {
                    player.transform.localScale -= new Vector3(1.0f, 1.0f, 0f) * Time.deltaTime * scaleSpeed;
                }
                else
                {
                    player.transform.localScale = new Vector3(desiredScale, desiredScale, player.transform.localScale.z);
                }

                // The main and parallax cameras get the same per-frame change and the same clamp,
                // which keeps their sizes matched when they start equal.
                if(Camera.main.orthographicSize > desiredCameraSize)
                {
                    Camera.main.orthographicSize -= zoomSpeed * Time.deltaTime;
                    foreach (GameObject cur in parallaxCameras)
                    {
                        cur.GetComponent<Camera>().orthographicSize -= zoomSpeed * Time.deltaTime;
                    }
                    
                }
                else
                {
                    Camera.main.orthographicSize = desiredCameraSize;
                    foreach (GameObject cur in parallaxCameras)
                    {
                        cur.GetComponent<Camera>().orthographicSize = desiredCameraSize;
                    }
                }


                // Completion needs the exact scale and size, which only the clamps above produce,
                // and the player within 5 units of endPosition.
                if (player.transform.localScale.x == desiredScale && Camera.main.orthographicSize == desiredCameraSize && Vector3.Distance(player.transform.position, endPosition) < 5f)
                {
                    Camera.main.transform.position = desiredCameraPosition;
                    UnityEngine.AI.NavMeshAgent moveArea = player.GetComponent<UnityEngine.AI.NavMeshAgent>();
                    moveArea.enabled = true;
                    myCamera.UnFreezePlayerInput();
                    myCamera.ReturnAnimationControl();
                    CursorManager cursor = Camera.main.GetComponent<CursorManager>();

                    cursor.SetXboxJoyStickMinAndMax(-146, -28, -146, -28);
                    

                    cursor.HideCursor = false;
                    cursor.ShowInventoryY(true);




                    if (changeInventoryClicker)
                    {
                        InventoryManager invManager = inventory.GetComponent<InventoryManager>();
                        invManager.ClickSpot = newClickArea;
                    }

                    // this.cursor reaches the field, because the local cursor declared just above
                    // hides the name.
                    if (this.cursor.FindIfControllerIsBeingUsed())
                    {
                        ControllerMovement controllerMove = synovo.GetComponent<ControllerMovement>();
                        controllerMove.inputFrozen = false;
                        controllerMove.autoAnimate = false;
                        controllerMove.ChangeSpeed(20f);
                        SynovoBigWorldMovement movey = (SynovoBigWorldMovement)synovo.GetComponent("SynovoBigWorldMovement");
                        movey.enabled = false;
                        controllerMove.nav.ResetPath();
                        otherTrigger.SetActive(true);

                    }

                    // Clearing transition and deactivating this object end both phases. newScaler
                    // and otherMover are activated in its place.
                    transition = false;
                    newScaler.SetActive(true);
                    myCamera.UnFreezePlayerInput();
                    otherMover.SetActive(true);

                    if(shadow)
                    {
                        shadow.SetActive(true);
                    }

                    if (!usingLily)
                    {
                        BackGardenSceneManager manager = sceneManager.GetComponent<BackGardenSceneManager>();
                        manager.SetCorrectPumpAndJugState();
                    }
                    foreach (GameObject cur in objectsToActivate)
                    {
                        cur.SetActive(true);
                    }
                    InventoryManager invenManager = inventory.GetComponent<InventoryManager>();
                    invenManager.enabled = true;
                    SetCorrectStumpOrHammerArrival();
                    gameObject.SetActive(false);
                }
            }
            // Mirror of the scaleDown block: scale grows and zoom widens toward the targets, with
            // the same clamps before the exact completion test.
            if (scaleUp)
            {

                if (player.transform.localScale.x < desiredScale)
                {
                    player.transform.localScale += new Vector3(1.0f, 1.0f, 0f) * Time.deltaTime * scaleSpeed;
                }
                else
                {
                    player.transform.localScale = new Vector3(desiredScale, desiredScale, player.transform.localScale.z);
                }

                if (Camera.main.orthographicSize < desiredCameraSize)
                {
                    Camera.main.orthographicSize += zoomSpeed * Time.deltaTime;
                    foreach (GameObject cur in parallaxCameras)
                    {
                        cur.GetComponent<Camera>().orthographicSize += zoomSpeed * Time.deltaTime;
                    }

                }
                else
                {
                    Camera.main.orthographicSize = desiredCameraSize;
                    foreach (GameObject cur in parallaxCameras)
                    {
                        cur.GetComponent<Camera>().orthographicSize = desiredCameraSize;
                    }
                }

                if (player.transform.localScale.x == desiredScale && Camera.main.orthographicSize == desiredCameraSize && Vector3.Distance(player.transform.position, endPosition) < 5f)
                {
                    CursorManager cursor = Camera.main.GetComponent<CursorManager>();

                    cursor.SetXboxJoyStickMinAndMax(-155, -18, -155, -18);
                    
                    cursor.HideCursor = false;
                    cursor.ShowInventoryY(true);




                    if (changeInventoryClicker)
                    {
                        InventoryManager invManager = inventory.GetComponent<InventoryManager>();
                        invManager.ClickSpot = newClickArea;
                    }


                    transition = false;
                    newScaler.SetActive(true);
                    if (this.cursor.FindIfControllerIsBeingUsed())
                    {
                       

                        ControllerMovement controllerMove = synovo.GetComponent<ControllerMovement>();
                        controllerMove.inputFrozen = false;
                        controllerMove.autoAnimate = false;
                        // The controller speed after scaling up is 60, against 20 after scaling
                        // down.
                        controllerMove.ChangeSpeed(60f);
                        SynovoBigWorldMovement movey = (SynovoBigWorldMovement)synovo.GetComponent("SynovoBigWorldMovement");
                        movey.enabled = false;
                        controllerMove.nav.ResetPath();
                        otherTrigger.SetActive(true);

                    }

                    myCamera.UnFreezePlayerInput();
                    myCamera.ReturnAnimationControl();
                    otherMover.SetActive(true);
                    Uni2DSprite moveUp = machineLayer.GetComponent<Uni2DSprite>();
                    moveUp.SortingOrder = desiredSortingLayer;
                    SpriteRenderer move = rotorBlades.GetComponent<SpriteRenderer>();
                    move.sortingOrder = desiredSortingLayer;
                    myCamera.SetPlayerSpeed(speedToSetPlayerTo);

                    if (shadow)
                    {
                        shadow.SetActive(true);
                    }

                    if (!StopCameraFollowingPlayer)
                    {

                    }
                    foreach (GameObject cur in objectsToActivate)
                    {
                        cur.SetActive(true);
                    }
                    InventoryManager invenManager = inventory.GetComponent<InventoryManager>();
                    invenManager.enabled = true;
                    transition = false;
                    gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Runs only when AnimationToPlay is set. It sets the scale on all three axes, whereas the
    /// transition keeps the player's z scale.
    /// </summary>
    IEnumerator AnimationEndPlayerSpawn(float timeToWait)
    {

        

        yield return new WaitForSeconds(timeToWait);
        AnimationToPlay.SetActive(false);
        player.transform.localScale = new Vector3(desiredScale, desiredScale, desiredScale);
        player.transform.position = endPosition;
        player.SetActive(true);
    }

    IEnumerator DelayTexturePop()
    {
        yield return new WaitForSeconds(2.5f);
    }

    /// <summary>
    /// Chooses stump or hammer from GameProgress.current.usedPoker. It disables that object's
    /// collider and hotspot when scaleUp is set and enables them otherwise. The other object is
    /// left untouched.
    /// </summary>
    void SetCorrectStumpOrHammerArrival ()
    {
        if (!GameProgress.current.usedPoker)
        {
            if (scaleUp)
            {
                stump.GetComponent<Collider>().enabled = false;
                stumpHotSpot.SetActive(false);
            }
            else
            {
                stump.GetComponent<Collider>().enabled = true;
                stumpHotSpot.SetActive(true);
            }
        }
        else
        {
            if (scaleUp)
            {
                hammer.GetComponent<Collider>().enabled = false;
                hammerHotSpot.SetActive(false);
            }
            else
            {
                hammer.GetComponent<Collider>().enabled = true;
                hammerHotSpot.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Cancels the approach while the left mouse button is held over any collider other than this
    /// object, up to 1000 units away, before the lock-in. A click that hits no collider leaves the
    /// approach running.
    /// </summary>
    void CheckClickState ()
    {
        Ray ray = Camera.main.ScreenPointToRay(_inputWrapper.GetMousePosition());
        if (Physics.Raycast(ray, out hit, 1000))
        {
            if (_inputWrapper.GetKey(KeyCode.Mouse0) && hit.transform.gameObject != gameObject && tooLateToCancel == false)
            {
                clickedOn = false;
            }

        }
    }

    

    /// <summary>
    /// Caches the components Update depends on and arms the approach. Calling it again clears
    /// tooLateToCancel, so the lock-in block can run again.
    /// </summary>
    public void ClickedOn()
    {
        synovo = player.GetComponent<SynovoBigWorldMovement>();
        myCamera = Camera.main.GetComponent<CameraInputChecker>();
        tooLateToCancel = false;
         clickedOn = true;
    }


}
