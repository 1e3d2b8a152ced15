/*
 * An empty abstract Branch base, marked as a head connection and shared by the switch nodes.
 */
using System;

namespace Coma.Game.NodeTree.Logic
{
	[NodeConnect(NodeConnectType.Head)]
	[Serializable()]
	public abstract class Selector : Branch
	{
	}
}
