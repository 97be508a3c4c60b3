/*
 * Sets up the dam interior on scene load according to GameProgress flags. It chooses the intro
 * where Synovo walks down the stairs, an arrival from NinasLab, or the return carrying the
 * magnetron, and turns on the matching dialogue and lift objects. Player control is removed and
 * restored as a pair through StopControl and ReturnControl, which choose a controller or keyboard
 * path from the cursor manager. The stairs animation's completion callback and the camera pan
 * coroutine are what hand control back.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.AI;

public class DamInteriorSceneManager : MonoBehaviour {

	public GameObject player;
	public GameObject synovoWalkDownSteps;
	public GameObject firstLiftTalk;
	public GameObject liftWorking;
	public GameObject secondLiftTalk;

	public int speed;
	
	CursorManager cursor;

	public GameObject levelLoader;
	public GameObject sfxHolder;

	Vector3 openingPanPosition = new Vector3 (24F, 57F, -85F);

    SFXManager sfx;

	public GameObject stairsDescriberWithMagnetron;
	public GameObject stairsFirstTime;

	/// <summary>
	/// The checks are independent, so more than one can run on a single load. For example, coming
	/// from NinasLab with toldToGetMicrowavePiece set and no magnetron calls FromNinasLab twice.
	/// </summary>
	private void Start ()
    {
	    cursor = Camera.main.GetComponent <CursorManager>();
        sfx = sfxHolder.GetComponent<SFXManager>();
        // Creates a fresh progress object when none exists, so every flag below reads as false and
        // lastLevel as its default.
        if (GameProgress.current == null)
        {
            GameProgress.current = new GameProgress();
        }

        if (!GameProgress.current.secondTimeInDamInterior && !GameProgress.current.thirdTimeInDamInterior && GameProgress.current.lastLevel != "NinasLab") {
			WalkDownRailing();
		} 

		if (GameProgress.current.lastLevel == "NinasLab") {
			FromNinasLab ();
		}

		if (GameProgress.current.hasMagnetron) {
			BackWithPiece();
		}

        if (GameProgress.current.toldToGetMicrowavePiece & !GameProgress.current.hasMagnetron)
        {
            FromNinasLab();
        }
	}

	/// <summary>
	/// Moves the camera to openingPanPosition over 3 seconds with eased interpolation. At 1.5 s,
	/// SmoothStep(0, 1, 0.5) gives 0.5, the halfway point. The final assignment lands the camera
	/// exactly on the target, whatever the last frame time was.
	/// </summary>
	IEnumerator OpeningPan () {
		StopControl ();
		float elapsedTime = 0;
		Vector3 startPos = Camera.main.transform.position;
		while (elapsedTime <= 3) {
			elapsedTime += Time.deltaTime;
			Camera.main.transform.position = Vector3.Lerp(startPos, openingPanPosition, Mathf.SmoothStep (0, 1, elapsedTime/3));
			yield return null;
		}
		Camera.main.transform.position = openingPanPosition;
		ReturnControl ();
	}

	public void EnteredLift () {
        StartCoroutine(DelayLoad());
	}

    /// <summary>
    /// Plays sound 1 and waits 2 seconds before starting the fade-out and level load.
    /// </summary>
    IEnumerator DelayLoad()
    {
        sfx.PlayDesiredSound(1);
        yield return new WaitForSeconds(2);
        BigWorldLevelLoader load = levelLoader.GetComponent<BigWorldLevelLoader>();
        load.FadeOutAndLoadLevel();
    }

	/// <summary>
	/// Places the camera at the pan's end point and puts the player by the stairs. The NavMeshAgent
	/// is turned off while the transform moves, and both destinations are set to the new spot, so
	/// the player starts there standing still.
	/// </summary>
	void FromNinasLab () {
		Camera.main.transform.position = new Vector3 (24F, 57F, -85F);
		stairsFirstTime.SetActive (true);
	    NavMeshAgent navMesh = player.GetComponent<NavMeshAgent>();
        navMesh.enabled = false;
        player.transform.position = new Vector3 (-20.79F, -2.7F, -122.4F);
	    navMesh.enabled = true;
        navMesh.destination = player.transform.position;
		player.GetComponent <SynovoBigWorldMovement>().endDestination = player.transform.position;
        if (GameProgress.current.toldToGetMicrowavePiece & !GameProgress.current.hasMagnetron)
        {
            stairsDescriberWithMagnetron.SetActive(true);
            stairsFirstTime.SetActive(false);
            firstLiftTalk.SetActive(false);
            liftWorking.SetActive(true);
        }
        else
        {
            firstLiftTalk.SetActive(true);
        }
	}

	void BackWithPiece () {
		secondLiftTalk.SetActive (true);
		if (GameProgress.current.lastLevel != "NinasLab") {
			StartCoroutine (OpeningPan());
		}
	}

	/// <summary>
	/// Hides the player and plays the walking-down sprite instead; control returns in
	/// HitCompleteDelegate when the StepOffStairs clip completes.
	/// </summary>
	void WalkDownRailing () {

        StartCoroutine (OpeningPan());
		StopControl ();
		stairsFirstTime.SetActive (true);
		player.SetActive (false);
	    if (GameProgress.current.hasMagnetron)
	    {
	        liftWorking.SetActive(false);
	    }
	    firstLiftTalk.SetActive(true);

        synovoWalkDownSteps.SetActive(true);
	    tk2dSpriteAnimator stepsAnimator = synovoWalkDownSteps.GetComponent<tk2dSpriteAnimator>();
        stepsAnimator.Play();
        stepsAnimator.AnimationCompleted = HitCompleteDelegate;
	}

    private void HitCompleteDelegate(tk2dSpriteAnimator mySprite, tk2dSpriteAnimationClip clipId)
    {
        // Completion of any other clip is ignored.
        switch (clipId.name)
        {
            case "StepOffStairs":
				synovoWalkDownSteps.SetActive (false);
               
				player.SetActive (true);
				ReturnControl ();
                break;
        }
    }

    /// <summary>
    /// The input path is chosen when this is called, so it may differ from the path StopControl
    /// took.
    /// </summary>
    void ReturnControl()
    {
        CameraInputChecker freePlayer = Camera.main.GetComponent<CameraInputChecker>();

        if (cursor.FindIfControllerIsBeingUsed())
        {
            Debug.Log("USING CONTROLLER");
            player.GetComponent<SynovoBigWorldMovement>().enabled = false;
            ControllerMovement winXPlayer = player.GetComponent<ControllerMovement>();
            winXPlayer.inputFrozen = false;
            cursor.enabled = false;
            cursor.HideCursor = true;
            winXPlayer.enabled = true;
        }
        else
        {
            Debug.Log("USING KEYBOARD");
            freePlayer.UnFreezePlayer();
            freePlayer.UnFreezePlayerInput();
            freePlayer.Synovo.GetComponent<SynovoBigWorldMovement>().enabled = true;
            cursor.enabled = true;
            freePlayer.enabled = true;
            cursor.ShowHotSpots();
            cursor.HideCursor = false;
        }

        cursor.ShowInventoryY(true);
	}

	/// <summary>
	/// Mirrors ReturnControl and also hides the hotspots, the inventory and the cursor.
	/// </summary>
	void StopControl () {
		CameraInputChecker freePlayer = Camera.main.GetComponent <CameraInputChecker>();
	    if (cursor.FindIfControllerIsBeingUsed())
	    {
	        ControllerMovement winXPlayer = player.GetComponent<ControllerMovement>();
	        winXPlayer.inputFrozen = true;
	        winXPlayer.enabled = false;
	    }
	    else
	    {
	        freePlayer.FreezePlayer();
	        freePlayer.FreezePlayerInput();
	        player.GetComponent<SynovoBigWorldMovement>().enabled = false;
	    }
		cursor.HideHotSpots();
		cursor.HideInventoryY(true);
		cursor.HideCursor = true;
        freePlayer.enabled = false;
	}

}
