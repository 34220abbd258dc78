/*
 * Every frame, copies the on/off state that the ManagesPostProcessing singleton reports for each
 * PostProcessingTypes value onto the matching assigned image-effect component. Because Update
 * writes every flag each frame, any enabled value set elsewhere is overwritten on the next frame.
 * All eleven fields must be assigned, since each one is read every frame.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class UpdatePostProcessing : MonoBehaviour
{
    
    public UnityStandardAssets.ImageEffects.Antialiasing anti_aliasing;
    public BloomAndFlares bloom;
    public ScreenSpaceAmbientOcclusion ambient_occlusion;
    public ColorCorrectionCurves color_correction;

    public NoiseAndGrain hack_effect;
    public DepthOfField depth_of_field;
    public Blur blur;
    public MotionBlur distortion;
    public Vortex swirl;
    /// <summary>
    /// distortion and ability_speed are both MotionBlur, and color_correction and invert_colors are
    /// both ColorCorrectionCurves; if one component is assigned to both fields of a pair, the later
    /// line in Update decides its state.
    /// </summary>
    public MotionBlur ability_speed;
    public ColorCorrectionCurves invert_colors;

    private void Update()
    {
        anti_aliasing.enabled = SingletonObject<ManagesPostProcessing>.getInstance().IsProcessingActive(PostProcessingTypes.ANTI_ALIASING);
        ambient_occlusion.enabled = SingletonObject<ManagesPostProcessing>.getInstance().IsProcessingActive(PostProcessingTypes.AMBIENT_OCCLUSION);
        bloom.enabled = SingletonObject<ManagesPostProcessing>.getInstance().IsProcessingActive(PostProcessingTypes.BLOOM);
        color_correction.enabled = SingletonObject<ManagesPostProcessing>.getInstance().IsProcessingActive(PostProcessingTypes.COLOR_CORRECTION);
        // GETTING_HACKED drives the NoiseAndGrain component held in hack_effect.
        hack_effect.enabled = SingletonObject<ManagesPostProcessing>.getInstance().IsProcessingActive(PostProcessingTypes.GETTING_HACKED);
        depth_of_field.enabled = SingletonObject<ManagesPostProcessing>.getInstance().IsProcessingActive(PostProcessingTypes.DEPTH_OF_FIELD);
        blur.enabled = SingletonObject<ManagesPostProcessing>.getInstance().IsProcessingActive(PostProcessingTypes.BLUR);
        distortion.enabled = SingletonObject<ManagesPostProcessing>.getInstance().IsProcessingActive(PostProcessingTypes.DISTORTION);
        swirl.enabled = SingletonObject<ManagesPostProcessing>.getInstance().IsProcessingActive(PostProcessingTypes.SWIRL);
        ability_speed.enabled = SingletonObject<ManagesPostProcessing>.getInstance().IsProcessingActive(PostProcessingTypes.ABILITY_SPEED);
        invert_colors.enabled = SingletonObject<ManagesPostProcessing>.getInstance().IsProcessingActive(PostProcessingTypes.INVERT_COLORS);
    }

}
