/// <summary>
/// Declares three modifier kinds, numbered from zero in declared order.
/// </summary>
public enum ModifierType{
	INCREASE,
	DECREASE,
	SET
}
