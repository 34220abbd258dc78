/// <summary>
/// Declares four condition value kinds, numbered from zero in declared order.
/// </summary>
public enum ConditionValue
{
	ACTIVATION_LEVEL,
	ACTIVATION_BOOL,
	POWERUPS_NEEDED,
	POWERUPS_EXCLUDED
}
