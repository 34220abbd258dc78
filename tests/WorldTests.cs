/*
 * Exercises sound zones, post-processing, spawning and timed removal, and scene decorations by
 * building small scenes with Level.Build and advancing them with Run. Each test wires components
 * inside the build callback, then drives the scene by sending trigger messages with the player's
 * collider, pressing inputs or calling managers directly. It then asserts on the shared sound
 * sources, effect components, spawned objects and transforms. The helpers at the top build trigger
 * zones and reduce what is playing to short strings such as clip names joined by commas, so the
 * assertions can compare text. The last test sets static slider values before its build and puts
 * opacity back to 1 at its end.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

// Sound, post-processing, spawning and timed removal, scene decoration.
public class WorldTests {
	// A trigger zone away from the player, left on exit, holding one action wired into its IsTrigger.
	static T Zone<T>(Level l, Action<TriggerSettings, T> wire) where T : MonoBehaviour {
		// The object is named after the action type, so a zone holding a Trigger_PlayMusic is
		// called "Trigger_PlayMusic".
		GameObject go = l.Make(typeof(T).Name, "Untagged", null, new Vector3(40, 0, 40));
		T action = go.AddComponent<T>();
		// IsTrigger is added after the action, and its settings object is what the callback fills
		// in.
		TriggerSettings settings = go.AddComponent<IsTrigger>().settings;
		settings.onlyLeaveOnTriggerExit = true;
		// The callback gets both the settings and the action, so each caller picks the array
		// (playMusic, playSounds, ...) that holds the action; nothing is put into any array unless
		// the callback does it.
		wire(settings, action);
		return action;
	}

	/// <summary>
	/// Makes a zone whose only music entry is the new Trigger_PlayMusic and sets its track after
	/// wiring. Callers then set level, queue and flags on the returned component.
	/// </summary>
	static Trigger_PlayMusic MusicZone(Level l, Music music) {
		Trigger_PlayMusic m = Zone<Trigger_PlayMusic>(l, (s, a) => s.playMusic = new[] { a });
		m.music = music;
		return m;
	}

	/// <summary>
	/// Sends the trigger messages directly with the player's collider, so tests choose exactly when
	/// an entry or exit happens without moving the player.
	/// </summary>
	static void Enter(Component c, Level l) { c.SendMessage("OnTriggerEnter", l.playerCollider); }
	static void Exit(Component c, Level l) { c.SendMessage("OnTriggerExit", l.playerCollider); }
	/// <summary>
	/// Gives the clip name only while the source is playing, and "-" otherwise; a paused or stopped
	/// source that still holds a clip also reads as "-".
	/// </summary>
	static string Playing(AudioSource s) { return s.isPlaying ? s.clip.name : "-"; }
	/// <summary>
	/// Joins the names of every playing effect source, in soundSources order, with commas. It gives
	/// an empty string when none is playing, and "JUMP,EXPLOSION" once both the enter sound and the
	/// exit sound are playing.
	/// </summary>
	static string Effects(Level l) { return string.Join(",", l.sound.soundSources.Where(s => s.isPlaying).Select(s => s.clip.name)); }
	/// <summary>
	/// Replaces the clip for track m, indexed by the enum's integer value, with one named after the
	/// enum value and of the given length, so a short track ends within a few Run calls.
	/// </summary>
	static void Clip(Level l, Music m, float length) { l.sound.musicFiles[(int)m] = new AudioClip(m.ToString(), length); }
	static Trigger_PlayMusic.MusicQueue Queued(Music m, float level) { return new Trigger_PlayMusic.MusicQueue { music = m, level = level }; }
	/// <summary>
	/// Writes a non-public instance field by reflection. GetField returns null for a misspelled
	/// name, so SetValue then throws a NullReferenceException.
	/// </summary>
	static void Set(object o, string field, object value) { o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value); }
	/// <summary>
	/// Tests search this text with Contains, since the container shows every setting line at once.
	/// </summary>
	static string Menu(Level l) { return l.settingsContainer.GetComponent<Text>().text; }

	/// <summary>
	/// Each press is followed by 20 steps so the menu has settled before the next input. Callers go
	/// on pressing inputs inside the menu this leaves open.
	/// </summary>
	static void OpenGameMenu(Level level) {
		level.Press(InputCases.SHOW_CONTROLS);
		level.Run(20);
		level.Press(InputCases.JUMP);
		level.Run(20);
	}

	[Fact]
	public void SoundZonePlaysItsEffectMusicAndAmbientAndAnExitSound() {
		Trigger_PlayMusic music = null;
		Level level = Level.Build(l => {
			music = MusicZone(l, Music.WILLOW);
			music.level = 0.7f;
			// All three actions sit on the zone's own object and go into the same IsTrigger
			// settings, so one Enter fires the music, the effect and the ambient together.
			Trigger_PlaySounds sound = music.gameObject.AddComponent<Trigger_PlaySounds>();
			sound.sound = Sounds.JUMP;
			// With playOnExit, Exit plays exitSound as well. The enter sound is not stopped, which
			// is why both names appear in the final effect list.
			sound.playOnExit = true;
			sound.exitSound = Sounds.EXPLOSION;
			Trigger_PlayAmbient ambient = music.gameObject.AddComponent<Trigger_PlayAmbient>();
			ambient.ambient = Ambient.TRAFFIC;
			ambient.level = 0.5f;
			TriggerSettings settings = music.GetComponent<IsTrigger>().settings;
			settings.playSounds = new[] { sound };
			settings.playAmbient = new[] { ambient };
		});
		level.Run(2);
		Enter(music, level);
		level.Run(2);
		Assert.Equal("JUMP", Effects(level));
		Assert.Equal("WILLOW", Playing(level.sound.musicSource));
		// With no queue and no stop-looping flag, the zone's track loops.
		Assert.True(level.sound.musicSource.loop);
		Assert.Equal(0.7f, level.sound.musicSource.volume);
		Assert.Equal("TRAFFIC", Playing(level.sound.ambientSource));
		Assert.Equal(0.5f, level.sound.ambientSource.volume);
		Exit(music, level);
		level.Run(1);
		Assert.Equal("JUMP,EXPLOSION", Effects(level));
		// StandIn.errors gathers errors raised during the run; it must stay empty.
		Assert.Empty(StandIn.errors);
	}

	[Fact]
	public void PlayMusicKeepsTheSameTrackUnlessForcedAndFollowsTheLoopingFlags() {
		Trigger_PlayMusic first = null, same = null, forced = null, unlocked = null;
		Level level = Level.Build(l => {
			// A clip of length 2 lets the 50 steps before the second entry move the playhead past
			// 0.9, while the 110 steps after the forced restart run past its end.
			Clip(l, Music.WILLOW, 2f);
			first = MusicZone(l, Music.WILLOW);
			same = MusicZone(l, Music.WILLOW);
			forced = MusicZone(l, Music.WILLOW);
			// forceSameMusic restarts the track that is already playing, and forceStopLooping
			// makes that restart play only once.
			forced.forceSameMusic = forced.forceStopLooping = true;
			unlocked = MusicZone(l, Music.ALONE);
			// The checks below expect ALONE to loop even though forceStopLooping is set, so
			// removing the looping lock wins over the stop-looping flag here.
			unlocked.forceStopLooping = unlocked.removeLoopingLock = true;
		});
		AudioSource source = level.sound.musicSource;
		Enter(first, level);
		level.Run(50);
		Enter(same, level);
		level.Run(1);
		Assert.True(source.time > 0.9f); // not restarted
		Enter(forced, level);
		level.Run(1);
		Assert.True(source.time < 0.1f);
		Assert.False(source.loop);
		level.Run(110);
		Assert.Equal("-", Playing(source)); // played once, then stopped
		Enter(unlocked, level);
		level.Run(1);
		Assert.Equal("ALONE", Playing(source));
		Assert.True(source.loop);
	}

	[Fact]
	public void QueuedTracksStartInOrderWhenTheCurrentEndsButNotWhileTheMenuHoldsIt() {
		Trigger_PlayMusic music = null;
		Level level = Level.Build(l => {
			// Only WILLOW and ALONE get short clips, so they end during the test; MIRROR keeps
			// whatever clip the sound manager already had.
			Clip(l, Music.WILLOW, 1f);
			Clip(l, Music.ALONE, 1f);
			music = MusicZone(l, Music.WILLOW);
			// With a queue, the current track stops looping, each queued entry brings its own
			// volume, and only the last entry loops.
			music.musicQueue = new[] { Queued(Music.ALONE, 0.5f), Queued(Music.MIRROR, 0.4f) };
		});
		AudioSource source = level.sound.musicSource;
		Enter(music, level);
		level.Run(20);
		Assert.Equal("WILLOW", Playing(source));
		Assert.False(source.loop);
		// The menu holds the music. The 60 steps here exceed the 20 plus 30 it later takes WILLOW
		// to give way to ALONE, so a queue that ignored the menu would already have moved on.
		level.Press(InputCases.SHOW_CONTROLS);
		level.Run(60);
		Assert.True(level.game.menuIsOpen);
		Assert.Equal("WILLOW", source.clip.name); // paused, the queue waits
		// B closes the menu, and WILLOW carries on from where it was held.
		level.Press(InputCases.B_BUTTON);
		level.Run(10);
		Assert.False(level.game.menuIsOpen);
		Assert.Equal("WILLOW", Playing(source));
		level.Run(30);
		Assert.Equal("ALONE", Playing(source));
		Assert.Equal(0.5f, source.volume);
		Assert.False(source.loop);
		level.Run(50);
		Assert.Equal("MIRROR", Playing(source));
		Assert.Equal(0.4f, source.volume);
		Assert.True(source.loop); // the last one loops
	}

	[Fact]
	public void FadeOutThenInUpToTheLevelHoldsTheQueueMeanwhile() {
		Trigger_PlayMusic fade = null;
		Level level = Level.Build(l => {
			// ALONE's clip of 0.3 ends while its fade-in is still rising, so the queue must wait
			// for the fade to finish rather than for the clip to end.
			Clip(l, Music.ALONE, 0.3f);
			fade = MusicZone(l, Music.ALONE);
			fade.fade = true;
			fade.level = 0.6f;
			fade.musicQueue = new[] { Queued(Music.MIRROR, 0.3f) };
		});
		AudioSource source = level.sound.musicSource;
		// WILLOW at full volume, set directly on the manager, is the track that fades out first.
		level.sound.playMusic(Music.WILLOW, 1f);
		Enter(fade, level);
		level.Run(25);
		Assert.Equal("WILLOW", Playing(source));
		// After 25 steps, WILLOW is still the clip but its volume lies between 0.3 and 0.8,
		// partway down from 1.
		Assert.InRange(source.volume, 0.3f, 0.8f);
		float peak = 0f;
		bool held = false;
		// Steps one at a time, at most 100 times, until MIRROR takes over. Along the way it
		// records ALONE's highest volume and whether ALONE ever stopped playing.
		for (int i = 0; i < 100 && source.clip.name != "MIRROR"; i++) {
			level.Run(1);
			if (source.clip.name == "ALONE") {
				peak = Math.Max(peak, source.volume);
				held |= !source.isPlaying; // ALONE ended during the fade-in
			}
		}
		// The peak must reach the zone's level of 0.6 to three decimals, so the fade-in completes
		// even after the clip has ended.
		Assert.Equal(0.6f, peak, 3);
		Assert.True(held);
		Assert.Equal("MIRROR", Playing(source));
		// MIRROR uses its own queued level of 0.3, not the zone's 0.6.
		Assert.Equal(0.3f, source.volume);
	}

	[Fact]
	public void RestoreOriginalBringsBackTheTrackAndLevelOrSilenceAndRearms() {
		Trigger_PlayMusic music = null;
		Level level = Level.Build(l => {
			music = MusicZone(l, Music.ALONE);
			// restoreOriginal makes Exit bring back whatever track and volume were active when the
			// zone was entered.
			music.restoreOriginal = true;
		});
		AudioSource source = level.sound.musicSource;
		level.Run(1);
		// The original track is set on the sound manager, not by a trigger, so the zone has to
		// remember a state that no trigger chose.
		level.sound.playMusic(Music.WILLOW, 0.8f);
		Enter(music, level);
		level.Run(2);
		Assert.Equal("ALONE", Playing(source));
		Exit(music, level);
		level.Run(2);
		Assert.Equal("WILLOW", Playing(source));
		Assert.Equal(0.8f, source.volume);
		// NONE before the second entry makes the remembered original silence, which the final
		// check expects.
		level.sound.playMusic(Music.NONE, 1f);
		Enter(music, level); // re-armed although runOnce
		level.Run(2);
		Assert.Equal("ALONE", Playing(source));
		Exit(music, level);
		level.Run(2);
		Assert.Equal("-", Playing(source)); // back to no music
	}

	[Fact]
	public void SoundAndAmbientPlayOncePerEntryEvenWhenTheTriggerRepeats() {
		Trigger_PlaySounds sound = null;
		Level level = Level.Build(l => {
			sound = Zone<Trigger_PlaySounds>(l, (s, a) => s.playSounds = new[] { a });
			sound.sound = Sounds.JUMP;
			// A delay of 0.3 holds the effect back: nothing is playing after 5 steps, and JUMP is
			// playing after 20.
			sound.delay = 0.3f;
			Trigger_PlayAmbient ambient = sound.gameObject.AddComponent<Trigger_PlayAmbient>();
			ambient.ambient = Ambient.TRAFFIC;
			TriggerSettings settings = sound.GetComponent<IsTrigger>().settings;
			settings.playAmbient = new[] { ambient };
			// autoStart fires the zone without an entry, and autoAndRepeat keeps firing it, yet
			// the checks expect neither sound to be replayed while the player is still inside.
			settings.autoStart = settings.autoAndRepeat = true;
		});
		level.Run(5);
		Assert.Equal("TRAFFIC", Playing(level.sound.ambientSource));
		Assert.Equal("", Effects(level)); // delayed
		level.Run(15);
		Assert.Equal("JUMP", Effects(level));
		// Stopping every effect source and changing the ambient by hand clears the slate: had the
		// repeating trigger replayed them, JUMP or TRAFFIC would show again 30 steps later.
		foreach (AudioSource s in level.sound.soundSources) s.Stop();
		level.sound.setAmbient(Ambient.RAINFOREST, 1f);
		level.Run(30);
		Assert.Equal("", Effects(level));
		Assert.Equal("RAINFOREST", Playing(level.sound.ambientSource));
		// The exit ends the stay, so the next repeat counts as a new entry and plays both again,
		// with its delay, within the following 25 steps.
		Exit(sound, level);
		level.Run(25);
		Assert.Equal("TRAFFIC", Playing(level.sound.ambientSource));
		Assert.Equal("JUMP", Effects(level));
	}

	[Fact]
	public void MenuChangesTheMusicMixerInStepsShownAsPercent() {
		Level level = Level.Build();
		OpenGameMenu(level);
		// Moves down the opened menu to the music entry; the default left/right press that follows
		// tries to raise the volume, which is already at the top.
		level.Press(InputCases.MOVE_UP_DOWN, 3, -1f);
		level.Run(10);
		level.Press(InputCases.MOVE_LEFT_RIGHT);
		level.Run(10);
		Assert.Contains("Music : 100%", Menu(level)); // the top stays
		// Two presses with a negative value take the display from 100% to 88%. The exposed mixer
		// parameter read back then holds -10, the value behind 88%.
		for (int i = 0; i < 2; i++) {
			level.Press(InputCases.MOVE_LEFT_RIGHT, 3, -1f);
			level.Run(10);
		}
		Assert.Contains("Music : 88%", Menu(level));
		float db;
		level.sound.mainMix.GetFloat("MyExposedParam", out db);
		Assert.Equal(-10f, db);
	}

	[Fact]
	public void EffectsFollowTheManagerAndTheMenuSwitchesBloomOffForGood() {
		UpdatePostProcessing fx = null;
		Level level = Level.Build(l => {
			// Menu section 1 is replaced with a single Bloom setting entry, so the jump press
			// after OpenGameMenu toggles bloom.
			l.game.menuSections[1].entries = new[] { new ManagesGame.MenuEntry("Bloom") { action = ManagesGame.MenuAction.CHANGE_SETTING, isSetting = ManagesGame.Setting.GRAPHICS_BLOOM } };
			GameObject go = l.Make("Effects");
			fx = go.AddComponent<UpdatePostProcessing>();
			// Every effect slot gets a component, but only BLOOM and ANTI_ALIASING are switched on
			// in the manager, so the other effects must end up disabled.
			fx.anti_aliasing = go.AddComponent<Antialiasing>();
			fx.bloom = go.AddComponent<BloomAndFlares>();
			fx.ambient_occlusion = go.AddComponent<ScreenSpaceAmbientOcclusion>();
			fx.color_correction = go.AddComponent<ColorCorrectionCurves>();
			fx.hack_effect = go.AddComponent<NoiseAndGrain>();
			fx.depth_of_field = go.AddComponent<DepthOfField>();
			fx.blur = go.AddComponent<Blur>();
			fx.distortion = go.AddComponent<MotionBlur>();
			fx.swirl = go.AddComponent<Vortex>();
			fx.ability_speed = go.AddComponent<MotionBlur>();
			fx.invert_colors = go.AddComponent<ColorCorrectionCurves>();
			ManagesPostProcessing p = l.managers.GetComponent<ManagesPostProcessing>();
			p.processings.BLOOM = p.processings.ANTI_ALIASING = true;
		});
		ManagesPostProcessing manager = level.managers.GetComponent<ManagesPostProcessing>();
		level.Run(2);
		Assert.True(fx.bloom.enabled && fx.anti_aliasing.enabled);
		Assert.False(fx.blur.enabled || fx.swirl.enabled || fx.invert_colors.enabled);
		// An effect switched on later through the manager takes effect by the next step.
		manager.setPostProcessing(PostProcessingTypes.SWIRL, true);
		level.Run(1);
		Assert.True(fx.swirl.enabled);
		OpenGameMenu(level);
		level.Press(InputCases.JUMP);
		level.Run(20);
		Assert.Contains("Bloom : OFF", Menu(level));
		Assert.False(fx.bloom.enabled);
		manager.setPostProcessing(PostProcessingTypes.BLOOM, true); // as a trigger would
		level.Run(1);
		// Once the menu has turned bloom off, a manager request to turn it on is ignored, while
		// the other effects go on following the manager.
		Assert.False(fx.bloom.enabled);
		Assert.True(fx.anti_aliasing.enabled);
	}

	/// <summary>
	/// The timer is seconds times 100, so 2 becomes 200 and 10 becomes 1000, and the cast drops any
	/// fraction. reduceSpawnAmount points back at the generator object, which is how removal lowers
	/// that generator's count and how Rocks finds its spawns.
	/// </summary>
	static GameObject prefab(float seconds, GameObject generator) {
		GameObject rock = StandIn.AsPrefab(new GameObject("Rock"));
		DestroyAfterTime timer = rock.AddComponent<DestroyAfterTime>();
		timer.time = (int)(seconds * 100);
		timer.reduceSpawnAmount = generator;
		return rock;
	}

	/// <summary>
	/// Each generator gets its own rock prefab, so rocks from different generators can be told
	/// apart by their reduceSpawnAmount.
	/// </summary>
	static ObjectGenerator generator(Level l, ObjectGenerator.Spawn spawn, float timer = 10f) {
		GameObject go = l.Make("Generator", "Untagged", null, new Vector3(30, 5, 0));
		ObjectGenerator g = go.AddComponent<ObjectGenerator>();
		spawn.spawn = prefab(timer, go);
		g.spawns = new[] { spawn };
		return g;
	}

	static int Rocks(ObjectGenerator g) {
		// Counts the live timers whose reduceSpawnAmount is this generator's object, which are its
		// rocks still in the scene; removed rocks are not found, so the result can be checked
		// against existingSpawns.
		return ((DestroyAfterTime[])UnityEngine.Object.FindObjectsOfType(typeof(DestroyAfterTime))).Count(t => t.reduceSpawnAmount == g.gameObject);
	}

	[Fact]
	public void GeneratorSpawnsByIntervalUpToTheCapAndTimersRemoveThem() {
		ObjectGenerator gen = null;
		Level level = Level.Build(l => {
			// Spawns one rock every 0.2, each with a life of 2 (timer 200), and allows at most
			// three at once.
			gen = generator(l, new ObjectGenerator.Spawn { fixedInterval = true, interval = 0.2f }, 2f);
			gen.maximumSpawns = 3;
		});
		level.Run(25);
		Assert.Equal(1, Rocks(gen));
		GameObject first = gen.lastSpawn;
		// A spawn appears at the generator's own position.
		Assert.Equal(new Vector3(30, 5, 0), first.transform.position);
		level.Run(50);
		Assert.Equal(3, gen.existingSpawns);
		Assert.Equal(3, Rocks(gen));
		// After 130 steps in all, the first rock has outlived its timer. Later rocks may or may
		// not have, so the count can be 2 or 3, but existingSpawns must equal the rocks actually
		// found.
		level.Run(55);
		Assert.True(first == null); // removed after its time
		Assert.Equal(Rocks(gen), gen.existingSpawns);
		Assert.InRange(gen.existingSpawns, 2, 3);
	}

	[Fact]
	public void GeneratorFollowsChanceFirstSpawnAirborneRuleAndDisableAllSpawns() {
		ObjectGenerator always = null, never = null, immediate = null, inAir = null;
		Level level = Level.Build(l => {
			always = generator(l, new ObjectGenerator.Spawn { random = true, possibility = 100 });
			always.maximumSpawns = 0; // no cap
			// A possibility of -1 must produce no spawns, while 100 spawns at almost every chance.
			never = generator(l, new ObjectGenerator.Spawn { random = true, possibility = -1 });
			// spawnImmediately gives one spawn at once, even though no further spawn comes from
			// the interval of 5 within the 60 steps.
			immediate = generator(l, new ObjectGenerator.Spawn { fixedInterval = true, interval = 5, spawnImmediately = true });
			inAir = generator(l, new ObjectGenerator.Spawn { random = true, possibility = 100 });
			inAir.onlyWhenPlayerIsInAir = true;
		});
		level.Run(60);
		Assert.InRange(always.existingSpawns, 9, 12);
		Assert.Equal(0, never.existingSpawns);
		Assert.Equal(1, immediate.existingSpawns);
		Assert.Equal(0, inAir.existingSpawns);
		// Raising the player to a height of 10 makes it airborne, which lets inAir spawn.
		level.player.transform.position = new Vector3(0, 10, 0);
		level.Run(15);
		Assert.True(inAir.existingSpawns > 0);
		// DisableAllSpawns is created after the build. Two steps let it take effect, after which
		// the count must stay the same.
		new GameObject("NoSpawns").AddComponent<DisableAllSpawns>();
		level.Run(2);
		int count = always.existingSpawns;
		level.Run(20);
		Assert.Equal(count, always.existingSpawns);
	}

	[Fact]
	public void TimerActsAtEachPrelayThenDeactivatesAndEnablersStartDisabledTimers() {
		DestroyAfterTime timer = null, later = null, waiting = null;
		ObjectGenerator spawner = null;
		ParticleSystem dust = null, smoke = null;
		AI_Entity ai = null, ai2 = null;
		Trigger_IncreaseTriggerValue increase = null;
		BoxCollider box = null;
		Level level = Level.Build(l => {
			spawner = l.Make("Spawner").AddComponent<ObjectGenerator>();
			// With existingSpawns at 2 and spawning off, the timer's name-based reduction shows as
			// one drop to 1, and the later check proves it happens only once.
			spawner.existingSpawns = 2;
			spawner.allowSpawns = false;
			GameObject body = l.Make("Body", "Untagged", null, new Vector3(30, 5, 0));
			body.AddComponent<Renderer>();
			box = l.Box(body, Vector3.one);
			ai = body.AddComponent<AI_Entity>();
			ai2 = body.AddComponent<AI_Entity>();
			increase = body.AddComponent<Trigger_IncreaseTriggerValue>();
			smoke = body.AddComponent<ParticleSystem>();
			GameObject dustObject = new GameObject("Dust");
			dust = dustObject.AddComponent<ParticleSystem>();
			dustObject.SetActive(false);
			timer = body.AddComponent<DestroyAfterTime>();
			// Each prelay is the remaining time at which its action fires, so larger prelays act
			// first: 80 hides the renderer, then 60 fires the dust, 50 turns off the AIs, 40 kills
			// the smoke, 30 raises the trigger, 20 turns off the collider, and 0 ends the object.
			timer.time = 100;
			timer.doNotRemove = true;
			timer.reduceSpawnByName = "Spawner";
			timer.rendererObject = body;
			timer.hideRenderer = true;
			timer.rendererHidingPrelay = 80;
			timer.destructionEffect = dust;
			// destructionStrength is the number of particles the dust emits, 7 as asserted.
			timer.destructionStrength = 7;
			timer.destructionTimePrelay = 60;
			timer.turnOffAI = true;
			timer.AI = ai;
			timer.additionalAIs = new[] { ai2 };
			timer.aiTurnOffPrelay = 50;
			timer.killParticleSystems = true;
			timer.particleSystemsToKill = new[] { smoke };
			timer.particleSystemKillPrelay = 40;
			timer.increaseTrigger = increase;
			timer.increaseTriggerPrelay = 30;
			timer.turnOffCollider = true;
			timer.collider = box;
			timer.colliderTurnOffPrelay = 20;
			GameObject second = l.Make("Later");
			later = second.AddComponent<DestroyAfterTime>();
			later.time = 20;
			later.enabled = false;
			// The enabler switches later on after 0.5, and later's time of 20 then runs out before
			// the check 50 steps on.
			EnableDestroyAfterTime enabler = second.AddComponent<EnableDestroyAfterTime>();
			enabler.delay = 0.5f;
			enabler.target = later;
			// waiting has no enabler, so it keeps its full time until EnableAllDestroyTimers
			// switches every disabled timer on.
			waiting = l.Make("Waiting").AddComponent<DestroyAfterTime>();
			waiting.time = 20;
			waiting.enabled = false;
		});
		level.Run(15);
		Assert.False(timer.GetComponent<Renderer>().enabled);
		Assert.False(dust.gameObject.activeSelf);
		Assert.False(ai.off);
		level.Run(10);
		Assert.True(dust.gameObject.activeSelf);
		Assert.Equal(7, dust.particleCount);
		Assert.True(ai.off && ai2.off);
		Assert.True(smoke.emission.enabled);
		Assert.False(increase.wasActivated);
		Assert.True(later != null);
		level.Run(25);
		Assert.False(smoke.emission.enabled);
		Assert.True(increase.wasActivated);
		Assert.False(box.enabled);
		Assert.False(timer.gameObject.activeSelf); // deactivated, not removed
		Assert.True(timer.gameObject != null);
		Assert.Equal(1, spawner.existingSpawns);
		timer.gameObject.SetActive(true);
		level.Run(2);
		Assert.Equal(1, spawner.existingSpawns); // the end is handled once
		Assert.True(later == null);
		Assert.Equal(20, waiting.time);
		new GameObject("EnableAll").AddComponent<EnableAllDestroyTimers>();
		level.Run(15);
		Assert.True(waiting == null);
	}

	[Fact]
	public void DecorationsMoveTurnAndFollow() {
		// A fixed seed makes the random-driven decorations (the direction change, the shake, the
		// flare) repeat the same way on every run.
		UnityEngine.Random.InitState(3);
		RotateAround spin = null, turn = null; rotateMeSlow slow = null; pulse_rotation pulse = null; Rigidbody shaken = null;
		MoveForward move = null; FixedRotation fixedRotation = null; Flare_Movement flare = null; CopyPositionOnRect rect = null;
		ParticleSystem sunParticles = null; Light sunLight = null; GameObject marker = null, detached = null;
		Animator animator = null; grid gridObject = null;
		Level level = Level.Build(l => {
			Func<string, GameObject> deco = n => l.Make(n, "Untagged", null, new Vector3(60, 2, 0));
			spin = deco("Spin").AddComponent<RotateAround>();
			spin.rotate = Vector3.up;
			spin.speed = 2f;
			turn = deco("Turn").AddComponent<RotateAround>();
			turn.rotate = Vector3.up;
			turn.speed = 2f;
			turn.changeDirection = true;
			turn.changeOnRandomChance = 100;
			slow = deco("Slow").AddComponent<rotateMeSlow>();
			GameObject pulseParent = l.Make("PulseParent", "Untagged", deco("PulseBase").transform);
			pulse = l.Make("Pulse", "Untagged", pulseParent.transform).AddComponent<pulse_rotation>();
			pulse.transform.rotation = Quaternion.Euler(0, 90, 0);
			shaken = deco("Shake").AddComponent<Rigidbody>();
			shaken.gameObject.AddComponent<Shake>();
			move = deco("Move").AddComponent<MoveForward>();
			move.forwardIsForward = true;
			move.speed = 0.1f;
			move.delay = 0.1f;
			fixedRotation = deco("Fixed").AddComponent<FixedRotation>();
			fixedRotation.fixY = true;
			GameObject flareObject = deco("Flare");
			flareObject.AddComponent<CharacterController>();
			flare = flareObject.AddComponent<Flare_Movement>();
			rect = deco("Rect").AddComponent<CopyPositionOnRect>();
			rect.followTarget = l.player.transform;
			rect.targetInitialCenter = new Vector3(-10, 0.5f, -5);
			rect.left = rect.bottom = -5;
			rect.right = 1;
			rect.top = 5;
			GameObject sun = deco("Sun");
			sunParticles = sun.AddComponent<ParticleSystem>();
			sunLight = sun.AddComponent<Light>();
			SunEmmiterScript emitter = sun.AddComponent<SunEmmiterScript>();
			// SunEmmiterScript keeps these fields non-public, so Set assigns them by name.
			Set(emitter, "particleSystem", sunParticles);
			Set(emitter, "sunLight", sunLight);
			Set(emitter, "speed", 0.2f);
			// showPositionMarker is expected to find this object by its positionMarker tag and
			// move it to the shower's x and z, with y at 0.
			marker = l.Make("Marker", "positionMarker", null, new Vector3(0, 5, 0));
			l.Make("MarkerShower", "Untagged", null, new Vector3(10, 3, 10)).AddComponent<showPositionMarker>();
			// The object starts as a child of the player; detachFromParent must leave it with no
			// parent.
			detached = l.Make("Detached", "Untagged", l.player.transform);
			detached.AddComponent<detachFromParent>();
			animator = deco("Look").AddComponent<Animator>();
			// Layer 1 starts at weight 0 and is expected to reach 1, and the look-around float
			// must rise above 0 at some step.
			animator.layerWeights = new[] { 1f, 0f };
			animator.gameObject.AddComponent<lookAroundAmountControl>();
			GameObject gridObj = deco("Grid");
			gridObj.AddComponent<Renderer>();
			gridObject = gridObj.AddComponent<grid>();
		});
		// The camera rotation is set after the build; grid is expected to mirror the camera's y
		// component while keeping the same w.
		level.mainCamera.transform.rotation = Quaternion.Euler(20, 30, 0);
		level.Run(2);
		// The rotation is changed after two steps, so fixY has to undo a turn made during play.
		fixedRotation.transform.rotation = Quaternion.Euler(0, 40, 0);
		bool looked = false;
		// The look-around value is checked at each of the 48 steps because it need not stay above
		// 0.
		for (int i = 0; i < 48; i++) {
			level.Run(1);
			looked |= animator.GetFloat("lookAroundAmount") > 0f;
		}
		// 50 steps in all at speed 2 around the up axis end near 100 degrees.
		Assert.InRange(spin.transform.eulerAngles.y, 99f, 101f);
		Assert.True(Quaternion.Angle(turn.transform.rotation, Quaternion.identity) < 2.1f); // a chance of 100 turns back every step
		Assert.InRange(slow.transform.eulerAngles.z, 11.5f, 12.5f);
		Assert.True(Quaternion.Angle(pulse.transform.rotation, Quaternion.Euler(0, 90, 0)) > 5f);
		Assert.NotEqual(Vector3.zero, shaken.velocity);
		Assert.True(shaken.velocity.x + shaken.velocity.y + shaken.velocity.z > -0.35f); // jitters about zero, no drift
		Assert.InRange(move.transform.position.z, 4f, 5f);
		Assert.Equal(0f, fixedRotation.transform.rotation.y);
		Assert.NotEqual(new Vector3(60, 2, 0), flare.transform.position);
		Assert.Equal(-9f, rect.transform.localPosition.x, 2);
		Assert.Equal(-0.5f, rect.transform.localPosition.y, 2);
		Assert.True(sunParticles.particleCount >= 400);
		Assert.True(sunLight.intensity > 1f);
		Assert.Equal(new Vector3(10, 0, 10), marker.transform.position);
		Assert.Null(detached.transform.parent);
		Assert.Equal(1f, animator.GetLayerWeight(1));
		Assert.True(looked);
		Quaternion cam = level.mainCamera.transform.rotation;
		Assert.Equal(-cam.y, gridObject.transform.rotation.y, 4);
		Assert.Equal(cam.w, gridObject.transform.rotation.w, 4);
	}

	[Fact]
	public void DecorationsSwitchWithSlidersSettingsAndTrackedObjects() {
		Renderer robo = null, gridRenderer = null, glass = null, copy = null, tracked = null;
		ParticleSystem follower = null;
		GameObject reflection = null, lowQualityOnly = null, highestOff = null;
		// sliders is static, so its values are set before the build and affect every component
		// that reads them.
		sliders.roboGui = true;
		sliders.opacity = 1f;
		Level level = Level.Build(l => {
			Func<string, Renderer> deco = n => l.Make(n, "Untagged", null, new Vector3(60, 2, 0)).AddComponent<Renderer>();
			robo = deco("Robo");
			robo.gameObject.AddComponent<roboGui>();
			gridRenderer = deco("Grid");
			gridRenderer.gameObject.AddComponent<grid>();
			glass = deco("Glass");
			glass.gameObject.AddComponent<transparency>();
			tracked = deco("Tracked");
			// tracked gets its own material; adaptColor is expected to put that same material
			// instance on copy, and to disable copy once tracked is disabled.
			tracked.sharedMaterial = new Material { color = new Color(0, 0, 1, 1) };
			copy = deco("Copy");
			Set(copy.gameObject.AddComponent<adaptColor>(), "objectToTrack", tracked.gameObject);
			// The green start colour of the tagged marker is what adaptGroundMarkerColor copies
			// onto follower.
			l.Make("Marker", "positionMarker").AddComponent<ParticleSystem>().startColor = Color.green;
			follower = l.Make("Follower").AddComponent<ParticleSystem>();
			follower.gameObject.AddComponent<adaptGroundMarkerColor>();
			reflection = l.Make("Reflection");
			reflection.AddComponent<IsReflectionObject>();
			lowQualityOnly = l.Make("LowOff");
			lowQualityOnly.AddComponent<TurnOffBasedOnQualitySettings>().disableInQuality = new[] { ManagesGame.QualitySettingsType.LOW };
			highestOff = l.Make("HighestOff");
			highestOff.AddComponent<TurnOffBasedOnQualitySettings>().disableInQuality = new[] { ManagesGame.QualitySettingsType.LOW, ManagesGame.QualitySettingsType.HIGHEST };
		});
		level.Run(5);
		// transparency gives alpha 0.65 at opacity 1 and 0.325 at opacity 0.5, so it scales with
		// opacity.
		Assert.Equal(0.65f, glass.material.color.a, 3);
		Assert.Same(tracked.sharedMaterial, copy.sharedMaterial);
		tracked.enabled = false;
		Assert.Equal(Color.green, follower.startColor);
		Assert.True(lowQualityOnly.activeSelf);
		// lowQualityOnly stays on and highestOff goes off, so the running quality setting is
		// HIGHEST.
		Assert.False(highestOff.activeSelf);
		Assert.True(reflection.activeSelf);
		// Turning reflections off in the game settings and roboGui off in sliders must, within 5
		// steps, hide the reflection object and drop the robo and grid alpha to 0.
		level.game.gameSettings.reflectionsDisabled = true;
		sliders.roboGui = false;
		level.Run(5);
		Assert.False(copy.enabled);
		Assert.False(reflection.activeSelf);
		Assert.Equal(0f, robo.material.color.a);
		Assert.Equal(0f, gridRenderer.material.color.a);
		// With roboGui back on, the robo and grid alpha follow opacity directly.
		sliders.roboGui = true;
		sliders.opacity = 0.5f;
		level.Run(2);
		Assert.Equal(0.5f, robo.material.color.a);
		Assert.Equal(0.5f, gridRenderer.material.color.a);
		Assert.Equal(0.325f, glass.material.color.a, 3);
		// Opacity goes back to 1 so later tests do not inherit this test's static value.
		sliders.opacity = 1f;
	}
}
