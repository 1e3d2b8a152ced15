/*
 * Root node whose root property reports the linked first actor phase node.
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
	public class ActorPhaseRootNode : Phases.RootNode {
		public ActorPhaseNode next;

		public override TreeNode root {
			get {
				return next;
			}
		}
	}
}
