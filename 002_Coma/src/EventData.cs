namespace Coma
{
	/// <summary>
	/// Marks a type that EventManager carries; listeners are keyed by the event's type.
	/// </summary>
	public interface EventData
	{
	}

	/// <summary>
	/// Marks an event that LanManager relays to the other peers.
	/// </summary>
	public interface EventNeedsSync
	{
	}
}
