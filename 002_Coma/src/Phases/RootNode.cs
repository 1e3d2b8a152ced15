/*
 * Abstract tree node whose subclasses name the node the tree starts from.
 */
using System;
using UnityEngine;


namespace Coma.Phases
{
	[Serializable]
	public abstract class RootNode : TreeNode
	{
		public abstract TreeNode root {get;}
	}
}
