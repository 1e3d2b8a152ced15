namespace Coma.Game
{
	/// <summary>
	/// Skill slots of the player's side: the four skills of a master count from 0, and the core's
	/// skill comes after them.
	/// </summary>
	public static class SkillIndex
	{
		public const int Core = 4;
	}
}
