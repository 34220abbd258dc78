/// <summary>
/// Declares three level-change kinds, numbered from zero in declared order.
/// </summary>
public enum AbilityLevelType
{
	NONE,
	ADDLEVEL,
	SETLEVEL
}
