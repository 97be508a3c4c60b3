using System.Collections;
using Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.AI;
using Zenject;

// CameraInputChecker.HitMonsterRopeGrab walks the player to the monster's rope; reached, the player takes it up as the
// InputPopUp "MonsterRope" does, through CameraInputChecker.HitRopeUse (the cursor becomes the rope).
public class BugRope : MonoBehaviour
{
	public bool clickedOn;
	public bool tooLateToCancel;
	public GameObject myPlayer;
	public Vector3 desiredPlayerLocation;

	[Inject]
	private InputWrapper _inputWrapper;

	private CursorManager cursor;

	private void Start()
	{
		cursor = Camera.main.GetComponent<CursorManager>();
	}

	private void Update()
	{
		if (!clickedOn)
		{
			return;
		}
		if (!tooLateToCancel && Vector3.Distance(myPlayer.transform.position, desiredPlayerLocation) <= 20)
		{
			tooLateToCancel = true;
			CameraInputChecker stop = Camera.main.GetComponent<CameraInputChecker>();
			stop.FreezePlayerInput();
			stop.SetPlayerDestination(desiredPlayerLocation);
		}
		CheckPlayerClicks();
		if (clickedOn && Vector3.Distance(myPlayer.transform.position, desiredPlayerLocation) <= 5)
		{
			clickedOn = false;
			tooLateToCancel = false;
			myPlayer.transform.position = desiredPlayerLocation;
			GrabRope();
		}
	}

	private void GrabRope()
	{
		CameraInputChecker checker = Camera.main.GetComponent<CameraInputChecker>();
		if (!cursor.FindIfControllerIsBeingUsed())
		{
			checker.UnFreezePlayerInput();
		}
		checker.HitRopeUse();
	}

	private void CheckPlayerClicks()
	{
		Ray ray;
		if (cursor.FindIfControllerIsBeingUsed())
		{
			ray = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(cursor.joystickInput.position));
		}
		else
		{
			ray = Camera.main.ScreenPointToRay(_inputWrapper.GetMousePosition());
		}
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, 1000f) && _inputWrapper.GetKey(KeyCode.Mouse0)
			&& hit.transform.gameObject != gameObject && !tooLateToCancel)
		{
			clickedOn = false;
			StartCoroutine(ResetPlayer());
		}
	}

	private IEnumerator ResetPlayer()
	{
		yield return new WaitForSeconds(0.1f);
		myPlayer.GetComponent<NavMeshAgent>().ResetPath();
	}
}
