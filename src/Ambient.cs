/// <summary>
/// Declares three ambient kinds, numbered from zero in declared order.
/// </summary>
public enum Ambient {
	WIND,
	TRAFFIC,
	RAINFOREST
}
