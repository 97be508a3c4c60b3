using System;
using System.Collections.Generic;
using System.Reflection;
using Assets.Scripts;
using Assets.Scripts.App;
using Pewter.Core;
using Pewter.Platform.Interfaces;
using Pewter.Platform.Steam;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace Game.Tests.Level
{
	/// <summary>
	/// What every level holds, as Unity loads it: the SceneContext with MainInstaller, GameData, the Main Camera
	/// with CursorManager and CameraInputChecker, the player Synovo, the inventory with its slots, tabs and in-game
	/// menu, the subtitle box, the voice lines and the ground. Load builds it as the named scene (plus what the
	/// test adds), with a new GameProgress, new GameSettings and the Steam platform set, and runs the first
	/// frames; Click, PointAt, PadPress, Stick, RunUntil and FinishClip are the player's hand.
	///
	/// The world: the camera looks along +z from z = -100 (orthographicSize 100, so the screen shows about
	/// 355 x 200 units around x = y = 0); the ground's face is at z = 0; things in front of it (Thing) are hit
	/// first, the player (at z = -5) too; the inventory's slots lie along the bottom edge (y = -95, z = -50) and
	/// stay there, in use, after the inventory is put away. The game reads walking directions in x and z, and the screen shows x
	/// and y: a click to the left or right gives Walk_Left or Walk_Right.
	/// </summary>
	public sealed class LevelScene
	{
		public SteamPlatform Platform;
		public GameSettings Settings;
		public GameObject Camera, Ground, Player, PlayerAnimation, GameDataObject;
		public CameraInputChecker Clicks;
		public CursorManager Cursor;
		public CursorText CursorLabel;
		public SynovoBigWorldMovement Walker;
		public ControllerMovement Pad;
		public NavMeshAgent Nav;
		public tk2dSpriteAnimator Anim;
		public InventoryManager Inventory;
		public Slot[] Slots;
		public GameObject NotesTab, Menu;
		public Text Subtitle;
		public DialogueAudio Voice;

		/// <summary>Builds the scene under that name (addObjects adds the test's own objects, all before the first
		/// frame, so that they are injected and started with the rest), then runs the first frames.</summary>
		public static LevelScene Load(string sceneName, Action<LevelScene> addObjects = null)
		{
			GameProgress.current = new GameProgress();
			var scene = new LevelScene { Settings = new GameSettings(), Platform = new SteamPlatform() };
			GameSettingsContainer.Settings = scene.Settings;
			scene.Platform.Initialize(new SteamConfiguration(GameConstants.GameName, 423590));
			Hub.SetPlatform(scene.Platform);

			EngineHost.RegisterScene(sceneName, () =>
			{
				scene.Build();
				if (addObjects != null)
				{
					addObjects(scene);
				}
				AsLoaded();
			});
			EngineHost.LoadFirstScene(sceneName);
			EngineHost.MousePosition = new Vector3(1f, 1f, 0f);
			EngineHost.RunFrames(3);
			return scene;
		}

		private void Build()
		{
			// Zenject's SceneContext installs in its Awake, before the scene's other objects wake.
			var context = new GameObject("SceneContext");
			context.SetActive(false);
			context.AddComponent<SceneContext>().Installers.Add(context.AddComponent<MainInstaller>());
			context.SetActive(true);

			GameDataObject = new GameObject("GameData") { tag = "GameData" };
			GameDataObject.AddComponent<GameData>();

			Ground = Thing("Ground", "Background", new Vector3(0f, 0f, 50f), new Vector3(4000f, 4000f, 100f));

			BuildCamera();
			BuildPlayer();
			BuildInventory();

			Subtitle = Ui<Text>("TextDisplayBox");
			var voice = new GameObject("DialogueHolder");
			Voice = voice.AddComponent<DialogueAudio>();
			Voice.talk = voice.AddComponent<AudioSource>();
			Voice.clips = new AudioClip[50];
			for (int i = 0; i < Voice.clips.Length; i++)
			{
				Voice.clips[i] = EngineHost.NewAudioClip("VO" + i, 2f);
			}

			Clicks.Synovo = Player;
			Cursor.Inventory = Inventory.gameObject;
		}

		// A scene file holds "" for a string left empty and an empty array or list, never null: so do the game's
		// components here, for their serialized fields that the builders left unset.
		private static void AsLoaded()
		{
			var scene = (GameObject[])typeof(EngineHost).GetMethod("SceneObjectsSnapshot", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
			foreach (var go in scene)
			{
				foreach (var behaviour in go.GetComponents<MonoBehaviour>())
				{
					for (var type = behaviour.GetType(); type.Assembly == typeof(GameProgress).Assembly; type = type.BaseType)
					{
						foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
						{
							if ((!field.IsPublic && !field.IsDefined(typeof(SerializeField))) || field.IsNotSerialized || field.IsInitOnly || field.GetValue(behaviour) != null)
							{
								continue;
							}
							if (field.FieldType == typeof(string))
							{
								field.SetValue(behaviour, string.Empty);
							}
							else if (field.FieldType.IsArray)
							{
								field.SetValue(behaviour, Array.CreateInstance(field.FieldType.GetElementType(), 0));
							}
							else if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>))
							{
								field.SetValue(behaviour, Activator.CreateInstance(field.FieldType));
							}
						}
					}
				}
			}
		}

		private void BuildCamera()
		{
			Camera = new GameObject("Main Camera") { tag = "MainCamera" };
			Camera.transform.position = new Vector3(0f, 0f, -100f);
			Camera.AddComponent<Camera>().orthographicSize = 100f;
			Cursor = Camera.AddComponent<CursorManager>();
			foreach (var field in typeof(CursorManager).GetFields())
			{
				if (field.FieldType == typeof(Texture2D))
				{
					field.SetValue(Cursor, new Texture2D(32, 32) { name = field.Name });
				}
			}
			Clicks = Camera.AddComponent<CameraInputChecker>();

			CursorLabel = Ui<Text>("CursorText").gameObject.AddComponent<CursorText>();
			CursorLabel.cursorText = CursorLabel.GetComponent<Text>();
			Cursor.cursorTextHolder = CursorLabel.gameObject;
			Cursor.joyStickCursor = new GameObject("JoyStickCursor").AddComponent<JoyStickCursor>().transform;
			Cursor.joystickInput = new GameObject("JoystickInput").AddComponent<JoyStickCursor>().transform;
			Cursor.XboxController = new GameObject("XboxController");
			Cursor.gameData = GameDataObject;
		}

		private void BuildPlayer()
		{
			Player = Thing("Synovo", "Player", new Vector3(0f, 0f, -5f), new Vector3(10f, 20f, 10f));
			Nav = Player.AddComponent<NavMeshAgent>();
			Nav.speed = 60f;
			Walker = Player.AddComponent<SynovoBigWorldMovement>();
			Pad = Player.AddComponent<ControllerMovement>();
			Pad.enabled = false;

			PlayerAnimation = new GameObject("Animation");
			PlayerAnimation.transform.SetParent(Player.transform, false);
			PlayerAnimation.AddComponent<MeshRenderer>();
			Anim = PlayerAnimation.AddComponent<tk2dSpriteAnimator>();
			Anim.Library = new tk2dSpriteAnimation();
			foreach (var direction in new[] { "Up", "UpRight", "Right", "DownRight", "Down", "DownLeft", "Left", "UpLeft" })
			{
				foreach (var kind in new[] { "Idle_", "Walk_" })
				{
					Anim.Library.clips.Add(new tk2dSpriteAnimationClip { name = kind + direction, wrapMode = tk2dSpriteAnimationClip.WrapMode.Loop });
				}
			}
			Anim.DefaultClip = Anim.Library.GetClipByName("Idle_DownRight");
			Walker.myAnimationObject = PlayerAnimation;
			Walker.endDestination = Player.transform.position;
			Pad.myAnimation = PlayerAnimation;
		}

		private void BuildInventory()
		{
			var inventory = new GameObject("Inventory") { tag = "Inventory" };
			Inventory = inventory.AddComponent<InventoryManager>();
			inventory.AddComponent<Animator>();
			Inventory.inventoryNoises = inventory.AddComponent<AudioSource>();
			Inventory.normalInventory = inventory;
			Inventory.InventoryBackground = Child<Image>(inventory, "InventoryBackground").gameObject;
			Inventory.BackgroundObject = Child<Image>(inventory, "Background").gameObject;
			Inventory.dropDownButton = Child<Image>(inventory, "DropDownButton").gameObject;
			Inventory.hideInventoryButton = Child<Image>(inventory, "HideInventoryButton").gameObject;
			Inventory.iosUsingItemButton = Child<Image>(inventory, "IOSUsingItemButton").gameObject;
			Inventory.gameCenterButton = MenuButton(inventory, "GameCenterButton");
			Inventory.itemsText = Child<Text>(inventory, "ItemsText").gameObject;
			Inventory.notesText = Child<Text>(inventory, "NotesText").gameObject;
			Inventory.itemsText.AddComponent<Shadow>();
			Inventory.notesText.AddComponent<Shadow>();

			// Tabs and slots sit on the background, whose selectables the inventory switches on and off.
			var tabs = Inventory.InventoryBackground;
			Inventory.itemsButton = MenuButton(tabs, "ItemsButton");
			NotesTab = Inventory.notesButton = MenuButton(tabs, "NotesButton");
			Inventory.settingsButton = MenuButton(inventory, "SettingsButton");
			Slots = new Slot[6];
			Inventory.currentSlots = new GameObject[Slots.Length];
			for (int i = 0; i < Slots.Length; i++)
			{
				var slot = Thing("Slot" + (i + 1), "Item", new Vector3(-150f + 40f * i, -95f, -50f), new Vector3(30f, 30f, 1f));
				slot.transform.SetParent(tabs.transform, true);
				slot.AddComponent<Image>();
				slot.AddComponent<Button>();
				Slots[i] = slot.AddComponent<Slot>();
				Slots[i].itemDescriber = Child<Text>(slot, "ItemDescription").gameObject;
				Inventory.currentSlots[i] = slot;
				slot.SetActive(false);
			}
			Inventory.notes = new GameObject[0];

			// The in-game menu on the Settings tab: its options are load, save, continue and home, in that order.
			Menu = new GameObject("InGameMenu");
			Menu.transform.SetParent(inventory.transform, false);
			var menu = Menu.AddComponent<InGameMenu>();
			Set(menu, "_loadGameButton", MenuButton(Menu, "LoadButton"));
			Set(menu, "_saveGameButton", MenuButton(Menu, "SaveButton"));
			Set(menu, "_settingsButton", MenuButton(Menu, "OptionsButton"));
			Set(menu, "_exitButton", MenuButton(Menu, "ExitButton"));
			Set(menu, "_levelImage", Child<Image>(Menu, "LevelImage"));
			Set(menu, "savingAnimation", Child<Image>(Menu, "SavingAnimation").gameObject);
			Menu.SetActive(false);
			Inventory.settings = Menu;

			var manager = new GameObject("GameMenuManager").AddComponent<GameMenuManager>();
			manager.inventoryManager = inventory;
		}

		// ---- building blocks, for the tests' own objects too ---------------------------------------------

		/// <summary>A scene object with a box collider of that size around that position.</summary>
		public static GameObject Thing(string name, string tag, Vector3 position, Vector3 size)
		{
			var go = new GameObject(name) { tag = tag };
			go.transform.position = position;
			go.AddComponent<BoxCollider>().size = size;
			return go;
		}

		/// <summary>A UI element on an object of its own.</summary>
		public static T Ui<T>(string name) where T : Component
		{
			return new GameObject(name).AddComponent<T>();
		}

		public static T Child<T>(GameObject parent, string name) where T : Component
		{
			var component = Ui<T>(name);
			component.transform.SetParent(parent.transform, false);
			return component;
		}

		/// <summary>A menu button: Button, Text, Shadow, Image and an EventTrigger, as the inventory's buttons have.</summary>
		public static GameObject MenuButton(GameObject parent, string name)
		{
			var button = Child<Button>(parent, name).gameObject;
			button.AddComponent<Text>();
			button.AddComponent<Shadow>();
			button.AddComponent<Image>();
			button.AddComponent<EventTrigger>();
			return button;
		}

		/// <summary>Sets a serialized field, private ones too, as the scene file does.</summary>
		public static void Set(object target, string field, object value)
		{
			var type = target.GetType();
			FieldInfo info = null;
			for (; info == null && type != null; type = type.BaseType)
			{
				info = type.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			}
			info.SetValue(target, value);
		}

		// ---- the player's hand -------------------------------------------------------------------------

		/// <summary>Puts the mouse over that point of the world.</summary>
		public void PointAt(Vector3 world)
		{
			Vector3 screen = Camera.GetComponent<Camera>().WorldToScreenPoint(world);
			EngineHost.MousePosition = new Vector3(screen.x, screen.y, 0f);
		}

		/// <summary>Puts the mouse over the middle of that object's collider.</summary>
		public void PointAt(GameObject target)
		{
			PointAt(target.GetComponent<Collider>().bounds.center);
		}

		/// <summary>Mouse over the point, the left button down for a frame, then up for a frame.</summary>
		public void ClickAt(Vector3 world)
		{
			PointAt(world);
			EngineHost.RunFrame();
			EngineHost.SetMouseButton(0, true);
			EngineHost.RunFrame();
			EngineHost.SetMouseButton(0, false);
			EngineHost.RunFrame();
		}

		public void Click(GameObject target)
		{
			ClickAt(target.GetComponent<Collider>().bounds.center);
		}

		/// <summary>The mouse wheel shows the inventory, which then comes down.</summary>
		public void ShowInventoryWithTheWheel()
		{
			EngineHost.SetAxis("Mouse ScrollWheel", -1f);
			EngineHost.RunFrame();
			EngineHost.SetAxis("Mouse ScrollWheel", 0f);
			EngineHost.RunFor(0.5f);
		}

		/// <summary>The wheel shows the inventory and the mouse clicks the item's slot, which the cursor's own raycast sees.</summary>
		public void ClickSlot(string item)
		{
			ShowInventoryWithTheWheel();
			Click(Array.Find(Slots, slot => slot.inUse && slot.currentItem == item).gameObject);
			EngineHost.RunFor(0.5f);
		}

		/// <summary>A pad button pressed for a frame and released (the virtual button and its joystick key,
		/// as the input manager maps them: "A" JoystickButton0, "B" 1, "X" 2, "Y" 3).</summary>
		public void PadPress(string button, KeyCode key)
		{
			EngineHost.SetButton(button, true);
			EngineHost.SetKey(key, true);
			EngineHost.RunFrame();
			EngineHost.SetButton(button, false);
			EngineHost.SetKey(key, false);
			EngineHost.RunFrame();
		}

		/// <summary>The left stick held at (x, y), -1..1; (0, 0) lets it go.</summary>
		public void Stick(float x, float y)
		{
			EngineHost.SetAxis("Horizontal", x);
			EngineHost.SetAxis("Vertical", y);
		}

		/// <summary>Runs frames until the condition holds or that many seconds of game time have gone; says which.</summary>
		public bool RunUntil(Func<bool> done, float seconds = 10f)
		{
			float end = Time.time + seconds;
			while (!done())
			{
				if (Time.time >= end)
				{
					return false;
				}
				EngineHost.RunFrame();
			}
			return true;
		}

		/// <summary>Runs frames until the animator's clip has run to its end (placeholder clips last a second).</summary>
		public bool FinishClip(tk2dSpriteAnimator animator, float seconds = 10f)
		{
			return RunUntil(() => !animator.Playing, seconds);
		}

		public string Clip
		{
			get { return Anim.CurrentClip == null ? null : Anim.CurrentClip.name; }
		}

		/// <summary>Registers achievements by id, as SteamStartup does for the whole list.</summary>
		public void Achievements(params SteamAchievement[] achievements)
		{
			Platform.InitializeAchievements(new List<IPlatformAchievement>(achievements));
		}

		public static bool Unlocked(string achievement)
		{
			bool achieved;
			Steamworks.SteamUserStats.GetAchievement(achievement, out achieved);
			return achieved;
		}

		/// <summary>The game as last saved by the in-game menu, or null.</summary>
		public GameProgress Saved()
		{
			GameProgress saved = null;
			Platform.LoadGame<GameProgress>(GameConstants.SaveGameName).Done(result => saved = result.Data);
			return saved;
		}
	}
}
