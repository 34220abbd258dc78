// Plain stand-in for the Standard Assets image effects: empty components whose only use is being
// switched on and off (Behaviour.enabled). No image processing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects {
	public class Antialiasing : MonoBehaviour { }
	public class BloomAndFlares : MonoBehaviour { }
	public class Blur : MonoBehaviour { }
	public class ColorCorrectionCurves : MonoBehaviour { }
	public class DepthOfField : MonoBehaviour { }
	public class MotionBlur : MonoBehaviour { }
	public class NoiseAndGrain : MonoBehaviour { }
	public class ScreenSpaceAmbientOcclusion : MonoBehaviour { }
	public class Vortex : MonoBehaviour { }
}
