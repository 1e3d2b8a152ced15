namespace Coma.Data
{
	/// <summary>
	/// How a stage ended, as the result screens show it.
	/// </summary>
	public enum UIStageResult
	{
		Win,
		Lose,
		Draw,
	}
}
