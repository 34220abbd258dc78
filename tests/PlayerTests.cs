/*
 * Tests player death and respawn, mines and other hazards, the jump, dash and downwards abilities,
 * timed power-ups with their visual effects, and the physics helpers on bodies. Each test builds
 * its own Level and steps it frame by frame. Contacts are never left to the physics: helpers send
 * OnTriggerEnter, OnTriggerExit and OnCollisionEnter by hand with the player's collider, so each
 * test decides exactly when a touch happens. Frame counts are chosen against durations at 0.02 s a
 * frame, the same step the fall-push comment below uses. After every test, Dispose fails it if any
 * script error was recorded.
 */
using System;
using UnityEngine;
using Xunit;

// Death and respawn, abilities, power-ups and body helpers.
public class PlayerTests : IDisposable {
	// No script error may pass unseen.
	public void Dispose() { Assert.Empty(StandIn.errors); }
	/// <summary>
	/// The managers are looked up again on every access, so a test always reads whatever instance
	/// SingletonObject holds at that moment.
	/// </summary>
	static ManagesPlayer Player => SingletonObject<ManagesPlayer>.getInstance();
	static ManagesPowerUps PowerUps => SingletonObject<ManagesPowerUps>.getInstance();
	static ManagesAbilities Skills => SingletonObject<ManagesAbilities>.getInstance();
	/// <summary>
	/// Death is the player's CanDie, whose hasDied, isDead and die drive the respawn checks.
	/// </summary>
	static Rigidbody Body(Level l) => l.player.GetComponent<Rigidbody>();
	static CanDie Death(Level l) => l.player.GetComponent<CanDie>();
	// Grounded while ChecksGrounded's short downward ray reaches the ground box.
	static void Lift(Level l) { l.player.transform.position = new Vector3(0, 3, 0); }
	/// <summary>
	/// Land at height 0.5 brings the player back within reach of the grounded ray, and Lift takes
	/// it out of reach. Tests use this to switch between ground and air behaviour without waiting
	/// for a fall.
	/// </summary>
	static void Land(Level l) { l.player.transform.position = new Vector3(0, 0.5f, 0); }
	/// <summary>
	/// The component's trigger handler is called directly with the player's collider, so the
	/// player's real position need not overlap the object.
	/// </summary>
	static void Touch(Component c, Level l) { c.SendMessage("OnTriggerEnter", l.playerCollider); }
	static void Leave(Component c, Level l) { c.SendMessage("OnTriggerExit", l.playerCollider); }

	// The player touches a pick-up tagged with the power-up's name.
	static void Collect(Level l, string tag) {
		GameObject item = new GameObject(tag) { tag = tag };
		// The pick-up is placed far from everything, so only this hand-sent message reaches the
		// player and no physics contact does.
		item.transform.position = new Vector3(50, 50, 50);
		l.player.SendMessage("OnTriggerEnter", item.AddComponent<BoxCollider>());
	}

