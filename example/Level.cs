// The engine's host part, done in code: builds one small level as a scene would hold it, runs
// frames with input set through the stand-in's Input, and delivers trigger contacts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Keeps references to the pieces it builds so the host program can drive frames, read state and
/// deliver trigger contacts.
/// </summary>
public class Level {
	public const string SceneName = "example_level";
	public string folder;
	public GameObject managers, player, cameraRig, mainCamera, ground, textGenerator, trigger, menuPanel, settingsContainer;
	public ManagesGame game;
	public ManagesInput input;
	public ManagesSound sound;
	public TextFileReader reader;
	public IsTrigger textTrigger;
	public Collider playerCollider;
	public TextScene textScene;
	public Trigger_Switch textSwitch;
	/// <summary>
	/// Every object from Make waits here while inactive, so no Awake runs until build and the
	/// beforeStart hook have set every field.
	/// </summary>
	readonly List<GameObject> toActivate = new List<GameObject>();
	/// <summary>
	/// Trigger colliders the player's mover was inside at the last check; this set decides between
	/// enter, stay and exit.
	/// </summary>
	readonly HashSet<Collider> touching = new HashSet<Collider>();

	/// <summary>Builds the level in a fresh working folder; savegames and settings are written there.</summary>
	public static Level Build(Action<Level> beforeStart = null) {
		// Destroys whatever an earlier Build left and clears shared static state, so each level
		// starts from an empty scene.
		StandIn.Reset();
		Level level = new Level();
		// A GUID per build keeps two runs from sharing files.
		level.folder = Path.Combine(Path.GetTempPath(), "level-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(level.folder);
		// Relative file paths resolve against the process working directory, so files the game
		// writes land in the fresh folder; this lasts for the whole process until the next Build.
		Directory.SetCurrentDirectory(level.folder);
		SceneManager.LoadScene(SceneName);
		level.build();
		// Runs once every object exists but none is active yet, so the hook can change fields that
		// Awake and Start will read.
		beforeStart?.Invoke(level);
		level.activate();
		return level;
	}

	/// <summary>A new object, kept inactive until the level is complete, as a loaded scene is.</summary>
	public GameObject Make(string name, string tag = "Untagged", Transform parent = null, Vector3 position = default(Vector3)) {
		GameObject go = new GameObject(name) { tag = tag };
		go.SetActive(false);
		// The parent is set before the position, and the position setter takes world coordinates:
		// the Model at (0, 0.5, 0) under the player at (0, 0.5, 0) ends with local position (0, 0,
		// 0).
		if (parent != null) go.transform.SetParent(parent);
		go.transform.position = position;
		toActivate.Add(go);
		return go;
	}

	public BoxCollider Box(GameObject go, Vector3 size, bool isTrigger = false) {
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		// Only colliders marked as triggers are checked by Contacts.
		box.isTrigger = isTrigger;
		return box;
	}

	/// <summary>
	/// Objects are activated in creation order, so a lookup by name or tag during Awake finds only
	/// objects made earlier; by the first frame's Start, all of them are active.
	/// </summary>
	void activate() {
		foreach (GameObject go in toActivate) go.SetActive(true);
		toActivate.Clear();
		// The menu panel is turned off only after its children went through activation, so the
		// menu starts hidden, and lookups that need an active hierarchy skip it until it is shown.
		menuPanel.SetActive(false);
	}

	/// <summary>
	/// The managers come first, so their components exist before the player, the camera and the
	/// text objects are added.
	/// </summary>
	void build() {
		managers = Make("GameManagers");
		input = managers.AddComponent<ManagesInput>();
		List<InputCase> cases = new List<InputCase>();
		// There is one input case per enum value, and its axis name is the value's own name; this
		// is why Press and Program drive JUMP by setting the axis "JUMP".
		foreach (InputCases value in UtilityFunctions.getEnumCollection<InputCases>())
			cases.Add(new InputCase { description = value.ToString(), axisName = value.ToString(), allowed = true, inputCase = value });
		input.inputs = cases.ToArray();
		input.mouseDisplay = MouseDisplayState.HIDDEN;

		game = managers.AddComponent<ManagesGame>();
		game.currentLevel = (Levels)0;
		// Each status array has one entry per enum value, in Enum.GetValues order.
		game.levelsFinished = UtilityFunctions.getEnumCollection<Levels>().Select(v => new ManagesGame.LevelStatus(v)).ToArray();
		game.switches = UtilityFunctions.getEnumCollection<Switches>().Select(v => new ManagesGame.SwitchStatus(v)).ToArray();
		game.persistentVariables = UtilityFunctions.getEnumCollection<PersistentVariables>().Select(v => new ManagesGame.PersistentVarStore(v)).ToArray();
		game.memoryPieces = UtilityFunctions.getEnumCollection<Memories>().Select(v => new ManagesGame.MemoryStatus(v)).ToArray();
		// These are separate objects from memoryPieces, so changing one array leaves the other
		// unchanged.
		game.gameSettings.globalMemoryStatus = UtilityFunctions.getEnumCollection<Memories>().Select(v => new ManagesGame.MemoryStatus(v)).ToArray();
		game.menuSections = menu();

		sound = managers.AddComponent<ManagesSound>();
		sound.musicSource = managers.AddComponent<AudioSource>();
		sound.ambientSource = managers.AddComponent<AudioSource>();
		sound.soundSources = new[] { managers.AddComponent<AudioSource>(), managers.AddComponent<AudioSource>() };
		sound.mainMix = new AudioMixer("MyExposedParam", "MyExposedParam 1", "MyExposedParam 2", "MyExposedParam 3");
		// There is one clip per enum value, named after it: music clips are 30 s long, sound clips
		// 1 s and ambient clips 20 s.
		sound.musicFiles = UtilityFunctions.getEnumCollection<Music>().Select(v => new AudioClip(v.ToString(), 30f)).ToArray();
		sound.soundFiles = UtilityFunctions.getEnumCollection<Sounds>().Select(v => new AudioClip(v.ToString(), 1f)).ToArray();
		sound.ambientFiles = UtilityFunctions.getEnumCollection<Ambient>().Select(v => new AudioClip(v.ToString(), 20f)).ToArray();
		managers.AddComponent<ManagesPostProcessing>();
		managers.AddComponent<ManagesPowerUps>();
		managers.AddComponent<ManagesAbilities>();
		managers.AddComponent<ManagesCamera>();
		managers.AddComponent<SteamManager>();
		managers.AddComponent<ManagesPlayer>();

		// The box is centred at y = -0.5 with a height of 1, so the ground's top face lies at y =
		// 0. The player's unit box, centred at y = 0.5, rests on it.
		ground = Make("Ground", "Untagged", null, new Vector3(0, -0.5f, 0));
		Box(ground, new Vector3(100, 1, 100));

		player = Make("Player", "Player", null, new Vector3(0, 0.5f, 0));
		player.AddComponent<IsPlayer>();
		playerCollider = Box(player, new Vector3(1, 1, 1));
		player.AddComponent<Renderer>();
		player.AddComponent<ChecksGrounded>();
		player.AddComponent<IncreaseFallingSpeed>();
		// HasParticleHair is fetched, not added, so one of the components added above must bring
		// it in through RequireComponent; without it, hair is null and the next line throws. The
		// same holds for CanDie and CanMove below.
		HasParticleHair hair = player.GetComponent<HasParticleHair>();
		hair.hair = Make("Hair", "Untagged", player.transform).AddComponent<ParticleSystem>();
		hair.body = player.GetComponent<CanDie>();
		hair.isHairActive = true;
		ChangeHairColorAccordingPowerUp hairColor = player.AddComponent<ChangeHairColorAccordingPowerUp>();
		hairColor.body = hair;
		hairColor.defaultColor = Color.red;
		// Every power-up type maps to green with empty effect arrays, so no power-up has particle
		// or object effects.
		hairColor.colorSettings = UtilityFunctions.getEnumCollection<PowerUpTypes>().Select(v => new PowerUpToColor { type = v, color = Color.green,
			particleEffects = new ParticleSystem[0], activateGameObjects = new GameObject[0], emitOnExit = new ParticleSystem[0] }).ToArray();
		hairColor.originalMaterial = player.GetComponent<Renderer>().sharedMaterial;
		player.GetComponent<CanDie>().respawnDelay = 1f;
		player.AddComponent<Animator>();
		Make("Model", "mainCharacter", player.transform, new Vector3(0, 0.5f, 0)).AddComponent<Renderer>();
		managers.GetComponent<ManagesPlayer>().playerReadingParticleSystem = Make("ReadingParticles", "Untagged", player.transform).AddComponent<ParticleSystem>();
		GameObject doubleJumpCube = Make("DoubleJumpCube");
		// The cube's renderer starts disabled, so it is not drawn until some code enables it.
		doubleJumpCube.AddComponent<Renderer>().enabled = false;
		doubleJumpCube.AddComponent<ParticleSystem>();
		managers.GetComponent<ManagesAbilities>().doubleJumpCube = doubleJumpCube.AddComponent<dJumpCubeScript>();
		CanMove mover = player.GetComponent<CanMove>();
		// The player moves from input while walking. The camera rig below follows instead, and the
		// first-person object stays static.
		mover.controllerSettings.currentController = MovementControllers.CONTROLLED;
		mover.controllerSettings.currentMovementMode = MovementModes.WALKING;
		Make("CameraFollow", "CameraFollow", player.transform, new Vector3(0, 1.5f, 0));
		Make("FirstPersonPosition", "firstPersonPosition", player.transform, new Vector3(0, 1, 0));
		Make("RespawnPoint", "RespawnPoint", null, new Vector3(0, 0.5f, 0));

		// The rig starts 7.5 behind the player on z, which matches the followDistance set below.
		cameraRig = Make("CameraCarrier", "CameraCarrier", null, new Vector3(0, 3, -7.5f));
		CanMove carrier = cameraRig.AddComponent<CanMove>();
		carrier.controllerSettings.currentController = MovementControllers.FOLLOWING;
		carrier.controllerSettings.followingSettings.self = cameraRig.transform;
		carrier.controllerSettings.followingSettings.followDistance = 7.5f;
		carrier.turnToMovementDirection = false;
		MouseToFollowingMovementAngles mouse = cameraRig.AddComponent<MouseToFollowingMovementAngles>();
		mouse.toAdjust = carrier;
		mouse.turnOffInFirstPerson = true;
		KeyToFollowingMovementAngles keys = cameraRig.AddComponent<KeyToFollowingMovementAngles>();
		keys.toAdjust = carrier;
		keys.turnOffInFirstPerson = true;
		// It is placed at the rig's own world position, so its local offset inside the rig is
		// zero.
		mainCamera = Make("Main Camera", "MainCamera", cameraRig.transform, new Vector3(0, 3, -7.5f));
		mainCamera.AddComponent<Camera>().farClipPlane = 10000;
		mainCamera.AddComponent<LookAtTarget>();
		// The player's mover is adjusted from the main camera's directions.
		mainCamera.AddComponent<DirectionsToControlledMovement>().toAdjust = mover;
		GameObject firstPerson = Make("FirstPersonController", "firstPersonController", null, new Vector3(0, 1, 0));
		CanMove firstPersonMover = firstPerson.AddComponent<CanMove>();
		firstPersonMover.controllerSettings.currentController = MovementControllers.STATIC;
		firstPersonMover.turnToMovementDirection = false;
		MouseToFollowingMovementAngles firstPersonMouse = firstPerson.AddComponent<MouseToFollowingMovementAngles>();
		firstPersonMouse.toAdjust = firstPersonMover;
		// Disabled before activation, so this mouse control stays off unless something turns it
		// on.
		firstPersonMouse.enabled = false;

		buildMenu();

		textGenerator = Make("TextGenerator", "textGenerator");
		reader = textGenerator.AddComponent<TextFileReader>();
		reader.settings.mySkin = new GUISkin();
		reader.settings.TextFont = new Font();
		reader.settings.TextColor = Color.black;
		reader.settings.A_Button = new Texture2D();
		reader.settings.Space_Button = new Texture2D();
		reader.settings.A_Button_Pressed = new Texture2D();
		reader.settings.Space_Button_Pressed = new Texture2D();
		reader.settings.ExitGame = new Texture2D();
		reader.settings.camera = mainCamera;
		// The text speed and the camera are set here, before activation, so the reader has them
		// from its first frame.
		reader.settings.normalTextSpeed = 70;

		// The trigger box spans x from -2 to 2, y from -0.5 to 1.5 and z from 0.3 to 1.7. A mover
		// starting at z = 0 enters it once it has moved at least 0.3 along z.
		trigger = Make("TextTrigger", "CameraIgnoreCollide", null, new Vector3(0, 0.5f, 1f));
		Box(trigger, new Vector3(4, 2, 1.4f), true);
		textTrigger = trigger.AddComponent<IsTrigger>();
		Trigger_InvokeTextFileReader invoke = trigger.AddComponent<Trigger_InvokeTextFileReader>();
		textScene = new TextScene { text = "Hello, traveller.*=*}", autoRead = true, restrictsMovement = true };
		invoke.scenes = new[] { textScene };
		textSwitch = trigger.AddComponent<Trigger_Switch>();
		// Switch 0 is the value Program waits for after walking, so it shows when the trigger has
		// fired.
		textSwitch.Switch = (Switches)0;
		textSwitch.value = true;
		// The trigger's settings list these two components, so entering the box can start the text
		// scene and set the switch.
		textTrigger.settings.textFiles = new[] { invoke };
		textTrigger.settings.switches = new[] { textSwitch };
	}

	void buildMenu() {
		GameObject mainMenu = Make("MainMenu", "mainMenu");
		menuPanel = Make("MenuPanel", "Untagged", mainMenu.transform);
		settingsContainer = Make("SettingsContainer", "menu_settings_container", menuPanel.transform);
		// Program prints this Text to show the menu, so its text holds what the menu draws.
		settingsContainer.AddComponent<Text>().fontSize = 20;
		foreach (string tag in new[] { "lastTextCanvas", "lastTextCanvasTitle" })
			Make(tag, tag, menuPanel.transform).AddComponent<Text>();
		// Placeholder objects that carry only a tag and sit under the panel, hidden with it.
		foreach (string tag in new[] { "menu_controls_keys", "menu_controls_joy", "menu_ui_arrow", "menu_buttons_change",
				"menu_buttons_change_scroll", "menu_buttons_change_keyboard", "menu_buttons_scroll", "menu_buttons_mouse_vertical",
				"menu_buttons_left_stick_vertical", "menu_buttons_left_stick_horizontal", "menu_buttons_right_stick_vertical",
				"menu_buttons_confirm_cancel", "menu_buttons_back", "menu_buttons_back_keyboard" })
			Make(tag, tag, menuPanel.transform);
	}

	/// <summary>
	/// Sections are linked by parentMenu: ROOT has none, GAME and SAVE_GAME lead back to ROOT, and
	/// CONFIRM_SAVEGAME leads back to SAVE_GAME. The same Back entry object is shared by three
	/// sections.
	/// </summary>
	ManagesGame.MenuSection[] menu() {
		ManagesGame.MenuEntry open = new ManagesGame.MenuEntry("Game") { action = ManagesGame.MenuAction.OPEN_MENU, menuName = ManagesGame.MenuType.GAME };
		ManagesGame.MenuEntry save = new ManagesGame.MenuEntry("Save") { action = ManagesGame.MenuAction.OPEN_MENU, menuName = ManagesGame.MenuType.SAVE_GAME };
		ManagesGame.MenuEntry exit = new ManagesGame.MenuEntry("Exit") { action = ManagesGame.MenuAction.EXIT_GAME };
		ManagesGame.MenuEntry invertY = new ManagesGame.MenuEntry("Invert Y") { action = ManagesGame.MenuAction.CHANGE_SETTING, isSetting = ManagesGame.Setting.CAMERA_INVERT_Y };
		ManagesGame.MenuEntry volume = new ManagesGame.MenuEntry("Music") { action = ManagesGame.MenuAction.CHANGE_SETTING, isSetting = ManagesGame.Setting.SOUND_VOLUME_MUSIC, isSlider = true };
		ManagesGame.MenuEntry back = new ManagesGame.MenuEntry("Back") { action = ManagesGame.MenuAction.CLOSE_MENU };
		ManagesGame.MenuEntry slot = new ManagesGame.MenuEntry("Slot 1") { action = ManagesGame.MenuAction.SAVE_GAME, savegameSlot = 1 };
		ManagesGame.MenuEntry confirm = new ManagesGame.MenuEntry("Overwrite") { action = ManagesGame.MenuAction.CONFIRM_SAVEGAME };
		return new[] {
			new ManagesGame.MenuSection { description = "Menu", type = ManagesGame.MenuType.ROOT, parentMenu = ManagesGame.MenuType.NONE, entries = new[] { open, save, exit } },
			new ManagesGame.MenuSection { description = "Game", type = ManagesGame.MenuType.GAME, parentMenu = ManagesGame.MenuType.ROOT, entries = new[] { invertY, volume, back } },
			new ManagesGame.MenuSection { description = "Save", type = ManagesGame.MenuType.SAVE_GAME, parentMenu = ManagesGame.MenuType.ROOT, entries = new[] { slot, back } },
			new ManagesGame.MenuSection { description = "Confirm", type = ManagesGame.MenuType.CONFIRM_SAVEGAME, parentMenu = ManagesGame.MenuType.SAVE_GAME, entries = new[] { confirm, back } },
		};
	}

	/// <summary>Holds an input axis (keys are axes here, as ManagesInput reads them) for some frames, then lets go.</summary>
	public void Press(InputCases key, int frames = 3, float value = 1f) {
		// Axis names equal the enum names, matching the input cases set up in build.
		Input.SetAxis(key.ToString(), value);
		Run(frames);
		// After the release, one more frame runs so code that reacts to the axis going back to 0
		// sees it. With the defaults, a Press lasts 4 frames.
		Input.SetAxis(key.ToString(), 0);
		Run(1);
	}

	/// <summary>Runs frames and delivers trigger contacts, to the trigger and to the player, where the player's mover enters, stays in or leaves a trigger box.</summary>
	public void Run(int frames) {
		for (int i = 0; i < frames; i++) {
			// One frame at a time, so contacts are checked after every frame rather than once at
			// the end.
			StandIn.RunFrames(1);
			// The mover's Rigidbody position is tested, not the player's transform; while no mover
			// is assigned, no contacts are sent.
			Rigidbody target = player.GetComponent<CanMove>().controllerSettings.mover;
			if (target != null) Contacts(target.position);
		}
	}

	public void Contacts(Vector3 point) {
		// All colliders on active objects are scanned on every call, so a trigger built later is
		// picked up without registering it.
		foreach (Collider c in (Collider[])UnityEngine.Object.FindObjectsOfType(typeof(Collider))) {
			if (!c.isTrigger || !c.enabled) continue;
			// This is an exact Vector3 comparison: the closest point equals the point itself only
			// when the point lies inside the bounds or on their surface.
			bool inside = c.ClosestPointOnBounds(point) == point;
			// Add returns true only on the first frame inside, which gives OnTriggerEnter; later
			// frames inside give OnTriggerStay; the first frame outside removes the collider and
			// gives OnTriggerExit; any other frame sends nothing.
			string message = inside ? (touching.Add(c) ? "OnTriggerEnter" : "OnTriggerStay") : touching.Remove(c) ? "OnTriggerExit" : null;
			if (message == null) continue;
			// The message goes both ways: the trigger gets the player's collider, and the player
			// gets the trigger's collider.
			c.SendMessage(message, playerCollider);
			player.SendMessage(message, c);
		}
	}

	/// <summary>What the screen shows this frame: the text areas drawn by OnGUI.</summary>
	public string Screen() {
		List<string> texts = new List<string>();
		// Repeated texts are kept once, in first-drawn order; with nothing drawn the result is an
		// empty string.
		foreach (GUI.Drawn d in GUI.drawn) if (!string.IsNullOrEmpty(d.text) && !texts.Contains(d.text)) texts.Add(d.text);
		return string.Join(" | ", texts);
	}
}
