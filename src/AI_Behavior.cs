/// <summary>
/// Values count from 0 in order, so DASH is 5 here but 1 in Abilities.
/// </summary>
public enum AI_Behavior
{
	MOVE_RANDOMLY,
	FOLLOW_PLAYER,
	RETURN,
	PUSH_PLAYER,
	ACTIVATE_OBJECT,
	DASH,
	MULTIJUMP,
	RUNAWAY,
	PULL,
    REMOVE_ABILITIES
}
