/*
 * Mirrors the game's progress state as public, Unity-serialized fields so it can be set and
 * watched from the inspector while debugging. SetAllBools copies these fields into
 * GameProgress.current, overwriting the live progress. UpdateProgress copies GameProgress.current
 * back into the fields. The two run in opposite directions, so for the values they share the last
 * one called decides what both sides hold. Zenject fills the settings and input dependencies, and
 * LoadThisLevel switches scenes by name through Unity's scene loader.
 */
using UnityEngine;
using Zenject;
using Assets.Scripts.Utils;
using Assets.Scripts.App;

/// <summary>
/// Unity serializes every public field below, so the values saved on the component in a scene are
/// what SetAllBools pushes; a freshly added component starts with every flag false.
/// </summary>
public class DebugLevelLoader : MonoBehaviour {

	/// <summary>
	/// Property injection: the private setter means only the Zenject container assigns this, after
	/// the object exists, so it is unset during anything that runs before injection.
	/// </summary>
	[Inject]
	public GameSettings Settings { get; private set; }
	/// <summary>
	/// Private field injection; the initializer only gives the field its type's default until
	/// Zenject assigns the real InputWrapper.
	/// </summary>
	[Inject]
	private InputWrapper _inputWrapper = default(InputWrapper);
	/// <summary>
	/// RaycastHit is a struct, so this field holds its own copy of the hit data rather than a
	/// reference to a physics result.
	/// </summary>
	public RaycastHit hit;

	/// <summary>
	/// showSubtitles is only tested at the top of SetAllBools and is not copied into GameProgress
	/// in either direction.
	/// </summary>
	public bool showSubtitles;
	public bool usingMouse;

	/// <summary>
	/// currentLevel and lastLevel are scene names as plain strings; SetAllBools stores them as they
	/// are, without checking that a scene of that name exists.
	/// </summary>
	public string currentLevel;
	public string lastLevel;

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
	/// <summary>
	/// Field names match GameProgress members exactly, mixed case included, because each is paired
	/// by hand with the member of the same name in SetAllBools and UpdateProgress; a new flag needs
	/// a line in both.
	/// </summary>
	public bool LilyWaitingForPuzzle;
	public bool givenPuzzleForLily;
	public bool hasValveKeyForMachine;

	public bool arrivedInLab;
	public bool hasLabDoorKey;
	public bool labDoorKeyInBlueSlot;
	/// <summary>
	/// The blue and orange slot flags are separate bools, so both can be true at once; nothing in
	/// this class keeps them exclusive.
	/// </summary>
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
	public bool arriveOnLedgeFirstTime;
	public bool hasFeather;
	public bool angryBirdIsEaten;
	/// <summary>
	/// These are independent bools, not a visit counter: ticking only thirdTimeInDamInterior pushes
	/// secondTimeInDamInterior as false alongside it.
	/// </summary>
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
	public bool lilyArrivedInLab;
	public bool LilyHasVisitedShed;
	public bool lilyTestedShedMachine;
	public bool gotNote;
	public bool usedNote;

	/// <summary>
	/// Static, so one value is shared by every DebugLevelLoader; Instance only reads it, so
	/// whatever assigns this field decides which component callers get.
	/// </summary>
	private static DebugLevelLoader instance = null;
	public static DebugLevelLoader Instance { get { return instance; } }

	public GameObject joyStickCursor;
	public GameObject debugLevelSelect;

