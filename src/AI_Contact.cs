/// <summary>
/// Declares seven contact kinds, numbered from zero in declared order.
/// </summary>
public enum AI_Contact
{
	PLAYER,
	OTHER_ENEMIES,
	ALL,
	PREDEFINED,
	TAG,
	RANDOM_FROM_TEAM,
	NEAREST_FROM_TEAM
}
