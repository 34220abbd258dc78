/*
 * Tests of level triggers drive each trigger by sending OnTriggerEnter and OnTriggerExit messages
 * and stepping the level in fixed steps. Most triggers come from Zone, which gives every trigger
 * two marker actions: an animator bool that shows whether its actions are in effect, and a
 * particle emitter whose count tallies its runs. Build stores the level in a field that every
 * helper and property reads, so it must run before Enter, Exit or Seconds. Switch-based conditions
 * all read the same switch Sw, which tests flip through the game manager to make those conditions
 * pass or fail.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Level triggers and their actions on the world, the view and the player.
public class TriggerTests {
	/// <summary>
	/// xUnit creates a fresh instance for each test, so this field only ever holds the level that
	/// the test's own Build made.
	/// </summary>
	Level level;
	ManagesGame game { get { return level.game; } }
	/// <summary>
	/// Every condition made by Cond reads this one switch, so one setSwitch call gates all
	/// switch-based conditions in a test at once.
	/// </summary>
	const Switches Sw = (Switches)1;

	// A trigger zone away from the player; its own marker action sets the animator bool "on" while
	// triggered (reset on leave) and emits one particle per run.
	static IsTrigger Zone(Level l, Action<TriggerSettings> set = null) {
		// The trigger box sits at (40, 0, 40), so entries come only from the tests' explicit
		// messages.
		GameObject go = l.Make("Zone", "Untagged", null, new Vector3(40, 0, 40));
		l.Box(go, Vector3.one, true);
		IsTrigger t = go.AddComponent<IsTrigger>();
		Trigger_ChangeAnimatorValue flag = go.AddComponent<Trigger_ChangeAnimatorValue>();
		flag.animator = go.AddComponent<Animator>();
		flag.name = "on";
		// resetBoolOnLeave turns the bool back off when the trigger leaves, so On reports whether
		// the trigger's effects are currently in place.
		flag.isBoolean = flag.valueAsBool = flag.resetBoolOnLeave = true;
		Trigger_emitParticles count = go.AddComponent<Trigger_emitParticles>();
		count.particleSystem = go.AddComponent<ParticleSystem>();
		count.amount = 1;
		t.settings.changeAnimatorValue = new[] { flag };
		t.settings.emitParticles = new[] { count };
		// By default a zone stays triggered until an exit message arrives. The set callback runs
		// last, so a test can replace this or any other default.
		t.settings.onlyLeaveOnTriggerExit = true;
		set?.Invoke(t.settings);
		return t;
	}

	static bool On(IsTrigger t) { return t.GetComponent<Animator>().GetBool("on"); }
	/// <summary>
	/// Each run emits one particle, so the live particle count stands for the number of runs.
	/// </summary>
	static int Runs(IsTrigger t) { return t.GetComponent<ParticleSystem>().particleCount; }

	/// <summary>
	/// Ties the condition to Sw and leaves every array field empty, so a test sets only what its
	/// kind needs. activationLevel is the value the numeric kinds compare against, 0 unless given.
	/// </summary>
	static ActivationCondition Cond(ActivationConditions kind, int activationLevel = 0) {
		return new ActivationCondition { condition = kind, activationLevel = activationLevel, Switch = Sw, powers = new PowerUpTypes[0],
			levelProgress = new Levels[0], conditionModifier = new Trigger_IncreaseTriggerValue[0], asynchronousPartLoader = new Trigger_LoadLevel[0] };
	}

	void Build(Action<Level> beforeStart) { level = Level.Build(beforeStart); level.Run(2); }
	/// <summary>
	/// Defaults to the player's collider. Passing another collider, such as the ground's, checks
	/// that only the player fires a trigger.
	/// </summary>
	void Enter(Component t, Collider by = null) { t.SendMessage("OnTriggerEnter", by ?? level.playerCollider); }
	void Exit(Component t) { t.SendMessage("OnTriggerExit", level.playerCollider); }
	/// <summary>
	/// Rounds the time to whole fixed steps. For example, at 0.02 s per step, 0.9 s becomes 45
	/// steps and 0.2 s becomes 10.
	/// </summary>
	void Seconds(float s) { level.Run((int)Math.Round(s / Time.fixedDeltaTime)); }

	// Only the player fires the trigger, once while inside; leaving the zone undoes the actions.
	[Fact]
	public void ThePlayerFiresATriggerAndLeavingItUndoesItsActions() {
		IsTrigger t = null;
		Build(l => t = Zone(l));
		Enter(t, level.ground.GetComponent<Collider>());
		Assert.Equal(0, Runs(t));
		Enter(t);
		// A second entry while the trigger is already triggered must not run the actions again, so
		// the count stays at one.
		Enter(t);
		Assert.True(On(t) && t.isTriggered);
		Assert.Equal(1, Runs(t));
		// Leaving clears the triggered flag and, through resetBoolOnLeave, the marker bool. A
		// fresh entry then runs the actions a second time.
		Exit(t);
		Assert.False(On(t) || t.isTriggered);
		Enter(t);
		Assert.Equal(2, Runs(t));
		Assert.Empty(StandIn.errors);
	}

	[Fact]
	public void WithoutOnlyLeaveOnExitATriggerLeavesAtOnceOrAfterRunCertainAmountOfTime() {
		IsTrigger now = null, timed = null;
		Build(l => {
			now = Zone(l, s => s.onlyLeaveOnTriggerExit = false);
			timed = Zone(l, s => { s.onlyLeaveOnTriggerExit = false; s.runCertainAmountOfTime = 1; });
		});
		// now leaves right after running: it has run once, yet its bool is already reset and it is
		// no longer triggered.
		Enter(now);
		Enter(timed);
		Assert.Equal(1, Runs(now));
		Assert.False(On(now) || now.isTriggered);
		// timed ignores this exit and keeps its effects for runCertainAmountOfTime, 1 s. It is
		// still on at 0.9 s and off by 1.1 s.
		Exit(timed);
		Seconds(0.9f);
		Assert.True(On(timed));
		Seconds(0.2f);
		Assert.False(On(timed));
	}

	[Fact]
	public void DestroyTriggerOnRunFinishesItAtOnceAfterItsTimeOrOnlyWhenConditionsStillPass() {
		IsTrigger once = null, later = null, onCondition = null;
		Build(l => {
			once = Zone(l, s => { s.destroyTriggerOnRun = true; s.onlyLeaveOnTriggerExit = false; });
			later = Zone(l, s => { s.destroyTriggerOnRun = true; s.onlyLeaveOnTriggerExit = false; s.timeUntilDestruction = 1; });
			onCondition = Zone(l, s => {
				s.destroyTriggerOnRun = s.onlyDestroyWhenConditionIsMet = true;
				s.onlyLeaveOnTriggerExit = false;
				s.timeUntilDestruction = 1;
				s.conditions = new[] { Cond(ActivationConditions.SWITCH_ON) };
			});
		});
		// With the switch on, onCondition's condition passes on entry.
		game.setSwitch(Sw, true);
		foreach (IsTrigger t in new[] { once, later, onCondition }) Enter(t);
		// once finishes immediately, and finishing also undoes its bool. The other two stay on
		// through their timeUntilDestruction of 1 s.
		Assert.True(once.settings.finished && !On(once));
		Assert.True(On(later) && On(onCondition));
		// The switch turns off before that second elapses. later still finishes at 1.1 s.
		// onCondition's condition no longer passes, so it is expected neither to finish nor to
		// keep its bool.
		game.setSwitch(Sw, false);
		Seconds(1.1f);
		Assert.True(later.settings.finished && !On(later));
		Assert.False(onCondition.settings.finished || On(onCondition));
		game.setSwitch(Sw, true);
		// With the switch back on, each trigger is left and re-entered. The finished ones stay at
		// one run and only onCondition runs again, giving 1, 1, 2.
		foreach (IsTrigger t in new[] { once, later, onCondition }) { Exit(t); Enter(t); }
		Assert.Equal(new[] { 1, 1, 2 }, new[] { Runs(once), Runs(later), Runs(onCondition) });
	}

	[Fact]
	public void AutoStartFiresWithoutContactAndAutoAndRepeatFiresAgainUntilFinished() {
		IsTrigger auto = null, repeat = null, finished = null;
		Build(l => {
			auto = Zone(l, s => s.autoStart = true);
			repeat = Zone(l, s => s.autoStart = s.autoAndRepeat = true);
			// repeatUpdateFrequency is a field of the trigger, not of its settings. At 0.1 s the
			// trigger runs about ten times in a second, and the range 8 to 12 allows for step
			// rounding.
			repeat.repeatUpdateFrequency = 0.1f;
			finished = Zone(l, s => { s.autoStart = s.autoAndRepeat = s.destroyTriggerOnRun = true; s.onlyLeaveOnTriggerExit = false; });
		});
		// autoStart fires all three without any entry message. auto runs once and stays on.
		// destroyTriggerOnRun stops finished after its first run despite autoAndRepeat.
		Seconds(1);
		Assert.True(On(auto));
		Assert.Equal(1, Runs(auto));
		Assert.InRange(Runs(repeat), 8, 12);
		Assert.Equal(1, Runs(finished));
	}

	[Fact]
	public void WithDelayRunsLaterNotWhileTheMenuIsOpenAndLeavingFirstCancelsIt() {
		IsTrigger t = null, left = null;
		Build(l => {
			t = Zone(l, s => s.withDelay = 1);
			left = Zone(l, s => s.withDelay = 1);
		});
		// t stays inside until its 1 s delay passes. left is exited at 0.5 s, before its delay
		// ends, and the last assertion expects it never ran.
		Enter(t);
		Enter(left);
		Seconds(0.5f);
		Exit(left);
		Seconds(0.4f);
		// At 0.9 s the delay has not passed, so t has not run; by 1.1 s it has.
		Assert.Equal(0, Runs(t));
		Seconds(0.2f);
		Assert.True(On(t));
		Exit(t);
		Enter(t);
		// t is re-entered and the menu opens straight away. After 1.5 s the run is still held
		// back. It then arrives within 0.2 s of the menu closing, not a full second later.
		game.activateMenu();
		Seconds(1.5f);
		Assert.Equal(1, Runs(t));
		game.deactivateMenu();
		Seconds(0.2f);
		Assert.Equal(2, Runs(t));
		Assert.Equal(0, Runs(left));
	}

	[Fact]
	public void FailedConditionsArePolledOrLeaveWithCheckConditionsOnceAndResetDelayWaitsAfterThem() {
		IsTrigger polled = null, once = null, delayed = null, entered = null;
		Build(l => {
			Action<TriggerSettings> gated = s => { s.checkConditionInterval = 0.2f; s.conditions = new[] { Cond(ActivationConditions.SWITCH_ON) }; };
			polled = Zone(l, gated);
			once = Zone(l, s => { gated(s); s.checkConditionsOnce = true; });
			delayed = Zone(l, s => { gated(s); s.autoStart = s.resetDelayOnCondition = true; s.withDelay = 1; });
			entered = Zone(l, s => { s.resetDelayOnCondition = true; s.withDelay = 1; });
		});
		Enter(polled);
		Enter(once);
		Enter(entered);
		// once checks its failing condition a single time on entry and leaves at once instead of
		// staying triggered.
		Assert.False(once.isTriggered);
		Seconds(0.5f);
		// The switch turns on at 0.5 s. By 0.8 s, polled has seen it on a later 0.2 s check and
		// has run.
		game.setSwitch(Sw, true);
		Seconds(0.3f);
		Assert.True(On(polled));
		// delayed starts its 1 s delay only once its condition passes, so it is still off here.
		// entered, with the same delay and no conditions, is also still off at 0.8 s.
		Assert.False(On(once) || On(delayed) || On(entered));
		Seconds(1);
		Assert.True(On(delayed) && On(entered)); // the delay is waited once
		// once needs a fresh entry to check again, and now it passes.
		Enter(once);
		Assert.True(On(once));
	}

	[Fact]
	public void ACheckOnlyOneTimeConditionCountsOnlyItsFirstCheckUntilRestoredOnExit() {
		IsTrigger t = null;
		Build(l => t = Zone(l, s => {
			s.checkConditionInterval = 0.2f;
			s.restoreConditionsOnExit = true;
			s.conditions = new[] { Cond(ActivationConditions.SWITCH_ON) };
			// checkOnlyOneTime keeps the result of the first check, made on entry while the switch
			// was off. The polling after the switch turns on therefore never passes.
			s.conditions[0].checkOnlyOneTime = true;
		}));
		Enter(t);
		game.setSwitch(Sw, true);
		Seconds(1);
		Assert.Equal(0, Runs(t));
		// restoreConditionsOnExit clears that stored result on leaving, so the next entry checks
		// anew and passes.
		Exit(t);
		Enter(t);
		Assert.True(On(t));
	}

	// Each kind is checked in the fresh level and again after the world changed: every one flips.
	[Fact]
	public void EveryConditionKindFollowsTheWorld() {
		Transform near = null, far = null;
		Trigger_LoadLevel loader = null;
		Build(l => {
			near = l.Make("Near").transform;
			far = l.Make("Far", "Untagged", null, new Vector3(5, 0, 0)).transform;
			loader = l.Make("Loader").AddComponent<Trigger_LoadLevel>();
		});
		// The part scene loads with activation held back, so the loader's operation is unfinished.
		// The asynchronous-part check therefore fails until activation is allowed after the first
		// pass.
		AsyncOperation load = SceneManager.LoadSceneAsync("part");
		load.allowSceneActivation = false;
		loader.loadedAsyncOperations.Add(load);
		const PowerUpTypes power = (PowerUpTypes)1;
		const Levels done = (Levels)1;
		const PersistentVariables store = (PersistentVariables)1;
		ActivationCondition[] all = Array.ConvertAll((ActivationConditions[])Enum.GetValues(typeof(ActivationConditions)), k => {
			// Every kind uses activationLevel 0 except the two less-than kinds, which use 1. While
			// the value is 0, EQUALS and LESS_THAN pass. Once the value is 1, only BIGGER_THAN
			// passes. The persistent-store kinds follow the same pattern as the store variable
			// goes from 0 to 1.
			ActivationCondition c = Cond(k, k == ActivationConditions.LESS_THAN || k == ActivationConditions.PERSISTENTSTORE_LESS_THAN ? 1 : 0);
			c.powers = new[] { power };
			c.levelProgress = new[] { done };
			c.levelsFinished = true;
			// near and far start 5 apart, beyond range 3, so OUT_OF_RANGE passes. Moving far to
			// (2, 0, 0) later puts them 2 apart, inside the range.
			c.myPosition = near;
			c.rangeTarget = far;
			c.range = 3;
			c.Memory = (Memories)1;
			c.persistentStore = store;
			c.listEntry = "entry";
			// Slot 7 matches the file written later under game.savegamefile + 7, which turns
			// SAVEGAME_NOT_EXISTS into SAVEGAME_EXISTS.
			c.savegameSlot = 7;
			c.asynchronousPartLoader = new[] { loader };
			return c;
		});
		// Names of the kinds that pass in the fresh level, in enum declaration order, which
		// passing keeps. Reordering the enum changes both expected strings.
		string before = "EQUALS LESS_THAN OFF POWER_NOT GROUNDED OUT_OF_RANGE PLAYER_ALIVE SAVEGAME_NOT_EXISTS SWITCH_OFF PERSISTENTSTORE_EQUALS "
			+ "PERSISTENTSTORE_LESS_THAN MEMORY_PIECE_NOTFOUND DEMO_NOT_ACTIVE LIST_ENTRY_MISSING";
		Assert.Equal(before, passing(all));

		load.allowSceneActivation = true;
		level.Run(1);
		foreach (ActivationCondition c in all) { c.currentActivationValue = 1; c.activationTrigger = true; }
		SingletonObject<ManagesPowerUps>.getInstance().activatePowerUp(power);
		game.setLevelStatus(done, true);
		// Lifting the player to y = 3 makes it not grounded. The death that follows makes
		// PLAYER_DEAD pass.
		level.player.transform.position = new Vector3(0, 3, 0);
		far.position = new Vector3(2, 0, 0);
		level.player.GetComponent<CanDie>().die();
		File.WriteAllText(game.savegamefile + 7, "");
		game.setSwitch(Sw, true);
		game.setPersistentStoreVariable(store, 1);
		game.setMemory((Memories)1, true);
		game.isDemoActive = true;
		game.setListEntry("entry");
		Assert.Equal("BIGGER_THAN ON POWER LEVEL NOT_GROUNDED IN_RANGE PLAYER_DEAD SAVEGAME_EXISTS SWITCH_ON PERSISTENTSTORE_BIGGER_THAN "
			+ "MEMORY_PIECE_FOUND ASYNCHRONOUS_PART_LOADED DEMO_ACTIVE LIST_ENTRY_EXISTS", passing(all));
	}

	static string passing(ActivationCondition[] all) {
		return string.Join(" ", Array.ConvertAll(Array.FindAll(all, c => c.check()), c => c.condition.ToString()));
	}

	// Modifiers run by one trigger change the condition value of another, in order; without
	// repeatable a modifier acts once.
	[Fact]
	public void ModifiersSetIncreaseAndDecreaseTheValueAnotherTriggerWaitsFor() {
		IsTrigger key = null, gate = null;
		Trigger_IncreaseTriggerValue[] mods = null;
		Build(l => {
			key = Zone(l);
			// mods[0] sets 5, mods[1] with its default type adds 2, and mods[2] subtracts 3. That
			// gives 5 + 2 - 3 = 4, which the gate's EQUALS 4 needs. mods[3] sets the activation
			// flag that ON needs. Only mods[2] is repeatable.
			mods = new Trigger_IncreaseTriggerValue[4];
			for (int i = 0; i < 4; i++) mods[i] = key.gameObject.AddComponent<Trigger_IncreaseTriggerValue>();
			mods[0].type = ModifierType.SET; mods[0].valueAsInt = 5;
			mods[1].valueAsInt = 2;
			mods[2].type = ModifierType.DECREASE; mods[2].valueAsInt = 3; mods[2].repeatable = true;
			mods[3].type = ModifierType.SET; mods[3].value = ConditionValue.ACTIVATION_BOOL; mods[3].valueAsBool = true;
			key.settings.increaseTriggerValue = mods;
			gate = Zone(l, s => {
				s.conditions = new[] { Cond(ActivationConditions.EQUALS, 4), Cond(ActivationConditions.ON) };
				s.conditions[0].conditionModifier = new[] { mods[0], mods[1], mods[2] };
				s.conditions[1].conditionModifier = new[] { mods[3] };
			});
		});
		Enter(gate);
		Assert.False(On(gate));
		Enter(key);
		// A few steps let key's modifiers reach the gate's condition values.
		level.Run(5);
		Assert.Equal(4, gate.settings.conditions[0].currentActivationValue);
		// The gate was entered earlier while its conditions failed. Now that both pass, it is
		// expected to fire within a second.
		Seconds(1);
		Assert.True(On(gate));
		// Two more runs of key apply only the repeatable decrease: 4 - 3 - 3 = -2. The
		// non-repeatable set and increase do not act again.
		for (int i = 0; i < 2; i++) { Exit(key); Enter(key); level.Run(5); }
		Assert.Equal(-2, gate.settings.conditions[0].currentActivationValue);
	}

	[Fact]
	public void ATriggeredDuplicateBlocksRunningOrLeaving() {
		IsTrigger a = null, noTrigger = null, b = null, noLeave = null;
		Build(l => {
			// noTrigger sets duplicatesDoNotTrigger and a lists it as a duplicate. While noTrigger
			// is triggered, a neither runs nor counts as triggered.
			noTrigger = Zone(l, s => s.duplicatesDoNotTrigger = true);
			a = Zone(l, s => s.duplicates = new[] { noTrigger.gameObject });
			// noLeave sets duplicatesDoNotLeave and b lists it. While noLeave is triggered,
			// leaving b clears b's triggered flag but leaves its bool on, so its actions are not
			// undone.
			noLeave = Zone(l, s => s.duplicatesDoNotLeave = true);
			b = Zone(l, s => s.duplicates = new[] { noLeave.gameObject });
		});
		Enter(noTrigger);
		Enter(a);
		Assert.False(On(a) || a.isTriggered);
		Exit(noTrigger);
		Enter(a);
		Assert.True(On(a));
		Enter(b);
		Enter(noLeave);
		Exit(b);
		Assert.True(On(b) && !b.isTriggered);
	}

	[Fact]
	public void RestoreAfterTimeLeaveOnPlayerDeathAndDoNotLeaveUntilALeaveTriggerForcesIt() {
		IsTrigger timed = null, death = null, stay = null, forcer = null;
		Build(l => {
			// timed restores after 1 s while still inside, death leaves when the player dies, and
			// stay has doNotLeave and ignores its exit. forcer's leave action targets stay.
			timed = Zone(l, s => { s.restoreAfterTime = true; s.restorationDelay = 1; });
			death = Zone(l, s => s.leaveOnPlayerDeath = true);
			stay = Zone(l, s => s.doNotLeave = true);
			forcer = Zone(l);
			Trigger_LeaveTrigger leave = forcer.gameObject.AddComponent<Trigger_LeaveTrigger>();
			leave.target = new[] { stay };
			forcer.settings.leaveTrigger = new[] { leave };
		});
		foreach (IsTrigger t in new[] { timed, death, stay }) Enter(t);
		Exit(stay);
		// At 0.9 s all three are still on, stay despite its exit. After the death and another 0.2
		// s, timed and death are off.
		Seconds(0.9f);
		Assert.True(On(timed) && On(death) && On(stay));
		level.player.GetComponent<CanDie>().die();
		Seconds(0.2f);
		Assert.False(On(timed) || On(death));
		Enter(forcer);
		Assert.False(On(stay));
	}

	static T Add<T>(IsTrigger t) where T : Component { return t.gameObject.AddComponent<T>(); }

	// One trigger runs the world actions; leaving it undoes those that have an undo.
	[Fact]
	public void ATriggerChangesTheWorldAndLeavingUndoesWhatCanBeUndone() {
		IsTrigger t = null;
		GameObject shown = null, hidden = null, wall = null, spot = null;
		Rigidbody crate = null, loose = null;
		Material red = new Material { color = Color.red };
		Build(l => {
			t = Zone(l);
			shown = l.Make("Shown");
			hidden = l.Make("Hidden");
			hidden.AddComponent<Renderer>();
			wall = l.Make("Wall");
			l.Box(wall, Vector3.one);
			spot = l.Make("Spot", "Untagged", null, new Vector3(3, 0, 3));
			crate = l.Make("Crate").AddComponent<Rigidbody>();
			loose = l.Make("Loose").AddComponent<Rigidbody>();
			crate.isKinematic = loose.isKinematic = true;
			loose.useGravity = false;
			Trigger_ActivateGameObject show = Add<Trigger_ActivateGameObject>(t), hide = Add<Trigger_ActivateGameObject>(t);
			// show replaces the trigger's targets with its own. hide has no override, so it acts
			// on settings.target (hidden), as the material change does. hide deactivates only on
			// leave.
			show.overrideTarget = true;
			show.target = new[] { shown };
			hide.deactivate = hide.onLeave = true;
			Trigger_applyForce force = Add<Trigger_applyForce>(t);
			force.body = crate;
			force.direction = Vector3.up;
			force.force = 5;
			// removeKinematic lets the impulse move the crate. Because of resetOnLeave, leaving is
			// expected to make the crate kinematic again with zero velocity.
			force.removeKinematic = force.resetOnLeave = true;
			Trigger_TeleportObject teleport = Add<Trigger_TeleportObject>(t);
			teleport.target = loose.gameObject;
			teleport.targetLocation = spot.transform;
			teleport.forceRotation = true;
			teleport.newRotation = new Vector3(0, 90, 0);
			Trigger_SpawnObjects spawn = Add<Trigger_SpawnObjects>(t);
			spawn.origin = spot.transform;
			// The clone spawns at spot (3, 0, 3) raised by offsetY 1, giving (3, 1, 3). With
			// adjustScale and scale 0.5, its local scale is expected to be 1.5 on each axis.
			spawn.spawns = new[] { new Trigger_SpawnObjects.Spawn { spawn = StandIn.AsPrefab(new GameObject("Prefab")), offsetY = 1, adjustScale = true, scale = 0.5f } };
			TriggerSettings s = t.settings;
			s.target = new[] { hidden };
			s.activatesGameObject = new[] { show, hide };
			s.deactivateCollider = new[] { Add<Trigger_deactivateCollider>(t) };
			s.deactivateCollider[0].target = new[] { wall };
			s.changeObjectMaterial = new[] { Add<Trigger_ChangeObjectMaterial>(t) };
			s.changeObjectMaterial[0].source = red;
			s.updatePlayerMaterial = Add<Trigger_updatePlayerMaterial>(t);
			s.updatePlayerMaterial.source = red;
			s.applyForce = new[] { force };
			s.removeKinematic = new[] { Add<Trigger_RemoveKinematic>(t) };
			s.removeKinematic[0].bodies = new[] { loose };
			s.removeKinematic[0].activateGravity = true;
			s.teleportObject = new[] { teleport };
			s.stopParticleEmission = new[] { Add<Trigger_StopParticleEmission>(t) };
			s.stopParticleEmission[0].particleSystem = t.GetComponent<ParticleSystem>();
			s.spawnObjects = new[] { spawn };
		});
		// shown starts inactive so that its activation on entry can be observed.
		shown.SetActive(false);
		Enter(t);
		Assert.True(shown.activeSelf && hidden.activeSelf && !wall.GetComponent<Collider>().enabled);
		Assert.Same(red, hidden.GetComponent<Renderer>().sharedMaterial);
		Assert.Same(red, level.player.GetComponent<Renderer>().sharedMaterial);
		Assert.True(crate.velocity == new Vector3(0, 5, 0) && !crate.isKinematic);
		Assert.True(!loose.isKinematic && loose.useGravity && loose.transform.position == spot.transform.position);
		Assert.Equal(90, loose.transform.eulerAngles.y, 2);
		Assert.False(t.GetComponent<ParticleSystem>().emission.enabled);
		GameObject clone = GameObject.Find("Prefab(Clone)");
		Assert.True(clone.transform.position == new Vector3(3, 1, 3) && clone.transform.localScale == new Vector3(1.5f, 1.5f, 1.5f));
		// After leaving, hide has deactivated hidden and the force is undone, while shown stays
		// active.
		Exit(t);
		Assert.False(hidden.activeSelf);
		Assert.True(crate.isKinematic && crate.velocity == Vector3.zero && shown.activeSelf);
		Assert.Empty(StandIn.errors);
	}

	[Fact]
	public void FreezeEverythingElseSparesThePlayerTheCameraAndTheMainCharacter() {
		IsTrigger t = null;
		GameObject thing = null;
		Build(l => {
			t = Zone(l);
			t.settings.freezeEverythingElse = Add<Trigger_freezeEverythingElse>(t);
			thing = l.Make("Thing");
			thing.AddComponent<Rigidbody>();
			thing.AddComponent<Animator>();
			thing.AddComponent<ParticleSystem>();
			thing.AddComponent<RotateAround>();
		});
		// The object tagged mainCharacter gets an animator only after building. The freeze is
		// expected to skip it, so hero keeps speed 1 while thing's animator drops to 0.
		Animator hero = GameObject.FindWithTag("mainCharacter").AddComponent<Animator>();
		Enter(t);
		Assert.True(thing.GetComponent<Rigidbody>().isKinematic);
		Assert.False(level.player.GetComponent<Rigidbody>().isKinematic || level.cameraRig.GetComponent<Rigidbody>().isKinematic);
		Assert.Equal(0, thing.GetComponent<Animator>().speed);
		Assert.Equal(1, hero.speed);
		Assert.False(thing.GetComponent<ParticleSystem>().isPlaying || thing.GetComponent<RotateAround>().enabled);
		Assert.True(game.noHostileAI);
	}

	[Fact]
	public void ActionsThatUndoThemselvesByConditionOrTimeAndDestroyingTargets() {
		IsTrigger t = null;
		Rigidbody crate = null;
		GameObject junk = null;
		Build(l => {
			t = Zone(l);
			crate = l.Make("Crate").AddComponent<Rigidbody>();
			Trigger_applyForce force = Add<Trigger_applyForce>(t);
			force.body = crate;
			force.direction = Vector3.up;
			force.force = 5;
			// The force undoes itself once its SWITCH_ON condition passes, checked every 0.2 s, so
			// it holds while the switch is off.
			force.resetOnCondition = force.resetOnLeave = true;
			force.checkInterval = 0.2f;
			force.conditions = new[] { Cond(ActivationConditions.SWITCH_ON) };
			t.settings.applyForce = new[] { force };
			t.settings.changeAnimatorValue[0].resetBoolAfterTime = true;
			t.settings.changeAnimatorValue[0].time = 0.5f;
			junk = l.Make("Junk");
			Trigger_ActivateGameObject destroy = Add<Trigger_ActivateGameObject>(t);
			// destroy removes junk through a coroutine. One step after entry the reference
			// compares as false, which is Unity's test for a destroyed object.
			destroy.deactivate = destroy.destroy = destroy.useCoroutine = true;
			destroy.overrideTarget = true;
			destroy.target = new[] { junk };
			t.settings.activatesGameObject = new[] { destroy };
		});
		Enter(t);
		level.Run(1);
		Assert.False(junk);
		// resetBoolAfterTime with time 0.5 turns the bool off by 0.6 s, even though the trigger is
		// still entered.
		Seconds(0.6f);
		Assert.False(On(t));
		Assert.Equal(5, crate.velocity.y);
		game.setSwitch(Sw, true);
		Seconds(0.3f);
		// Within 0.3 s of the switch turning on, a condition check undoes the force and zeroes the
		// velocity.
		Assert.True(crate.velocity == Vector3.zero);
	}

	[Fact]
	public void ActivateObjectOnTriggerEnterActsOnceForItsActivatingObject() {
		ActivateObjectOnTriggerEnter zone = null;
		GameObject door = null;
		Build(l => {
			door = l.Make("Door");
			zone = l.Make("Zone").AddComponent<ActivateObjectOnTriggerEnter>();
			zone.target = door;
			zone.activate = zone.makeRigidbodyKinematic = true;
			zone.targetRigidbody = door.AddComponent<Rigidbody>();
			// Only the player's object activates the zone; the ground's collider does nothing.
			zone.activatingObject = l.player;
		});
		door.SetActive(false);
		Enter(zone, level.ground.GetComponent<Collider>());
		Assert.False(door.activeSelf);
		Enter(zone);
		Assert.True(door.activeSelf && door.GetComponent<Rigidbody>().isKinematic);
		// The door is switched off again, and a second player entry is expected not to reactivate
		// it: the zone acts only once.
		door.SetActive(false);
		Enter(zone);
		Assert.False(door.activeSelf);
	}

	// One trigger changes camera, fog, zoom and fade; leaving restores what it changed.
	[Fact]
	public void ATriggerChangesTheViewAndLeavingRestoresIt() {
		IsTrigger t = null;
		Transform point = null, subject = null;
		Build(l => {
			t = Zone(l);
			point = l.Make("Point", "Untagged", null, new Vector3(10, 5, 0)).transform;
			subject = l.Make("Subject").transform;
			TriggerSettings s = t.settings;
			s.changeCameraBG = Add<Trigger_ChangeCameraBackground>(t);
			s.changeCameraBG.color = Color.red;
			s.changeCameraBG.revertOnExit = s.changeCameraBG.overwriteClearFlags = true;
			s.changeFogColor = Add<Trigger_ChangeFogColor>(t);
			s.changeFogColor.color = Color.red;
			s.changeFogColor.revertToOriginal = true;
			Trigger_FogDensity fog = Add<Trigger_FogDensity>(t);
			fog.newDensity = 0.05f;
			fog.densityChangeSpeed = 1;
			s.changeFogDensity = new[] { fog };
			Trigger_ChangeCameraDamp damp = Add<Trigger_ChangeCameraDamp>(t);
			damp.changesDamp = damp.changesSpring = true;
			damp.newCameraDamp = 5;
			damp.newCameraSpring = 50;
			s.changeCameraDamping = new[] { damp };
			s.zoom = Add<Trigger_ZoomTrigger>(t);
			s.zoom.newZoom = 12;
			s.zoom.restoreOriginalZoom = true;
			Trigger_ObservationCamera watch = Add<Trigger_ObservationCamera>(t);
			watch.observationPoint = point;
			watch.changesCameraObservationTarget = true;
			watch.newCameraTarget = subject;
			s.observationCamera = new[] { watch };
			s.fade = Add<Trigger_FadesBlackAndWhite>(t);
			s.fade.fadeOut = true;
			s.changeFadeColor = Add<Trigger_changeFadeColor>(t);
			s.changeFadeColor.newFadeColor = Color.red;
		});
		Camera camera = level.mainCamera.GetComponent<Camera>();
		CanMove carrier = level.cameraRig.GetComponent<CanMove>();
		LookAtTarget look = level.mainCamera.GetComponent<LookAtTarget>();
		Transform follow = look.target;
		Color background = camera.backgroundColor, fogColor = RenderSettings.fogColor;
		Enter(t);
		Assert.True(camera.backgroundColor == Color.red && camera.clearFlags == CameraClearFlags.SolidColor && RenderSettings.fogColor == Color.red);
		SpringJoint joint = carrier.controllerSettings.mover.GetComponent<SpringJoint>();
		Assert.True(joint.damper == 5 && joint.spring == 50 && level.reader.blackPixelColor == Color.red);
		Assert.True(carrier.controllerSettings.currentController == MovementControllers.POINTS && level.cameraRig.transform.position == point.position);
		Assert.Same(subject, look.target);
		// After 2.5 s the gradual changes have settled. Fog density is at 0.05 (speed 1), the
		// follow distance is near the zoom of 12, and the black screen has fully faded out.
		Seconds(2.5f);
		Assert.Equal(0.05f, RenderSettings.fogDensity, 3);
		Assert.InRange(carrier.controllerSettings.followingSettings.followDistance, 11.5f, 12.5f);
		Assert.Equal(1, level.reader.blackScreenValue);
		Exit(t);
		// Two seconds after leaving, every changed setting is expected back. That means the
		// background and Skybox clear flags, the fog colour, the spring joint at 500 and 1000, and
		// the following controller with its original target. Fog density should be 0.01, the
		// follow distance between 7 and 8, and firstPersonLock 0.
		Seconds(2);
		Assert.True(camera.backgroundColor == background && camera.clearFlags == CameraClearFlags.Skybox && RenderSettings.fogColor == fogColor);
		Assert.True(joint.damper == 500 && joint.spring == 1000);
		Assert.True(carrier.controllerSettings.currentController == MovementControllers.FOLLOWING && look.target == follow);
		Assert.Equal(0.01f, RenderSettings.fogDensity, 3);
		Assert.InRange(carrier.controllerSettings.followingSettings.followDistance, 7f, 8f);
		Assert.Equal(0, game.cameraSettings.firstPersonLock);
	}

	// Linear fog steps the end distance to its target and stops there; leaving mid-change stops
	// that change and steps back to the scene's start end distance.
	[Fact]
	public void LinearFogSettlesOnItsEndDistanceAndLeavingRestoresTheStartOne() {
		IsTrigger t = null;
		Build(l => {
			t = Zone(l);
			Trigger_FogDensity fog = Add<Trigger_FogDensity>(t);
			fog.isLinearFog = true;
			// For linear fog, newDensity sets the end distance, 205. Stepping at 500 per second
			// from the starting 300, it arrives well within a second. The second check shows it
			// stays at 205 once there.
			fog.newDensity = 205;
			fog.densityChangeSpeed = 500;
			t.settings.changeFogDensity = new[] { fog };
		});
		Enter(t);
		Seconds(1);
		Assert.Equal(205, RenderSettings.fogEndDistance);
		Seconds(0.1f);
		Assert.Equal(205, RenderSettings.fogEndDistance);
		// The trigger is left, re-entered and left again 0.1 s apart, each time in the middle of a
		// change. After a second the end distance is back at 300, and the density is still 0.01,
		// untouched by linear fog.
		Exit(t);
		Seconds(0.1f);
		Enter(t);
		Seconds(0.1f);
		Exit(t);
		Seconds(1);
		Assert.Equal(300, RenderSettings.fogEndDistance);
		Assert.Equal(0.01f, RenderSettings.fogDensity);
	}

	[Fact]
	public void AZoomZoneEasesTheCameraForThePlayerOnlyAndBackOnExit() {
		ZoomTrigger zoom = null;
		Build(l => {
			zoom = l.Make("ZoomZone").AddComponent<ZoomTrigger>();
			zoom.cameraMoveScript = l.cameraRig.GetComponent<CanMove>();
			zoom.newZoom = 3;
			zoom.easeInSpeed = zoom.easeOutSpeed = 20;
			zoom.easeInStepLength = zoom.easeOutStepLength = 0.02f;
		});
		FollowingMovementSettings follow = level.cameraRig.GetComponent<CanMove>().controllerSettings.followingSettings;
		// The ground does not start the zoom, so the follow distance stays at 7.5. The player's
		// entry then eases it to about 3 within a second, and the exit eases it back.
		Enter(zoom, level.ground.GetComponent<Collider>());
		Seconds(1);
		Assert.Equal(7.5f, follow.followDistance);
		Enter(zoom);
		Seconds(1);
		Assert.InRange(follow.followDistance, 2.5f, 3.5f);
		Exit(zoom);
		Seconds(1);
		Assert.InRange(follow.followDistance, 7f, 8f);
	}

	[Fact]
	public void TheObservationCameraCanReturnToThePlayerAndTheDampCanRestoreByTimer() {
		IsTrigger t = null;
		Build(l => {
			t = Zone(l);
			Trigger_ObservationCamera watch = Add<Trigger_ObservationCamera>(t);
			watch.observationPoint = l.Make("Point", "Untagged", null, new Vector3(10, 5, 0)).transform;
			// On leaving, forceResetOnPlayer and teleportOnLeave snap the camera rig to the
			// player's camera follow point and aim the camera at it. forceCameraExitRotation
			// applies horizontalAngle 30 as the follow angle.
			watch.forceResetOnPlayer = watch.teleportOnLeave = watch.forceCameraExitRotation = true;
			watch.horizontalAngle = 30;
			t.settings.observationCamera = new[] { watch };
			Trigger_ChangeCameraDamp damp = Add<Trigger_ChangeCameraDamp>(t);
			damp.changesDamp = true;
			damp.newCameraDamp = 5;
			damp.resetTime = 0.5f;
			t.settings.changeCameraDamping = new[] { damp };
		});
		CanMove carrier = level.cameraRig.GetComponent<CanMove>();
		Transform follow = SingletonObject<ManagesPlayer>.getInstance().cameraFollow.transform;
		SpringJoint joint = carrier.controllerSettings.mover.GetComponent<SpringJoint>();
		Enter(t);
		Assert.Equal(5, joint.damper);
		// resetTime 0.5 restores the damper to 500 after 0.6 s, while the player is still inside.
		Seconds(0.6f);
		Assert.Equal(500, joint.damper);
		Exit(t);
		Assert.True(level.cameraRig.transform.position == follow.position && level.mainCamera.GetComponent<LookAtTarget>().target == follow);
		Assert.Equal(30, carrier.controllerSettings.followingSettings.followHorizontalAngle);
	}

	// A trigger stops the player's movement; leaving gives it back.
	[Fact]
	public void ATriggerStopsThePlayerAndLeavingLetsItWalkAgain() {
		IsTrigger t = null;
		Build(l => {
			t = Zone(l);
			t.settings.stopMovement = new[] { Add<Trigger_StopMovement>(t) };
		});
		Rigidbody mover = level.player.GetComponent<CanMove>().controllerSettings.mover;
		Enter(t);
		// The start position is taken after one step, so only the press that follows is compared.
		level.Run(1);
		Vector3 start = mover.position;
		level.Press(InputCases.MOVE_UP_DOWN, 10, -1);
		Assert.False(SingletonObject<ManagesPlayer>.getInstance().playerValues.canMove);
		Assert.True(mover.position == start);
		// After leaving, the same press is expected to move the player more than 0.1 along -z.
		Exit(t);
		level.Press(InputCases.MOVE_UP_DOWN, 10, -1);
		Assert.True(mover.position.z < start.z - 0.1f);
	}

	[Fact]
	public void ATriggerActsOnThePlayersPlaceAbilitiesPowersAndFlags() {
		IsTrigger t = null;
		Transform spot = null;
		AI_Entity robot = null;
		// Kept so the test can check by reference that the power-up manager receives this same
		// settings object.
		PowerUpSettings powers = new PowerUpSettings { duration = 3 };
		Build(l => {
			t = Zone(l);
			spot = l.Make("Spot", "Untagged", null, new Vector3(8, 1, 8)).transform;
			robot = l.Make("Robot").AddComponent<AI_Entity>();
			TriggerSettings s = t.settings;
			Trigger_TeleportPlayer teleport = s.teleport = Add<Trigger_TeleportPlayer>(t);
			teleport.target = spot;
			teleport.teleportCamera = teleport.setAsRespawnPoint = teleport.forcePlayerRotation = true;
			teleport.playerRotation = new Vector3(0, 90, 0);
			s.stopMovement = new[] { Add<Trigger_StopMovement>(t) };
			// onlyAbilities with restrictsAbilities is expected to block ability use while leaving
			// canMove true.
			s.stopMovement[0].onlyAbilities = s.stopMovement[0].restrictsAbilities = true;
			s.increaseFallSpeed = Add<Trigger_IncreaseFallSpeed>(t);
			Trigger_ChangeAbility ability = Add<Trigger_ChangeAbility>(t);
			ability.type = AbilityLevelType.SETLEVEL;
			ability.value = 3;
			ability.learn = true;
			s.changeAbility = new[] { ability };
			s.resetPowerUps = Add<Trigger_ResetPowerUps>(t);
			s.changePowerUpSettings = Add<Trigger_ChangePowerUpSettings>(t);
			s.changePowerUpSettings.settings = powers;
			s.disableSelfDestruct = Add<Trigger_disableSelfDestruct>(t);
			s.disableSelfDestruct.lockTargetValue = true;
			s.pauseHostileAI = Add<Trigger_pauseHostileAI>(t);
			s.changeAIBehavior = new[] { Add<Trigger_ChangeAIBehavior>(t) };
			s.changeAIBehavior[0].target = new[] { robot };
			s.toggleSceneReinitiation = Add<Trigger_ToggleSceneReinitiation>(t);
			s.toggleSceneReinitiation.Value = true;
			// Scene reinitiation starts paused. The toggle with Value true is expected to leave it
			// unpaused.
			l.game.pauseSceneReinitiation = true;
		});
		ManagesPlayer player = SingletonObject<ManagesPlayer>.getInstance();
		ManagesPowerUps powerUps = SingletonObject<ManagesPowerUps>.getInstance();
		// A power-up is active and the player is dead before entry. Entry is expected to leave the
		// player alive and visible, with no power-up active.
		powerUps.activatePowerUp((PowerUpTypes)0);
		player.playerAliveStatus.die();
		Enter(t);
		Assert.False(player.playerAliveStatus.hasDied() || powerUps.isPowerUpActive((PowerUpTypes)0));
		Assert.True(level.player.GetComponent<Renderer>().enabled && level.player.transform.position == spot.position);
		// teleportCamera and setAsRespawnPoint move the camera rig and the respawn point to spot
		// along with the player.
		Assert.True(level.cameraRig.transform.position == spot.position && player.playerAliveStatus.respawnPosition.position == spot.position);
		Assert.Equal(90, level.player.transform.eulerAngles.y, 2);
		Assert.True(player.playerValues.canMove && !player.playerValues.canUseAbilities);
		Assert.Equal(20, player.playerFallSpeedAccelerator.actualStrength);
		ManagesAbilities.MultiJump jump = SingletonObject<ManagesAbilities>.getInstance().multiJumpSettings;
		Assert.True(jump.learned && jump.level == 3);
		Assert.Same(powers, powerUps.settings);
		Assert.Same(t.settings.changeAIBehavior[0].behaviors, robot.behaviors);
		Assert.True(game.selfDestructLock && game.noHostileAI && !game.pauseSceneReinitiation);
		Exit(t);
		// Leaving restores ability use and resumes hostile AI. The self-destruct lock set with
		// lockTargetValue is expected to remain.
		Assert.True(player.playerValues.canUseAbilities && !game.noHostileAI && game.selfDestructLock);
	}

	[Fact]
	public void AnExplodingTriggerKillsThePlayerWhoRespawnsAtTheChangedPoint() {
		IsTrigger t = null;
		GameObject point = null;
		Build(l => {
			// respawnDelay 1 sets the wait: after 1.1 s the player has respawned at the point the
			// trigger set.
			l.player.GetComponent<CanDie>().respawnDelay = 1;
			t = Zone(l);
			point = l.Make("NewRespawn", "Untagged", null, new Vector3(5, 0.5f, 5));
			t.settings.changeRespawnPoint = new[] { Add<Trigger_ChangeRespawnPoint>(t) };
			t.settings.changeRespawnPoint[0].RespawnPoint = point;
			t.settings.explodePlayer = Add<Trigger_ExplodePlayer>(t);
			t.settings.explodePlayer.playSound = true;
			t.settings.explodePlayer.explosionSound = (Sounds)2;
			Add<CanDie>(t);
		});
		CanDie body = level.player.GetComponent<CanDie>();
		Enter(t);
		Assert.True(body.hasDied() && !level.player.GetComponent<Renderer>().enabled && t.GetComponent<CanDie>().hasDied());
		// The explosion sound is expected to play on one of the sound manager's sources, found by
		// clip name.
		Assert.Contains(level.sound.soundSources, a => a.isPlaying && a.clip.name == ((Sounds)2).ToString());
		Seconds(1.1f);
		Assert.False(body.hasDied());
		Assert.True(level.player.transform.position == point.transform.position);
	}
}
