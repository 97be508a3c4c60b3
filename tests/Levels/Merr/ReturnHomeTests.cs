/*
 * Builds the SynovoReturnHome level with a SynovoReturnHomeSceneManager wired to the staged
 * subtitle, voice and camera and to hand-made animation objects, then lets the scene play by
 * itself. The test makes no clicks and checks each stage of the cut-scene in order: the lab door
 * effect, the shed ambience and step-out, the first line, Arthur's room with the crystal line, the
 * run out, and the load of ArthursRoomLily. Each RunUntil waits for the next visible change, so a
 * stage that never arrives fails the test.
 */
using Game.Tests.Level;
using UnityEngine;
using Xunit;
using static Game.Tests.Levels.Merr.MerrScene;

namespace Game.Tests.Levels.Merr
{
	public class ReturnHomeTests : GameTest
	{
		// Synovo's way home, a cut-scene: into the lab machine, out of the shed's, into Arthur's room, the crystal,
		// out again, and on to the next level.
		[Fact]
		public void SynovoGoesHomeThroughTheMachinesToArthursRoomAndTheCrystalThenTheNextLevelLoads()
		{
			// Declared outside the lambda so the asserts can reach the manager that
			// LevelScene.Load builds inside it.
			SynovoReturnHomeSceneManager home = null;
			var level = LevelScene.Load("SynovoReturnHome", s =>
			{
				Staging(s);
				home = new GameObject("SceneManager").AddComponent<SynovoReturnHomeSceneManager>();
				home.textDisplayBox = s.Subtitle.gameObject;
				home.dialogueHolder = s.Voice.gameObject;
				home.sfxHolder = Sounds();
				home.shaker = s.Camera;
				s.Camera.AddComponent<CustomCameraShake>();
				home.englishLine1 = "Home!";
				home.englishLine3 = "The crystal...";
				home.synovoClimbIntoLabMachine = Anim("SynovoIntoLabMachine", "ClimbIntoMachine", 2f, true);
				home.labMachineDoor = Anim("LabMachineDoor", "LabMachineDoorCloses", 1f, true);
				home.labDoorFX = Anim("LabDoorFX", "DoorFX", 1f);
				home.shedMachineDoor = Anim("ShedMachineDoor", "ShedDoorOpens", 1f, true);
				home.synovoClimbOutOfMachine = Anim("SynovoOutOfMachine", "StepOutOfMachine", 6f, true);
				home.synovoRunIntoArthursRoom = Anim("SynovoIntoArthursRoom", "ArthurRoomFreakOutEnter", 2f, true);
				home.synovoRunOutOfArthursRoom = Anim("SynovoOutOfArthursRoom", "ArthurRoomFreakOutExit", 2f);
				// The camera is later checked to stand exactly here while the crystal line is
				// spoken.
				home.crystalCamPosition = new Vector3(10f, 57f, -300f);
				home.labAmbience = new GameObject("LabAmbience");
				home.levelLoader = Loader("LevelLoader", "ArthursRoomLily");
				Fill(home);
			});
			Assert.True(level.RunUntil(() => home.labDoorFX.activeSelf));
			Assert.Equal("ClimbIntoMachine", Clip(home.synovoClimbIntoLabMachine));
			Assert.Equal("LabMachineDoorCloses", Clip(home.labMachineDoor));

			Assert.True(level.RunUntil(() => home.shedAmbience.activeSelf));
			Assert.False(home.labAmbience.activeSelf);
			Assert.True(level.RunUntil(() => Clip(home.synovoClimbOutOfMachine) == "StepOutOfMachine"));
			Assert.True(home.dougalWhimperLoop.activeSelf);
			Assert.True(level.RunUntil(() => level.Subtitle.text == "Home!"));
			// Subtitles and voice clips pair by order: "Home!" plays clip 0 here, and "The
			// crystal..." plays clip 1 below.
			Assert.Same(level.Voice.clips[0], level.Voice.talk.clip);

			Assert.True(level.RunUntil(() => home.arthursRoomAmbience.activeSelf));
			Assert.False(home.shedAmbience.activeSelf);
			Assert.Equal("ArthurRoomFreakOutEnter", Clip(home.synovoRunIntoArthursRoom));
			Assert.True(level.RunUntil(() => level.Subtitle.text == "The crystal..."));
			Assert.Equal(home.crystalCamPosition, level.Camera.transform.position);
			Assert.Same(level.Voice.clips[1], level.Voice.talk.clip);
			Assert.True(level.RunUntil(() => home.synovoRunOutOfArthursRoom.activeSelf));
			Assert.False(home.synovoRunIntoArthursRoom.activeSelf);
			Assert.True(level.RunUntil(() => Loading("ArthursRoomLily")));
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