	/// <summary>
	/// Vectors are compared within 0.001, so small float error from frame steps does not fail the
	/// test. The message prints both vectors.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual) {
		Assert.True(Vector3.Distance(expected, actual) < 1e-3f, "expected " + expected + ", got " + actual);
	}

	// An object that can die, with a renderer and a box, away from the player's path.
	static T Mortal<T>(Level l, string name = "Thing", string tag = "Untagged") where T : Component {
		// At (10, 0.5, 0) the object sits beside the player's start, so nothing touches it unless
		// a test sends the contact.
		GameObject go = l.Make(name, tag, null, new Vector3(10, 0.5f, 0));
		go.AddComponent<Renderer>();
		l.Box(go, Vector3.one);
		go.AddComponent<CanDie>();
		// When T is CanDie itself, the instance already added is returned instead of adding a
		// second one.
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	static ExplodePlayer Mine(Level l, Action<ExplodePlayer> set) {
		// destructionCanDie is linked to the mine's own CanDie, which is what the tests check to
		// see whether a mine destroyed itself.
		ExplodePlayer mine = Mortal<ExplodePlayer>(l, "Mine");
		mine.destructionCanDie = mine.GetComponent<CanDie>();
		set(mine);
		return mine;
	}

	[Fact]
	public void ABodyDiesHidesAndComesBackAtTheRespawnPoint() {
		ExplodePlayer mine = null;
		Level level = Level.Build(l => mine = Mine(l, m => { }));
		level.Run(2);
		Renderer mesh = GameObject.FindWithTag("mainCharacter").GetComponent<Renderer>();
		// The respawn point is moved after startup, so the respawn position can be told apart from
		// the player's start.
		GameObject.FindWithTag("RespawnPoint").transform.position = new Vector3(5, 0.5f, 0);
		Lift(level);
		// A raised position and a nonzero velocity before death let the test show that the respawn
		// resets both.
		Body(level).velocity = new Vector3(1, 2, 3);
		Touch(mine, level);
		Assert.True(Death(level).hasDied());
		Assert.False(level.player.GetComponent<Renderer>().enabled || mesh.enabled);
		// At 45 frames (0.9 s) after the touch the player is still dead. At 55 frames (1.1 s) it
		// is back, visible, at (5, 0.5, 0) and at rest, which brackets a respawn time of at least
		// 1 s.
		level.Run(45);
		Assert.True(Death(level).hasDied());
		level.Run(10);
		Assert.False(Death(level).hasDied());
		Assert.True(level.player.GetComponent<Renderer>().enabled && mesh.enabled);
		Near(new Vector3(5, 0.5f, 0), level.player.transform.position);
		Near(Vector3.zero, Body(level).velocity);
		Assert.True(Death(level).respawnTime >= 1f);
	}

	[Fact]
	public void ExplodePlayerSparesByFlagOrPowerUpAndDestroysItselfUnderThePowerUpOrOnFail() {
		ExplodePlayer ignoring = null, sparing = null, beaten = null, failing = null;
		Level level = Level.Build(l => {
			ignoring = Mine(l, m => m.ignorePlayer = true);
			sparing = Mine(l, m => { m.recognizePowerUp = true; m.powerUp = PowerUpTypes.SHIELD; });
			// beaten is destroyed by SHIELD after destructionDelay 0.5. At 10 frames (0.2 s) after
			// the touch it still stands. At 30 frames (0.6 s) it has died, and the player is
			// spared throughout.
			beaten = Mine(l, m => { m.isDestroyedByPowerUp = true; m.powerUp = PowerUpTypes.SHIELD; m.destructionDelay = 0.5f; });
			failing = Mine(l, m => m.destroyOnFail = true);
		});
		level.Run(2);
		// The power-up is collected first, so all three touches happen under SHIELD.
		Collect(level, "SHIELD");
		Touch(ignoring, level);
		Touch(sparing, level);
		Touch(beaten, level);
		level.Run(10);
		Assert.False(Death(level).hasDied());
		Assert.False(beaten.GetComponent<CanDie>().hasDied());
		level.Run(20);
		Assert.True(beaten.GetComponent<CanDie>().hasDied());
		Assert.False(Death(level).hasDied());

		// reset ends every power-up at once. sparing now kills the player but does not destroy
		// itself.
		PowerUps.reset();
		Touch(sparing, level);
		Assert.True(Death(level).hasDied());
		Assert.False(sparing.GetComponent<CanDie>().hasDied());
		// isDead is cleared by hand, so the following touches show whether each mine still kills.
		Death(level).isDead = false;
		Touch(beaten, level); // destroyed: it reacts no more
		Touch(ignoring, level);
		Assert.False(Death(level).hasDied());
		// failing has destroyOnFail, so killing the player also destroys the mine.
		Touch(failing, level);
		Assert.True(Death(level).hasDied());
		Assert.True(failing.GetComponent<CanDie>().hasDied());
	}

	[Fact]
	public void ExplodePlayerKillsAdditionalTagsAndExplodesOnANameOrTag() {
		ExplodePlayer mine = null, rockMine = null;
		CanDie enemy = null, boulder = null, rock = null;
		Level level = Level.Build(l => {
			// explodeAdditionalTags lets the mine kill objects tagged Enemy while it survives. An
			// explodeOnName match destroys the mine together with the object.
			mine = Mine(l, m => { m.explodeAdditionalTags = new[] { "Enemy" }; m.explodeOnName = "Boulder"; });
			rockMine = Mine(l, m => m.explodeOnName = "Rock");
			enemy = Mortal<CanDie>(l, "Enemy1", "Enemy");
			boulder = Mortal<CanDie>(l, "Boulder");
			// rock is named Stone and tagged Rock, so rockMine's explodeOnName "Rock" can only
			// match it by tag.
			rock = Mortal<CanDie>(l, "Stone", "Rock");
		});
		level.Run(2);
		mine.SendMessage("OnTriggerEnter", enemy.GetComponent<Collider>());
		Assert.True(enemy.hasDied());
		Assert.False(mine.GetComponent<CanDie>().hasDied());
		mine.SendMessage("OnTriggerEnter", boulder.GetComponent<Collider>());
		Assert.True(boulder.hasDied());
		Assert.True(mine.GetComponent<CanDie>().hasDied());
		rockMine.SendMessage("OnTriggerEnter", rock.GetComponent<Collider>());
		Assert.True(rock.hasDied());
		Assert.True(rockMine.GetComponent<CanDie>().hasDied());
		Assert.False(Death(level).hasDied());
	}

	[Fact]
	public void TheExplosionCubeWarnsUnderAntiExplosionAndExplodesWhenItEndsInside() {
		IsExplosionCube cube = null;
		Level level = Level.Build(l => {
			l.managers.GetComponent<ManagesPowerUps>().settings.duration = 0.5f;
			cube = Mortal<IsExplosionCube>(l, "Cube");
			cube.warningParticleSystem = cube.gameObject.AddComponent<ParticleSystem>();
		});
		// The emission module reads through to the particle system, so this copy shows later
		// changes made by the cube.
		ParticleSystem.EmissionModule warning = cube.warningParticleSystem.emission;
		// The warning starts off, so turning it on can only come from the cube.
		warning.enabled = false;
		level.Run(2);
		Collect(level, "ANTI_EXPLOSION");
		Touch(cube, level);
		level.Run(5);
		Assert.True(warning.enabled);
		Leave(cube, level);
		Assert.False(warning.enabled); // a passing warning ends with the contact
		// The player left before the 0.5 s power-up ran out. At 35 frames (0.7 s) after collecting
		// it has ended with no contact, and nothing explodes.
		level.Run(30);
		Assert.False(Death(level).hasDied());

		Collect(level, "ANTI_EXPLOSION");
		Touch(cube, level);
		// This time the player stays inside. At 20 frames (0.4 s) the power-up still runs. By 35
		// frames (0.7 s) it has ended with the player inside, which kills both the player and the
		// cube and stops the warning.
		level.Run(20);
		Assert.False(Death(level).hasDied());
		level.Run(15);
		Assert.True(Death(level).hasDied());
		Assert.True(cube.GetComponent<CanDie>().hasDied());
		Assert.False(warning.enabled);
		// With warningAlwaysActive set, leaving no longer switches the warning off.
		cube.warningAlwaysActive = true;
		warning.enabled = true;
		Leave(cube, level);
		Assert.True(warning.enabled); // a lasting one stays
	}

	[Fact]
	public void CollisionKillerSparesUnderAntiExplosionAndACollectibleDiesOnceOnThePlayersTouch() {
		ExplodePlayerOnCollision spikes = null;
		IsCollectible coin = null;
		Level level = Level.Build(l => {
			spikes = l.Make("Spikes").AddComponent<ExplodePlayerOnCollision>();
			spikes.recognizePowerUp = true;
			coin = Mortal<IsCollectible>(l, "Coin");
		});
		level.Run(2);
		Collect(level, "ANTI_EXPLOSION");
		// A Collision built from the player's collider is the collision counterpart of Touch.
		// Under ANTI_EXPLOSION with recognizePowerUp it spares the player.
		spikes.SendMessage("OnCollisionEnter", new Collision(level.playerCollider));
		Assert.False(Death(level).hasDied());
		// After reset the same hit kills.
		PowerUps.reset();
		spikes.SendMessage("OnCollisionEnter", new Collision(level.playerCollider));
		Assert.True(Death(level).hasDied());

		// A contact from the ground's collider leaves the coin alone; only the player's touch
		// makes it die and hides its renderer.
		coin.SendMessage("OnTriggerEnter", level.ground.GetComponent<Collider>());
		Assert.False(coin.GetComponent<CanDie>().hasDied());
		Touch(coin, level);
		Assert.True(coin.GetComponent<CanDie>().hasDied());
		Assert.False(coin.GetComponent<Renderer>().enabled);
	}

	[Fact]
	public void AGroundJumpThenOneAirJumpAtMultiJumpLevelOneAndNoSecond() {
		Level level = Level.Build(l => {
			// Multi jump is learned at level 1, which allows one jump in the air after the ground
			// jump.
			ManagesAbilities abilities = l.managers.GetComponent<ManagesAbilities>();
			abilities.multiJumpSettings.learned = true;
			abilities.multiJumpSettings.level = 1;
		});
		dJumpCubeScript cube = Skills.doubleJumpCube;
		Rigidbody body = Body(level);
		level.Run(2);
		// A jump sets the vertical speed to exactly 8.
		level.Press(InputCases.JUMP);
		Assert.Equal(8f, body.velocity.y);
		Lift(level);
		// A falling speed of -2 before the air jump shows that the jump replaces the fall with 8.
		body.velocity = new Vector3(0, -2, 0);
		level.Press(InputCases.JUMP);
		Assert.Equal(8f, body.velocity.y);
		Assert.True(cube.GetComponent<Renderer>().enabled);
		// At the air jump, the double-jump cube is shown one unit below the player.
		Near(GameObject.FindWithTag("mainCharacter").transform.position - Vector3.up, cube.transform.position);
		body.velocity = new Vector3(0, -2, 0);
		level.Press(InputCases.JUMP);
		// The second air jump is refused. The vertical speed is not reset to 8 but drops below -2,
		// and the count stays at 1.
		Assert.True(body.velocity.y < -2f);
		Assert.Equal(1f, Skills.multiJumpSettings.count);
		// 150 frames (3 s) later the cube is hidden again.
		level.Run(150);
		Assert.False(cube.GetComponent<Renderer>().enabled);
	}

	[Fact]
	public void AirJumpsCountToTheLevelAndResetOnLandingAndOnTheAccelerationCube() {
		IsAccelerationCube pad = null;
		Level level = Level.Build(l => {
			ManagesAbilities abilities = l.managers.GetComponent<ManagesAbilities>();
			abilities.multiJumpSettings.learned = true;
			abilities.multiJumpSettings.level = 2;
			// The pad is a trigger box placed just behind the player's start, so a short backward
			// walk reaches it.
			pad = l.Make("Pad", "Untagged", null, new Vector3(0, 0.5f, -3)).AddComponent<IsAccelerationCube>();
			l.Box(pad.gameObject, new Vector3(2, 8, 5), true);
			pad.initialForce = 10;
			pad.additionalForce = 1;
			pad.totalNumberOfAccelerations = 3;
			pad.timeBetweenAccelerationSteps = 0.1f;
		});
		level.Run(2);
		Lift(level);
		// At level 2, three presses in the air count only to 2; the third is refused.
		for (int i = 0; i < 3; i++) level.Press(InputCases.JUMP);
		Assert.Equal(2f, Skills.multiJumpSettings.count);
		Land(level);
		// One frame on the ground resets the count to 0.
		level.Run(1);
		Assert.Equal(0f, Skills.multiJumpSettings.count);
		Lift(level);
		level.Press(InputCases.JUMP);
		level.Press(InputCases.JUMP);
		Assert.Equal(2f, Skills.multiJumpSettings.count);

		// JumpType 1 and a fall strength of 5 are set so that the pad's effect on them can be
		// seen: the pad sets JumpType to 2 and clears the strength.
		Player.playerAnimator.SetInteger("JumpType", 1);
		Player.playerFallSpeedAccelerator.actualStrength = 5;
		Body(level).velocity = Vector3.zero;
		// MOVE_UP_DOWN -1 walks the player onto the pad. The axis is zeroed afterwards, so walking
		// adds nothing further.
		Input.SetAxis("MOVE_UP_DOWN", -1);
		level.Run(2);
		Input.SetAxis("MOVE_UP_DOWN", 0);
		Assert.Equal(0f, Skills.multiJumpSettings.count);
		Assert.Equal(0f, Player.playerFallSpeedAccelerator.actualStrength);
		Assert.Equal(2, Player.playerAnimator.GetInteger("JumpType"));
		// Walking there took two frames of fall push (strength 5, then 5.2, times 0.02) before the launch of 10.
		Near(new Vector3(0, 9.796f, 0), Body(level).velocity);
		// Within 12 frames (0.24 s), two acceleration steps 0.1 s apart each add additionalForce
		// 1: 9.796 + 2 = 11.796.
		level.Run(12);
		Near(new Vector3(0, 11.796f, 0), Body(level).velocity);
		// The pad also reset the air-jump count, so a jump now counts as 1.
		level.Press(InputCases.JUMP);
		Assert.Equal(1f, Skills.multiJumpSettings.count);
	}

	[Fact]
	public void DashAndDownwardsActOnlyWhenLearnedAndNothingActsWhileBlockedOrDead() {
		// IncreaseFallingSpeed is off, so velocities stay exactly as the abilities set them.
		Level level = Level.Build(l => l.player.GetComponent<IncreaseFallingSpeed>().enabled = false);
		Rigidbody body = Body(level);
		level.Run(2);
		// Before being learned, dash and downwards leave the body still.
		level.Press(InputCases.DASH);
		Lift(level);
		level.Press(InputCases.DOWNWARDS);
		Near(Vector3.zero, body.velocity);

		Skills.learn(Abilities.DASH);
		Skills.learn(Abilities.DOWNWARDS);
		Skills.changeAbilityLevel(Abilities.DOWNWARDS, AbilityLevelType.ADDLEVEL, 1);
		level.Press(InputCases.DASH);
		// Dash sets the velocity to 12 along the player's forward direction.
		Near(level.player.transform.forward * 12f, body.velocity);
		body.velocity = Vector3.zero;
		Land(level);
		// Downwards does nothing on the ground. In the air it sets the vertical speed to -24.
		level.Press(InputCases.DOWNWARDS);
		Near(Vector3.zero, body.velocity);
		Lift(level);
		level.Press(InputCases.DOWNWARDS);
		Near(new Vector3(0, -24, 0), body.velocity);

		body.velocity = Vector3.zero;
		Land(level);
		// With abilities blocked, even a jump does nothing. After unblocking, a dead player cannot
		// jump either.
		Player.canUseAbilities(false);
		level.Press(InputCases.JUMP);
		Near(Vector3.zero, body.velocity);
		Player.canUseAbilities(true);
		Death(level).die();
		level.Press(InputCases.JUMP);
		Near(Vector3.zero, body.velocity);
	}

	[Fact]
	public void ACollectedPowerUpIsActiveForItsTimeAndColoursTheHair() {
		Level level = Level.Build(l => l.managers.GetComponent<ManagesPowerUps>().settings.duration = 1f);
		ParticleSystem hair = level.player.GetComponent<HasParticleHair>().hair;
		level.Run(5);
		Collect(level, "SHIELD");
		level.Run(10);
		Assert.True(PowerUps.isPowerUpActive(PowerUpTypes.SHIELD));
		Assert.False(PowerUps.isPowerUpActive(PowerUpTypes.EVASION));
		// Under SHIELD the hair's start colour is green. Once SHIELD ends it is red.
		Assert.Equal(Color.green, hair.startColor);
		// The duration is 1 s. SHIELD is still active at 45 frames (0.9 s) after collecting and
		// has ended at 60 frames (1.2 s).
		level.Run(35);
		Assert.True(PowerUps.isPowerUpActive(PowerUpTypes.SHIELD));
		level.Run(15);
		Assert.False(PowerUps.isPowerUpActive(PowerUpTypes.SHIELD));
		Assert.Equal(Color.red, hair.startColor);
	}

	[Fact]
	public void APowerUpRestartsWhenCollectedAgainEndsOnResetAndWaitsWhileTheMenuIsOpen() {
		Level level = Level.Build(l => l.managers.GetComponent<ManagesPowerUps>().settings.duration = 0.5f);
		level.Run(2);
		Collect(level, "Untagged");
		Collect(level, "EVASION");
		level.Run(20);
		// Collecting again at 20 frames (0.4 s) restarts the 0.5 s. Twenty frames later (0.4 s
		// after the restart, 0.8 s after the first pick-up) it is still active. Six more frames
		// (0.52 s after the restart) end it.
		Collect(level, "EVASION");
		level.Run(20);
		Assert.True(PowerUps.isPowerUpActive(PowerUpTypes.EVASION));
		level.Run(6);
		Assert.False(PowerUps.isPowerUpActive(PowerUpTypes.EVASION));
		foreach (PowerUpTypes type in Enum.GetValues(typeof(PowerUpTypes))) Assert.False(PowerUps.isPowerUpActive(type));

		Collect(level, "EVASION");
		Collect(level, "ANTI_DROP");
		// reset ends several active power-ups at once.
		PowerUps.reset();
		Assert.False(PowerUps.isPowerUpActive(PowerUpTypes.EVASION));
		Assert.False(PowerUps.isPowerUpActive(PowerUpTypes.ANTI_DROP));

		Collect(level, "SHIELD");
		// SHOW_CONTROLS opens the menu. At 40 frames (0.8 s), past the 0.5 s duration, SHIELD is
		// still active, so the timer waits while the menu is open.
		level.Press(InputCases.SHOW_CONTROLS);
		level.Run(40);
		Assert.True(level.game.menuIsOpen);
		Assert.True(PowerUps.isPowerUpActive(PowerUpTypes.SHIELD));
	}

	[Fact]
	public void ThePowerUpsHairSwitchesEffectsObjectsAndMaterialAndRestoresThem() {
		ParticleSystem effect = null, burst = null;
		GameObject shown = null;
		Material shieldLook = new Material();
		Level level = Level.Build(l => {
			l.managers.GetComponent<ManagesPowerUps>().settings.duration = 1f;
			// The respawn delay of 0.2 s lets a death and a respawn fit inside the 1 s power-up.
			l.player.GetComponent<CanDie>().respawnDelay = 0.2f;
			effect = l.Make("Effect").AddComponent<ParticleSystem>();
			burst = l.Make("Burst").AddComponent<ParticleSystem>();
			shown = l.Make("Shield");
			l.player.GetComponent<ChangeHairColorAccordingPowerUp>().colorSettings = new[] { new PowerUpToColor {
				type = PowerUpTypes.SHIELD, turnOffRealHair = true,
				particleEffects = new[] { effect }, activateGameObjects = new[] { shown }, changePlayerMaterial = shieldLook,
				emitOnExit = new[] { burst }, emitOnExitStrength = 7 } };
		});
		Material original = level.player.GetComponent<Renderer>().sharedMaterial;
		ParticleSystem hair = level.player.GetComponent<HasParticleHair>().hair;
		ParticleSystem.EmissionModule effectOn = effect.emission;
		// The effect starts off and the shown object inactive, so the power-up has to switch them
		// on.
		effectOn.enabled = false;
		shown.SetActive(false);
		level.Run(5);
		Assert.True(hair.emission.enabled);
		Collect(level, "SHIELD");
		// While SHIELD runs, the real hair stops emitting, the effect emits, the object is active
		// and the player's material is swapped.
		level.Run(5);
		Assert.False(hair.emission.enabled);
		Assert.True(effect.emission.enabled);
		Assert.True(shown.activeSelf);
		Assert.Same(shieldLook, level.player.GetComponent<Renderer>().sharedMaterial);
		// Particles emitted before death are gone after the respawn 12 frames (0.24 s) later,
		// while the effect keeps playing.
		effect.Emit(5);
		Death(level).die();
		level.Run(12);
		Assert.False(Death(level).hasDied());
		Assert.Equal(0, effect.particleCount);
		Assert.True(effect.isPlaying);

		// By 57 frames (1.14 s) after collecting, SHIELD has ended. Hair, effect, object and the
		// original material are restored, and the burst emitted exactly emitOnExitStrength, 7,
		// particles.
		level.Run(40);
		Assert.True(hair.emission.enabled);
		Assert.False(effect.emission.enabled);
		Assert.False(shown.activeSelf);
		Assert.Equal(7, burst.particleCount);
		Assert.Same(original, level.player.GetComponent<Renderer>().sharedMaterial);
	}

	[Fact]
	public void TheDroppingCubeWaitsWhileAirborneOrUnderAntiDropThenDropsAndIsRestored() {
		IsDroppingCube trap = null;
		IsDroppingPlate plate = null;
		Level level = Level.Build(l => {
			l.managers.GetComponent<ManagesPowerUps>().settings.duration = 0.5f;
			GameObject go = l.Make("Trap", "Untagged", null, new Vector3(10, 0.5f, 0));
			// The trigger box is on the parent. The falling cube is a child with its own body,
			// kinematic until it drops.
			l.Box(go, Vector3.one, true);
			GameObject cube = l.Make("Cube", "Untagged", go.transform, new Vector3(10, 0, 0));
			trap = go.AddComponent<IsDroppingCube>();
			trap.CubeRigidBody = cube.AddComponent<Rigidbody>();
			trap.Cube = cube.transform;
			trap.timeUntilDropDown = 0.2f;
			trap.timeUntilRestored = 0.5f;
			trap.initialPush = 100;
			plate = l.Make("Plate").AddComponent<IsDroppingPlate>();
			plate.isKinematicOnPowerUp = true;
		});
		Rigidbody cubeBody = trap.CubeRigidBody, plateBody = plate.GetComponent<Rigidbody>();
		level.Run(2);
		// At the start the cube is held kinematic and the plate is not.
		Assert.True(cubeBody.isKinematic);
		Assert.False(plateBody.isKinematic);
		Collect(level, "ANTI_DROP");
		// Under ANTI_DROP the touched trap does not drop after 15 frames (0.3 s, past
		// timeUntilDropDown 0.2). The plate, with isKinematicOnPowerUp, turns kinematic.
		Touch(trap, level);
		level.Run(15);
		Assert.True(cubeBody.isKinematic);
		Assert.True(plateBody.isKinematic);
		Leave(trap, level);
		// At 45 frames (0.9 s) after collecting, the 0.5 s power-up is over and the plate is free
		// again. The cube stays up, since the player has left the trap.
		level.Run(30);
		Assert.True(cubeBody.isKinematic);
		Assert.False(plateBody.isKinematic);

		Lift(level);
		// Touched from the air the trap waits: 20 frames (0.4 s) do not drop it.
		Touch(trap, level);
		level.Run(20);
		Assert.True(cubeBody.isKinematic);
		Land(level);
		// After landing, 11 frames (0.22 s) pass timeUntilDropDown 0.2 and the cube drops.
		// initialPush 100 shows as a speed of -2 after one 0.02 s step.
		level.Run(11);
		Assert.False(cubeBody.isKinematic);
		Near(new Vector3(0, -2, 0), cubeBody.velocity);
		// The cube is moved away so the restore can be seen. After timeUntilRestored 0.5 (26
		// frames is 0.52 s) it is back at its start (10, 0, 0) and kinematic.
		trap.Cube.position = new Vector3(10, -5, 0);
		level.Run(26);
		Assert.True(cubeBody.isKinematic);
		Near(new Vector3(10, 0, 0), trap.Cube.position);
	}

	[Fact]
	public void TheEvasionCubeIsPushedAwayOnlyUnderEvasionAndStopsWhenThePlayerIsFar() {
		IsEvasionCube cube = null;
		Level level = Level.Build(l => {
			l.managers.GetComponent<ManagesPowerUps>().settings.duration = 1f;
			GameObject go = l.Make("Evader", "Untagged", null, new Vector3(3, 0.5f, 0));
			l.Box(go, Vector3.one);
			cube = go.AddComponent<IsEvasionCube>();
			cube.body = go.AddComponent<Rigidbody>();
			cube.resetOnLeave = true;
			// The cube starts 3 units from the player, within activationDistance 5.
			cube.activationDistance = 5;
		});
		level.Run(12);
		// Without EVASION the cube stays still even though it is in range.
		Near(Vector3.zero, cube.body.velocity);
		Collect(level, "EVASION");
		level.Run(12);
		// Under EVASION it moves straight away from the player, along +x, at a speed of 2 or more.
		Near(Vector3.right, cube.body.velocity.normalized);
		Assert.True(cube.body.velocity.x >= 2f);
		// At x -20 the player is 23 units away, past activationDistance, and resetOnLeave stops
		// the cube.
		level.player.transform.position = new Vector3(-20, 0.5f, 0);
		level.Run(12);
		Near(Vector3.zero, cube.body.velocity);
	}

	[Fact]
	public void TheFirewallPushesAlongTheTaggedColliderNormalUnlessItsPowerUpSaysNo() {
		IsFirewallCube wall = null;
		ParticleSystem sparks = null;
		Level level = Level.Build(l => {
			GameObject go = l.Make("Firewall", "Untagged", null, new Vector3(0, 0.5f, -3));
			l.Box(go, Vector3.one, true);
			// The child tagged firewallCollider is a thin plate facing along z, and its normal
			// gives the push direction. The player at z 0 is on its +z side.
			l.Box(l.Make("Face", "firewallCollider", go.transform, new Vector3(0, 0.5f, -2)), new Vector3(4, 4, 0.5f));
			wall = go.AddComponent<IsFirewallCube>();
			wall.initialForce = 5;
			wall.additionalForce = 2;
			wall.totalNumberOfAccelerations = 2;
			wall.timeBetweenAccelerationSteps = 0.1f;
			wall.recognizePowerUp = true;
			wall.powerUp = PowerUpTypes.SHIELD;
			wall.activationParticles = new[] { sparks = go.AddComponent<ParticleSystem>() };
		});
		Rigidbody body = Body(level);
		level.Run(2);
		Collect(level, "SHIELD");
		// With recognizePowerUp and SHIELD active, the wall neither pushes nor emits.
		Touch(wall, level);
		Assert.Equal(0, sparks.particleCount);
		PowerUps.reset();
		// A sideways and falling velocity and a fall strength are set so the push can be seen to
		// replace the velocity entirely with (0, 0, 5), initialForce along the normal. The push
		// also emits 20 particles and clears the strength.
		body.velocity = new Vector3(3, -4, 0);
		Player.playerFallSpeedAccelerator.actualStrength = 5;
		Touch(wall, level);
		Assert.Equal(20, sparks.particleCount);
		Near(new Vector3(0, 0, 5), body.velocity);
		Assert.Equal(0f, Player.playerFallSpeedAccelerator.actualStrength);
		// applyToAIEntities lets an object with AI_Entity be pushed as well.
		wall.applyToAIEntities = true;
		GameObject drone = new GameObject("Drone");
		drone.transform.position = new Vector3(2, 0.5f, 0);
		drone.AddComponent<AI_Entity>();
		Rigidbody droneBody = drone.AddComponent<Rigidbody>();
		wall.SendMessage("OnTriggerEnter", drone.AddComponent<BoxCollider>());
		// After 6 frames (0.12 s, past the 0.1 s step), one further step of additionalForce 2
		// brings both the player and the drone to 7, each on its own push.
		level.Run(6);
		Near(new Vector3(0, 0, 7), body.velocity);
		Near(new Vector3(0, 0, 7), droneBody.velocity); // each gets its own later push

		// With recognizePowerUp off and no power-up active, the wall fires again, adding 20
		// particles to make 40.
		wall.recognizePowerUp = false;
		wall.requirePowerUp = true;
		Touch(wall, level);
		Assert.Equal(40, sparks.particleCount);
	}

	[Fact]
	public void ABodyShowsGroundContactFallsFasterReportsItsMotionAndTurnsToIt() {
		Rigidbody ball = null;
		Animator animator = null;
		PhysicMaterial grip = new PhysicMaterial(), slide = new PhysicMaterial();
		Level level = Level.Build(l => {
			// The ball starts at height 3, in the air, and carries only the helpers under test.
			GameObject go = l.Make("Ball", "Untagged", null, new Vector3(10, 3, 0));
			ball = go.AddComponent<Rigidbody>();
			animator = go.AddComponent<Animator>();
			ChecksGrounded check = go.AddComponent<ChecksGrounded>();
			ChangePhysicsMaterialIfGrounded material = go.AddComponent<ChangePhysicsMaterialIfGrounded>();
			// Box returns the collider, whose material the grounded check switches.
			material.toChange = l.Box(go, Vector3.one);
			material.groundCheck = check;
			material.groundedMaterial = grip;
			material.midAirMaterial = slide;
			TransmitsGroundedData grounded = go.AddComponent<TransmitsGroundedData>();
			grounded.groundCheck = check;
			grounded.transmitTarget = animator;
			grounded.groundedRepresentation = "grounded";
			TransmitMovementData motion = go.AddComponent<TransmitMovementData>();
			motion.transmitTarget = animator;
			motion.parameters = new MovementParameterRepresentations { verticalSpeed = "vertical", horizontalSpeed = "horizontal", angle = "angle" };
			RotateByVelocity turn = go.AddComponent<RotateByVelocity>();
			turn.turnSpeed = 100;
			turn.ignoreY = true;
			go.AddComponent<IncreaseFallingSpeed>();
		});
		level.Run(2);
		// In the air with velocity (4, -1, 0), the ball gets the mid-air material, reports not
		// grounded and falls faster than -1. It reports vertical as the y velocity, horizontal 4,
		// and angle as the MOVE_LEFT_RIGHT input -0.5, while turning to face +x with y ignored.
		ball.velocity = new Vector3(4, -1, 0);
		Input.SetAxis("MOVE_LEFT_RIGHT", -0.5f);
		level.Run(3);
		Assert.Same(slide, ball.GetComponent<Collider>().material);
		Assert.False(animator.GetBool("grounded"));
		Assert.True(ball.velocity.y < -1f);
		Assert.Equal(ball.velocity.y, animator.GetFloat("vertical"));
		Assert.Equal(4f, animator.GetFloat("horizontal"), 3);
		Assert.Equal(-0.5f, animator.GetFloat("angle"));
		Near(Vector3.right, ball.transform.forward);
		Input.SetAxis("MOVE_LEFT_RIGHT", 0);
		// Placed on the ground, one frame swaps in the grounded material and reports grounded and
		// a horizontal speed of 0.
		ball.transform.position = new Vector3(10, 0.5f, 0);
		level.Run(1);
		Assert.Same(grip, ball.GetComponent<Collider>().material);
		Assert.True(animator.GetBool("grounded"));
		Assert.Equal(0f, animator.GetFloat("horizontal"));
	}

	[Fact]
	public void TheGravityZoneLiftsUntilThePlayerStaysPastTheDelayThenPullsDownWithinItsClamp() {
		ChangeGravityOnTriggerEnter zone = null;
		Rigidbody lifted = null;
		Level level = Level.Build(l => {
			GameObject go = l.Make("Zone", "Untagged", null, new Vector3(10, 0.5f, 0));
			l.Box(go, new Vector3(2, 2, 2), true);
			zone = go.AddComponent<ChangeGravityOnTriggerEnter>();
			// The zone applies its strength to its own body, so lifted shows the effect.
			zone.toApplyStrength = lifted = go.AddComponent<Rigidbody>();
			zone.delay = 0.1f;
			zone.maxUpStrength = 1;
			zone.maxDownStrength = 2;
			zone.strengthChange = 10;
		});
		// The downward strength applied in one frame, read from the body's velocity change.
		Func<bool, float> strength = stay => {
			// stay sends OnTriggerStay for this frame before stepping.
			if (stay) zone.SendMessage("OnTriggerStay", level.playerCollider);
			float before = lifted.velocity.y;
			level.Run(1);
			// A positive result pulls down and a negative one lifts. For example, -1 means lifting
			// at maxUpStrength 1.
			return (before - lifted.velocity.y) / Time.fixedDeltaTime;
		};
		level.Run(20);
		// Before any contact the zone lifts at maxUpStrength.
		Assert.Equal(-1f, strength(false), 3);
		Touch(zone, level);
		// Three frames inside (0.06 s) are under delay 0.1, so the lift still holds.
		for (int i = 0; i < 2; i++) strength(true);
		Assert.Equal(-1f, strength(true), 3);
		// After the delay the strength rises by strengthChange 10 per second, 0.2 per frame, from
		// -1 until it stops at maxDownStrength 2.
		for (int i = 0; i < 25; i++) strength(true);
		Assert.Equal(2f, strength(true), 3);
		Leave(zone, level);
		// On leaving, the strength falls back by 0.2 in the first frame: 2 - 0.2 = 1.8.
		Assert.Equal(1.8f, strength(false), 3);
	}
}
