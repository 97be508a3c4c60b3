/*
 * Drives a navmesh-walking character with tk2d sprite animation: clicks, or the controller cursor,
 * are raycast into the world to pick endDestination, the NavMeshAgent walks there, and each frame
 * the walk clip is chosen from the heading to the agent's steering point. Arrival within 5 units,
 * a stopped agent, or a parented slow agent all go through ResetToIdle, which swaps the current
 * walk clip for a settle or idle clip and hooks HitCompleteDelegate, so that finished clips chain
 * back to idle or unfreeze the character. The idle, frozen and inputFrozen flags are public and
 * shared with other components. After a stretch without input, idle variations are played.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.AI;
using Assets.Scripts.Utils;
using System;
using Zenject;

public class SynovoBigWorldMovement : MonoBehaviour {

	public GameObject myAnimationObject;
	public GameObject myShadowAnimation;
	private tk2dSpriteAnimator shadowAnim;
	public tk2dSpriteAnimator anim;
	/// <summary>
	/// True once the character has arrived or stopped; while it is set, Update only checks whether
	/// endDestination is more than 5 units away, instead of testing for arrival.
	/// </summary>
	public bool idle;
	public NavMeshAgent nav;
	public GameObject cubeToWalkTowards;
	/// <summary>
	/// When set, Update resets timeSinceLastInput and returns at once, so no input, clip choice or
	/// arrival check runs; GetDirectionToLookTowards sets it, and HitCompleteDelegate clears it
	/// after certain scripted clips.
	/// </summary>
	public bool frozen;
	/// <summary>
	/// Unlike frozen, this only ignores click or button input; walk animation and arrival checks
	/// still update.
	/// </summary>
	public bool inputFrozen;
	/// <summary>
	/// Point the agent is sent to; a click replaces it only when the cursor holds no item, and
	/// SetDistinationWithoutRay replaces it only when not frozen.
	/// </summary>
	public Vector3 endDestination;
	/// <summary>
	/// When true, Update skips CheckAnimation, so a clip played from elsewhere is not overwritten
	/// by the walk clip for the current heading.
	/// </summary>
	public bool animationOveride;
	/// <summary>
	/// Makes ResetToIdle play a Settle_ clip after plain walk clips; HitCompleteDelegate then moves
	/// each settle clip on to its idle clip.
	/// </summary>
	public bool hasEndOfWalk;
	private CursorManager cursor;
	float angle;
	

	public bool usingXboxController;

	bool playingFootSteps;
	FootStepsSFX footStepsSFX;
	public bool inClonfira;

	/// <summary>
	/// Set in Start: FootStepsAudio waits footStepsRegularity1, and inClonfira selects 0.4 instead
	/// of 0.6 for footStepsRegularity2.
	/// </summary>
	float footStepsRegularity1, footStepsRegularity2;

	public bool Lily;
	/// <summary>
	/// Together with Lily, selects the WithGear variant of every walk clip and every facing clip.
	/// </summary>
	public bool hasSwordAndHelmetAndWings;

	public bool transitioning;

	public GameObject xboxController;

	/// <summary>
	/// Seconds without input; it accumulates only while playingIdleAnimation and hasIdleAnimations
	/// are both true, and input or frozen reset it to 0.
	/// </summary>
	public float timeSinceLastInput;
	bool playingIdleAnimation;

	public bool hasIdleAnimations;
	/// <summary>
	/// Separates the first idle variation, which comes after more than 4 seconds, from later ones,
	/// which each need more than 6 seconds.
	/// </summary>
	bool playedFirstIdle;
    [Inject]
    private InputWrapper _inputWrapper;

    /// <summary>
    /// Caches the agent and animator, turns agent rotation off so direction is shown only through
    /// sprite clips, and sends the agent toward the serialized endDestination when it is enabled.
    /// playingIdleAnimation starts true, so the idle-variation timer runs from the first frame.
    /// </summary>
    void Start() {
		if (myShadowAnimation) {
			shadowAnim = myShadowAnimation.GetComponent<tk2dSpriteAnimator> ();	
		}
		
		nav = GetComponent<NavMeshAgent> ();	
		nav.updateRotation = false;
		anim = myAnimationObject.GetComponent<tk2dSpriteAnimator>();
		anim.Play();
		idle = false;
		playingIdleAnimation = true;
        if (nav.enabled) {
            nav.SetDestination(endDestination);
        }
        // CursorManager must sit on the main camera; Update reads it for controller use and held
        // items.
        cursor = Camera.main.GetComponent<CursorManager> ();
		footStepsSFX = GetComponent<FootStepsSFX> ();
		if (inClonfira) {
			footStepsRegularity1 = 0.2f;
			footStepsRegularity2 = 0.4f;
		} else {
			footStepsRegularity1 = 0.2f;
			footStepsRegularity2 = 0.6f;
		}

		StartCoroutine (DelayControllerAdjust());
	}

	/// <summary>
	/// Re-reads the animator from myAnimationObject; Update also does this every frame before using
	/// it.
	/// </summary>
	public void ChangeAnim () {
		anim = myAnimationObject.GetComponent<tk2dSpriteAnimator>();
	}

	System.Collections.IEnumerator DelayControllerAdjust () {
		yield return new WaitForSeconds (0.01f);
	}


	/// <summary>
	/// Unity calls this after a scene loads; it repeats Start's agent and animator setup and
	/// re-sends endDestination, but it neither plays the animator nor touches the idle-variation
	/// flags.
	/// </summary>
	private void OnLevelWasLoaded() {
		nav = GetComponent<NavMeshAgent> ();	
		nav.updateRotation = false;
		anim = myAnimationObject.GetComponent<tk2dSpriteAnimator>();
		idle = false;
		if (nav.enabled) {
			nav.SetDestination (endDestination);
		}
	}

	// Update is called once per frame
	void Update () {
        // Returning before any other work means the character keeps whatever clip is playing until
        // frozen is cleared.
        if (frozen) {
            timeSinceLastInput = 0;
            return;
        }

        // Example: with no input, the first variation plays once the timer passes 4 s.
        // TryToPlayIdleAnimations then sets playingIdleAnimation false, so the timer stops until
        // the variation completes and ResetToIdle sets it true again; the next variation then
        // needs more than 6 s.
        if (playingIdleAnimation && hasIdleAnimations) {
			timeSinceLastInput += Time.deltaTime;

			if (timeSinceLastInput > 4 & !playedFirstIdle) {
				TryToPlayIdleAnimations ();
				timeSinceLastInput = 0;
				playedFirstIdle = true;
			} else if (timeSinceLastInput > 6 && playedFirstIdle) {
				TryToPlayIdleAnimations ();
				timeSinceLastInput = 0;
			}
		}

		// Input is the left mouse button through the wrapper or the A button; with inputFrozen set
		// it is ignored, but the animation and arrival checks below still run.
		if (_inputWrapper.GetMouseButton(0) || Input.GetButton("A")) {
			if (!inputFrozen) {
				timeSinceLastInput = 0;
				playedFirstIdle = false;
				RaycastHit hit;
				Ray ray = Camera.main.ScreenPointToRay(_inputWrapper.GetMousePosition());
				Vector2 joystickPositionAsScreenPoint = new Vector2();
				// When the controller is in use, the mouse ray is replaced by one built from the
				// controller cursor's world position projected to screen space.
				if (cursor.FindIfControllerIsBeingUsed()) {
					joystickPositionAsScreenPoint = (Vector2)Camera.main.WorldToScreenPoint(cursor.joystickInput.position);
					ray = Camera.main.ScreenPointToRay(joystickPositionAsScreenPoint);
				}

				if (Physics.Raycast(ray, out hit)) {
					// While an item is held the destination is kept, but the distance test below
					// still runs against the old endDestination.
					if (!cursor.holdingItem) {
						endDestination = hit.point;
					}

					// Clicks within 5 units of the character are ignored, matching the 5-unit
					// arrival radius in CheckDistanceToDestination; otherwise walking starts and
					// idle variations stop.
					if (Vector3.Distance(endDestination, transform.position) > 5) {
						idle = false;
						if (nav.enabled) {
							nav.SetDestination(endDestination);
						}
							playingIdleAnimation = false;
					}
				}
			}
		}

		// Because the animator is fetched every frame, replacing the component on
		// myAnimationObject takes effect here.
		anim = myAnimationObject.GetComponent<tk2dSpriteAnimator>();
		// Order matters: the stop and parent checks may switch to idle before CheckAnimation,
		// which then returns early for an idle character.
		CheckPathIsPossible(anim.CurrentClip.name);
		if (!animationOveride) {
			CheckAnimation ();
		}
		// Arrival is only tested while walking; while idle, only a destination more than 5 units
		// away clears idle, so the walk checks run again next frame.
		if (!idle) {
			CheckDistanceToDestination(endDestination);
		} else {
			CheckDistanceToLeaveIdle (endDestination);
		}
	}

	/// <summary>
	/// Chooses a variation from the current idle clip. randomIdle is 0 or 1, since the int upper
	/// bound of Range is exclusive, and 0 picks the Look clip when the animation has one. For an
	/// unlisted clip nothing new plays, but playingIdleAnimation is still cleared, so the timer
	/// stays stopped until ResetToIdle runs.
	/// </summary>
	void TryToPlayIdleAnimations () {
		int randomIdle = UnityEngine.Random.Range (0, 2);
		anim.GetClipByName (""); //ignore this

		switch (anim.CurrentClip.name) {
		case "Idle_DownRight":
			if (randomIdle == 0 && anim.GetClipByName("LookIdleDownRightAnimation") != null) {
				anim.Play ("LookIdleDownRightAnimation");				
			} else {
				anim.Play ("IdleDownRightAnimation");
			}
			break;
		case "Idle_DownLeft":
			if (randomIdle == 0 && anim.GetClipByName("LookIdleDownLeftAnimation") != null) {
				anim.Play ("LookIdleDownLeftAnimation");
			} else {
				anim.Play ("IdleDownLeftAnimation");
			}

			break;
		case "Idle_DownLeftWithGear":
			anim.Play ("IdleDownLeftHWAnimation");
			break;
		case "Idle_DownRightWithGear":
			anim.Play ("IdleDownRightHWAnimation");
			break;
		}


		playingIdleAnimation = false;
		// When the variation completes, HitCompleteDelegate calls ResetToIdle, which restores the
		// base idle clip.
		anim.AnimationCompleted = this.HitCompleteDelegate;
	}

	/// <summary>
	/// Started and stopped by name; StopCoroutine with a string only affects coroutines that were
	/// started with the string overload.
	/// </summary>
	System.Collections.IEnumerator FootStepsAudio()
	{
		yield return new WaitForSeconds (footStepsRegularity1);
	}

	/// <summary>
	/// Sends the character to a given point without a raycast, looking up the agent if Start has
	/// not run yet; the call is ignored entirely while frozen.
	/// </summary>
	public void SetDistinationWithoutRay(Vector3 destination) {
        if (!nav) {
            nav = GetComponent<NavMeshAgent>();
        }

        if (!frozen)
        {
            endDestination = destination;
            idle = false;
            // StartCoroutine needs an active object, so the activeSelf test also guards
            // DelayNavSet; the destination is sent now and again 0.1 s later.
            if (nav.enabled && gameObject.activeSelf) {
                nav.SetDestination(endDestination);
                StartCoroutine(DelayNavSet(endDestination));
            }
        }
    }


    System.Collections.IEnumerator DelayNavSet(Vector3 destination) {
        yield return new WaitForSeconds(0.1f);
        // Checked again because the agent may have been disabled during the wait.
        if (nav.enabled)
        {
            nav.SetDestination(destination);
        }
    }

    void CheckDistanceToLeaveIdle(Vector3 destination) {
		if (Vector3.Distance(destination, transform.position) > 5) {
			idle = false;
		}
	}

	/// <summary>
	/// Arrival is declared within 5 units, not at the exact point; the agent is switched off and on
	/// before ResetToIdle picks the resting clip from the walk clip still playing.
	/// </summary>
	void CheckDistanceToDestination(Vector3 destination) {
		if (Vector3.Distance (destination, transform.position) <= 5) {	
			if (!idle) {
				nav.enabled = false;
				nav.enabled = true;
				ResetToIdle (anim.CurrentClip.name);
				idle = true;
			}
        }
        
    }
    

    /// <summary>
    /// This does not query the path: it forces idle when the velocity is exactly zero and, when the
    /// character has a parent, whenever both velocity x and z are below 1. Negative components also
    /// pass, and the parent branch repeats ResetToIdle on every such frame, even when idle is
    /// already true.
    /// </summary>
    void CheckPathIsPossible(string currentClip)
    {
        if (nav.velocity == Vector3.zero)
        {
            if (!idle)
            {
                ResetToIdle(currentClip);
                idle = true;
            }
        }

        if (transform.parent != null)
        {
            if (nav.velocity.x < 1)
            {
                if (nav.velocity.z < 1)
                {
                    ResetToIdle(currentClip);
                    idle = true;
                }
            }
        }
    }

    /// <summary>
    /// Picks the walk clip from the heading to nav.steeringTarget, in 0–360° around world Y, with 0
    /// along +X and 90 along +Z. Example: a target straight toward -Z gives atan2(-1, 0) = -90°,
    /// which is remapped to 270°, so Walk_Down plays. The sectors are uneven: right spans only
    /// 357.5–12.5 and left 167.5–192.5, while down-right spans 292.5–357.5. A zero direction gives
    /// atan2(0, 0) = 0, which means Walk_Right.
    /// </summary>
    void CheckAnimation () {
		if (idle) {
			return;
		}

		// Footsteps start once per walk; ResetToIdle and GetDirectionToLookTowards clear
		// playingFootSteps.
		if (!playingFootSteps) {
			StartCoroutine ("FootStepsAudio");
			playingFootSteps = true;
		}
		Vector3 direction = nav.steeringTarget - transform.position;
		direction.Normalize();
		angle = Mathf.Atan2(direction.z, direction.x);
		// Atan2 returns -π..π; for negative z this moves the angle into π..2π.
		if (direction.z < 0) {
			angle = 2 * Mathf.PI - Mathf.Abs(angle);
		}
		angle = angle * Mathf.Rad2Deg;
		if (angle >= 167.5 && angle < 192.5) {
			if (Lily && hasSwordAndHelmetAndWings) {
				anim.Play ("Walk_LeftWithGear");
			}
			else {
				anim.Play ("Walk_Left");
			}

			if (myShadowAnimation) {
				shadowAnim.Play ("Shadow_LeftRight");
			}
		}
		else if (angle >= 112.5 && angle < 167.5) {

			if (Lily && hasSwordAndHelmetAndWings) {
				anim.Play ("Walk_UpLeftWithGear");
			}
			else {
				anim.Play("Walk_UpLeft");
			}

			if (myShadowAnimation) {
				shadowAnim.Play ("Shadow_Diagonal");
			}
		} 
		else if (angle >= 67.5 && angle < 112.5) {
			if (Lily && hasSwordAndHelmetAndWings) {
				anim.Play ("Walk_UpWithGear");
			}
			else {
				anim.Play("Walk_Up");
			}

			if (myShadowAnimation) {
				shadowAnim.Play ("Shadow_UpDown");
			}
		}
		else if (angle >= 12.5 && angle < 67.5) {
			if (Lily && hasSwordAndHelmetAndWings) {
				anim.Play ("Walk_UpRightWithGear");
			}
			else {
				anim.Play ("Walk_UpRight");
			}

			if (myShadowAnimation) {
				shadowAnim.Play ("Shadow_Diagonal");
			}
		}

		else if (angle >= 357.5 || angle < 12.5) {
			if (Lily && hasSwordAndHelmetAndWings) {
				anim.Play ("Walk_RightWithGear");
			}
			else {
				anim.Play ("Walk_Right");
			}

			if (myShadowAnimation) {
				shadowAnim.Play ("Shadow_LeftRight");
			}
		}

		else if (angle >= 292.5 && angle < 357.5) {
			if (Lily && hasSwordAndHelmetAndWings) {
				anim.Play ("Walk_DownRightWithGear");
			}
			else {
				anim.Play ("Walk_DownRight");
			}

			if (myShadowAnimation) {
				shadowAnim.Play ("Shadow_Diagonal");
			}
		}

		else if (angle >= 247.5 && angle < 292.5) {
			if (Lily && hasSwordAndHelmetAndWings) {
				anim.Play ("Walk_DownWithGear");
			}
			else {
				anim.Play ("Walk_Down");
			}

			if (myShadowAnimation) {
				shadowAnim.Play ("Shadow_UpDown");
			}
		}

		else if (angle >= 192.5 && angle < 247.5) {
			if (Lily && hasSwordAndHelmetAndWings) {
				anim.Play ("Walk_DownLeftWithGear");
			}
			else {
				anim.Play ("Walk_DownLeft");
			}

			if (myShadowAnimation) {
				shadowAnim.Play ("Shadow_Diagonal");
			}
		}
	}

	/// <summary>
	/// Stops the footstep coroutine but leaves playingFootSteps set, so CheckAnimation does not
	/// restart it until ResetToIdle or GetDirectionToLookTowards clears the flag.
	/// </summary>
	public void StopFootStepsAudio() {
		StopCoroutine ("FootStepsAudio");

	}

	/// <summary>
	/// Faces the character toward objectToLookAt with an idle clip and sets frozen, so Update does
	/// nothing until frozen is cleared elsewhere. Unlike CheckAnimation, it uses even 45° sectors
	/// centred on the eight directions, for example 157.5–202.5 for left.
	/// </summary>
	public void GetDirectionToLookTowards(GameObject objectToLookAt) {
		StopCoroutine ("FootStepsAudio");
		playingFootSteps = false;
		frozen = true;
		Vector3 direction = objectToLookAt.transform.position - transform.position;	
		direction.Normalize ();
		angle = Mathf.Atan2 (direction.z, direction.x);
		if (direction.z < 0) {
			angle = 2 * Mathf.PI - Mathf.Abs (angle);
		}
		angle = angle * Mathf.Rad2Deg;

		if (angle >= 157.5 && angle < 202.5) {
			if (Lily && hasSwordAndHelmetAndWings) {
				anim.Play ("Idle_LeftWithGear");
			}
			else {
				anim.Play("Idle_Left");
			}

			if (myShadowAnimation) {
				shadowAnim.Play ("Shadow_IdleLeftRight");
			}
		}
		else if (angle >= 112.5 && angle < 157.5) {			
			if (Lily && hasSwordAndHelmetAndWings) {
				anim.Play ("Idle_UpLeftWithGear");
			}
			else {
				anim.Play("Idle_UpLeft");
			}

			if (myShadowAnimation ) {
				shadowAnim.Play ("Shadow_IdleDiagonal");
			}
		} 
		else if (angle >= 67.5 && angle < 112.5) {
			if (Lily && hasSwordAndHelmetAndWings) {
				anim.Play ("Idle_UpWithGear");
			}
			else {
				anim.Play("Idle_Up");
			}

			if (myShadowAnimation) {
				shadowAnim.Play ("Shadow_UpDownIdle");
			}
		}
		else if (angle >= 22.5 && angle < 67.5) {
			if (Lily && hasSwordAndHelmetAndWings) {
				anim.Play ("Idle_UpRightWithGear");
			}
			else {
				anim.Play("Idle_UpRight");
			}

			if (myShadowAnimation) {
				shadowAnim.Play ("Shadow_IdleDiagonal");
			}
		}

		else if (angle >= 337.5 || angle < 22.5) {
			if (Lily && hasSwordAndHelmetAndWings) {
				anim.Play ("Idle_RightWithGear");
			} else {
				anim.Play("Idle_Right");
			}

			if (myShadowAnimation) {
				shadowAnim.Play ("Shadow_IdleLeftRight");
			}
		}

		else if (angle >= 292.5 && angle < 337.5) {
			if (Lily && hasSwordAndHelmetAndWings) {
				anim.Play ("Idle_DownRightWithGear");
			}
			else {
				anim.Play("Idle_DownRight");
			}

			if (myShadowAnimation) {
				shadowAnim.Play ("Shadow_IdleDiagonal");
			}
		}

		else if (angle >= 247.5 && angle < 292.5) {
			if (Lily && hasSwordAndHelmetAndWings) {
				anim.Play ("Idle_DownWithGear");
			}
			else {
				anim.Play("Idle_Down");
			}

			if (myShadowAnimation) {
				shadowAnim.Play ("Shadow_UpDownIdle");
			}
		}

		else if (angle >= 202.5 && angle < 247.5) {
			if (Lily && hasSwordAndHelmetAndWings) {
				anim.Play ("Idle_DownLeftWithGear");
			}
			else {
				anim.Play("Idle_DownLeft");
			}

			if (myShadowAnimation) {
				shadowAnim.Play ("Shadow_IdleDiagonal");
			}
		}
	}

	/// <summary>
	/// Maps the clip that was playing to a resting clip. Plain walks go to a Settle_ clip when
	/// hasEndOfWalk is set, and otherwise to the idle clip; gear walks, scripted clips and idle
	/// variations go straight to an idle clip. Walk_Left and Walk_Right rest facing down-left and
	/// down-right. For an unlisted clip the animation is unchanged, but the flags and the handler
	/// are still reset.
	/// </summary>
	public void ResetToIdle (string currentClip) {
		StopCoroutine ("FootStepsAudio");

		playingFootSteps = false;
		// Re-enables the idle-variation timer in Update.
		playingIdleAnimation = true;

		switch (currentClip) {
		case "Walk_Up":
			if (hasEndOfWalk) {
				anim.Play ("Settle_Up");
			} else {
				anim.Play ("Idle_Up");
			}

			if (myShadowAnimation) {
				shadowAnim.Play ("Shadow_UpDownIdle");
			}
			break;
		case "Walk_UpWithGear":
			anim.Play ("Idle_UpWithGear");
			if (myShadowAnimation) {
				shadowAnim.Play ("Shadow_UpDownIdle");
			}
			break;
		case "Walk_UpRight":
			if (hasEndOfWalk) {
				anim.Play ("Settle_UpRight");
			} else {
				anim.Play ("Idle_UpRight");
			}

			if (myShadowAnimation) {
				shadowAnim.Play ("Shadow_IdleDiagonal");
			}
			break;
		case "Walk_UpRightWithGear":
			anim.Play ("Idle_UpRightWithGear");
			if (myShadowAnimation) {
				shadowAnim.Play ("Shadow_IdleDiagonal");
			}
			break;
		case "Walk_UpLeft":
			if (hasEndOfWalk) {
				anim.Play ("Settle_UpLeft");
			} else {
				anim.Play ("Idle_UpLeft");
			}

			if (myShadowAnimation) {
				shadowAnim.Play ("Shadow_IdleDiagonal");
			}
			break;
		case "Walk_UpLeftWithGear":
			anim.Play ("Idle_UpLeftWithGear");
			if (myShadowAnimation) {
				shadowAnim.Play ("Shadow_IdleDiagonal");
			}
			break;
		case "Walk_Left":
			if (hasEndOfWalk) {
				anim.Play ("Settle_DownLeft");
			} else {
				anim.Play ("Idle_DownLeft");
			}

			if (myShadowAnimation) {
				shadowAnim.Play ("Shadow_IdleLeftRight");
			}
			break;
		case "Walk_LeftWithGear":
			anim.Play ("Idle_LeftWithGear");
			if (myShadowAnimation) {
				shadowAnim.Play ("Shadow_IdleLeftRight");
			}
			break;
		case "Walk_Right":
			if (hasEndOfWalk) {
				anim.Play ("Settle_DownRight");
			} else {
				anim.Play ("Idle_DownRight");
			}

			if (myShadowAnimation) {
				shadowAnim.Play ("Shadow_IdleLeftRight");
			}
			break;
		case "Walk_RightWithGear":
			anim.Play ("Idle_RightWithGear");
			if (myShadowAnimation) {
				shadowAnim.Play ("Shadow_IdleLeftRight");
			}
			break;
		case "Walk_Down":
			if (hasEndOfWalk) {
				anim.Play ("Settle_Down");
			} else {
				anim.Play ("Idle_Down");
			}

			if (myShadowAnimation) {
				shadowAnim.Play ("Shadow_UpDownIdle");
			}
			break;
		case "Walk_DownWithGear":
			anim.Play ("Idle_DownWithGear");
			if (myShadowAnimation) {
				shadowAnim.Play ("Shadow_UpDownIdle");
			}
			break;
		case "Walk_DownLeft":
			if (hasEndOfWalk) {
				anim.Play ("Settle_DownLeft");
			} else {
				anim.Play ("Idle_DownLeft");
			}

			if (myShadowAnimation) {
				shadowAnim.Play ("Shadow_IdleDiagonal");
			}
			break;
		case "Walk_DownLeftWithGear":
			anim.Play ("Idle_DownLeftWithGear");
			if (myShadowAnimation) {
				shadowAnim.Play ("Shadow_IdleDiagonal");
			}
			break;
		case "Walk_DownRight":
			if (hasEndOfWalk) {
				anim.Play ("Settle_DownRight");
			} else {
				anim.Play ("Idle_DownRight");
			}

			if (myShadowAnimation) {
				shadowAnim.Play ("Shadow_IdleDiagonal");
			}
			break;
		case "Walk_DownRightWithGear":
			anim.Play ("Idle_DownRightWithGear");
			if (myShadowAnimation) {
				shadowAnim.Play ("Shadow_IdleDiagonal");
			}
			break;
		case "OpenLetterbox":
			anim.Play ("Idle_UpRight");
			break;
		case "PumpBreak":
			anim.Play ("Idle_Down");
			break;
		case "OpenShedDoor":
			anim.Play ("Idle_UpRight");
			break;
		case "IdleDownRightAnimation":
			anim.Play ("Idle_DownRight");
			break;
		case "IdleDownLeftAnimation":
			anim.Play ("Idle_DownLeft");
			break;
		case "LookIdleDownRightAnimation":
			anim.Play ("Idle_DownRight");
			break;
		case "LookIdleDownLeftAnimation":
			anim.Play ("Idle_DownLeft");
			break;
		case "IdleDownLeftHWAnimation":
			anim.Play ("Idle_DownLeftWithGear");
			break;
		case "IdleDownRightHWAnimation":
			anim.Play ("Idle_DownRightWithGear");
			break;

		}

		// Assignment replaces any other completion handler on this animator, so settle and
		// scripted clips report back here.
		anim.AnimationCompleted = this.HitCompleteDelegate;
	}

    /// <summary>
    /// Reattaches HitCompleteDelegate, fetching the animator first if Start has not set it yet.
    /// </summary>
    public void PostAnimationCall()
    {
        if (anim == null) {
            anim = myAnimationObject.GetComponent<tk2dSpriteAnimator>();
        }
        anim.AnimationCompleted = this.HitCompleteDelegate;
    }

    /// <summary>
    /// Runs when a clip finishes. Idle variations return to the base idle through ResetToIdle,
    /// settle and end-walk clips switch to their idle clip, and OpenLetterbox and PumpBreak clear
    /// both frozen and inputFrozen. OpenShedDoor clears only frozen, and FreakOut also restores the
    /// cursor, inventory, controller object and hotspots. BreakShelf and unlisted names change
    /// nothing.
    /// </summary>
    void HitCompleteDelegate (tk2dSpriteAnimator mySprite, tk2dSpriteAnimationClip clipId) {
		CursorManager cursor = Camera.main.GetComponent<CursorManager> ();

		switch (clipId.name) {
			//new idle animations
		case "LookIdleDownRightAnimation":
			ResetToIdle (clipId.name);
			break;
		case "LookIdleDownLeftAnimation":
			ResetToIdle (clipId.name);
			break;
		case "IdleDownRightAnimation":
			ResetToIdle (clipId.name);
			break;
		case "IdleDownLeftAnimation":
			ResetToIdle (clipId.name);
			break;
		case "IdleDownLeftHWAnimation":
			ResetToIdle (clipId.name);
			break;
		case "IdleDownRightHWAnimation":
			ResetToIdle (clipId.name);
			break;
			//new cargo bay
		case "OpenLetterbox":
			ResetToIdle (clipId.name);
			inputFrozen = false;
			frozen = false;
			break;
		case "PumpBreak":
			ResetToIdle (clipId.name);
			inputFrozen = false;
			frozen = false;
			break;
			//new island
		case "OpenShedDoor":
			ResetToIdle (clipId.name);
			frozen = false;
			break;
		case "BreakShelf":
			break;

		case "Settle_Up":
			anim.Play ("Idle_Up");
			break;

		case "Settle_Down":
			anim.Play ("Idle_Down");
			break;

		case "EndWalkLeft":
			anim.Play ("Idle_Left");
			break;

		case "EndWalkRight":
			anim.Play ("Idle_Right");
			break;

		case "Settle_UpLeft":
			anim.Play ("Idle_UpLeft");
			break;

		case "Settle_UpRight":
			anim.Play ("Idle_UpRight");
			break;

		case "Settle_DownLeft":
			anim.Play ("Idle_DownLeft");
			break;

		case "Settle_DownRight":
			anim.Play ("Idle_DownRight");
			break;

		case "FreakOut":
			cursor.HideCursor = false;
			cursor.ShowInventoryY (true);
			cursor.XboxController.SetActive (true);
			cursor.ShowHotSpots ();
			inputFrozen = false;
			frozen = false;
			break;
		}
	}
}
