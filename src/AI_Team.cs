/// <summary>
/// Declares four team kinds, numbered from zero in declared order.
/// </summary>
public enum AI_Team
{
	NEUTRAL,
	ENEMIES,
	PLAYER,
	ENEMIES_2
}
