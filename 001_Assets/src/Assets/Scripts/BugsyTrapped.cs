using UnityEngine;
using System.Collections;
using Assets.Scripts.Utils;
using Zenject;

/// <summary>
/// Same approach-and-freeze flow as the gnome. On arrival it enables the Bugsy component and
/// releases the player straight away, with no animation.
/// </summary>
public class BugsyTrapped : MonoBehaviour
{
	public bool clickedOn = false;					// if the player has clicked us
	public bool interactedWith = false;				// if we have interacted
	public bool tooLateToCancel = false;			// if the player has crossed the activation line but hasnt gotten near enough to activate
	public GameObject myPlayer;						// the current player
	public Vector3 desiredPlayerLocation;			// where the player has been registered to go 
	private RaycastHit hit;							// raycast bits
	private CursorManager	cursor;

	[Inject] private InputWrapper _inputWrapper;

	// Use this for initialization
	void Start ()
	{
		cursor	= Camera.main.GetComponent<CursorManager>();
	}

	// Update is called once per frame
	void Update ()
	{

		if(clickedOn)
		{
			CheckPlayerClicks();

			// if the player is  traveling to activation area turn off player cancel rights as its too late
			if (tooLateToCancel == false)
			{
				// Crossing within 20 units ends the chance to cancel. The destination is pinned
				// and input frozen, once per approach.
				if (Vector3.Distance(myPlayer.transform.position, desiredPlayerLocation) <= 20f)
				{
					tooLateToCancel = true;
					CameraInputChecker playerController = Camera.main.GetComponent<CameraInputChecker>();
					playerController.FreezePlayerInput();
					playerController.SetPlayerDestination(desiredPlayerLocation);
				}
			}

			// if the player has arrived free bugsy and player
			if (Vector3.Distance(myPlayer.transform.position, desiredPlayerLocation) <= 5f && interactedWith == false)
			{
				CameraInputChecker playerController = Camera.main.GetComponent<CameraInputChecker>();
				playerController.FreezePlayer();
				playerController.enabled = false;
				playerController.AnimationOveride();
				playerController.StopFootStepsAudio();
				interactedWith = true;
				HideCursor();
				myPlayer.transform.position = desiredPlayerLocation;

				FreeBugsy();
			}
		}
	}

	void FreeBugsy()
	{
		// enable bugsy
		Bugsy bugsy		= GetComponent<Bugsy>();
		bugsy.enabled	= true;
		transform.tag	= "Bugsy";			// change the tag to Bugsy

		FreePlayer();
	}

	void HideCursor()
	{
		// stop showing cursor
		CursorManager cursor = Camera.main.GetComponent<CursorManager>();
		cursor.HideCursor = true;
		cursor.HideHotSpots();
	}

	/// <summary>
	/// There is no start-up delay here. Holding Mouse0 or A over any other object cancels, but only
	/// while tooLateToCancel is still false.
	/// </summary>
	void CheckPlayerClicks()
	{
		//Set up a ray corresponding to the mouse position or the point where the stick is (for more accuracy)
		Ray ray = new Ray();
		if (cursor.FindIfControllerIsBeingUsed())
		{
			Vector2 worldPosition = Camera.main.WorldToScreenPoint(cursor.joystickInput.position);
			ray = Camera.main.ScreenPointToRay(worldPosition);
		}
		else
		{
			ray = Camera.main.ScreenPointToRay(_inputWrapper.GetMousePosition());
		}

		// if we hit an object
		if (Physics.Raycast(ray, out hit, 1000))
		{
			// if they clicked stop them moving as we are too far away
			if(_inputWrapper.GetKey(KeyCode.Mouse0) || Input.GetButton("A"))
			{
				if (hit.transform.gameObject != this.gameObject && tooLateToCancel == false)
				{
					clickedOn = false;
					StartCoroutine(ResetPlayer());
				}
			}
		}
	}

	IEnumerator ResetPlayer()
	{
		yield return new WaitForSeconds(.1f);
		myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>().ResetPath();							// stop the player in its tracks
	}

	/// <summary>
	/// Disabling this component at the end stops Update, so the rescue cannot run again.
	/// </summary>
	void FreePlayer()
	{
		// reinitialise
		clickedOn		= false;
		interactedWith	= false;
		tooLateToCancel	= false;

		// find player
		CameraInputChecker playerController = Camera.main.GetComponent<CameraInputChecker>();
		playerController.UnFreezePlayerInput();
		playerController.UnFreezePlayer();
		playerController.ReturnAnimationControl();

		// re-enable input
		playerController.enabled = true;
		playerController.SetPlayerToIdle();

		// show cursor again
		CursorManager cursor = Camera.main.GetComponent<CursorManager>();
		cursor.HideCursor = false;
		cursor.ShowHotSpots();

		// disable us
		enabled = false;
	}

	void	PlayAnimation()
	{
		SynovoBigWorldMovement synovo = myPlayer.GetComponent<SynovoBigWorldMovement>();

		// show hit anim
		synovo.anim.Play("OrbTap");
		synovo.anim.AnimationCompleted = HitCompleteDelegate;

		// stop showing the hotspots
		cursor.EmptyCurrentSlot();
	}

	void	HitCompleteDelegate(tk2dSpriteAnimator mySprite, tk2dSpriteAnimationClip clipId )
	{
		// do nothing

	}
}
