namespace Coma.Game
{
	/// <summary>
	/// A voice line: its clip, volume and delay.
	/// </summary>
	[System.Serializable]
	public class VfxOrder : ActorOrder
	{
		public VfxID source;
		public float volume = 1f;
		public float delay;
	}
}
