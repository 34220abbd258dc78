/// <summary>
/// Names eleven post-processing effects, numbered from zero in declaration order.
/// </summary>
public enum PostProcessingTypes {

    ANTI_ALIASING,
    AMBIENT_OCCLUSION,
    BLOOM,
    COLOR_CORRECTION,
    GETTING_HACKED,
    DEPTH_OF_FIELD,
    BLUR,
    DISTORTION,
    SWIRL,
    ABILITY_SPEED,
    INVERT_COLORS
}
