/*
 * Sends a NavMeshAgent character toward correctFlowerPosition once the player reaches it, and
 * enables flowerExit's collider when the character gets within 5 units. ClickedOnWithBirrelFur
 * raises clickedOn, and Update then cancels on a click elsewhere and locks the mouse path at 20
 * units. At 5 units it freezes the player, sends this agent off, releases the player in the same
 * frame and empties the current inventory slot. With gotOtherAnimations set, a coroutine plays a
 * random idle clip every four seconds.
 */
using System.Collections;
using Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.AI;
using Zenject;

public class Bugsy : MonoBehaviour
{

    [Inject]
    private InputWrapper _inputWrapper;

    private NavMeshAgent nav;
    public bool climbableState;
    public GameObject currentClimbSpot;
    public Vector3 correctFlowerPosition;
    public bool clickedOn;
    public bool interactedWith;
    public bool tooLateToCancel;
    public GameObject myPlayer;
    public Vector3 desiredPlayerLocation;
    private RaycastHit hit;
    private CursorManager cursor;
    public GameObject inventoryManager;
    public GameObject flowerExit;
    /// <summary>
    /// Makes the flower check fire only once; nothing here resets it.
    /// </summary>
    private bool arrivedAtFlowers;

    public bool gotOtherAnimations;
    public GameObject myAnimation;

    // Use this for initialization
    void Start()
    {
        nav = GetComponent<NavMeshAgent>();
        cursor = Camera.main.GetComponent<CursorManager>();

        if (gotOtherAnimations)
        {
            StartCoroutine(PlayDifferentAnimation());
        }
    }

    /// <summary>
    /// Random.Range(0, 3) has an exclusive upper bound, so it yields 0, 1 or 2 with equal odds. The
    /// coroutine then starts a fresh copy of itself, repeating until this GameObject is deactivated
    /// or destroyed.
    /// </summary>
    IEnumerator PlayDifferentAnimation()
    {
        var animToPlay = myAnimation.GetComponent<tk2dSpriteAnimator>();
        yield return new WaitForSeconds(4f);
        var ranAnim = Random.Range(0, 3);
        if (ranAnim == 0)
        {
            animToPlay.Play("BugsyIdleLookLeft");
        }
        else if (ranAnim == 1)
        {
            animToPlay.Play("IdleInPen");
        }
        else
        {
            animToPlay.Play("BugsyIdleLookRight");
        }
        StartCoroutine(PlayDifferentAnimation());
    }

    // Update is called once per frame
    void Update()
    {
        if (clickedOn)
        {
            // The cancel check runs before the 20-unit lock here, so a click on the frame the
            // player reaches 20 units can still cancel.
            CheckPlayerClicks();

            if (!tooLateToCancel && Vector3.Distance(myPlayer.transform.position, desiredPlayerLocation) <= 20f)
            {
                tooLateToCancel = true;
                CameraInputChecker cam = Camera.main.GetComponent<CameraInputChecker>();
                // In controller mode nothing is frozen or redirected at 20 units; only the mouse
                // path locks the destination.
                if (cursor.FindIfControllerIsBeingUsed())
                {
                }
                else
                {
                    cam.FreezePlayerInput();
                    cam.SetPlayerDestination(desiredPlayerLocation);
                }
            }

            // interactedWith keeps this block from repeating while clickedOn is set; FreePlayer
            // clears both in the same frame.
            if (Vector3.Distance(myPlayer.transform.position, desiredPlayerLocation) <= 5f && ! interactedWith)
            {
                CameraInputChecker cam = Camera.main.GetComponent<CameraInputChecker>();
                InventoryManager inv = inventoryManager.GetComponent<InventoryManager>();
                if (cursor.FindIfControllerIsBeingUsed())
                {
                }
                else
                {
                    cam.FreezePlayer();
                    cam.enabled = false;
                    cam.AnimationOveride();
                }
                inv.HideYButton();
                inv.enabled = false;
                cam.StopFootStepsAudio();

                interactedWith = true;
                HideCursor();
                myPlayer.transform.position = desiredPlayerLocation;
                PlayAnimation();
            }
        }

        // Checked every frame whatever clickedOn is, using this character's own position rather
        // than the player's.
        if (Vector3.Distance(transform.position, correctFlowerPosition) <= 5f && !arrivedAtFlowers)
        {
            flowerExit.GetComponent<Collider>().enabled = true;
            arrivedAtFlowers = true;
        }
    }

