/*
 * Wraps a priority switch of attack nodes. Decide makes a weighted random pick and casts the
 * result to an attack node.
 */
using System;
using UnityEngine;
using CommonDataClass;
using Coma.Data;
using Coma.Phases;
using Coma.Network;
using Coma.Utility;

namespace Coma.Game {
	[Serializable]
	public class ActorAttackSwitchNode : Phases.TreeNode {
		public Phases.TreePrioritySwitch attacks = new TreePrioritySwitch();

		public Coma.Phases.TreePrioritySwitch elements {
			get {
				return attacks;
			}
		}

		/// <summary>
		/// Returns null when the switch is missing, when the pick is null, or when the picked node
		/// is not an attack node.
		/// </summary>
		public ActorAttackNode Decide(SBRandom random) {
			return attacks != null? attacks.Decide(random) as ActorAttackNode : null;
		}
	}
}
