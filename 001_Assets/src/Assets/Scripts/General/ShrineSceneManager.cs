using System.Collections.Generic;
using Assets.Scripts;
using UnityEngine;

// The shrine, in HintManager.InShrine's order: the glove breaks the glyphs, the crystal goes into Merr's machine, the
// screwdriver stabs the water flower, the hat goes on the stand. WalkOverAnimateAndSpeak sets the item flags before it
// calls in; this keeps the scene's objects in step with them.
public class ShrineSceneManager : MonoBehaviour
{
	public List<GameObject> allMerrs = new List<GameObject>();
	public GameObject dialPanel;

	public GameObject glyphs;
	public GameObject brokenGlyphs;
	public GameObject crystalInMachine;
	public GameObject flower;
	public GameObject stabbedFlower;
	public GameObject hatOnStand;

	public GameObject dialogueHolder;
	public int sorryDialogueNumber;

	// Nothing else sets arrivingBackInShed, which makes ShedSceneManager play Synovo's arrival back through the machine.
	public string shedLevel = "ShedInterior";

	private void Start()
	{
		if (GameProgress.current == null)
		{
			GameProgress.current = new GameProgress();
		}
		GameProgress.current.hasEnteredShrine = true;
		if (GameProgress.current.hasShrineCrystal || GameProgress.current.crystalInMerrMachine)
		{
			ShowGlyphsBroken();
		}
		if (GameProgress.current.crystalInMerrMachine)
		{
			Show(crystalInMachine, true);
		}
		if (GameProgress.current.flowerStabbed)
		{
			ShowFlowerStabbed();
		}
		if (GameProgress.current.hatOnStand)
		{
			Show(hatOnStand, true);
		}
	}

	// As MerrWorkingLoopManager.OnEnable clears them before it shows one again.
	public void KillAllMerrs()
	{
		foreach (GameObject merr in allMerrs)
		{
			merr.SetActive(false);
		}
	}

	public void HitGlyphsWithGlove()
	{
		ShowGlyphsBroken();
	}

	public void PlacedCrystalInMachine()
	{
		Show(crystalInMachine, true);
		SaveLoad.Save(GameConstants.SaveGameName);
	}

	// The only place flowerStabbed is set; BabyBirrelManager and the hat stand read it.
	public void StabbedFlower()
	{
		GameProgress.current.flowerStabbed = true;
		ShowFlowerStabbed();
		SaveLoad.Save(GameConstants.SaveGameName);
	}

	public void PlacedHat()
	{
		Show(hatOnStand, true);
		SaveLoad.Save(GameConstants.SaveGameName);
	}

	// Name only: the lines that follow are WalkOverAnimateAndSpeak's own; this plays Synovo's apology.
	public void SynovoSaySorry()
	{
		if (dialogueHolder)
		{
			dialogueHolder.GetComponent<DialogueAudio>().FindAndPlay(sorryDialogueNumber);
		}
	}

	// Called at the end of "Bite_Up": Merr has turned on Synovo (merrAttacked, HintManager.InShrine's last stage).
	public void CutToShedScene()
	{
		GameProgress.current.merrAttacked = true;
		GameProgress.current.arrivingBackInShed = true;
		GameProgress.current.lastLevel = Application.loadedLevelName;
		GameProgress.current.currentLevel = shedLevel;
		GameProgress.current.LevelToLoad = shedLevel;
		Application.LoadLevel("LoadingScene");
	}

	private void ShowGlyphsBroken()
	{
		Show(glyphs, false);
		Show(brokenGlyphs, true);
	}

	private void ShowFlowerStabbed()
	{
		Show(flower, false);
		Show(stabbedFlower, true);
	}

	private static void Show(GameObject thing, bool show)
	{
		if (thing)
		{
			thing.SetActive(show);
		}
	}
}
