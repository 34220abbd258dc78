/// <summary>
/// Declares two movement modes, numbered from zero in declared order.
/// </summary>
public enum MovementModes
{
	WALKING,
	FLYING
}