	/// <summary>
	/// Start is empty, so nothing is pushed or pulled when the component starts; copying happens
	/// only when SetAllBools or UpdateProgress is invoked.
	/// </summary>
	void Start () {
	}
	/// <summary>
	/// Unity sends this message after a scene finishes loading; with an empty body the fields are
	/// not refreshed from GameProgress on a scene change.
	/// </summary>
	void OnLevelWasLoaded(){
		
	}
	/// <summary>
	/// Pushes the inspector values into GameProgress.current, one assignment per value, and needs
	/// GameProgress.current to be set before it runs. Cleared flags are written too, so a flag is
	/// never left at its old state. Example: hasPoker ticked and usedPoker clear make
	/// GameProgress.current.hasPoker true and usedPoker false, even if the player had already used
	/// the poker.
	/// </summary>
	void SetAllBools(){
		if (showSubtitles) {

		}
		// The level names are overwritten along with the flags, so any code that reads
		// GameProgress.current.currentLevel sees the inspector value afterwards, even if a
		// different scene is open.
		GameProgress.current.usingMouse = usingMouse;
		GameProgress.current.currentLevel = currentLevel;
		GameProgress.current.lastLevel = lastLevel;

		GameProgress.current.hasMask = hasMask;
		GameProgress.current.visitedArthursRoom = visitedArthursRoom;

		GameProgress.current.lookedAtArthurRoomMachine = lookedAtArthurRoomMachine;
		
		GameProgress.current.pumpHasWaterJug = pumpHasWaterJug;		
		GameProgress.current.pumpBroken = pumpBroken;		
		GameProgress.current.pumpFixed = pumpFixed;
		
		GameProgress.current.hasPoker = hasPoker;
		GameProgress.current.usedPoker = usedPoker;
		GameProgress.current.hasShard = hasShard;		
		GameProgress.current.hasMask = hasMask;		
		GameProgress.current.hasStool = hasStool;
		GameProgress.current.stoolUsedOnShelves = stoolUsedOnShelves;
		GameProgress.current.brokeShelves = brokeShelves;
		
		GameProgress.current.shedDoorUnLocked = shedDoorUnLocked;		
		GameProgress.current.hasEmptyJug = hasEmptyJug;		
		GameProgress.current.jugBackOnTable = jugBackOnTable;		
		GameProgress.current.hasWater = hasWater;		
		GameProgress.current.hasArthurPiece = hasArthurPiece;
		
		// The Arthur machine flags are copied one by one with no consistency check. For example,
		// arthurMachineCellWorking true with arthurMachineHasCell false reaches GameProgress
		// exactly as set.
		GameProgress.current.arthurMachineHasCell = arthurMachineHasCell;		
		GameProgress.current.arthurMachineCellWorking = arthurMachineCellWorking;		
		GameProgress.current.arthurWeightCorrect = arthurWeightCorrect;		
		GameProgress.current.arthurHeightCorrect = arthurHeightCorrect;		
		GameProgress.current.arthurMachineHasWater = arthurMachineHasWater;		
		GameProgress.current.arthurRoomLightsOn = arthurRoomLightsOn;		
		GameProgress.current.arthurBlindDown = arthurBlindDown;
		
		GameProgress.current.shedPowered = shedPowered;		
		GameProgress.current.shedLightOn = shedLightOn;
		
		GameProgress.current.machineDoorOpen = machineDoorOpen;		
		GameProgress.current.puzzleOnFloor = puzzleOnFloor;		
		GameProgress.current.hasPuzzleForLily = hasPuzzleForLily;		
		GameProgress.current.LilyWaitingForPuzzle = LilyWaitingForPuzzle;
		GameProgress.current.givenPuzzleForLily = givenPuzzleForLily;		
		GameProgress.current.hasValveKeyForMachine = hasValveKeyForMachine;
		
		GameProgress.current.arrivedInLab = arrivedInLab;		
		GameProgress.current.hasLabDoorKey = hasLabDoorKey;		
		GameProgress.current.labDoorKeyInBlueSlot = labDoorKeyInBlueSlot;		
		GameProgress.current.labDoorKeyInOrangeSlot = labDoorKeyInOrangeSlot;		
		GameProgress.current.hasHat = hasHat;		
		GameProgress.current.labDoorOpen = labDoorOpen;		
		GameProgress.current.arrivingBackInShed = arrivingBackInShed;
		
		// The dam flags are pushed as given, so a state such as hasPadlock and lockOnDoor both
		// true is accepted; no rule between them is applied here.
		GameProgress.current.NinaLeftAtDam = NinaLeftAtDam;		
		GameProgress.current.ArrivedAtDamDoor = ArrivedAtDamDoor;		
		GameProgress.current.catMovedOffWall = catMovedOffWall;		
		GameProgress.current.hasDamKey = hasDamKey;		
		GameProgress.current.ventUnLocked = ventUnLocked;
		GameProgress.current.hasPadlock = hasPadlock;		
		GameProgress.current.lockOnDoor = lockOnDoor;		
		GameProgress.current.windowOpen = windowOpen;		
		GameProgress.current.catLetInOnce = catLetInOnce;
		
		GameProgress.current.arrivedInLabFirstTime = arrivedInLabFirstTime;		
		GameProgress.current.hasMagnetron = hasMagnetron;		
		GameProgress.current.arriveOnLedgeFirstTime = arriveOnLedgeFirstTime;		
		GameProgress.current.hasFeather = hasFeather;		
		GameProgress.current.angryBirdIsEaten = angryBirdIsEaten;		
		GameProgress.current.secondTimeInDamInterior = secondTimeInDamInterior;		
		GameProgress.current.thirdTimeInDamInterior = thirdTimeInDamInterior;		
		GameProgress.current.toldToGetMicrowavePiece = toldToGetMicrowavePiece;		
		GameProgress.current.gaveMagnetron = gaveMagnetron;
		
		GameProgress.current.metMerr = metMerr;
		GameProgress.current.SynovoAndLilyReunited = SynovoAndLilyReunited;

		GameProgress.current.hasEnteredShrine = hasEnteredShrine;
		GameProgress.current.hasGlove = hasGlove;		
		GameProgress.current.hasScrewdriver = hasScrewdriver;		
		GameProgress.current.hasShrineCrystal = hasShrineCrystal;		
		GameProgress.current.crystalInMerrMachine = crystalInMerrMachine;		
		GameProgress.current.flowerStabbed = flowerStabbed;		
		GameProgress.current.hatOnStand = hatOnStand;		
		GameProgress.current.lilyDecidedToLeave = lilyDecidedToLeave;		
		GameProgress.current.lilyFreedBugsy = lilyFreedBugsy;
		
		GameProgress.current.gotVine = gotVine;		
		GameProgress.current.lilyMetBugsy = lilyMetBugsy;
		
		GameProgress.current.InPenWithPenOpen = InPenWithPenOpen;		
		GameProgress.current.gotOutOfPen = gotOutOfPen;		
		GameProgress.current.gotBirrelBit = gotBirrelBit;		
		GameProgress.current.usedBirrelBit = usedBirrelBit;		
		GameProgress.current.wingsStolen = wingsStolen;		
		GameProgress.current.goingAfterMerr = goingAfterMerr;		
		GameProgress.current.SynovoAndLilyReunited = SynovoAndLilyReunited;		
		GameProgress.current.MonsterBridgeBroke = MonsterBridgeBroke;		
		GameProgress.current.portalOverMonsterOpen = portalOverMonsterOpen;		
		GameProgress.current.gotLilyGlove = gotLilyGlove;		
		GameProgress.current.sawSynovoFightMerr = sawSynovoFightMerr;		
		GameProgress.current.lilyTalkedToNina = lilyTalkedToNina;		
		GameProgress.current.gotBone = gotBone;		
		GameProgress.current.usedBone = usedBone;		
		GameProgress.current.openedBonnet = openedBonnet;		
		GameProgress.current.gotTimingBelt = gotTimingBelt;		
		GameProgress.current.usedTimingBelt = usedTimingBelt;		
		GameProgress.current.gotSword = gotSword;		
		GameProgress.current.gotWings = gotWings;		
		GameProgress.current.gnomeBroken = gnomeBroken;		
		GameProgress.current.gotTeddy = gotTeddy;		
		GameProgress.current.usedTeddy = usedTeddy;		
		GameProgress.current.lilyInShop = lilyInShop;		
		GameProgress.current.LilyHasVisitedShed = LilyHasVisitedShed;		
		GameProgress.current.lilyTestedShedMachine = lilyTestedShedMachine;		
		GameProgress.current.gotNote = gotNote;		
		GameProgress.current.usedNote = usedNote;
		
		GameProgress.current.sawGrave = sawGrave;		
		GameProgress.current.SynovoTrappedByFogMonster = SynovoTrappedByFogMonster;		
		GameProgress.current.LilyReadyToRescue = LilyReadyToRescue;		
		GameProgress.current.LilyOnLedge = LilyOnLedge;		
		GameProgress.current.usedVine = usedVine;
		GameProgress.current.landedOnDad = landedOnDad;
	}
	/// <summary>
	/// Pulls GameProgress.current into the fields, the reverse of SetAllBools, so calling it throws
	/// away any inspector edits that were not pushed first. Order matters. Running UpdateProgress
	/// and then SetAllBools leaves progress as it was. Running SetAllBools and then UpdateProgress
	/// applies the edits and reads them straight back. Like SetAllBools, it needs
	/// GameProgress.current to be set.
	/// </summary>
	void UpdateProgress(){
		usingMouse = GameProgress.current.usingMouse;

		// Copying the level names back lets the inspector show which scene GameProgress treats as
		// current and previous.
		currentLevel = GameProgress.current.currentLevel;
		lastLevel = GameProgress.current.lastLevel;

		hasMask = GameProgress.current.hasMask;
		visitedArthursRoom = GameProgress.current.visitedArthursRoom;

		lookedAtArthurRoomMachine = GameProgress.current.lookedAtArthurRoomMachine;

		pumpHasWaterJug = GameProgress.current.pumpHasWaterJug;		
		pumpBroken = GameProgress.current.pumpBroken;		
		pumpFixed = GameProgress.current.pumpFixed;
		
		hasPoker = GameProgress.current.hasPoker;
		usedPoker = GameProgress.current.usedPoker;
		hasShard = GameProgress.current.hasShard;		
		hasMask = GameProgress.current.hasMask;		
		hasStool = GameProgress.current.hasStool;
		stoolUsedOnShelves = GameProgress.current.stoolUsedOnShelves;
		brokeShelves = GameProgress.current.brokeShelves;
		
		shedDoorUnLocked = GameProgress.current.shedDoorUnLocked;		
		hasEmptyJug = GameProgress.current.hasEmptyJug;		
		jugBackOnTable = GameProgress.current.jugBackOnTable;		
		hasWater = GameProgress.current.hasWater;		
		hasArthurPiece = GameProgress.current.hasArthurPiece;
		
		arthurMachineHasCell = GameProgress.current.arthurMachineHasCell;		
		arthurMachineCellWorking = GameProgress.current.arthurMachineCellWorking;		
		arthurWeightCorrect = GameProgress.current.arthurWeightCorrect;		
		arthurHeightCorrect = GameProgress.current.arthurHeightCorrect;		
		arthurMachineHasWater = GameProgress.current.arthurMachineHasWater;		
		arthurRoomLightsOn = GameProgress.current.arthurRoomLightsOn;		
		arthurBlindDown = GameProgress.current.arthurBlindDown;
		
		shedPowered = GameProgress.current.shedPowered;		
		shedLightOn = GameProgress.current.shedLightOn;
		
		machineDoorOpen = GameProgress.current.machineDoorOpen;		
		puzzleOnFloor = GameProgress.current.puzzleOnFloor;		
		hasPuzzleForLily = GameProgress.current.hasPuzzleForLily;
		givenPuzzleForLily = GameProgress.current.givenPuzzleForLily;
		LilyWaitingForPuzzle = GameProgress.current.LilyWaitingForPuzzle;
		hasValveKeyForMachine = GameProgress.current.hasValveKeyForMachine;
		
		arrivedInLab = GameProgress.current.arrivedInLab;		
		hasLabDoorKey = GameProgress.current.hasLabDoorKey;		
		labDoorKeyInBlueSlot = GameProgress.current.labDoorKeyInBlueSlot;		
		labDoorKeyInOrangeSlot = GameProgress.current.labDoorKeyInOrangeSlot;		
		hasHat = GameProgress.current.hasHat;		
		labDoorOpen = GameProgress.current.labDoorOpen;		
		arrivingBackInShed = GameProgress.current.arrivingBackInShed;
		
		NinaLeftAtDam = GameProgress.current.NinaLeftAtDam;		
		ArrivedAtDamDoor = GameProgress.current.ArrivedAtDamDoor;		
		catMovedOffWall = GameProgress.current.catMovedOffWall;		
		hasDamKey = GameProgress.current.hasDamKey;		
		ventUnLocked = GameProgress.current.ventUnLocked;
		hasPadlock = GameProgress.current.hasPadlock;
		lockOnDoor = GameProgress.current.lockOnDoor;		
		windowOpen = GameProgress.current.windowOpen;
		catLetInOnce = GameProgress.current.catLetInOnce;
		
		arrivedInLabFirstTime = GameProgress.current.arrivedInLabFirstTime;		
		hasMagnetron = GameProgress.current.hasMagnetron;		
		arriveOnLedgeFirstTime = GameProgress.current.arriveOnLedgeFirstTime;		
		hasFeather = GameProgress.current.hasFeather;		
		angryBirdIsEaten = GameProgress.current.angryBirdIsEaten;		
		secondTimeInDamInterior = GameProgress.current.secondTimeInDamInterior;		
		thirdTimeInDamInterior = GameProgress.current.thirdTimeInDamInterior;		
		toldToGetMicrowavePiece = GameProgress.current.toldToGetMicrowavePiece;		
		hasMagnetron = GameProgress.current.hasMagnetron;		
		gaveMagnetron = GameProgress.current.gaveMagnetron;

		metMerr = GameProgress.current.metMerr;
		goingAfterMerr = GameProgress.current.goingAfterMerr;
		SynovoAndLilyReunited = GameProgress.current.SynovoAndLilyReunited;

		// The bridge and portal flags come back as two separate values, so the inspector can show
		// the portal open with the bridge intact if GameProgress holds that pair.
		MonsterBridgeBroke = GameProgress.current.MonsterBridgeBroke;
		portalOverMonsterOpen = GameProgress.current.portalOverMonsterOpen;
		
		hasEnteredShrine = GameProgress.current.hasEnteredShrine;
		hasGlove = GameProgress.current.hasGlove;		
		hasScrewdriver = GameProgress.current.hasScrewdriver;		
		hasShrineCrystal = GameProgress.current.hasShrineCrystal;		
		crystalInMerrMachine = GameProgress.current.crystalInMerrMachine;		
		flowerStabbed = GameProgress.current.flowerStabbed;		
		hatOnStand = GameProgress.current.hatOnStand;		
		lilyDecidedToLeave = GameProgress.current.lilyDecidedToLeave;		
		lilyFreedBugsy = GameProgress.current.lilyFreedBugsy;

		gotBirrelBit = GameProgress.current.gotBirrelBit;		
		gotVine = GameProgress.current.gotVine;		
		lilyMetBugsy = GameProgress.current.lilyMetBugsy;
		
		InPenWithPenOpen = GameProgress.current.InPenWithPenOpen;		
		gotOutOfPen = GameProgress.current.gotOutOfPen;		
		usedBirrelBit = GameProgress.current.usedBirrelBit;		
		wingsStolen = GameProgress.current.wingsStolen;		
		gotLilyGlove = GameProgress.current.gotLilyGlove;		
		sawSynovoFightMerr = GameProgress.current.sawSynovoFightMerr;		
		lilyTalkedToNina = GameProgress.current.lilyTalkedToNina;		
		gotBone = GameProgress.current.gotBone;		
		usedBone = GameProgress.current.usedBone;		
		openedBonnet = GameProgress.current.openedBonnet;		
		gotTimingBelt = GameProgress.current.gotTimingBelt;		
		usedTimingBelt = GameProgress.current.usedTimingBelt;		
		gotSword = GameProgress.current.gotSword;		
		gotWings = GameProgress.current.gotWings;		
		gnomeBroken = GameProgress.current.gnomeBroken;		
		gotTeddy = GameProgress.current.gotTeddy;		
		usedTeddy = GameProgress.current.usedTeddy;		
		lilyInShop = GameProgress.current.lilyInShop;		
		LilyHasVisitedShed = GameProgress.current.LilyHasVisitedShed;		
		lilyTestedShedMachine = GameProgress.current.lilyTestedShedMachine;		
		gotNote = GameProgress.current.gotNote;		
		usedNote = GameProgress.current.usedNote;		
		lilyMetBugsy = GameProgress.current.lilyMetBugsy;
		sawGrave = GameProgress.current.sawGrave;		
		SynovoTrappedByFogMonster = GameProgress.current.SynovoTrappedByFogMonster;		
		LilyReadyToRescue = GameProgress.current.LilyReadyToRescue;		
		LilyOnLedge = GameProgress.current.LilyOnLedge;		
		usedVine = GameProgress.current.usedVine;
		landedOnDad = GameProgress.current.landedOnDad;
	}
	/// <summary>
	/// Update is empty, so the fields are not refreshed each frame; between UpdateProgress calls
	/// the inspector can show stale values while gameplay changes GameProgress.
	/// </summary>
	void Update () {

	}
	/// <summary>
	/// Hands the name straight to Application.LoadLevel, which replaces the open scene with the
	/// named one and destroys objects not marked DontDestroyOnLoad. It does not write currentLevel
	/// or lastLevel, and it does not pass through LoadingScene the way DebugLevelSelect.LoadLevel
	/// does.
	/// </summary>
	public void LoadThisLevel(string level){
		Application.LoadLevel(level);
	}

}
