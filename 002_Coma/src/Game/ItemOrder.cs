namespace Coma.Game
{
	/// <summary>
	/// What to spawn for an item: the item prefab.
	/// </summary>
	[System.Serializable]
	public class ItemOrder : ActorOrder
	{
		[System.Serializable]
		public class Prefab
		{
			public Item source;
		}

		public Prefab prefab = new Prefab();
	}
}
