/// <summary>
/// Declares seven movement controller kinds, numbered from zero in declared order.
/// </summary>
public enum MovementControllers
{
	STATIC,
	DIRECTION,
	POINTS,
	FOLLOWING,
	SCRIPTED,
	CONTROLLED,
	RANDOM
}
