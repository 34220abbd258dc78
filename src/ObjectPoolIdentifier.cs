/// <summary>
/// Declares four object pool identifiers, numbered from zero in declared order.
/// </summary>
public enum ObjectPoolIdentifier
{
	FOOTPRINTS_POOL,
	FIRST_POOL,
	SECOND_POOL,
	THIRD_POOL
}
