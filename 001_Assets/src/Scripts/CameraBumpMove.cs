/*
 * When the player enters this trigger, glides the main camera to a fixed position, then applies
 * cursor settings and turns itself off. OnTriggerEnter starts the BumpCamera coroutine, records
 * this object as CameraFollow.currentBumper and stops the previous bumper, so one glide drives the
 * camera at a time. It can also stop a zoom trigger, enable another bumper and toggle object
 * lists, both on entry and on arrival. Update holds a second, speed-based path to the same end
 * state that runs only while bumpCamera is true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class CameraBumpMove : MonoBehaviour
{
    public Vector3 desiredCameraPosition;
    public int cameraMaxSpeed;
    public float moveMultiplier;

    float currentMultiplier;

    public bool bumpCamera;

    float initialDistance;
    public GameObject otherBumper;

    public bool activateOtherBumper;
    public int newXOffSet;
    public bool xboxController;
    public GameObject cameraZoomerToDisable;
    public GameObject ArrowArea, OtherArrowArea, otherOtherArrowArea;
	
	public float lengthInTimeOfBump = 3.0f;

    public bool changeXboxCursorOffsets;
    public int newMin, newMax;
    public bool activateThings, destroyThings;
    public bool activateThingsOnTrigger, deActivateThingsOnTrigger;

    public GameObject[] thingsToActivateOnTrigger;
    public GameObject[] thingsToDeActivateOnTrigger;
    public GameObject[] thingsToActivate, thingsToDestroy;

    public bool activateOnTimer;
    public float activationDelayTimer;  
    /// <summary>
    /// Non-empty values are dispatched by CheckCase on entry; only "MoveLily" has an action.
    /// </summary>
    public string triggerCase;
    public GameObject sceneManager;
        // Start is called before the first frame update
    void Start()
    {
        currentMultiplier = moveMultiplier;
    }

    // Update is called once per frame
    void Update()
    {
          if (bumpCamera)
            {

                // MoveTowards lands exactly on the target, so the distance reaches 0 and the else
                // branch finishes the move.
                float tempDistance = Vector3.Distance(Camera.main.transform.position, desiredCameraPosition);
                if (tempDistance > 0)
                {

                    if (tempDistance > initialDistance/2)
                    {
                        currentMultiplier += 1 * Time.deltaTime;
                    }
                    else if (moveMultiplier > 2)
                    {
                        currentMultiplier -= 5 * Time.deltaTime;
                    }
                    else
                    {
                        currentMultiplier = 2;
                    }

                    Camera.main.transform.position = Vector3.MoveTowards(Camera.main.transform.position, desiredCameraPosition, cameraMaxSpeed * moveMultiplier * Time.deltaTime);
                }
                else
                {
                    Camera.main.transform.position = desiredCameraPosition;
                    bumpCamera = false;
                    if (OtherArrowArea)
                    {
                        OtherArrowArea.SetActive(true);
                    }
                    if(otherOtherArrowArea)
                    {
                        otherOtherArrowArea.SetActive(true);
                    }
                currentMultiplier = moveMultiplier;
                CursorManager camMan = Camera.main.GetComponent<CursorManager>();
                    if (xboxController)
                    {
                        camMan.cursorOffSetx = newXOffSet;
                    }
                    if (changeXboxCursorOffsets)
                    {
                        camMan.SetXboxJoyStickMinAndMax(newMin, newMax, newMin, newMax);
                    }
                    // Disabling this object ends the bumper, and any coroutine running on it stops
                    // too.
                    gameObject.SetActive(false);
                }
            }
        
    }

	IEnumerator BumpCamera()
	{
		float elapsedTime = 0.0f;
		Vector3 startPos = Camera.main.transform.position;
		while(elapsedTime <= lengthInTimeOfBump)
		{
			elapsedTime += Time.deltaTime;
			// elapsedTime is advanced before sampling, so the first frame already moves;
			// Mathf.SmoothStep clamps its input, so the last frame, where elapsedTime may exceed
			// the length, gives exactly the target. With the default 3 s, 1.5 s in gives the
			// halfway point.
			Camera.main.transform.position = Vector3.Lerp(startPos, desiredCameraPosition, Mathf.SmoothStep(0.0f, 1f, elapsedTime / lengthInTimeOfBump));
			
			yield return null;
		}
        if (activateThings)
        {
            foreach (GameObject go in thingsToActivate)
            {
                go.SetActive(true);
            }
        }

        if(destroyThings)
        {
            foreach (GameObject go in thingsToDestroy)
            {
                // Despite the list's name, these objects are deactivated, not destroyed.
                go.SetActive(false);
            }
        }

		// The remaining steps mirror the arrival branch in Update, so either path leaves the same
		// state.
		Camera.main.transform.position = desiredCameraPosition;
        bumpCamera = false;
        if (OtherArrowArea)
        {
            OtherArrowArea.SetActive(true);
        }
        if (otherOtherArrowArea)
        {
            otherOtherArrowArea.SetActive(true);
        }
        currentMultiplier = moveMultiplier;
        CursorManager camMan = Camera.main.GetComponent<CursorManager>();
        if (xboxController)
        {
            camMan.cursorOffSetx = newXOffSet;
        }
        if (changeXboxCursorOffsets)
        {
            camMan.SetXboxJoyStickMinAndMax(newMin, newMax, newMin, newMax);
        }
        gameObject.SetActive(false);
	}

    public void StopMoving()
    {
        // The name form matters: a coroutine started with a string, as OnTriggerEnter does, can
        // only be stopped by that string.
        StopCoroutine("BumpCamera");
        bumpCamera = false;
    }

    void OnTriggerEnter(Collider other)
    {
        
        if (other.transform.tag == "Player")
        {
            StartCoroutine("BumpCamera");
            if (ArrowArea)
            {
                ArrowArea.SetActive(false);
            }
            // Stored for Update, which uses half of it to decide when to stop raising
            // currentMultiplier.
            initialDistance = Vector3.Distance(Camera.main.transform.position, desiredCameraPosition);

            //stop another coroutine so they dont fight it cool!
            CameraFollow cf = Camera.main.GetComponent<CameraFollow>();

            // Stopping the previous bumper keeps two glides from pulling the camera toward
            // different targets on the same frames.
            if (cf.currentBumper != null && cf.currentBumper != gameObject)
            {
               CameraBumpMove cbm = cf.currentBumper.GetComponent<CameraBumpMove>();
               cbm.StopMoving();
            }

            cf.currentBumper = gameObject;
            if(cameraZoomerToDisable)
            {
                CameraZoomChangeTrigger zoomer = cameraZoomerToDisable.GetComponent<CameraZoomChangeTrigger>();
                zoomer.StopControl();
            }
            if(activateOtherBumper)
            {
                otherBumper.SetActive(true);
            }

            // A null triggerCase also passes this test; CheckCase's switch then falls to default.
            if(triggerCase != string.Empty)
            {
                CheckCase();
            }

            if(activateThingsOnTrigger)
            {
                foreach(GameObject go in thingsToActivateOnTrigger)
                {
                    go.SetActive(true);
                }
            }

            if(deActivateThingsOnTrigger)
            {
                foreach(GameObject go in thingsToDeActivateOnTrigger)
                {
                    go.SetActive(false);
                }
            }
        }
    }

    void CheckCase()
    {
        {
            switch(triggerCase)
            {
                case "MoveLily":
                // Deactivates the same list BumpCamera handles when destroyThings is set, but at
                // once instead of after the glide.
                foreach(GameObject go in thingsToDestroy)
                {
                    go.SetActive(false);
                }

                sceneManager.GetComponent<MerrAreaSceneManager>().SendLilyOnABit();

                break;
                default:
                break;
            }
        }
    }
}
