/// <summary>
/// Declares two point-handling kinds, numbered from zero in declared order.
/// </summary>
public enum MovementPointsHandling
{
	CIRCULAR,
	ALTERNATING
}