    public void ClickedOnWithBirrelFur()
    {
        clickedOn = true;
    }

    void HideCursor()
    {
        CursorManager c = Camera.main.GetComponent<CursorManager>();
        c.HideCursor = true;
        c.HideHotSpots();
    }

    void CheckPlayerClicks()
    {
        Ray r = new Ray();
        if (cursor.FindIfControllerIsBeingUsed())
        {
            Vector2 cursorHitPosition = Camera.main.WorldToScreenPoint(cursor.joystickInput.position);
            r = Camera.main.ScreenPointToRay(cursorHitPosition);
        }
        else
        {
            r = Camera.main.ScreenPointToRay(_inputWrapper.GetMousePosition());
        }

        if (Physics.Raycast(r, out hit, 1000.0f))
        {
            if (_inputWrapper.GetKey(KeyCode.Mouse0))
            {
                // A held left button on another object before the lock cancels. tooLateToCancel is
                // already false on this path, so it is left alone.
                if (hit.transform.gameObject != gameObject)
                {
                    if (!tooLateToCancel)
                    {
                        clickedOn = false;
                        StartCoroutine(ResetPlayer());
                    }
                }
            }
        }
    }

    IEnumerator ResetPlayer()
    {
        yield return new WaitForSeconds(.1f);
        myPlayer.GetComponent<NavMeshAgent>().ResetPath();
    }

    /// <summary>
    /// Undoes the freeze and resets all three flags so the interaction can start again. In
    /// controller mode, only ControllerMovement input is unfrozen.
    /// </summary>
    void FreePlayer()
    {
        clickedOn = false;
        interactedWith = false;
        tooLateToCancel = false;
        CameraInputChecker cam = Camera.main.GetComponent<CameraInputChecker>();
        CursorManager cursor = Camera.main.GetComponent<CursorManager>();
        if (cursor.FindIfControllerIsBeingUsed())
        {
            ControllerMovement c = myPlayer.GetComponent<ControllerMovement>();
            c.inputFrozen = false;
            
        }
        else
        {
            cam.UnFreezePlayerInput();
            cam.UnFreezePlayer();
            cam.ReturnAnimationControl();
            cam.enabled = true;
            cam.SetPlayerToIdle();
            cursor.HideCursor = false;
        }
        InventoryManager inv = inventoryManager.GetComponent<InventoryManager>();
        inv.ShowYButton();
        inv.enabled = true;
        cursor.ShowHotSpots();
    }

    /// <summary>
    /// Runs in the same frame as the freeze in Update, so the player is released as soon as the
    /// agent is sent.
    /// </summary>
    void PlayAnimation()
    {
        GoToCorrectFlower();
        FreePlayer();
        cursor.EmptyCurrentSlot();
    }

    void HitCompleteDelegate(tk2dSpriteAnimator mySprite, tk2dSpriteAnimationClip clipId)
    {
    }

    public void SetDestination(Vector3 destination)
    {
        // Unity's bool conversion treats a missing or destroyed component as false, so this looks
        // the agent up again. That lets SetDestination work even before Start has run.
        if (nav == false)
        {
            nav = GetComponent<NavMeshAgent>();
        }
        nav.SetDestination(destination);
    }

    public void GoToCorrectFlower()
    {
        SetDestination(correctFlowerPosition);
    }
}
