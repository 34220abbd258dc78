/// <summary>
/// Declares four audio source kinds, numbered from zero in declared order.
/// </summary>
public enum AudioSources {
	MUSIC,
	FX,
	AMBIENT,
	MAIN
}
