/*
 * Tree node for one actor phase: an id, the attack and skill choosers, and a condition switch of
 * transitions.
 */
using UnityEngine;
using CommonDataClass;
using Coma.Data;
using Coma.Phases;
using Coma.Network;
using Coma.Utility;

namespace Coma.Game {
	public class ActorPhaseNode : Phases.TreeNode {
		public string id;
		public ActorAttackSwitchNode attacks;
		public ActorSkillSwitchNode skills;
		public Phases.TreeConditionSwitch transitions = new TreeConditionSwitch();
	}
}
