using System;

/// <summary>
/// Which effects are on (processings), which the player switched off in the menu
/// (notAllowedProcessings), and the state the level started with.
/// </summary>
public class ManagesPostProcessing : SingletonObject<ManagesPostProcessing> {

	[Serializable]
	public class PostProcessings {
		public bool ANTI_ALIASING;
		public bool AMBIENT_OCCLUSION;
		public bool BLOOM;
		public bool COLOR_CORRECTION;
		public bool GETTING_HACKED;
		public bool DEPTH_OF_FIELD;
		public bool BLUR;
		public bool DISTORTION;
		public bool SWIRL;
		public bool ABILITY_SPEED;
		public bool INVERT_COLORS;

		// Field names equal the PostProcessingTypes names.
		public bool get(PostProcessingTypes type) {
			return (bool)typeof(PostProcessings).GetField(type.ToString()).GetValue(this);
		}

		public void set(PostProcessingTypes type, bool value) {
			typeof(PostProcessings).GetField(type.ToString()).SetValue(this, value);
		}

		public PostProcessings copy() {
			return (PostProcessings)MemberwiseClone();
		}
	}

	public PostProcessings processings = new PostProcessings();
	// What the player switched off in the menu lives in the game settings, so game.settings keeps it.
	public PostProcessings notAllowedProcessings {
		get { return SingletonObject<ManagesGame>.getInstance().gameSettings.notAllowedProcessings; }
	}

	PostProcessings defaultProcessings;

	protected override void OnStart() {
		defaultProcessings = processings.copy();
	}

	public void setPostProcessing(PostProcessingTypes type, bool value) {
		processings.set(type, value);
	}

	public bool IsProcessingAllowed(PostProcessingTypes type) {
		return !notAllowedProcessings.get(type);
	}

	public bool IsProcessingActive(PostProcessingTypes type) {
		return processings.get(type) && IsProcessingAllowed(type);
	}

	public bool getDefaultValue(PostProcessingTypes type) {
		return defaultProcessings.get(type);
	}
}
