/*
 * Drives levels built by Level.Build frame by frame and checks what the text reader, system
 * messages, canvases and quit paths produce. The helpers build a level with scenes already queued
 * on its reader, attach a Text plus a canvas component to a new object, create invokers that need
 * a trigger, and render the reader's visible state as one comparable string. Each test advances
 * time with Run, gives input with Press, Input.SetAxis or SendMessage, and then asserts on the
 * screen, the reader's queue, the player's movement and ability flags, switches and logs.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Text scenes read and queued, messages and canvases, and leaving the game.
public class TextTests {
	/// <summary>
	/// A property rather than a field, so every access goes through SingletonObject and gets the
	/// instance current at that moment.
	/// </summary>
	static ManagesPlayer player { get { return SingletonObject<ManagesPlayer>.getInstance(); } }

	static TextScene scene(string text, bool locks = true) {
		// autoRead is always set; locks defaults to true, so a scene holds the player unless a
		// test passes false, as the third chained scene does.
		return new TextScene { text = text, autoRead = true, restrictsMovement = locks };
	}

	// A level whose reader has these scenes queued, as an invoker would queue them.
	static Level read(params TextScene[] scenes) {
		// The reader's Loader gets two textures inside the build callback, before any scene is
		// queued or any frame runs.
		Level level = Level.Build(l => l.reader.settings.Loader = new[] { new Texture2D(), new Texture2D() });
		// The scenes go straight into the reader's queue, with no trigger involved, so they start
		// reading once frames run.
		level.reader.scenes.AddRange(scenes);
		return level;
	}

	/// <summary>
	/// The Text is added before T, and set configures the new T before any frame runs; the tests
	/// then read the returned Text to see what T wrote.
	/// </summary>
	static Text canvas<T>(Level l, Action<T> set = null) where T : MonoBehaviour {
		GameObject go = l.Make(typeof(T).Name);
		Text text = go.AddComponent<Text>();
		set?.Invoke(go.AddComponent<T>());
		return text;
	}

	static InvokesTextFileReaderFile invoker(Level l, string name) {
		InvokesTextFileReaderFile invoker = l.Make(name).AddComponent<InvokesTextFileReaderFile>();
		invoker.needsTrigger = true;
		// Each invoker's scene shows "from" and its name, then waits for JUMP ("*=") before ending
		// ("*}"), so it stays queued until JUMP.
		invoker.scene = scene("from " + name + "*=*}");
		return invoker;
	}

	// The screen's text plus the reader's visible state: alignment, black screen, loader, shrunk font.
	static string shown(Level l) {
		TextFileReader r = l.reader;
		// Alignment shows only for UpperCenter, "shrunk" when any drawn text has a font size under
		// 54, and the black value with two decimals in the invariant culture, so the string is the
		// same on every locale; blackScreenValue 0.03 gives " black 0.03".
		return l.Screen() + (r.currentAlignment == TextAnchor.UpperCenter ? " centred" : "")
			+ (r.blackScreenValue > 0 ? " black " + r.blackScreenValue.ToString("0.00", CultureInfo.InvariantCulture) : "")
			+ (r.loaderVisible ? " loader" : "") + (GUI.drawn.Exists(d => d.text != null && d.fontSize < 54) ? " shrunk" : "");
	}

	[Fact]
	public void TheSceneAppearsLetterByLetterHoldsThePlayerAndEndsOnJump() {
		Level level = Level.Build();
		level.Run(2);
		level.trigger.SendMessage("OnTriggerEnter", level.playerCollider);
		// From here the text comes at one letter per frame: three frames show "Hel".
		level.Run(3);
		Assert.Equal("Hel", level.Screen());
		// 60 frames are more than the 17 letters of "Hello, traveller." need.
		level.Run(60);
		Assert.Equal("Hello, traveller.", level.Screen());
		Assert.False(player.playerValues.canMove);
		// JUMP at the end empties the queue, gives movement back and appends the text and a
		// newline to lastTextLog.
		level.Press(InputCases.JUMP);
		level.Run(30);
		Assert.Equal("", level.Screen());
		Assert.Empty(level.reader.scenes);
		Assert.True(player.playerValues.canMove);
		Assert.EndsWith("Hello, traveller.\n", level.game.lastTextLog);
		Assert.Empty(StandIn.errors);
	}

	// Each row: the scene's text ('#' stands for a line too wide for the screen), then what shows after some frames.
	[Theory]
	[InlineData("ab*1cd*}", 53, "ab", 55, "abcd")] // pause 1 s
	[InlineData("ab*0cd*}", 28, "ab", 30, "abcd")] // pause 0.5 s
	[InlineData("ab*°cd*}", 13, "ab", 15, "abcd")] // pause 0.2 s
	[InlineData("ab*$cd*?ef*}", 6, "abc", 12, "abcdef")] // slow: a letter each 3 frames; fast again
	[InlineData("ab*§cd*%ef*}", 13, "abc", 26, "abcdef")] // very slow: each 10 frames; normal again
	[InlineData("#*!ab*}", 70, "# shrunk", 73, "ab")] // clears the text and gives back the font size
	[InlineData("ab*{cd*{ef*}", 5, "abcd centred", 7, "abcde")] // alignment toggles
	[InlineData("ab*/cd*}", 5, "abcd black 0.03", 110, " black 1.00")] // fades to black, also after the scene
	[InlineData("ab*2cd*}", 3, "ab black 1.00", 5, "abcd black 1.00")] // black at once
	[InlineData("ab*~cd*~ef*}", 5, "abcd loader", 7, "abcde")] // loader toggles
	[InlineData("ab*=cd*}", 2, "ab", 100, "ab")] // waits for JUMP
	[InlineData("ab*}cd", 2, "ab", 3, "")] // ends the scene
	[InlineData("abcd", 4, "abcd", 8, "abcd")] // no end: the text stays
	public void MarkupCommandsChangeWhatTheReaderShows(string markup, int frames, string expected, int laterFrames, string laterExpected) {
		// The '#' line is 70 'w's; only the markup and the first expectation contain '#', so only
		// they get the replacement.
		string wide = new string('w', 70);
		Level level = read(scene(markup.Replace("#", wide)));
		level.Run(frames);
		Assert.Equal(expected.Replace("#", wide), shown(level));
		// laterFrames counts from the start of the scene, so only the difference is run here.
		level.Run(laterFrames - frames);
		Assert.Equal(laterExpected, shown(level));
		Assert.Empty(StandIn.errors);
	}

	[Fact]
	public void JumpSkipsToTheNextStopAndOverPausesButNotInAnUnskippableScene() {
		TextScene locked = scene("klmnop*}");
		locked.notSkippable = true;
		// The first scene has a JUMP wait, then a 1 s pause; the second scene is marked
		// notSkippable.
		Level level = read(scene("abcdefgh*=ij*1kl*}"), locked);
		level.Run(2);
		level.Press(InputCases.JUMP, 1);
		Assert.Equal("abcdefgh", level.Screen());
		// Forty frames with no JUMP leave the wait where it was.
		level.Run(40);
		Assert.Equal("abcdefgh", level.Screen());
		level.Press(InputCases.JUMP, 1);
		level.Run(30);
		Assert.Equal("abcdefghij", level.Screen());
		// JUMP during the 1 s pause skips the pause and shows "kl" at once.
		level.Press(InputCases.JUMP, 1);
		Assert.Equal("abcdefghijkl", level.Screen());
		level.Run(7);
		Assert.Equal("k", level.Screen());
		// In the notSkippable scene JUMP does not jump ahead to the end of "klmnop"; the letters
		// only keep coming one per frame.
		level.Press(InputCases.JUMP, 1);
		Assert.Equal("klm", level.Screen());
	}

	[Fact]
	public void ChainedScenesHandTheLocksOverAndAHeldJumpRunsThroughTheirWaits() {
		TextScene first = scene("ab*=cdef*}");
		first.restrictsAbilities = true;
		Level level = read(first, scene("gh*=ijkl*}"), scene("mn*}", false));
		// The axis stays at 1 for the whole loop, so JUMP is held rather than pressed once.
		Input.SetAxis("JUMP", 1);
		string seen = "";
		// One frame per pass until the queue empties; the 250-frame cap makes a queue that never
		// empties fail the assertion instead of looping forever.
		for (int i = 0; i < 250 && level.reader.scenes.Count > 0; i++) {
			level.Run(1);
			// M or - is canMove and A or - is canUseAbilities; only the first scene sets
			// restrictsAbilities, so abilities come back as soon as it ends.
			string state = level.Screen() + (player.playerValues.canMove ? " M" : " -") + (player.playerValues.canUseAbilities ? "A" : "-");
			// Comparing with the last entry only keeps each state once for a run of frames, such
			// as the frames the first wait holds "ab".
			if (!seen.EndsWith("|" + state)) seen += "|" + state;
		}
		// Held past 1 s, JUMP shows the text after a wait at once ("ghijkl"); movement stays locked between the first two.
		Assert.Equal("|ab --|abc --|abcd --|abcde --|abcdef --| -A|g -A|gh -A|ghijkl -A| MA|m MA|mn MA| MA", seen);
		Assert.Empty(level.reader.scenes);
		Assert.EndsWith("abcdef\nghijkl\nmn\n", level.game.lastTextLog);
	}

	[Fact]
	public void ASpeakersOrTheSystemMessagesFontAndColourLastForTheirSceneOrMessageOnly() {
		Font wilsons = new Font();
		Color green = new Color(0, 1, 0, 1), red = new Color(1, 0, 0, 1);
		TextScene spoken = scene("ab*}");
		spoken.speaker = Speakers.WILSON;
		Level level = read(spoken, scene("cd*}"));
		// Set after the scenes are queued but before any frame runs, so the first scene already
		// reads with them.
		level.reader.settings.speakers = new[] {
			new TextFileReader.SpeakerSettings { speaker = Speakers.WILSON, CustomFont = wilsons, CustomColor = green },
			new TextFileReader.SpeakerSettings { speaker = Speakers.SYSTEM, CustomFont = wilsons, CustomColor = red } };
		// The reader's own font is kept to check that the skin gets it back once the speaker's
		// scene is over.
		Font own = level.reader.settings.TextFont;
		level.Run(2);
		// While WILSON's scene reads, its text is drawn in his green and his font is on the skin.
		Assert.Equal(green, GUI.drawn.FindLast(d => d.text == "ab").color);
		Assert.Same(wilsons, level.reader.settings.mySkin.font);
		level.game.showSystemMessage("Saved.", 1f);
		level.Run(3);
		// The system message takes the SYSTEM speaker's red, while the next scene, whose speaker
		// is left unset, is drawn in black with the reader's own font again.
		Assert.Equal(red, GUI.drawn.FindLast(d => d.text == "Saved.").color);
		Assert.Equal(Color.black, GUI.drawn.FindLast(d => d.text == "cd").color);
		Assert.Same(own, level.reader.settings.mySkin.font);
	}

	[Fact]
	public void TheFinishActionsRunWhenTheSceneEndsAndTheLogKeepsItsLastCharacters() {
		Level level = read();
		// Only the last 10 characters of "abcdefghijkl\n", 13 long, stay in the log, giving
		// "defghijkl\n".
		level.reader.settings.maximumLogLength = 10;
		ParticleSystem reading = player.playerReadingParticleSystem;
		GameObject actions = new GameObject("Actions"), door = new GameObject("Door");
		door.SetActive(false);
		Trigger_ActivateGameObject open = actions.AddComponent<Trigger_ActivateGameObject>();
		open.target = new[] { door };
		Trigger_Switch done = actions.AddComponent<Trigger_Switch>();
		done.Switch = (Switches)1;
		done.value = true;
		Trigger_updateCurrentObjective objective = actions.AddComponent<Trigger_updateCurrentObjective>();
		objective.objective = new TextAsset("objective", "Open the door");
		TextScene told = scene("abcdefghijkl*}");
		// With transforms set, the player's renderer is off and the reading particles emit while
		// the scene reads; both go back when it ends.
		told.transforms = true;
		told.activateObjectOnFinished = open;
		told.changeSwitch = done;
		told.updateObjective = objective;
		level.reader.scenes.Add(told);
		// After 12 frames all twelve letters show but the end command has not run, so none of the
		// finish actions have happened yet.
		level.Run(12);
		Assert.False(door.activeSelf || level.game.getSwitch((Switches)1));
		Assert.False(level.player.GetComponent<Renderer>().enabled);
		Assert.True(reading.emission.enabled);
		// Two more frames end the scene: the door is active, the switch is set, the objective text
		// is taken from the asset and the player is shown again.
		level.Run(2);
		Assert.True(door.activeSelf && level.game.getSwitch((Switches)1));
		Assert.Equal("Open the door", level.game.currentObjective);
		Assert.True(level.player.GetComponent<Renderer>().enabled);
		Assert.False(reading.emission.enabled);
		Assert.Equal("defghijkl\n", level.game.lastTextLog);
	}

	[Fact]
	public void StoppingAllTextFilesEndsEveryQueuedSceneAndHidesTheLoader() {
		TextScene second = scene("cd*=*}");
		// The first scene turns the loader on after "a" and then waits for JUMP; the second
		// carries a switch action.
		Level level = read(scene("a*~b*=*}"), second);
		Trigger_Switch done = second.changeSwitch = new GameObject("Actions").AddComponent<Trigger_Switch>();
		done.Switch = (Switches)1;
		done.value = true;
		level.Run(5);
		Assert.True(level.reader.loaderVisible);
		// The stop is called through run() directly, with no collider involved.
		new GameObject("Stop").AddComponent<Trigger_StopAllTextFiles>().run();
		level.Run(3);
		Assert.Empty(level.reader.scenes);
		Assert.False(level.reader.loaderVisible);
		// Stopping ends the queued second scene as well: its switch action runs and the player can
		// move again.
		Assert.True(player.playerValues.canMove && level.game.getSwitch((Switches)1));
	}

	// The level's text trigger with a file and its German translation in Resources.
	static Level greeting(string inline) {
		// The asset named "greeting" holds the English text; the German text is written to a file
		// named after the asset plus "_german" in the language's folder under Resources.
		return Level.Build(l => {
			l.textScene.text = inline;
			l.textScene.inputFile = new TextAsset("greeting", "Hello*=*}");
			Directory.CreateDirectory("Resources/translations/german");
			File.WriteAllText("Resources/translations/german/greeting_german.txt", "Hallo*=*}");
		});
	}

	[Fact]
	public void TheTriggerQueuesItsSceneOnceInTheTranslationWhenThereIsOne() {
		Level level = greeting("");
		level.Run(2);
		level.trigger.SendMessage("OnTriggerEnter", level.playerCollider);
		// Leaving and entering the trigger again does not queue the scene a second time.
		level.trigger.SendMessage("OnTriggerExit", level.playerCollider);
		level.trigger.SendMessage("OnTriggerEnter", level.playerCollider);
		Assert.Equal(new[] { level.textScene }, level.reader.scenes);
		level.Run(10);
		// With the language as the level sets it, the German file is the one read.
		Assert.Equal("Hallo", level.Screen());
	}

	[Theory]
	[InlineData("english", "", "Hello")] // no translation: the file itself
	[InlineData("german", "Hi*=*}", "Hi")] // inline text before the (translated) file
	public void TheSceneFallsBackToItsFileAndInlineTextComesFirst(string language, string inline, string expected) {
		Level level = greeting(inline);
		level.Run(2);
		level.game.gameSettings.currentLanguage = language;
		level.trigger.SendMessage("OnTriggerEnter", level.playerCollider);
		level.Run(10);
		Assert.Equal(expected, level.Screen());
	}

	[Fact]
	public void ARepeatingTextTriggerQueuesAgainOnlyOnceItsSceneEndedAndClosesTheMenu() {
		Level level = Level.Build();
		Trigger_InvokeTextFileReader invoke = level.trigger.GetComponent<Trigger_InvokeTextFileReader>();
		invoke.repeat = true;
		level.Run(2);
		// SHOW_CONTROLS opens the menu, and running the trigger closes it again.
		level.Press(InputCases.SHOW_CONTROLS);
		Assert.True(level.game.menuIsOpen);
		// A second run while the scene is still queued adds nothing.
		invoke.run();
		invoke.run();
		Assert.False(level.game.menuIsOpen);
		Assert.Single(level.reader.scenes);
		level.Run(60);
		level.Press(InputCases.JUMP);
		level.Run(30);
		Assert.Empty(level.reader.scenes);
		// Once JUMP has ended the scene, repeat lets the same trigger queue it again.
		invoke.run();
		Assert.Single(level.reader.scenes);
	}

	[Fact]
	public void LinkedInvokersQueueOnceOnlyForThePlayerAndAtStartAfterTheirDelay() {
		InvokesTextFileReaderFile a = null, b = null, auto = null;
		Level level = Level.Build(l => {
			a = invoker(l, "A");
			b = invoker(l, "B");
			a.duplicates = new[] { b.gameObject };
			b.duplicates = new[] { a.gameObject };
			a.destroyOnContact = true;
			auto = invoker(l, "auto");
			auto.needsTrigger = false;
			auto.delay = 1;
		});
		level.Run(2);
		// The ground's collider is not the player's, so nothing is queued.
		a.SendMessage("OnTriggerEnter", level.ground.GetComponent<Collider>());
		Assert.Empty(level.reader.scenes);
		// B queues its scene; the second contact with B and the contact with A add nothing, as the
		// duplicates links mark both as finished.
		b.SendMessage("OnTriggerEnter", level.playerCollider);
		b.SendMessage("OnTriggerEnter", level.playerCollider);
		a.SendMessage("OnTriggerEnter", level.playerCollider);
		Assert.Equal(new[] { b.scene }, level.reader.scenes);
		Assert.True(a.finished && b.finished);
		// auto needs no trigger and queues its own scene after its delay of 1, within these 50
		// frames.
		level.Run(50);
		Assert.Equal(new[] { b.scene, auto.scene }, level.reader.scenes);
		level.Run(5);
		level.Press(InputCases.JUMP);
		level.Run(30);
		// After JUMP ends B's scene, entering B again adds nothing; only auto's scene stays
		// queued.
		b.SendMessage("OnTriggerEnter", level.playerCollider);
		Assert.Equal(new[] { auto.scene }, level.reader.scenes);
	}

	[Fact]
	public void AnObjectiveTriggerShowsItsMessageAndTheCanvasesFill() {
		IsTrigger goal = null;
		Text objective = null, log = null, memories = null;
		Level level = Level.Build(l => {
			GameObject go = l.Make("ObjectiveTrigger");
			goal = go.AddComponent<IsTrigger>();
			goal.settings.updateObjective = go.AddComponent<Trigger_updateCurrentObjective>();
			goal.settings.updateObjective.objective = new TextAsset("objective", "Find the key");
			Trigger_MemoryPieceFound memory = go.AddComponent<Trigger_MemoryPieceFound>();
			memory.value = true;
			goal.settings.memoryPieceFound = new[] { memory };
			objective = canvas<FileToCanvas>(l, c => { c.useCurrentObjective = true; c.refresh = true; c.refreshRate = 0.1f; });
			log = canvas<LastTextScenesToCanvas>(l, c => { c.refresh = true; c.refreshRate = 0.1f; });
			memories = canvas<MemoryPiecesToCanvas>(l, c => { c.refresh = true; c.refreshRate = 0.1f; });
		});
		level.Run(2);
		goal.SendMessage("OnTriggerEnter", level.playerCollider);
		level.Run(10);
		// The trigger's objective update shows this message, and the canvas with
		// useCurrentObjective shows the new objective.
		Assert.Equal("Updated Objective.", level.Screen());
		Assert.Equal("Find the key", objective.text);
		// After 145 more frames the message is gone.
		level.Run(145);
		Assert.Equal("", level.Screen());
		level.trigger.SendMessage("OnTriggerEnter", level.playerCollider);
		level.Run(60);
		level.Press(InputCases.JUMP);
		level.Run(30);
		Assert.EndsWith("Hello, traveller.\n", log.text);
		// The memory canvas counts the pieces found against every value of Memories; the one
		// Trigger_MemoryPieceFound with value true gives 1 of that total.
		Assert.Equal("1/" + Enum.GetValues(typeof(Memories)).Length + " Memory Fragments found.", memories.text);
	}

	[Fact]
	public void AMessageShowsForItsUptimeFadingOutAndKeepsOutANewOneMeanwhile() {
		Level level = Level.Build();
		level.Run(2);
		level.game.showSystemMessage("Saved.", 1f);
		// Sent while "Saved." is up, "Dropped." never shows.
		level.game.showSystemMessage("Dropped.", 1f);
		Trigger_showBottomMessage bottom = new GameObject("Bottom").AddComponent<Trigger_showBottomMessage>();
		bottom.message = new TextAsset("message", "Below.");
		bottom.duration = 2;
		bottom.run();
		// At 45 frames "Saved." is near the end of its 1 s uptime, drawn with alpha between 0.01
		// and 0.2 as it fades; the bottom message shows next to it, joined by " | " on the screen.
		level.Run(45);
		Assert.Equal("Saved. | Below.", level.Screen());
		Assert.InRange(GUI.drawn.FindLast(d => d.text == "Saved.").color.a, 0.01f, 0.2f);
		// Ten frames later "Saved." is gone while the bottom message, lasting 2, stays.
		level.Run(10);
		Assert.Equal("Below.", level.Screen());
		// With the slot free again, a new message shows within one frame.
		level.game.showSystemMessage("Next.", 1f);
		level.Run(1);
		Assert.Equal("Next. | Below.", level.Screen());
	}

	[Fact]
	public void TheObjectiveMessageShowsOnlyForANewObjectiveAndNotWhenSuppressed() {
		Level level = Level.Build();
		level.Run(2);
		Trigger_updateCurrentObjective update = new GameObject("Objective").AddComponent<Trigger_updateCurrentObjective>();
		update.objective = new TextAsset("objective", "Find the key");
		// The objective already has this text, so this run shows no message.
		level.game.currentObjective = "Find the key";
		update.run();
		// With suppressMessage the objective changes but no message shows.
		update.suppressMessage = true;
		update.objective = new TextAsset("objective", "Open the door");
		update.run();
		level.Run(1);
		Assert.Equal("", level.Screen());
		Assert.Equal("Open the door", level.game.currentObjective);
	}

	[Fact]
	public void FileToCanvasPutsStoredValuesOrFixedTextsForItsKeywordsAndRefreshes() {
		Text stored = null, fixedText = null;
		Level level = Level.Build(l => {
			stored = canvas<FileToCanvas>(l, c => {
				c.inputFile = new TextAsset("wells", "Wells: #W, cubes: #C");
				c.keywords = new[] { "#W", "#C" };
				// Keywords pair by index with stored variables here; the second canvas pairs them
				// with fixedReplacements instead.
				c.replacements = new[] { PersistentVariables.KRONOS_WELL_COUNT, PersistentVariables.KRONOS_AVAILABLE_CUBES };
				c.refresh = true;
				c.refreshRate = 0.5f;
			});
			fixedText = canvas<FileToCanvas>(l, c => {
				c.inputFile = new TextAsset("hello", "Hello #N, #N!");
				c.keywords = new[] { "#N" };
				// Every occurrence of a keyword is replaced, as "#N" twice shows.
				c.fixedReplacements = new[] { "Ada" };
			});
		});
		level.Run(1);
		Assert.Equal("Wells: 0, cubes: 0", stored.text);
		Assert.Equal("Hello Ada, Ada!", fixedText.text);
		// With refresh on, the changed well count shows after 30 frames; the unchanged cube count
		// stays 0.
		level.game.setPersistentStoreVariable(PersistentVariables.KRONOS_WELL_COUNT, 3);
		level.Run(30);
		Assert.Equal("Wells: 3, cubes: 0", stored.text);
	}

	[Theory]
	[InlineData("abcdefghijkl", -3, "efghi")] // scrolled back by the offset
	[InlineData("abc", -3, "abc")] // a short log whole
	[InlineData("abcdefg", -3, "abcde")] // scrolled back past the start: its head
	public void TheLogCanvasShowsTheLogsTailShiftedByTheOffset(string log, int offset, string expected) {
		Text text = null;
		Level level = Level.Build(l => text = canvas<LastTextScenesToCanvas>(l, c => { c.refresh = true; c.refreshRate = 0.1f; }));
		level.Run(1);
		// Set after the first frame; the canvas's refresh then picks up the new log, length and
		// offset.
		level.game.lastTextLog = log;
		level.game.textLogDisplayLength = 5;
		level.game.textLogDisplayOffset = offset;
		level.Run(10);
		Assert.Equal(expected, text.text);
	}

	[Fact]
	public void TheGameQuitsFromTheExitPromptTheMenuATriggerOrAnExitObject() {
		Level level = Level.Build();
		level.Run(2);
		// EXIT opens a prompt that draws the ExitGame texture, a second EXIT closes it and a third
		// opens it again; only JUMP then asks to quit.
		level.Press(InputCases.EXIT);
		Assert.True(level.reader.exitPrompt);
		Assert.Contains(GUI.drawn, d => d.texture == level.reader.settings.ExitGame);
		level.Run(30);
		level.Press(InputCases.EXIT);
		Assert.False(level.reader.exitPrompt);
		level.Run(30);
		level.Press(InputCases.EXIT);
		level.Run(30);
		Assert.False(Application.quitRequested);
		level.Press(InputCases.JUMP);
		Assert.True(Application.quitRequested);

		// Each new level starts with quitRequested false again, as the checks before each quit
		// show.
		level = Level.Build();
		level.Run(2);
		level.Press(InputCases.SHOW_CONTROLS);
		level.Run(20);
		// Two downward steps in the open menu reach the choice that JUMP confirms as quitting.
		level.Press(InputCases.MOVE_UP_DOWN, 1, -1);
		level.Run(10);
		level.Press(InputCases.MOVE_UP_DOWN, 1, -1);
		level.Run(10);
		Assert.False(Application.quitRequested);
		level.Press(InputCases.JUMP);
		Assert.True(Application.quitRequested);

		IsTrigger exit = null;
		level = Level.Build(l => {
			GameObject go = l.Make("ExitTrigger");
			exit = go.AddComponent<IsTrigger>();
			exit.settings.exitGame = go.AddComponent<Trigger_ExitGame>();
		});
		level.Run(2);
		Assert.False(Application.quitRequested);
		exit.SendMessage("OnTriggerEnter", level.playerCollider);
		Assert.True(Application.quitRequested);

		// An ExitGame component asks to quit on its first frame, with no input at all.
		level = Level.Build(l => l.Make("Credits").AddComponent<ExitGame>());
		Assert.False(Application.quitRequested);
		level.Run(1);
		Assert.True(Application.quitRequested);
	}
}
