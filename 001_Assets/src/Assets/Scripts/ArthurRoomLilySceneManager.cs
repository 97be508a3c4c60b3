using UnityEngine;

public class ArthurRoomLilySceneManager : MonoBehaviour
{
	public GameObject blindAnimation;
	public GameObject[] blindDownObjects;
	public GameObject[] blindUpObjects;

	void Start()
	{
		if (GameProgress.current == null)
		{
			GameProgress.current = new GameProgress();
		}
		ShowBlind(GameProgress.current.arthurBlindDown);
	}

	// BlindButton picks Lily's up or down sound from arthurBlindDown before it calls this, so the flag is toggled here,
	// as ArthurRoomMachinePuzzle.HitBlind does for Synovo (clips "BlindClose" and "BlindOpen").
	public void HitBlind()
	{
		bool blindDown = !GameProgress.current.arthurBlindDown;
		GameProgress.current.arthurBlindDown = blindDown;

		if (blindAnimation)
		{
			blindAnimation.SetActive(true);
			blindAnimation.GetComponent<tk2dSpriteAnimator>().Play(blindDown ? "BlindClose" : "BlindOpen");
		}
		ShowBlind(blindDown);
	}

	void ShowBlind(bool blindDown)
	{
		foreach (GameObject item in blindDownObjects)
		{
			item.SetActive(blindDown);
		}
		foreach (GameObject item in blindUpObjects)
		{
			item.SetActive(!blindDown);
		}
	}
}
