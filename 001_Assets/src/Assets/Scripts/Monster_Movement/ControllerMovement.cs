using Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.AI;
using Zenject;

// The gamepad twin of SynovoBigWorldMovement: CameraInputChecker.TellPlayerInputMethod enables this one and
// disables that one when a pad is used, so the player walks with the left stick instead of mouse clicks.
public class ControllerMovement : MonoBehaviour
{
	public NavMeshAgent nav;
	public GameObject myAnimation;
	public tk2dSpriteAnimator anim;
	public Vector3 destination;

	public bool inputFrozen;
	public bool autoAnimate;
	public bool idle;
	public bool firstPersonMode;
	public bool sentenceTalking;
	public bool usingItemCommand;

	private const float StickDeadZone = 0.2f;
	private const float StickLookAhead = 10f;
	private const float WalkingSpeed = 1f;

	private bool walkingByStick;
	private bool withGear;

	[Inject]
	private InputWrapper _inputWrapper;

	void Awake()
	{
		if (nav == null)
		{
			nav = GetComponent<NavMeshAgent>();
		}
		ChangeAnim();
	}

	void OnDisable()
	{
		if (walkingByStick)
		{
			StopWalking();
		}
	}

	void Update()
	{
		if (!inputFrozen && !firstPersonMode)
		{
			ReadStick();
		}

		// While input is frozen the callers move the agent; they let this script animate the walk only
		// through autoAnimate, otherwise their own clips stay on.
		if (!inputFrozen || autoAnimate)
		{
			CheckAnimation();
		}
	}

	private void ReadStick()
	{
		Vector3 stick = new Vector3(_inputWrapper.GetLeftThumbstickX(), 0f, _inputWrapper.GetLeftThumbstickY());
		if (stick.magnitude > StickDeadZone)
		{
			if (NavReady())
			{
				destination = transform.position + stick.normalized * StickLookAhead;
				nav.SetDestination(destination);
				walkingByStick = true;
				idle = false;
			}
		}
		else if (walkingByStick)
		{
			StopWalking();
		}
	}

	public void ChangeAnim()
	{
		if (myAnimation != null)
		{
			anim = myAnimation.GetComponent<tk2dSpriteAnimator>();
		}
	}

	public void ChangeSpeed(float speed)
	{
		nav.speed = speed;
	}

	public void SetCustomDestination(Vector3 newDestination)
	{
		destination = newDestination;
		walkingByStick = false;
		idle = false;
		if (NavReady())
		{
			nav.SetDestination(newDestination);
		}
	}

	public void CheckAnimation()
	{
		string current = CurrentClipName();
		RememberGear(current);
		if (NavReady() && nav.velocity.sqrMagnitude > WalkingSpeed * WalkingSpeed)
		{
			idle = false;
			anim.Play("Walk_" + Direction(nav.velocity, 12.5f) + Gear());
		}
		else if (!idle)
		{
			PlayIdleAfter(current);
		}
	}

	public void ResetToIdle(string currentClip)
	{
		if (walkingByStick)
		{
			StopWalking();
		}
		PlayIdleAfter(currentClip);
	}

	// Callers use this to put their own clip on the player (walk-offs, poses); the controller stops animating
	// until they hand control back.
	public void OverrRideAnimation(string clip)
	{
		autoAnimate = false;
		idle = false;
		RememberGear(clip);
		anim.Play(clip);
	}

	public void GetDirectionToLookAt(GameObject objectToLookAt)
	{
		StopWalking();
		RememberGear(CurrentClipName());
		idle = true;
		anim.Play("Idle_" + Direction(objectToLookAt.transform.position - transform.position, 22.5f) + Gear());
	}

	private void PlayIdleAfter(string clip)
	{
		idle = true;
		if (clip == null || !clip.StartsWith("Walk_"))
		{
			return;
		}

		string idleClip = "Idle_" + clip.Substring("Walk_".Length);

		// As SynovoBigWorldMovement.ResetToIdle: a plain walk to the side settles facing down that side.
		if (idleClip == "Idle_Left")
		{
			idleClip = "Idle_DownLeft";
		}
		else if (idleClip == "Idle_Right")
		{
			idleClip = "Idle_DownRight";
		}
		anim.Play(idleClip);
	}

	private void StopWalking()
	{
		walkingByStick = false;
		if (NavReady())
		{
			nav.ResetPath();
		}
		destination = transform.position;
	}

	private bool NavReady()
	{
		return nav != null && nav.enabled && gameObject.activeInHierarchy;
	}

	private string CurrentClipName()
	{
		if (anim == null)
		{
			ChangeAnim();
		}
		return anim.CurrentClip != null ? anim.CurrentClip.name : string.Empty;
	}

	// Lily's clips with sword, helmet and wings end in "WithGear"; the last directional clip tells which set is on.
	private void RememberGear(string clip)
	{
		if (clip.StartsWith("Walk_") || clip.StartsWith("Idle_") || clip.StartsWith("Settle_"))
		{
			withGear = clip.EndsWith("WithGear");
		}
	}

	private string Gear()
	{
		return withGear ? "WithGear" : string.Empty;
	}

	// The ground is the x-z plane seen from above, +z being up the screen; the sectors are SynovoBigWorldMovement's.
	private static string Direction(Vector3 direction, float sideHalfWidth)
	{
		float angle = Mathf.Atan2(direction.z, direction.x) * Mathf.Rad2Deg;
		if (angle < 0f)
		{
			angle += 360f;
		}

		if (angle < sideHalfWidth || angle >= 360f - sideHalfWidth)
		{
			return "Right";
		}
		if (angle < 67.5f)
		{
			return "UpRight";
		}
		if (angle < 112.5f)
		{
			return "Up";
		}
		if (angle < 180f - sideHalfWidth)
		{
			return "UpLeft";
		}
		if (angle < 180f + sideHalfWidth)
		{
			return "Left";
		}
		if (angle < 247.5f)
		{
			return "DownLeft";
		}
		if (angle < 292.5f)
		{
			return "Down";
		}
		return "DownRight";
	}
}
