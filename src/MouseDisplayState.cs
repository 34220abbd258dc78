/// <summary>
/// Declares two mouse display states, numbered from zero in declared order.
/// </summary>
public enum MouseDisplayState {
	VISIBLE,
	HIDDEN
}
