/*
 * Tree node that carries a single skill action for an actor.
 */
using System;
using UnityEngine;
using CommonDataClass;
using Coma.Network;
using Coma.Utility;

namespace Coma.Game {
	[Serializable]
	public class ActorSkillNode : Phases.TreeNode {
		public ActorSkill action;
	}
}
