/*
 * Abstract tree node whose Success check lets a condition switch select it.
 */
using System;
using UnityEngine;


namespace Coma.Phases
{
	[Serializable]
	public abstract class ConditionNode : TreeNode
	{
		public abstract bool Success();
	}
}
