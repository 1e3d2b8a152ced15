namespace Coma
{
	/// <summary>
	/// Whether a modifier's amount is used as it is or as a rate of the base value.
	/// </summary>
	public enum AbilityValueApply
	{
		None,
		ValueDirect,
		BasisRate,
	}
}
