/*
 * Holds one playthrough's state: the level routing strings, a flag for each puzzle step in each
 * area, and hint bookkeeping. All of these are public fields, so JsonUtility writes them as UTF-8
 * JSON. Scene managers read and set the static `current` instance, and they call
 * SaveLoad.Save(GameConstants.SaveGameName) after key steps. Load returns a new parsed instance
 * and leaves this one unchanged, so the caller must store the result, for example in `current`.
 */
using System;
using System.IO;
using System.Text;
using Pewter.Platform.Interfaces;
using UnityEngine;

// The order of the flags follows DebugLevelLoader, which mirrors them one by one.
[Serializable]
public class GameProgress : ISaveable<GameProgress>
{
	/// <summary>
	/// Shared by every scene. It is null until loaded or created, and scenes such as the window
	/// ledge make an empty one when they find it null.
	/// </summary>
	public static GameProgress current;

	public Guid SessionID;
	// Added to with Time.deltaTime and compared with TimeSpan.TotalSeconds (EndingAnimationScript).
	public double steamPlaythroughTime;

	public bool usingMouse;

	/// <summary>
	/// When leaving a scene, WindowLedgeSceneManager and ShrineSceneManager put the scene being
	/// left in lastLevel and the destination in both currentLevel and LevelToLoad, then load the
	/// loading scene.
	/// </summary>
	public string currentLevel;
	public string lastLevel;
	public string LevelToLoad;
	public bool lastLevelWasEnding;

	/// <summary>
	/// In a new GameProgress every flag is false, every count is 0 and every string is null, which
	/// matches the start of the game.
	/// </summary>
	public bool visitedArthursRoom;

	public bool lookedAtArthurRoomMachine;

	public bool pumpHasWaterJug;
	public bool pumpBroken;
	public bool pumpFixed;

	public bool hasPoker;
	public bool usedPoker;
	public bool hasShard;
	public bool hasMask;
	public bool hasStool;
	public bool stoolUsedOnShelves;
	public bool brokeShelves;

	public bool shedDoorUnLocked;
	public bool hasEmptyJug;
	public bool jugBackOnTable;
	public bool hasWater;
	public bool hasArthurPiece;

	public bool arthurMachineHasCell;
	public bool arthurMachineCellWorking;
	public bool arthurWeightCorrect;
	public bool arthurHeightCorrect;
	public bool arthurMachineHasWater;
	public bool arthurRoomLightsOn;
	public bool arthurBlindDown;

	public bool shedPowered;
	public bool shedLightOn;

	public bool machineDoorOpen;
	public bool puzzleOnFloor;
	public bool hasPuzzleForLily;
	public bool LilyWaitingForPuzzle;
	public bool givenPuzzleForLily;
	public bool hasValveKeyForMachine;

	public bool arrivedInLab;
	public bool hasLabDoorKey;
	public bool labDoorKeyInBlueSlot;
	public bool labDoorKeyInOrangeSlot;
	public bool hasHat;
	public bool labDoorOpen;
	public bool arrivingBackInShed;

	public bool NinaLeftAtDam;
	public bool ArrivedAtDamDoor;
	public bool catMovedOffWall;
	public bool hasDamKey;
	public bool ventUnLocked;
	public bool catLetInOnce;
	public bool hasPadlock;
	public bool lockOnDoor;
	public bool windowOpen;

	public bool arrivedInLabFirstTime;
	public bool hasMagnetron;
	/// <summary>
	/// WindowLedgeSceneManager.Start sets this on each arrival at the ledge.
	/// </summary>
	public bool arriveOnLedgeFirstTime;
	/// <summary>
	/// Set when the feather is grabbed and cleared when it is used on the cat.
	/// </summary>
	public bool hasFeather;
	/// <summary>
	/// Once set, the ledge's Start hides the bird and ClickedExitLedge lets Synovo cross instead of
	/// replaying the attack.
	/// </summary>
	public bool angryBirdIsEaten;
	public bool secondTimeInDamInterior;
	public bool thirdTimeInDamInterior;
	public bool toldToGetMicrowavePiece;
	public bool gaveMagnetron;

	public bool metMerr;
	public bool goingAfterMerr;

	public bool SynovoAndLilyReunited;
	public bool MonsterBridgeBroke;
	public bool portalOverMonsterOpen;
	public bool hasEnteredShrine;
	public bool hasGlove;
	public bool hasScrewdriver;
	public bool hasShrineCrystal;
	public bool crystalInMerrMachine;
	public bool flowerStabbed;
	public bool hatOnStand;
	public bool lilyMetBugsy;
	public bool lilyDecidedToLeave;
	public bool lilyFreedBugsy;
	public bool gotVine;

	public bool InPenWithPenOpen;
	public bool gotOutOfPen;
	public bool gotBirrelBit;
	public bool usedBirrelBit;
	public bool wingsStolen;
	public bool sawGrave;
	public bool SynovoTrappedByFogMonster;
	public bool LilyReadyToRescue;
	public bool LilyOnLedge;
	public bool usedVine;
	public bool landedOnDad;
	public bool gotLilyGlove;
	public bool sawSynovoFightMerr;
	public bool lilyTalkedToNina;
	public bool gotBone;
	public bool usedBone;
	public bool openedBonnet;
	public bool gotTimingBelt;
	public bool usedTimingBelt;
	public bool gotSword;
	public bool gotWings;
	public bool gnomeBroken;
	public bool gotTeddy;
	public bool usedTeddy;
	public bool lilyInShop;
	public bool LilyHasVisitedShed;
	public bool lilyTestedShedMachine;
	public bool gotNote;
	public bool usedNote;

	public bool dougalOpenedCupboard;
	public bool clickedOnEmptyOats;
	public bool lilyCheckedBreakfast;
	public bool lilyGotOats;
	public bool lilyGotPot;
	public bool lilyGotNewBowl;

	public bool fullyDressed;
	public bool hasShirt;
	public bool hasTrousers;
	public bool hasJumper;
	public bool hasBoots;
	public bool hasStick;
	public bool jumperIsFree;
	public bool dougalChewingJumper;
	public bool dougalHasBadBreath;

	public bool lilyTrappedByMonster;
	public bool merrAttacked;

	public string currentProblem;
	public string currentHint;
	public string currentSolution;
	public int hintDisplayCount;
	public bool usedAtLeastOneHint;
	public bool usedAtLeastOneSolution;

	/// <summary>
	/// This returns a fresh object from the stream's JSON and copies nothing into this instance.
	/// </summary>
	public ISaveable<GameProgress> Load(Stream stream)
	{
		return JsonUtility.FromJson<GameProgress>(new StreamReader(stream, Encoding.UTF8).ReadToEnd());
	}

	public void Save(Stream stream)
	{
		// Written as UTF-8 bytes with no byte order mark, which is the same encoding Load reads.
		byte[] bytes = Encoding.UTF8.GetBytes(JsonUtility.ToJson(this));
		stream.Write(bytes, 0, bytes.Length);
	}
}
