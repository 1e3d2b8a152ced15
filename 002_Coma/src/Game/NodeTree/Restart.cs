/*
 * Looks up a Root on the same object and calls its Restart, reporting failure when none is
 * attached.
 */
using System;
using UnityEngine;

namespace Coma.Game.NodeTree
{
	[NodeConnect(NodeConnectType.Head)]
	[Serializable()]
	public class Restart : Control
	{
		public Restart() { }

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			var root = GetComponent<Root>();
			if (root == null)
				return false;

			root.Restart();

			return true;
		}
	}
}
