/*
 * A trigger zone that shows a prompt and, on a button press, starts an interaction with a linked
 * scene object, used only while a controller is in use. OnTriggerEnter records the Player-tagged
 * object and its ControllerMovement. Update then either shows or hides the prompt depending on
 * whether the player's input is frozen, or, on a press of buttonPress, runs CheckInteractType.
 * CheckInteractType freezes the player and picks a component on interactObject by the typeOfObject
 * string, usually calling its click handler and sending the player's nav agent to a location. A
 * looping coroutine clears playerInside every 0.1 s and toggles the collider so presence is
 * reported afresh. Restore re-arms the zone after an interaction.
 */
using UnityEngine;
using System.Collections;

public class InputPopUp : MonoBehaviour {
    public GameObject myPopUp;
    public GameObject interactObject;
    public string typeOfObject;
    public string buttonPress;
    /// <summary>
    /// Assigned together with move and playerInside in OnTriggerEnter, so it is null until the
    /// player first enters while a controller is in use.
    /// </summary>
    GameObject player;
    public bool playerInside;
    public bool playerAbleToMove;
    ControllerMovement move;

    CursorManager cursor;
    private bool usingController;

    // Use this for initialization
    void Start () {
        cursor = Camera.main.GetComponent<CursorManager>();

        StartCoroutine(DelayCheckingInputMethod());
    }

    IEnumerator DelayCheckingInputMethod()
    {
        // Waits 0.1 s before the first controller check. With mouse input the collider and prompt
        // are switched off, so this zone never registers the player.
        yield return new WaitForSeconds(0.1f);

        if(!cursor.FindIfControllerIsBeingUsed())
        {
            GetComponent<Collider>().enabled = false;
            myPopUp.SetActive(false);
        }

        StartCoroutine(LoopInputChecker());
    }

    IEnumerator LoopInputChecker()
    {
        yield return new WaitForSeconds(0.1f);

        // playerInside is only true here if a trigger entry set it during the last 0.1 s.
        // Otherwise the prompt is hidden.
        if (playerInside == false)
        {
            myPopUp.SetActive(false);
        }

        // Cleared every cycle, so presence must be reported again by OnTriggerEnter for the zone
        // to stay active.
        playerInside = false;

        if(cursor.FindIfControllerIsBeingUsed() == false)
        {
            myPopUp.SetActive(false);
            GetComponent<Collider>().enabled = false;
        }
        else
        {

            // Turning the collider off and on in one step lets the physics engine report an
            // overlapping player again through OnTriggerEnter, which sets playerInside back to
            // true.
            GetComponent<Collider>().enabled = false;
            GetComponent<Collider>().enabled = true;
        }

        // Each cycle starts the next one after its own wait, so the check repeats about every 0.1
        // s while the object is active.
        StartCoroutine(LoopInputChecker());
    }

	// Update is called once per frame
	void Update () {
        if (playerInside)
        {
            // The press counts only if playerAbleToMove was set true by an earlier
            // CheckIfPlayerCanMove call, input is not frozen, and no object tagged ModalDialogue
            // exists. Otherwise the prompt state is refreshed instead.
            if (playerAbleToMove && Input.GetButtonDown(buttonPress) && player.GetComponent<ControllerMovement>().inputFrozen == false && GameObject.FindGameObjectsWithTag("ModalDialogue").Length == 0)
            {
                CheckInteractType();
            }
            else
            {
                CheckIfPlayerCanMove();
            }
        }
    }

    void CheckIfPlayerCanMove()
    {
        // With input free, the prompt is shown only while a controller is in use and the inventory
        // is not on display. Frozen input hides it and blocks presses until it is freed.
        if (move.inputFrozen == false)
        {
            playerAbleToMove = true;

            if (myPopUp.activeSelf == false)
            {
                if (cursor.FindIfControllerIsBeingUsed() && cursor.inventoryOnDisplay == false)
                {
                    myPopUp.SetActive(true);
                }
            }
        }
        else
        {
            playerAbleToMove = false;

            if(myPopUp.activeSelf == true)
            {
                myPopUp.SetActive(false);
            }
        }
    }

