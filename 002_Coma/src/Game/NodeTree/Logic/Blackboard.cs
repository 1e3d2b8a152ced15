using System;

namespace Coma.Game.NodeTree.Logic
{
	/// <summary>
	/// A node that holds values for other nodes; UpdateBlackboard resets it and runs it again.
	/// </summary>
	[Serializable()]
	public class Blackboard : Node
	{
	}
}
