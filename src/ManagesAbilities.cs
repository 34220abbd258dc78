using UnityEngine;
using System;

/// <summary>
/// Learned abilities and their levels, and performing them from input while the player may use
/// abilities. Multi-jump allows level jumps in the air; dash and downwards push with strength
/// times level.
/// </summary>
public class ManagesAbilities : SingletonObject<ManagesAbilities> {

	[Serializable]
	public class Ability {
		public bool learned;
		public int level;
	}

	[Serializable]
	public class Dash : Ability {
	}

	[Serializable]
	public class MultiJump : Ability {
		// Jumps made in the air since the last landing.
		public float count;
	}

	[Serializable]
	public class DownWardsJump : Ability {
	}

	public Dash dashSettings = new Dash();
	public MultiJump multiJumpSettings = new MultiJump();
	public DownWardsJump downWardsSettings = new DownWardsJump();

	public float jumpStrength = 8f;
	public float dashStrength = 12f;
	public float downwardsStrength = 12f;

	// Shown under the player on every jump in the air.
	public dJumpCubeScript doubleJumpCube;

	// A held key acts once: an input counts again only after it was released.
	bool[] released = new bool[3];

	protected override void OnUpdate() {
		bool jump = pressed(InputCases.JUMP, 0);
		bool dash = pressed(InputCases.DASH, 1);
		bool downwards = pressed(InputCases.DOWNWARDS, 2);

		ManagesPlayer player = SingletonObject<ManagesPlayer>.getInstance();
		bool grounded = player.playerGroundCheck.checkGrounded();
		if (grounded) multiJumpSettings.count = 0f;

		if (!player.playerValues.canUseAbilities || player.playerAliveStatus.hasDied()) return;

		if (jump) {
			if (grounded) {
				push(Vector3.up, jumpStrength);
			} else if (multiJumpSettings.learned && multiJumpSettings.count < multiJumpSettings.level) {
				multiJumpSettings.count++;
				push(Vector3.up, jumpStrength);
				if (doubleJumpCube != null) doubleJumpCube.dJump();
			}
		}
		if (dash && dashSettings.learned) {
			push(player.player.transform.forward, dashStrength * dashSettings.level);
		}
		if (downwards && downWardsSettings.learned && !grounded) {
			push(Vector3.down, downwardsStrength * downWardsSettings.level);
		}
	}

	bool pressed(InputCases input, int index) {
		bool down = SingletonObject<ManagesInput>.getInstance().getInput(input) > 0f;
		bool result = down && released[index];
		released[index] = !down;
		return result;
	}

	// Clears vertical speed and the extra falling pull, then changes the velocity.
	void push(Vector3 direction, float strength) {
		ManagesPlayer player = SingletonObject<ManagesPlayer>.getInstance();
		Vector3 velocity = player.playerPhysicsController.velocity;
		velocity.y = 0f;
		player.playerPhysicsController.velocity = velocity;
		if (player.playerFallSpeedAccelerator != null) player.playerFallSpeedAccelerator.resetStrength();
		player.playerPhysicsController.AddForce(direction * strength, ForceMode.VelocityChange);
	}

	Ability settingsOf(Abilities ability) {
		if (ability == Abilities.DASH) return dashSettings;
		if (ability == Abilities.MULTIJUMP) return multiJumpSettings;
		return downWardsSettings;
	}

	public void changeAbilityLevel(Abilities ability, AbilityLevelType type, int value) {
		if (type == AbilityLevelType.ADDLEVEL) settingsOf(ability).level += value;
		if (type == AbilityLevelType.SETLEVEL) settingsOf(ability).level = value;
		UpdateAbilitySettings();
	}

	public void learn(Abilities ability) {
		settingsOf(ability).learned = true;
		UpdateAbilitySettings();
	}

	public void unlearn(Abilities ability) {
		settingsOf(ability).learned = false;
		UpdateAbilitySettings();
	}

	/// <summary>
	/// Levels stay at 0 or above, a learned ability has at least level 1, and the air jumps start
	/// anew.
	/// </summary>
	public void UpdateAbilitySettings() {
		foreach (Abilities ability in UtilityFunctions.getEnumCollection<Abilities>()) {
			Ability settings = settingsOf(ability);
			if (settings.level < 0) settings.level = 0;
			if (settings.learned && settings.level == 0) settings.level = 1;
		}
		multiJumpSettings.count = 0f;
	}
}
