namespace Coma
{
	/// <summary>
	/// How a modifier combines with the running value; 0 is no operation, which no function
	/// applies.
	/// </summary>
	public enum AbilityOperator
	{
		Replace = 1,
		Add,
		Subtract,
		Multiply,
		Divide,
	}
}