    void CheckInteractType()
    {
        ControllerMovement playerPos = player.GetComponent<ControllerMovement>();

        // Returns before changing any state when the nav agent is missing or disabled, so the
        // press has no effect.
        if (playerPos.nav == null) return;
        if (playerPos.nav.enabled == false) return;

        // These changes stay in place after the switch. Of all the cases, only SynovoTrapped
        // releases the freeze here.
        myPopUp.SetActive(false);
        playerInside = false;
        playerPos.inputFrozen = true;
        playerPos.autoAnimate = true;
        cursor.HideInventoryY(true);
        cursor.HideCursor=true;

        // typeOfObject must match one of these strings exactly. Any other value changes nothing
        // beyond the freeze above.
        switch (typeOfObject)
        {
            case "ArthursStuff":
                ArthursStuff thingsToArthur = interactObject.GetComponent<ArthursStuff>();
                thingsToArthur.clickedOn = true;
                playerPos.SetCustomDestination(thingsToArthur.desiredPlayerLocation);
                break;
            case "ArthurMachine":
                ArthurMachine arthurMachine = interactObject.GetComponent<ArthurMachine>();

                arthurMachine.ClickedOn(player);
                playerPos.SetCustomDestination(arthurMachine.desiredPosition);
                
                break;
            case "Sentence":
                Sentence myBlock = interactObject.GetComponent<Sentence>();
                myBlock.ClickedOn();

                // Hands the Sentence a reference to this prompt object.
                myBlock.inputPopUp = gameObject;

                // A Unity object reference tests true only when it is assigned and not destroyed.
                // If no clickPosition is set, the player turns toward interactObject instead.
                if (myBlock.clickPosition)
                {
                    playerPos.GetDirectionToLookAt(myBlock.clickPosition);
                }
                else
                {
                    playerPos.GetDirectionToLookAt(interactObject);
                }
                break;
            case "BlindButton":
                BlindButton clickable = interactObject.GetComponent<BlindButton>();
                clickable.ClickedOn();
                playerPos.SetCustomDestination(clickable.desiredPlayerLocation);
                break;
            case "Exit":
                BigWorldLevelLoader level = interactObject.GetComponent<BigWorldLevelLoader>();
                level.ClickedOn();

                if(playerPos.nav != null)
                {
                    playerPos.nav.SetDestination(level.desiredPlayerLocation);
                }
                break;
            case "Shelf":
                ShedShelves shed = interactObject.GetComponent<ShedShelves>();
                shed.ClickedOn();
                break;
            case "WalkOver":
                WalkOverAnimateAndSpeak walkOver = interactObject.GetComponent<WalkOverAnimateAndSpeak>();
                walkOver.ClickedOn();
                playerPos.SetCustomDestination(walkOver.desiredPlayerLocation);
                break;
            case "HangingBelt":
                HangingBelt shedGnomeBelt = interactObject.GetComponent<HangingBelt>();
                shedGnomeBelt.clickedOn = true;
                playerPos.nav.SetDestination(shedGnomeBelt.desiredPlayerLocation);

                break;
            case "LetterBox":
                Letterbox letterbox = interactObject.GetComponent<Letterbox>();
                letterbox.ClickedOn();
                letterbox.clickedOn = true;
                playerPos.nav.SetDestination(letterbox.desiredPosition);

                break;
            case "PickUp":
                ItemPickUp pickUp = interactObject.GetComponent<ItemPickUp>();
                pickUp.ClickedOn();
                playerPos.nav.SetDestination(pickUp.desiredPlayerLocation);

                // Deactivating this object also stops its coroutines, so the zone stays off until
                // something reactivates it.
                gameObject.SetActive(false);
                break;
            case "ShedDoor":
                ShedDoor shedDoor = interactObject.GetComponent<ShedDoor>();
                shedDoor.ClickedOn();
                playerPos.nav.SetDestination(shedDoor.desiredPosition);
                break;
            case "LightSwitch":
                ShedLightSwitch onSwitch = interactObject.GetComponent<ShedLightSwitch>();
                onSwitch.ClickedOn();
                playerPos.nav.SetDestination(onSwitch.desiredPlayerLocation);
                break;
            case "Lamp":
                Lamp lamp = interactObject.GetComponent<Lamp>();
                lamp.ClickedOn();
                playerPos.nav.SetDestination(lamp.desiredPlayerLocation);
                break;
            case "DialPanel":
                DialPanel dial = interactObject.GetComponent<DialPanel>();
                dial.clickedOn = true;
                playerPos.nav.SetDestination(dial.desiredPlayerLocation);
                break;
            case "SetDestination":
                ClickToSetDestination destinationSetter = interactObject.GetComponent<ClickToSetDestination>();
                playerPos.nav.SetDestination(destinationSetter.desiredPlayerPosition);
                break;
            case "BugsyUse":
                // BugsyUse and MonsterRope hand control to the CameraInputChecker on the main
                // camera instead of moving the player.
                CameraInputChecker hit = Camera.main.GetComponent<CameraInputChecker>();
                hit.HitBugsyUse(interactObject);
                hit.enabled = true;
                break;
            case "SynovoTrapped":
                MonsterAreaSceneManager scene = interactObject.GetComponent<MonsterAreaSceneManager>();
                scene.TellSynovoToDistract();
                playerPos.inputFrozen = false;
                playerPos.autoAnimate = false;
                break;
            case "MonsterRope":
                CameraInputChecker hitUse = Camera.main.GetComponent<CameraInputChecker>();
                hitUse.HitRopeUse();
                break;
            case "WaterPlant":
                WaterPlant plant = interactObject.GetComponent<WaterPlant>();
                plant.ClickedOn();
                playerPos.inputFrozen = true;
                playerPos.nav.SetDestination(plant.pokePlayerPosition);
                break;
            default:
                break;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        cursor = Camera.main.GetComponent<CursorManager>();

        // Entry is recorded only while a controller is in use.
        if (other.gameObject.tag == "Player" && cursor.FindIfControllerIsBeingUsed())
        {
            playerInside = true;
            move = other.gameObject.GetComponent<ControllerMovement>();
            player = other.gameObject;
        }
    }
    void OnTriggerExit(Collider other)
    {
        // Exit clears presence and hides the prompt whatever the input method.
        if (other.gameObject.tag == "Player")
        {
            playerInside = false;
            myPopUp.SetActive(false);
        }
    }

    public void Restore()
    {
        // With no controller in use, the whole object is turned off.
        if (!cursor.FindIfControllerIsBeingUsed())
        { 
            gameObject.SetActive(false);
        }
        else
        {
            // Presence is cleared and the collider is cycled, so a player still standing in the
            // zone is detected again on the next trigger entry.
            playerInside = false;
            GetComponent<Collider>().enabled = false;
            GetComponent<Collider>().enabled = true;
            cursor.HideHotSpots();
        }
    }
}
