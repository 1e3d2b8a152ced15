namespace Coma.OutGame.Popup.ResultSweep
{
	/// <summary>
	/// The three chapter completion rewards, as the 0-based tier index the reward slots use.
	/// </summary>
	public static class RewardTypes
	{
		public const int Star = 0;
		public const int Diamand = 1;
		public const int ChapterIcon = 2;
	}
}
