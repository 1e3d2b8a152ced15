namespace Coma.OutGame.Mission
{
	/// <summary>
	/// Mission states sent in place of a progress count.
	/// </summary>
	public enum MissionCountType
	{
		Completed = -1,
		Received = -2,
		Rewarded = -3,
	}
}
