namespace Coma.Game
{
	/// <summary>
	/// The master slots of a player: the account's own team first, then the support slot.
	/// </summary>
	public static class UserMaster
	{
		public enum SlotIndex
		{
			Support = 3,
		}
	}
}
