/// <summary>
/// Declares six condition kinds, numbered from zero in declared order.
/// </summary>
public enum AI_Condition
{
	ALWAYS,
	IN_RANGE,
	OUT_OF_RANGE,
	AT_HOME,
	AWAY_FROM_HOME,
	BELOW
}
