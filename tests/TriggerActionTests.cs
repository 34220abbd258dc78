/*
 * Each test builds a level with Level.Build, sets up one trigger action inside the build callback,
 * then sends an enter message carrying the player's collider and checks the result. Captured
 * locals carry the trigger and its actions out of the callback.
 */
using System;
using UnityEngine;
using Xunit;

// Trigger actions, each through the example level: a text trigger with duplicates, a level
// progress trigger that marks a level unfinished, post-processing restored on leave and a spawn
// trigger that stops at its tag count.
public class TriggerActionTests {
	/// <summary>
	/// Creates a bare trigger object with no actions. Each test adds its action components and also
	/// lists them in the matching settings array.
	/// </summary>
	static IsTrigger trigger(Level l) { return l.Make("Trigger").AddComponent<IsTrigger>(); }
	/// <summary>
	/// Advances the level one step, then delivers OnTriggerEnter with the player's collider, as a
	/// physics contact would.
	/// </summary>
	static void enter(Level level, IsTrigger t) { level.Run(1); t.SendMessage("OnTriggerEnter", level.playerCollider); }

	[Fact]
	public void TextTriggerWithSeveralDuplicatesQueuesItsScene() {
		Level level = Level.Build(l => {
			l.textTrigger.settings.onlyLeaveOnTriggerExit = true;
			// Two duplicate objects share the entry with the level's text trigger. Each has its
			// own text reader action and a one-line scene named after the object.
			l.trigger.GetComponent<Trigger_InvokeTextFileReader>().duplicates = new[] { l.Make("A"), l.Make("B") };
			foreach (GameObject d in l.trigger.GetComponent<Trigger_InvokeTextFileReader>().duplicates)
				d.AddComponent<Trigger_InvokeTextFileReader>().scenes = new[] { new TextScene { text = d.name } };
		});
		enter(level, level.textTrigger);
		Assert.Contains(level.textScene, level.reader.scenes);
		Assert.Empty(StandIn.errors);
	}

	[Fact]
	public void LevelProgressTriggerCanMarkALevelUnfinished() {
		IsTrigger t = null;
		Level level = Level.Build(l => {
			// The level starts out marked finished, so the false value the action writes is what
			// the assertion sees.
			l.game.levelsFinished[0].finished = true;
			t = trigger(l);
			Trigger_UpdateLevelProgress update = t.gameObject.AddComponent<Trigger_UpdateLevelProgress>();
			update.level = (Levels)0;
			update.value = false;
			t.settings.updateLevel = new[] { update };
		});
		enter(level, t);
		Assert.False(level.game.getLevelStatus((Levels)0));
	}

	[Fact]
	public void PostProcessingIsRestoredOnLeave() {
		IsTrigger t = null;
		Level level = Level.Build(l => {
			t = trigger(l);
			t.settings.onlyLeaveOnTriggerExit = true;
			Trigger_ChangesPostProcessing change = t.gameObject.AddComponent<Trigger_ChangesPostProcessing>();
			change.processings = new[] { PostProcessingTypes.BLOOM };
			change.values = new[] { true };
			change.resetOnLeave = true;
			t.settings.changePostProcessing = new[] { change };
		});
		ManagesPostProcessing post = level.managers.GetComponent<ManagesPostProcessing>();
		enter(level, t);
		Assert.True(post.IsProcessingActive(PostProcessingTypes.BLOOM));
		t.SendMessage("OnTriggerExit", level.playerCollider);
		Assert.False(post.IsProcessingActive(PostProcessingTypes.BLOOM));
	}

	[Fact]
	public void SpawnTriggerStopsAtTheMaximumTagCount() {
		IsTrigger t = null;
		Trigger_SpawnObjects spawner = null;
		Level level = Level.Build(l => {
			// This object already carries the tag, so it counts toward maximumTagCount 2. The
			// first entry spawns one cube and reaches 2. The second entry spawns none and instead
			// emits particlesStrength (5) particles from disabledParticles.
			l.Make("Old", "Spawned");
			t = trigger(l);
			spawner = t.gameObject.AddComponent<Trigger_SpawnObjects>();
			spawner.origin = t.transform;
			spawner.tagSearch = "Spawned";
			spawner.maximumTagCount = 2;
			spawner.disabledParticles = t.gameObject.AddComponent<ParticleSystem>();
			spawner.particlesStrength = 5;
			spawner.spawns = new[] { new Trigger_SpawnObjects.Spawn { spawn = StandIn.AsPrefab(new GameObject("Cube") { tag = "Spawned" }) } };
			t.settings.spawnObjects = new[] { spawner };
		});
		enter(level, t);
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("Spawned").Length);
		enter(level, t);
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("Spawned").Length);
		Assert.Equal(5, spawner.disabledParticles.particleCount);
	}
}
