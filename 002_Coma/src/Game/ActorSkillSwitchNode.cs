/*
 * Wraps a priority switch of skill nodes and offers two ways to get one: by index, or by a
 * weighted random pick.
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
	public class ActorSkillSwitchNode : Phases.TreeNode {
		public Phases.TreePrioritySwitch skills = new TreePrioritySwitch();

		public Coma.Phases.TreePrioritySwitch elements {
			get {
				return skills;
			}
		}

		/// <summary>
		/// Returns null for an out-of-range index, an empty slot, or a node that is not a skill
		/// node.
		/// </summary>
		public ActorSkillNode Get(int index) {
			return skills != null? skills.Get(index) as ActorSkillNode : null;
		}
		
		public ActorSkillNode Decide(SBRandom random) {
			return skills != null? skills.Decide(random) as ActorSkillNode : null;
		}
	}
}
