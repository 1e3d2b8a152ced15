/*
 * Tree node that pairs one attack action with an optional following attack node.
 */
using System;
using UnityEngine;
using CommonDataClass;
using Coma.Utility;

namespace Coma.Game
{
	[Serializable]
	public class ActorAttackNode : Phases.TreeNode
	{
		public ActorAttack action;
		public ActorAttackNode next;
	}
}
