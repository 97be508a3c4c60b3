using System.Collections;
using Assets.Scripts.Utils;
using UnityEngine;
using Zenject;

// The shrine's water flower (tag "WaterFlower"). Empty-handed Synovo walks up and pokes it; with the screwdriver he
// stabs it, which ends as WalkOverAnimateAndSpeak's "EndWalkDown" clip does: the screwdriver leaves the inventory and
// ShrineSceneManager.StabbedFlower() lets the water out.
public class WaterPlant : MonoBehaviour
{
	public bool clickedOn;
	public bool tooLateToCancel;
	public GameObject player;
	public Vector3 pokePlayerPosition;
	public Vector3 useToolPlayerPosition;

	public string pokeAnimation;
	public float pokeTime = 1.0f;
	public GameObject stabAnimation;

	public GameObject sceneManager;
	public GameObject inputPopUp;

	private bool usingTool;
	private bool interactedWith;
	private CursorManager cursor;
	private RaycastHit hit;

	[Inject]
	private InputWrapper _inputWrapper;

	void Start()
	{
		cursor = Camera.main.GetComponent<CursorManager>();
	}

	public void ClickedOn()
	{
		if (!interactedWith)
		{
			usingTool = false;
			clickedOn = true;
		}
	}

	public void ClickedOnWithTool()
	{
		if (!interactedWith)
		{
			usingTool = true;
			clickedOn = true;
		}
	}

	void Update()
	{
		if (!clickedOn)
		{
			return;
		}

		Vector3 destination = usingTool ? useToolPlayerPosition : pokePlayerPosition;

		if (!tooLateToCancel && Vector3.Distance(player.transform.position, destination) <= 20.0f)
		{
			tooLateToCancel = true;
			CameraInputChecker checker = Camera.main.GetComponent<CameraInputChecker>();
			checker.FreezePlayerInput();
			checker.SetPlayerDestination(destination);
		}

		CheckPlayerClicks();

		if (clickedOn && Vector3.Distance(player.transform.position, destination) <= 5.0f)
		{
			player.transform.position = destination;
			clickedOn = false;
			interactedWith = true;
			FreezePlayer();

			if (usingTool)
			{
				Stab();
			}
			else
			{
				StartCoroutine(Poke());
			}
		}
	}

	IEnumerator Poke()
	{
		if (!string.IsNullOrEmpty(pokeAnimation))
		{
			Camera.main.GetComponent<CameraInputChecker>().ForceAnimationOnPlayer(pokeAnimation);
		}
		yield return new WaitForSeconds(pokeTime);
		FreePlayer();
	}

	void Stab()
	{
		player.SetActive(false);
		stabAnimation.SetActive(true);
		tk2dSpriteAnimator anim = stabAnimation.GetComponent<tk2dSpriteAnimator>();
		anim.AnimationCompleted = HitCompleteDelegate;
		anim.Play();
	}

	void HitCompleteDelegate(tk2dSpriteAnimator mySprite, tk2dSpriteAnimationClip clipId)
	{
		stabAnimation.SetActive(false);
		player.SetActive(true);
		FreePlayer();

		GameProgress.current.hasScrewdriver = false;
		cursor.EmptyCurrentSlot();
		sceneManager.GetComponent<ShrineSceneManager>().StabbedFlower();
	}

	void FreezePlayer()
	{
		CameraInputChecker checker = Camera.main.GetComponent<CameraInputChecker>();
		if (cursor.FindIfControllerIsBeingUsed())
		{
			ControllerMovement move = player.GetComponent<ControllerMovement>();
			move.inputFrozen = true;
			move.autoAnimate = false;
		}
		else
		{
			checker.FreezePlayerInput();
			checker.FreezePlayer();
		}
		cursor.HideCursor = true;
		cursor.HideHotSpots();
		cursor.HideInventoryY(true);
	}

	void FreePlayer()
	{
		CameraInputChecker checker = Camera.main.GetComponent<CameraInputChecker>();
		if (cursor.FindIfControllerIsBeingUsed())
		{
			ControllerMovement move = player.GetComponent<ControllerMovement>();
			move.inputFrozen = false;
			move.autoAnimate = false;
			move.nav.ResetPath();
			if (inputPopUp)
			{
				inputPopUp.GetComponent<InputPopUp>().Restore();
			}
		}
		else
		{
			checker.UnFreezePlayer();
			checker.UnFreezePlayerInput();
			checker.ReturnAnimationControl();
			checker.enabled = true;
			cursor.HideCursor = false;
			cursor.ShowHotSpots();
		}
		cursor.ShowInventoryY(true);

		tooLateToCancel = false;
		interactedWith = false;
	}

	void CheckPlayerClicks()
	{
		Ray ray;
		if (cursor.FindIfControllerIsBeingUsed())
		{
			Vector2 screenPosition = Camera.main.WorldToScreenPoint(cursor.joystickInput.position);
			ray = Camera.main.ScreenPointToRay(screenPosition);
		}
		else
		{
			ray = Camera.main.ScreenPointToRay(_inputWrapper.GetMousePosition());
		}

		if (Physics.Raycast(ray, out hit, 1000.0f) && _inputWrapper.GetKey(KeyCode.Mouse0) && hit.transform.gameObject != gameObject && !tooLateToCancel)
		{
			clickedOn = false;
			StartCoroutine(ResetPlayer());
		}
	}

	IEnumerator ResetPlayer()
	{
		yield return new WaitForSeconds(0.1f);
		player.GetComponent<UnityEngine.AI.NavMeshAgent>().ResetPath();
	}
}
