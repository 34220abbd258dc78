/// <summary>
/// Declares two direction interpretations, numbered from zero in declared order.
/// </summary>
public enum MovementDirectionInterpretation
{
	WORLD_SPACE,
	LOCAL_SPACE
}
