namespace Coma.UI.Component
{
	/// <summary>
	/// The contents a guide or mission shortcut leads to; the Shortcut and mission tables hold these
	/// numbers.
	/// </summary>
	public enum ContentsType
	{
		None,
		Core,
		Rune,
		Mission,
		Store,
		ChaosForest,
		Raid,
		Ranking,
		Arena,
		DailyQuest,
		WarriorPerform,
	}
}
