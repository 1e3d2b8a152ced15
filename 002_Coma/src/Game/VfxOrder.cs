namespace Coma.Game
{
	/// <summary>
	/// A voice line of an actor: the clip, its volume and how long after the cue it plays.
	/// </summary>
	[System.Serializable]
	public class VfxOrder : ActorOrder
	{
		public VfxID source;
		public float volume = 1f;
		public float delay;
	}
}
