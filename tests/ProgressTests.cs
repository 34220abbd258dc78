/*
 * Tests the pause menu and its settings, settings kept across levels, save slots, progress set by
 * triggers, achievements and level loading. Menus are driven as a player would drive them: Key
 * presses an input and runs 12 frames, and the menu text is read back from the settings container.
 * Tests that need particular menu entries replace the sections through WithMenu before the level
 * starts. Triggers get their contacts by hand through Enter and Exit, and an action component
 * counts only once it is registered in the trigger's settings. Saves are checked under plain file
 * names such as savegame-3, and a following level gets game.settings copied in before it is built.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using M = ManagesGame;
using MA = ManagesGame.MenuAction;
using MT = ManagesGame.MenuType;
using ST = ManagesGame.Setting;

// The settings menu, settings kept, save games, progress, achievements and levels loading.
public class ProgressTests {
	/// <summary>
	/// SW and SW2 are two switches, MEM a memory piece and WELLS a persistent store variable,
	/// shared by the progress tests.
	/// </summary>
	const Switches SW = Switches.C_2_HDARK_1, SW2 = Switches.C_2_HDARK_2;
	const Memories MEM = Memories.MEMORY_HICE_1;
	const PersistentVariables WELLS = PersistentVariables.KRONOS_WELL_COUNT;
	/// <summary>
	/// In the menu, UP with value 1 moves to the previous entry and -1 to the next, as the wrap
	/// test shows. OK is JUMP, BACK is the B button and MENU is SHOW_CONTROLS.
	/// </summary>
	const InputCases UP = InputCases.MOVE_UP_DOWN, SIDE = InputCases.MOVE_LEFT_RIGHT, OK = InputCases.JUMP, BACK = InputCases.B_BUTTON, MENU = InputCases.SHOW_CONTROLS;

	static string Menu(Level l) { return l.settingsContainer.GetComponent<Text>().text; }
	static string Entry(Level l) { return l.game.getCurrentMenuEntry().name; }
	/// <summary>
	/// Each key is followed by 12 frames, so its effect is complete before the next assertion or
	/// key.
	/// </summary>
	static void Key(Level l, InputCases key, float value = 1f) { l.Press(key, 1, value); l.Run(12); }
	/// <summary>
	/// slot, menu and locked fill savegameSlot, the section the entry opens, and protectedSavegame.
	/// </summary>
	static M.MenuEntry E(string name, MA action, int slot = 0, MT menu = MT.NONE, bool locked = false) {
		return new M.MenuEntry(name) { action = action, savegameSlot = slot, menuName = menu, protectedSavegame = locked };
	}
	/// <summary>
	/// Setting entries are named after the enum value, so the menu text reads for example
	/// "FULLSCREEN : ON".
	/// </summary>
	static M.MenuEntry S(ST setting, bool slider = false) { return new M.MenuEntry(setting.ToString()) { action = MA.CHANGE_SETTING, isSetting = setting, isSlider = slider }; }
	static M.MenuSection Sec(MT type, MT parent, params M.MenuEntry[] entries) { return new M.MenuSection { type = type, parentMenu = parent, entries = entries }; }
	static Level WithMenu(Action<Level> more, params M.MenuSection[] sections) {
		// The sections replace the game's own. more runs afterwards, still inside the build,
		// before the level starts.
		return Level.Build(l => { l.game.menuSections = sections; more?.Invoke(l); });
	}
	static ManagesPlayer Player() { return SingletonObject<ManagesPlayer>.getInstance(); }
	/// <summary>
	/// Achievements are read back through SteamUserStats.
	/// </summary>
	static bool Achieved(string name) { bool done; SteamUserStats.GetAchievement(name, out done); return done; }
	static string Scene() { return SceneManager.GetActiveScene().name; }

	// A trigger box away from the player's path; contacts are delivered by hand.
	static IsTrigger Trigger(Level l, bool leaveOnExit = false) {
		// At (30, 0, 30) the box is away from the player, so only hand-sent contacts reach it.
		GameObject go = l.Make("Trigger", "Untagged", null, new Vector3(30, 0, 30));
		l.Box(go, Vector3.one, true);
		IsTrigger t = go.AddComponent<IsTrigger>();
		// onlyLeaveOnTriggerExit is the trigger-wide setting that the on-leave tests turn on.
		t.settings.onlyLeaveOnTriggerExit = leaveOnExit;
		return t;
	}
	static T Add<T>(IsTrigger t) where T : Component { return t.gameObject.AddComponent<T>(); }
	static void Enter(Level l, IsTrigger t) { t.SendMessage("OnTriggerEnter", l.playerCollider); l.Run(2); }
	static void Exit(Level l, IsTrigger t) { t.SendMessage("OnTriggerExit", l.playerCollider); l.Run(2); }
	static Trigger_Switch Sets(IsTrigger t, Switches which) {
		Trigger_Switch sw = Add<Trigger_Switch>(t); sw.Switch = which; sw.value = true;
		// Sets and Finds replace the trigger's whole list with a single action, so a second call
		// drops the first.
		t.settings.switches = new[] { sw };
		return sw;
	}
	static Trigger_MemoryPieceFound Finds(IsTrigger t, Memories which) {
		Trigger_MemoryPieceFound piece = Add<Trigger_MemoryPieceFound>(t); piece.Memory = which; piece.value = true;
		t.settings.memoryPieceFound = new[] { piece };
		return piece;
	}
	/// <summary>
	/// The empty modifier array means the condition has no modifiers attached.
	/// </summary>
	static ActivationCondition Cond(ActivationConditions kind) { return new ActivationCondition { condition = kind, conditionModifier = new Trigger_IncreaseTriggerValue[0] }; }

	// The settings menu
	[Fact]
	public void MenuOpensPausesTheWorldChangesASettingAndResumes() {
		Rigidbody crate = null;
		Level level = Level.Build(l => crate = l.Make("Crate", "Untagged", null, new Vector3(9, 1, 9)).AddComponent<Rigidbody>());
		level.Run(5);
		level.sound.playMusic(Music.EUNOMIA, 1f);
		// Opening the menu pauses the world: the free crate turns kinematic, the music stops and
		// the player cannot move.
		Key(level, MENU);
		Assert.True(level.game.menuIsOpen && level.menuPanel.activeSelf && crate.isKinematic && !level.sound.musicSource.isPlaying && !Player().playerValues.canMove);
		Key(level, OK);
		Key(level, OK);
		// After two OKs the text shows Invert Y OFF above Music 100%. Two BACKs close the menu,
		// undo the pause and leave the camera's Y invert value at -1.
		Assert.StartsWith("Invert Y : OFF\nMusic : 100%\nBack", Menu(level));
		Key(level, BACK);
		Key(level, BACK);
		Assert.False(level.game.menuIsOpen || level.menuPanel.activeSelf || crate.isKinematic);
		Assert.True(level.sound.musicSource.isPlaying && Player().playerValues.canMove);
		Assert.Equal(-1f, level.game.cameraSettings.cameraInvertValueY);
		Assert.Empty(StandIn.errors);
	}

	[Theory, InlineData(true), InlineData(false)]
	public void EntriesWrapOnAGamepadAndStopAtTheEndsOnAKeyboard(bool gamepad) {
		// Giving a joystick name makes the menu treat input as coming from a gamepad.
		Level level = Level.Build(l => { if (gamepad) Input.SetJoystickNames("pad"); });
		level.Run(5);
		Key(level, MENU);
		Key(level, UP);
		// From Game, the first entry, moving up wraps to Exit on a gamepad but stays put on a
		// keyboard. Moving down then reaches Game again on the pad and Save on the keyboard.
		Assert.Equal(gamepad ? "Exit" : "Game", Entry(level));
		Key(level, UP, -1);
		Assert.Equal(gamepad ? "Game" : "Save", Entry(level));
	}

	[Fact]
	public void SectionsOpenAndGoBackAndOnlyTheRootCloses() {
		Level level = Level.Build();
		level.Run(5);
		// A dead player cannot open the menu.
		Player().playerAliveStatus.isDead = true;
		Key(level, MENU);
		Assert.False(level.game.menuIsOpen);
		Player().playerAliveStatus.isDead = false;
		Key(level, MENU);
		// Moving down to Save and pressing OK opens SAVE_GAME. Moving down to its Back entry and
		// pressing OK returns to ROOT.
		Key(level, UP, -1);
		Key(level, OK);
		Assert.Equal(MT.SAVE_GAME, level.game.getCurrentMenu());
		Key(level, UP, -1);
		Key(level, OK); // Back
		Assert.Equal(MT.ROOT, level.game.getCurrentMenu());
		Key(level, OK);
		// MENU inside a section only goes back to ROOT; at ROOT it closes the menu.
		Key(level, MENU); // back from a section, the menu stays open
		Assert.True(level.game.menuIsOpen);
		Assert.Equal(MT.ROOT, level.game.getCurrentMenu());
		Key(level, MENU);
		Assert.False(level.game.menuIsOpen);
		// Reopening right after closing is refused; 50 frames later it works.
		Key(level, MENU); // too soon to reopen
		Assert.False(level.game.menuIsOpen);
		level.Run(50);
		Key(level, MENU);
		Assert.True(level.game.menuIsOpen);
	}

	[Fact]
	public void SwitchSettingsToggleWithTheirText() {
		// reflectionIntensity 0.5 is set before startup, so switching reflections back on can show
		// that this value is restored.
		Level level = WithMenu(l => RenderSettings.reflectionIntensity = 0.5f, Sec(MT.ROOT, MT.NONE,
			S(ST.FULLSCREEN), S(ST.CAMERA_INVERT_X), S(ST.CAMERA_AUTOMATIC_ROTATION),
			S(ST.GRAPHICS_REFLECTIONS), S(ST.GRAPHICS_BLOOM), S(ST.GRAPHICS_ANTI_ALIASING)));
		level.Run(5);
		Key(level, MENU);
		// Counting the pieces split on " : ON\n" shows that all six switches start ON.
		Assert.Equal(6, Menu(level).Split(new[] { " : ON\n" }, StringSplitOptions.None).Length - 1);
		// Six times: toggle, then move down. On a keyboard the last move stops at the end, leaving
		// the cursor on GRAPHICS_ANTI_ALIASING.
		for (int i = 0; i < 6; i++) { Key(level, OK); Key(level, UP, -1); }
		Assert.Equal(6, Menu(level).Split(new[] { " : OFF\n" }, StringSplitOptions.None).Length - 1);
		ManagesPostProcessing post = SingletonObject<ManagesPostProcessing>.getInstance();
		Assert.False(Screen.fullScreen || post.IsProcessingAllowed(PostProcessingTypes.BLOOM) || post.IsProcessingAllowed(PostProcessingTypes.ANTI_ALIASING) || level.game.cameraSettings.additionalMovementRotation);
		Assert.Equal(-1f, level.game.cameraSettings.cameraInvertValueX);
		// With reflections OFF the intensity is 0.
		Assert.Equal(0f, RenderSettings.reflectionIntensity);
		// Two moves up from the sixth entry reach GRAPHICS_REFLECTIONS. Toggling it back ON
		// restores 0.5.
		Key(level, UP);
		Key(level, UP);
		Key(level, OK);
		Assert.Contains("GRAPHICS_REFLECTIONS : ON", Menu(level));
		Assert.Equal(0.5f, RenderSettings.reflectionIntensity);
	}

	[Fact]
	public void SliderSettingsStepWithinTheirLimits() {
		Level level = WithMenu(null, Sec(MT.ROOT, MT.NONE,
			S(ST.CAMERA_SPEED_X, true), S(ST.CAMERA_SPEED_Y, true), S(ST.CAMERA_ADJUSTMENT_SPEED, true),
			S(ST.GRAPHICS_QUALITY, true), S(ST.GRAPHICS_VIEW_DISTANCE, true), S(ST.RESOLUTION, true),
			S(ST.SOUND_VOLUME_MAIN, true), S(ST.SOUND_VOLUME_AMBIENT, true), S(ST.SOUND_VOLUME_SOUND_FX, true)));
		level.Run(5);
		Key(level, MENU);
		// slide presses SIDE the given number of times on the current entry: 1 steps right, -1
		// steps left.
		Action<int, float> slide = (times, way) => { for (int i = 0; i < times; i++) Key(level, SIDE, way); };
		// Fifteen steps right stop CAMERA_SPEED_X at 8. Three left give CAMERA_SPEED_Y 0.5.
		slide(15, 1); Key(level, UP, -1);
		slide(3, -1); Key(level, UP, -1);
		// CAMERA_ADJUSTMENT_SPEED ends at 1 after one step right and five left.
		slide(1, 1); slide(5, -1); Key(level, UP, -1);
		slide(1, 1); slide(1, -1);
		// For quality, one step right and one left land on quality level 4. Five more left give
		// LOWEST, quality level 1.
		Assert.Equal(4, QualitySettings.GetQualityLevel());
		slide(5, -1); Key(level, UP, -1);
		slide(1, -1);
		// One frame lets the camera take a far clip plane of 3000. Five steps left and one right
		// then give LOW and a limit of 1000.
		level.Run(1);
		Assert.Equal(3000f, level.mainCamera.GetComponent<Camera>().farClipPlane);
		slide(5, -1); slide(1, 1); Key(level, UP, -1);
		// RESOLUTION shows 1920x1080. One step right switches to 1280x720, and Screen.width
		// becomes 1280.
		Assert.Contains("RESOLUTION : 1920x1080", Menu(level));
		slide(1, 1);
		Assert.Equal(1280, Screen.width);
		Key(level, UP, -1);
		// A step right from full volume changes nothing, and each step left takes 6 points. Main
		// goes from 100% up and back down to 94%, ambient to 94%, and FX with two steps to 88%.
		slide(1, 1); slide(1, -1); Key(level, UP, -1);
		slide(1, -1); Key(level, UP, -1);
		slide(2, -1);
		Assert.Equal("CAMERA_SPEED_X : 8\nCAMERA_SPEED_Y : 0.5\nCAMERA_ADJUSTMENT_SPEED : 1\nGRAPHICS_QUALITY : LOWEST\nGRAPHICS_VIEW_DISTANCE : LOW\n"
			+ "RESOLUTION : 1280x720\nSOUND_VOLUME_MAIN : 94%\nSOUND_VOLUME_AMBIENT : 94%\nSOUND_VOLUME_SOUND_FX : 88%\n", Menu(level));
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		Assert.Equal(1000, level.game.cameraSettings.farClipLimit);
	}

	[Fact]
	public void ReturningToTheHubSavesAndTheHubRefusesSavingAndLoading() {
		// An empty Screen.resolutions leaves the RESOLUTION entry blank and sets an error message.
		Level level = WithMenu(l => Screen.resolutions = new Resolution[0], Sec(MT.ROOT, MT.NONE,
			E("Return", MA.RETURN_TO_MENU), S(ST.RESOLUTION, true), E("Save", MA.OPEN_MENU, 0, MT.SAVE_GAME), E("Load", MA.OPEN_MENU, 0, MT.LOAD_GAME)),
			Sec(MT.SAVE_GAME, MT.ROOT, E("Slot 2", MA.SAVE_GAME, 2)), Sec(MT.LOAD_GAME, MT.ROOT, E("Slot 2", MA.LOAD_GAME, 2)));
		level.Run(60);
		level.game.setSwitch(SW, true);
		Key(level, MENU);
		Assert.Contains("\nRESOLUTION : \n", Menu(level));
		Assert.Equal("Error: Game couldn't get a list of supported resolutions.", level.reader.systemMessage);
		level.Run(150);
		// Return loads the hub scene settings_start and autosaves slot 1 with the switch set
		// before.
		Key(level, OK);
		Assert.Equal("settings_start", Scene());
		Assert.True(level.game.getSaveGame(1).switches[(int)SW].active);
		// In the hub, saving is refused, and loading asks for an autosave channel first while the
		// menu stays at ROOT.
		Key(level, UP, -1);
		Key(level, UP, -1);
		Key(level, OK);
		Assert.Equal("Cannot save game in the hub.", level.reader.systemMessage);
		level.Run(110);
		Key(level, UP, -1);
		Key(level, OK);
		Assert.Equal("You have to choose an autosave channel first.", level.reader.systemMessage);
		Assert.Equal(MT.ROOT, level.game.getCurrentMenu());
		// writeSaveGame in the hub writes no file.
		level.game.writeSaveGame(true, "savegame-5");
		Assert.False(File.Exists("savegame-5"));
	}

	// Settings kept
	[Fact]
	public void SettingsAreWrittenOnClosingAndReadBackByTheNextLevel() {
		Level first = Level.Build();
		first.Run(60);
		Key(first, MENU);
		Key(first, OK);
		Key(first, OK);
		Key(first, UP, -1);
		// Music is the second entry of the first section; one step left lowers it.
		Key(first, SIDE, -1);
		// View distance, quality and bloom are changed directly, so they are written together with
		// the menu changes.
		first.game.cameraSettings.changeViewDistance(M.QualitySettingsType.MEDIUM);
		first.game.gameSettings.currentQualityType = M.QualitySettingsType.LOW;
		SingletonObject<ManagesPostProcessing>.getInstance().notAllowedProcessings.BLOOM = true;
		// Closing the menu writes game.settings into the level's folder.
		Key(first, BACK);
		Key(first, BACK);
		string written = Path.Combine(first.folder, "game.settings");
		Assert.True(File.Exists(written));
		// The file is copied to game.settings before the next level starts, so that level reads it
		// at startup.
		Level next = Level.Build(l => File.Copy(written, "game.settings"));
		next.Run(2);
		float music;
		next.sound.mainMix.GetFloat("MyExposedParam", out music);
		// The mixer value, invert Y, the far clip of 2000 for MEDIUM, quality level 2 for LOW and
		// the bloom ban all come back in the next level.
		Assert.Equal(-5f, music);
		Assert.Equal(-1f, next.game.cameraSettings.cameraInvertValueY);
		Assert.Equal(2000, next.game.cameraSettings.farClipLimit);
		Assert.Equal(2, QualitySettings.GetQualityLevel());
		Assert.Equal(4f, next.game.cameraSettings.maxAdditionalMovementRotationSpeed);
		Assert.False(SingletonObject<ManagesPostProcessing>.getInstance().IsProcessingAllowed(PostProcessingTypes.BLOOM));
	}

	// Save games
	[Fact]
	public void TheMenuOverwritesTheAutosaveAfterConfirming() {
		Level level = Level.Build();
		level.Run(5);
		// From the start, slot 1 is the autosave holding the current scene name.
		Assert.Equal(Level.SceneName, level.game.getSaveGame(1).levelName);
		level.Run(55);
		level.game.setSwitch(SW, true);
		Key(level, MENU);
		Key(level, UP, -1);
		Key(level, OK);
		// A slot's text gives the level, a middle part and the count of memory fragments found.
		Assert.Matches("^example_level : .+ : 0 Memory Fragments foundSlot 1\n", Menu(level));
		// OK on a used slot asks for confirmation, and the slot is unchanged until it is
		// confirmed.
		Key(level, OK);
		Assert.Contains("Overwrite Savegame Slot 1\n", Menu(level));
		Assert.Contains("Do you want to overwrite\nthis savegame?", Menu(level));
		Assert.False(level.game.getSaveGame(1).switches[(int)SW].active);
		Key(level, OK);
		Assert.True(level.game.getSaveGame(1).switches[(int)SW].active);
		Assert.StartsWith("Created Savegame: example_level", level.reader.systemMessage);
		Assert.False(level.game.menuIsOpen);
		// A file holding a Hashtable in slot 4 makes getSaveGame throw SerializationException.
		using (Stream file = File.Create("savegame-4")) new BinaryFormatter().Serialize(file, new System.Collections.Hashtable());
		Assert.Throws<SerializationException>(() => level.game.getSaveGame(4)); // only the game's own types come back
	}

	[Fact]
	public void EmptySlotsAreSavedAtOnceUsedOnesAskAndProtectedOnesRefuse() {
		Level level = WithMenu(null, Sec(MT.ROOT, MT.NONE, E("Slot 2", MA.SAVE_GAME, 2), E("Locked", MA.SAVE_GAME, 3, MT.NONE, true)),
			Sec(MT.CONFIRM_SAVEGAME, MT.ROOT, E("Overwrite", MA.CONFIRM_SAVEGAME), E("Back", MA.CLOSE_MENU)));
		level.Run(60);
		level.game.setMemory(MEM, true);
		level.game.setMemory(Memories.MEMORY_KRONOS_2, true);
		Key(level, MENU);
		// The unused slot 2 shows as Empty Slot, and the locked one by its name.
		Assert.StartsWith("Empty SlotSlot 2\nLocked\n", Menu(level));
		// OK on the empty slot saves at once and closes the menu. The message counts the two
		// memories set.
		Key(level, OK);
		Assert.False(level.game.menuIsOpen);
		Assert.Matches("^Created Savegame: example_level : .+ : 2 Memory Fragments found$", level.reader.systemMessage);
		level.game.setSwitch(SW, true);
		level.Run(110);
		Key(level, MENU);
		// Now that slot 2 is used, OK opens CONFIRM_SAVEGAME. BACK returns to ROOT without
		// writing.
		Key(level, OK);
		Assert.Equal(MT.CONFIRM_SAVEGAME, level.game.getCurrentMenu());
		Key(level, BACK);
		Assert.Equal(MT.ROOT, level.game.getCurrentMenu());
		Assert.False(level.game.getSaveGame(2).switches[(int)SW].active);
		Key(level, UP, -1);
		// The protected slot 3 refuses and writes no file.
		Key(level, OK);
		Assert.Equal("You cannot overwrite this savegame.", level.reader.systemMessage);
		Assert.False(File.Exists("savegame-3"));
	}

	[Fact]
	public void LoadingASlotKeepsTheCurrentStateInSlotTenAndLoadingTenSwapsBack() {
		Trigger_createBackupSaveGame save = null;
		IsTrigger saver = null;
		// The backup trigger saves slot 2 when it is entered.
		Level level = WithMenu(l => { saver = Trigger(l); save = Add<Trigger_createBackupSaveGame>(saver); save.savegameSlot = 2; saver.settings.createBackupSaveGame = save; },
			Sec(MT.ROOT, MT.NONE, E("Two", MA.LOAD_GAME, 2), E("Ten", MA.LOAD_GAME, 10, MT.NONE, true)),
			Sec(MT.CONFIRM_LOADGAME, MT.ROOT, E("Load", MA.CONFIRM_LOADGAME)));
		level.Run(60);
		// The scene is c_4_kronos with SW on at the moment of entering, so slot 2 holds that
		// state.
		SceneManager.LoadScene("c_4_kronos");
		level.game.setSwitch(SW, true);
		Enter(level, saver);
		// Back in the example scene with SW off: this is the state the load must keep in slot 10.
		SceneManager.LoadScene(Level.SceneName);
		level.game.setSwitch(SW, false);
		level.Run(60);
		Key(level, MENU);
		// Slot 2 shows Kronos, and slot 10 is the backup, still empty.
		Assert.Matches("^Kronos : .+ : 0 Memory Fragments foundTwo\n\\(Backup\\) Empty SlotTen\n", Menu(level));
		Key(level, OK);
		Assert.Contains("Load Loading Slot 2\n", Menu(level));
		// Confirming loads slot 2: SW is on, the scene is c_4_kronos and the current slot is 2.
		// Slot 10 now holds the state from before the load.
		Key(level, OK);
		Assert.True(level.game.getSwitch(SW));
		Assert.Equal("c_4_kronos", Scene());
		Assert.Equal(2, level.game.currentSaveGameSlot);
		M.SaveGame ten = level.game.getSaveGame(10);
		Assert.Equal(Level.SceneName, ten.levelName);
		Assert.False(ten.switches[(int)SW].active);
		level.Run(60);
		Key(level, BACK);
		// The loaded slot is marked (current).
		Assert.Contains("found (current)Two\n", Menu(level));
		// Loading slot 10 swaps back: the example scene with SW off returns, slot 10 now holds
		// c_4_kronos, and the current slot stays 2.
		Key(level, UP, -1);
		Key(level, OK);
		Key(level, OK);
		Assert.Equal(Level.SceneName, Scene());
		Assert.False(level.game.getSwitch(SW));
		Assert.Equal("c_4_kronos", level.game.getSaveGame(10).levelName);
		Assert.Equal(2, level.game.currentSaveGameSlot);
	}

	// Progress
	[Fact]
	public void ProgressIsSetByTriggersAndReadByConditionsAndDeactivators() {
		IsTrigger setter = null, reader = null;
		GameObject[] targets = new GameObject[3];
		Level level = Level.Build(l => {
			setter = Trigger(l);
			// setter sets SW, finds MEM, lists "door", stores 2 in HARIANA_POINTS_GREEN and marks
			// CHAPTER_1_DATA_GATE finished. reader needs all five of these before it sets SW2.
			Sets(setter, SW);
			Finds(setter, MEM);
			Trigger_addListEntry list = Add<Trigger_addListEntry>(setter); list.entry = "door";
			Trigger_IncreaseTriggerValue store = Add<Trigger_IncreaseTriggerValue>(setter);
			store.setIntToPersistentStore = true; store.PersistentStore = PersistentVariables.HARIANA_POINTS_GREEN; store.valueAsInt = 2;
			Trigger_UpdateLevelProgress progress = Add<Trigger_UpdateLevelProgress>(setter); progress.level = Levels.CHAPTER_1_DATA_GATE; progress.value = true;
			setter.settings.addListEntry = new[] { list };
			setter.settings.increaseTriggerValue = new[] { store }; setter.settings.updateLevel = new[] { progress };
			reader = Trigger(l);
			ActivationCondition inStore = Cond(ActivationConditions.PERSISTENTSTORE_EQUALS);
			inStore.persistentStore = PersistentVariables.HARIANA_POINTS_GREEN; inStore.activationLevel = 2;
			ActivationCondition levelDone = Cond(ActivationConditions.LEVEL);
			levelDone.levelProgress = new[] { Levels.CHAPTER_1_DATA_GATE }; levelDone.levelsFinished = true;
			reader.settings.conditions = new[] { Cond(ActivationConditions.SWITCH_ON), Cond(ActivationConditions.MEMORY_PIECE_FOUND), Cond(ActivationConditions.LIST_ENTRY_EXISTS), inStore, levelDone };
			reader.settings.conditions[0].Switch = SW; reader.settings.conditions[1].Memory = MEM; reader.settings.conditions[2].listEntry = "door";
			Sets(reader, SW2);
			for (int i = 0; i < 3; i++) targets[i] = l.Make("Target" + i);
			GameObject watcher = l.Make("Watcher");
			// Each deactivator watches one value and turns off its own target; repeat keeps it
			// checking.
			DeactivateOnSwitch a = watcher.AddComponent<DeactivateOnSwitch>(); a.switchSet = SW; a.differentTarget = targets[0]; a.repeat = true;
			DeactivateOnMemoryPiece b = watcher.AddComponent<DeactivateOnMemoryPiece>(); b.memoryPiece = MEM; b.differentTarget = targets[1]; b.repeat = true;
			DeactivateOnListed c = watcher.AddComponent<DeactivateOnListed>(); c.entry = "door"; c.differentTarget = targets[2]; c.repeat = true;
		});
		level.Run(5);
		// Entering reader first does nothing, because none of its conditions holds yet, and all
		// targets stay active.
		Enter(level, reader);
		Assert.True(targets.All(t => t.activeSelf));
		// reader gets no second contact, yet after setter runs and 60 frames pass, SW2 is on and
		// every target is off.
		Enter(level, setter);
		level.Run(60);
		Assert.True(level.game.getSwitch(SW2));
		Assert.True(level.game.getMemoryGlobal(MEM));
		Assert.True(targets.All(t => !t.activeSelf));
	}

	[Fact]
	public void OnLeaveActionsWaitForTheExitAndRepeatsCountOnce() {
		IsTrigger t = null;
		Level level = Level.Build(l => {
			t = Trigger(l, true);
			// On a trigger with onlyLeaveOnTriggerExit, the onLeave actions wait for the exit.
			Sets(t, SW).onLeave = Finds(t, MEM).onLeave = true;
			Trigger_addListEntry list = Add<Trigger_addListEntry>(t); list.entry = "door"; list.onLeave = true;
			t.settings.addListEntry = new[] { list };
		});
		level.Run(5);
		// MEMORY_PIECES_LEFT starts at 26, so finding a piece shows as a drop in this value.
		level.game.setPersistentStoreVariable(PersistentVariables.MEMORY_PIECES_LEFT, 26);
		Enter(level, t);
		Assert.False(level.game.getSwitch(SW) || level.game.getMemory(MEM) || level.game.getListEntry("door"));
		// Two full enter and exit rounds still leave "door" listed once and the count dropped
		// once, from 26 to 25.
		Exit(level, t);
		Enter(level, t);
		Exit(level, t);
		Assert.True(level.game.getSwitch(SW) && level.game.getMemory(MEM) && level.game.getListEntry("door"));
		Assert.Single(level.game.listedStatus);
		Assert.Equal(25, level.game.getPersistentStoreVariable(PersistentVariables.MEMORY_PIECES_LEFT));
	}

	[Fact]
	public void StoreValuesAreSetOrChangedOnceUnlessRepeatableAndReadAtStart() {
		IsTrigger t = null;
		Trigger_IncreaseTriggerValue set = null, down = null, reads = null;
		Level level = Level.Build(l => {
			t = Trigger(l);
			// set is not repeatable; down is.
			set = Add<Trigger_IncreaseTriggerValue>(t); set.type = ModifierType.SET; set.valueAsInt = 10;
			down = Add<Trigger_IncreaseTriggerValue>(t); down.type = ModifierType.DECREASE; down.valueAsInt = 3; down.repeatable = true;
			set.setIntToPersistentStore = down.setIntToPersistentStore = true;
			set.PersistentStore = down.PersistentStore = WELLS;
			t.settings.increaseTriggerValue = new[] { set, down };
			reads = l.Make("Reader").AddComponent<Trigger_IncreaseTriggerValue>();
			reads.getIntFromPersistentStore = true; reads.PersistentStore = WELLS;
		});
		// The value is set before the level starts, so reads picks up 5 at startup.
		level.game.setPersistentStoreVariable(WELLS, 5);
		level.Run(2);
		Assert.Equal(5, reads.valueAsInt);
		// First entry: set to 10, then down by 3 to 7. Second entry: set is skipped and down takes
		// it to 4.
		Enter(level, t);
		Enter(level, t);
		Assert.Equal(4, level.game.getPersistentStoreVariable(WELLS));
	}

	[Fact]
	public void ResetAllSwitchesClearsProgressAndDeactivatorsFollow() {
		GameObject self = null;
		Level level = Level.Build(l => {
			self = l.Make("ShownWhileOn");
			// With Value true the object is turned off while SW is off, and it stays on once SW is
			// on.
			DeactivateOnSwitch d = self.AddComponent<DeactivateOnSwitch>(); d.switchSet = SW; d.Value = true;
		});
		level.Run(2);
		Assert.False(self.activeSelf);
		level.game.setSwitch(SW, true);
		level.game.modifyPersistentStoreVariable(WELLS, 3);
		level.game.levelsFinished[(int)Levels.CHAPTER_1_DATA_GATE].finished = true;
		level.game.lastTextLog = "log"; level.game.currentObjective = "goal"; level.game.rememberedLocation = Vector3.one;
		self.SetActive(true);
		level.Run(2);
		Assert.True(self.activeSelf);
		// ResetAllSwitches acts within 2 frames of being created. It clears switches, level
		// status, store values, log, objective and remembered location.
		GameObject reset = new GameObject("Reset");
		reset.AddComponent<ResetAllSwitches>();
		level.Run(2);
		Assert.False(level.game.getSwitch(SW) || level.game.getLevelStatus(Levels.CHAPTER_1_DATA_GATE));
		Assert.Equal(0, level.game.getPersistentStoreVariable(WELLS));
		Assert.Equal("", level.game.lastTextLog + level.game.currentObjective);
		Assert.Equal(Vector3.zero, level.game.rememberedLocation);
	}

	[Fact]
	public void GlobalMemoriesOutliveLoadingAndAreKeptInTheSettings() {
		GameObject target = null;
		Level level = Level.Build(l => {
			target = l.Make("Target");
			DeactivateOnMemoryPiece d = l.Make("Watcher").AddComponent<DeactivateOnMemoryPiece>(); d.memoryPiece = MEM; d.differentTarget = target; d.repeat = true;
		});
		level.Run(60);
		// Slot 2 is saved before MEM is found.
		level.game.writeSaveGame(true, "savegame-2");
		level.game.setMemory(MEM, true);
		level.game.checkForMemoryAchievement();
		// Loading slot 2 clears the per-save memory but keeps the global one, and the deactivator
		// follows the global one.
		level.game.loadSaveGame(2);
		level.Run(10);
		Assert.False(level.game.getMemory(MEM));
		Assert.True(level.game.getMemoryGlobal(MEM));
		Assert.False(target.activeSelf);
		// Opening and closing the menu writes game.settings. The next level reads back the global
		// memory but not the per-save one.
		Key(level, MENU);
		Key(level, BACK);
		string written = Path.Combine(level.folder, "game.settings");
		Level next = Level.Build(l => File.Copy(written, "game.settings"));
		next.Run(2);
		Assert.True(next.game.getMemoryGlobal(MEM));
		Assert.False(next.game.getMemory(MEM));
	}

	[Fact]
	public void ALevelLoadedFromASaveGameGetsAllItsProgressBack() {
		IsTrigger loader = null;
		// This loader loads the level stored in slot 3 rather than a named scene.
		Level level = Level.Build(l => { Trigger_LoadLevel load = Loader(l, out loader, ""); load.loadSaveGameLevel = true; load.savegameSlot = 3; });
		level.Run(60);
		M game = level.game;
		game.setSwitch(SW, true);
		game.setMemory(MEM, true);
		game.setPersistentStoreVariable(WELLS, 7);
		game.setListEntry("door");
		game.levelsFinished[(int)Levels.CHAPTER_1_DATA_GATE].finished = true;
		game.lastTextLog = "log"; game.currentObjective = "goal";
		game.rememberedLocation = new Vector3(1, 2, 3); game.rememberedCameraRotation = new Vector2(30, 10);
		SingletonObject<ManagesAbilities>.getInstance().dashSettings.learned = true;
		// The save is written while c_4_kronos is active, so that is the level it holds.
		SceneManager.LoadScene("c_4_kronos");
		game.writeSaveGame(true, "savegame-3");
		SceneManager.LoadScene(Level.SceneName);
		// Every saved value is then cleared or changed before loading.
		new GameObject("Reset").AddComponent<ResetAllSwitches>();
		game.setMemory(MEM, false);
		game.removeListEntry("door");
		SingletonObject<ManagesAbilities>.getInstance().dashSettings.learned = false;
		level.Run(2);
		// Entering loads c_4_kronos with all the saved progress, including the learned dash and
		// the remembered camera, and makes slot 3 current.
		Enter(level, loader);
		Assert.Equal("c_4_kronos", Scene());
		Assert.True(game.getSwitch(SW) && game.getMemory(MEM) && game.getListEntry("door") && game.getLevelStatus(Levels.CHAPTER_1_DATA_GATE));
		Assert.Equal(7, game.getPersistentStoreVariable(WELLS));
		Assert.Equal("log goal", game.lastTextLog + " " + game.currentObjective);
		Assert.Equal(new Vector3(1, 2, 3), game.rememberedLocation);
		Assert.Equal(new Vector2(30, 10), game.rememberedCameraRotation);
		Assert.True(SingletonObject<ManagesAbilities>.getInstance().dashSettings.learned);
		Assert.Equal(3, game.currentSaveGameSlot);
	}

	// Achievements
	[Fact]
	public void AchievementsAreGrantedAtStartOnEnterAndOnLeave() {
		IsTrigger t = null;
		Level level = Level.Build(l => {
			// AddAchievement grants START when the level starts.
			l.Make("Award").AddComponent<AddAchievement>().achievement = "START";
			t = Trigger(l, true);
			Trigger_addSteamAchievement enter = Add<Trigger_addSteamAchievement>(t); enter.achievement = "ENTER";
			t.settings.addSteamAchievement = enter;
		});
		level.Run(2);
		Enter(level, t);
		Exit(level, t);
		Assert.True(Achieved("START") && Achieved("ENTER"));
		// Switching the same action to onLeave makes it wait for the exit.
		t.settings.addSteamAchievement.achievement = "LEAVE";
		t.settings.addSteamAchievement.onLeave = true;
		Enter(level, t);
		Assert.False(Achieved("LEAVE"));
		Exit(level, t);
		Assert.True(Achieved("LEAVE"));
	}

	[Fact]
	public void MemoryAchievementsComeAtOneFiveTenFifteenTwentyAndAll() {
		IsTrigger t = null;
		Trigger_MemoryPieceFound[] pieces = null;
		Level level = Level.Build(l => {
			t = Trigger(l);
			// Finds replaces the list on every call, so the loop below sets the list of registered
			// pieces itself.
			pieces = Enum.GetValues(typeof(Memories)).Cast<Memories>().Select(m => Finds(t, m)).ToArray();
		});
		level.Run(2);
		string[] names = { "FIND_A_MEMORY", "FIND_FIVE_MEMORY", "FIND_TEN_MEMORY", "FIND_FIFTEEN_MEMORY", "FIND_TWENTY_MEMORY", "FIND_ALL_MEMORY" };
		int[] counts = { 1, 5, 10, 15, 20, 26 };
		for (int i = 0; i < counts.Length; i++) {
			// Found pieces stay found, so each pair of entries adds one piece. For
			// FIND_FIVE_MEMORY, for example, 4 pieces keep one achievement and the fifth earns the
			// second.
			t.settings.memoryPieceFound = pieces.Take(counts[i] - 1).ToArray();
			Enter(level, t);
			Assert.Equal(i, names.Count(Achieved));
			t.settings.memoryPieceFound = pieces.Take(counts[i]).ToArray();
			Enter(level, t);
			Assert.Equal(i + 1, names.Count(Achieved));
		}
	}

	// Levels loading
	static Trigger_LoadLevel Loader(Level l, out IsTrigger t, string scene) {
		// Loader builds a trigger whose loadLevel loads scene when the player enters it.
		t = Trigger(l);
		Trigger_LoadLevel load = Add<Trigger_LoadLevel>(t);
		load.level = scene;
		t.settings.loadLevel = load;
		return load;
	}

	[Fact]
	public void ALevelLoadsAfterFadingOutAndItsDelay() {
		IsTrigger t = null;
		Level level = Level.Build(l => { Trigger_LoadLevel load = Loader(l, out t, "c_4_kronos"); load.fadeOut = true; load.delay = 1f; });
		level.Run(5);
		Enter(level, t);
		// At 42 frames (0.84 s) after the contact the scene is unchanged, the screen has darkened
		// past 0.3 and selfDestructLock holds. Ten frames later c_4_kronos is active.
		level.Run(40);
		Assert.Equal(Level.SceneName, Scene());
		Assert.True(level.reader.blackScreenValue > 0.3f && level.game.selfDestructLock);
		level.Run(10);
		Assert.Equal("c_4_kronos", Scene());
	}

	[Theory, InlineData(false), InlineData(true)]
	public void DeathDuringTheDelayCancelsTheLoadUnlessIgnored(bool ignore) {
		IsTrigger t = null;
		Level level = Level.Build(l => { Trigger_LoadLevel load = Loader(l, out t, "c_4_kronos"); load.fadeOut = true; load.delay = 1f; load.ignorePlayerDeath = ignore; });
		level.Run(5);
		// Ambient is set to 0.8 so its restoration can be checked.
		level.sound.setAmbient((Ambient)0, 0.8f);
		Enter(level, t);
		level.Run(10);
		// A death 12 frames into the 1 s delay cancels the load unless ignorePlayerDeath is set.
		// On cancel the scene stays, selfDestructLock and firstPersonLock are released, the screen
		// clears and ambient returns to 0.8.
		Player().playerAliveStatus.die();
		level.Run(60);
		Assert.Equal(ignore ? "c_4_kronos" : Level.SceneName, Scene());
		Assert.Equal(ignore, level.game.selfDestructLock);
		Assert.Equal(ignore ? 1 : 0, level.game.cameraSettings.firstPersonLock);
		Assert.True(ignore || level.reader.blackScreenValue == 0 && level.sound.ambientSource.volume == 0.8f, level.reader.blackScreenValue + " " + level.sound.ambientSource.volume);
	}

	[Fact]
	public void LocationRotationAndCameraAnglesAreRemembered() {
		IsTrigger current = null, given = null;
		Trigger_LoadLevel second = null;
		Level level = Level.Build(l => {
			// first remembers the location from Spot, the player's rotation and the camera angles,
			// and switches to slot 2.
			Trigger_LoadLevel first = Loader(l, out current, "a");
			first.rememberLocation = l.Make("Spot", "Untagged", null, new Vector3(3, 0, 4)).transform;
			first.rememberRotation = first.rememberCameraRotation = true;
			first.changeSaveGameSlot = true; first.savegameSlot = 2;
			second = Loader(l, out given, "b");
			second.rememberRotation = second.rememberCameraRotation = true;
			second.overwriteRotation = new Vector3(0, 45, 0); second.overwriteCameraRotation = new Vector2(30, 10);
		});
		level.Run(5);
		level.player.transform.rotation = Quaternion.Euler(0, 90, 0);
		FollowingMovementSettings follow = SingletonObject<ManagesCamera>.getInstance().cameraMove.controllerSettings.followingSettings;
		// The follow angles are what rememberCameraRotation stores.
		follow.followHorizontalAngle = 120; follow.followVerticalAngle = 20;
		Enter(level, current);
		Assert.Equal("a", Scene());
		Assert.Equal(new Vector3(3, 0, 4), level.game.rememberedLocation);
		Assert.Equal(90f, level.game.rememberedRotation.eulerAngles.y, 2);
		Assert.Equal(new Vector2(120, 20), level.game.rememberedCameraRotation);
		Assert.Equal(2, level.game.currentSaveGameSlot);
		// second replaces the remembered rotation and camera angles with its overwrite values.
		Enter(level, given);
		Assert.Equal(45f, level.game.rememberedRotation.eulerAngles.y, 2);
		Assert.Equal(new Vector2(30, 10), level.game.rememberedCameraRotation);
	}

	[Fact]
	public void OneShotLevelsReturnToTheHubAndTheDemoGrantsNoAchievements() {
		IsTrigger oneShot = null, next = null;
		Level level = Level.Build(l => {
			Loader(l, out oneShot, "shot").playAsOneShotLevel = true;
			Loader(l, out next, "after").isDemoLevel = true;
		});
		level.Run(5);
		// After a one-shot level, the next load goes to the hub settings_start instead and clears
		// both flags. The same trigger then loads after with the demo active.
		Enter(level, oneShot);
		Assert.Equal("shot", Scene());
		Assert.True(level.game.playOneShotLevel);
		Enter(level, next);
		Assert.Equal("settings_start", Scene());
		Assert.False(level.game.playOneShotLevel || level.game.isDemoActive);
		Enter(level, next);
		Assert.Equal("after", Scene());
		Assert.True(level.game.isDemoActive);
		// No achievement is granted while the demo is active, nor in settings_start_demo.
		level.game.addSteamAchievement("IN_DEMO");
		level.game.isDemoActive = false;
		SceneManager.LoadScene("settings_start_demo");
		level.game.addSteamAchievement("IN_DEMO_HUB");
		Assert.False(Achieved("IN_DEMO") || Achieved("IN_DEMO_HUB"));
	}

	[Fact]
	public void AsyncScenesWaitForTheirLoaderAndAdditivePartsPassTheirCondition() {
		IsTrigger starter = null, activator = null, parts = null, waiter = null;
		Trigger_LoadLevel part = null;
		Level level = Level.Build(l => {
			starter = Trigger(l);
			// starter preloads c_4_kronos without switching to it.
			starter.settings.loadAsyncScene = Add<Trigger_LoadAsyncScene>(starter);
			starter.settings.loadAsyncScene.sceneName = "c_4_kronos";
			// activator's loadAsyncLoadedScene switches to the preloaded scene; its own "unused"
			// name is not loaded.
			Loader(l, out activator, "unused").loadAsyncLoadedScene = true;
			part = Loader(l, out parts, "part");
			// part loads additively, so the active scene stays the same and its operation is done.
			part.loadAsyncAdditive = true;
			waiter = Trigger(l);
			// waiter's condition passes once part's load has finished.
			waiter.settings.conditions = new[] { Cond(ActivationConditions.ASYNCHRONOUS_PART_LOADED) };
			waiter.settings.conditions[0].asynchronousPartLoader = new[] { part };
			Sets(waiter, SW);
		});
		level.Run(5);
		Enter(level, parts);
		Assert.Equal(Level.SceneName, Scene());
		Assert.True(part.loadedAsyncOperations.Single().isDone);
		Enter(level, waiter);
		Assert.True(level.game.getSwitch(SW));
		Enter(level, starter);
		// After entering starter and waiting, the scene is unchanged until activator is entered.
		level.Run(10);
		Assert.Equal(Level.SceneName, Scene());
		Enter(level, activator);
		Assert.Equal("c_4_kronos", Scene());
	}
}
