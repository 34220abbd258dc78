/// <summary>
/// Shared display values read by roboGui, grid and transparency.
/// </summary>
public static class sliders {
	public static bool roboGui = true;
	public static float opacity = 1f;
}
