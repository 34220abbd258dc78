/// <summary>
/// Declares three ability kinds, numbered from zero in declared order.
/// </summary>
public enum Abilities
{
	MULTIJUMP,
	DASH,
	DOWNWARDS
}
