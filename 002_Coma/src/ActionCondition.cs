namespace Coma
{
	/// <summary>
	/// Why an action ended: it finished, it was cancelled, or another command replaced it.
	/// </summary>
	public enum ActionCondition
	{
		Complete,
		Cancel,
		Change,
	}
}
