/*
 * Sends one CreateAmmo event per non-null target actor, paced by the interval input. Every input
 * is read once when the coroutine starts, so later input changes do not affect a run in progress.
 * The owner's position and rotation become the spawn pose, with origin and identity used when
 * there is no owner.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace Coma.Game.NodeTree.Logic
{
	[NodeCategory("Create")]
	[Serializable()]
	public class CreateAmmos : TimeAction
	{
		[ValueInput(typeof(IValue<AmmoOrder>))]
		public NodeInput order;

		[ValueInput(typeof(IValue<Actor>))]
		public NodeInput owner;

		[ValueInput(typeof(IValue<Actor>))]
		public NodeInput targets;

		[ValueInput(typeof(IValue<Number>))]
		public NodeInputNumber power;

		[ValueInput(typeof(IValue<Number>))]
		public NodeInputNumber interval;

		[ValueInput(typeof(IValue<Boolean>))]
		public NodeInputBool skill = true;

		public CreateAmmos() { }

		#region [[ Node ]]

		void Awake()
		{
			RegisterNodeInput(order);
			RegisterNodeInput(owner);
			RegisterNodeInput(targets);
			RegisterNodeInput(power);
			RegisterNodeInput(interval);
			RegisterNodeInput(skill);
		}

		public override IEnumerator ExecuteEnumerator()
		{
			var o = order.ToValue<AmmoOrder>();
			var n = owner.ToValue<Actor>();
			var t = targets.ToValues<Actor>();
			var p = power.value;
			var i = interval.value;
			var s = skill.value;

			// Without an order nothing is sent and the coroutine ends at once.
			if (o == null)
				yield break;

			for (int index = 0; index < t.Count; index++)
			{
				var target = t[index];
				if (target != null)
				{
					var position = n != null ? n.position : Vector3.zero;
					var rotation = n != null ? n.rotation : Quaternion.identity;
					// Only the Skill flag is ever set here.
					var f = (s ? Power.Flags.Skill : Power.Flags.None);
					var info = new Coma.Game.Event.CreateAmmo(n, target, o, position, rotation, p, f);

					EventManager.Send(info, false);
				}

				// The wait follows every slot, null targets and the last one included, so three
				// targets at 0.5 take 1.5 seconds. Zero or negative sends all in one frame.
				if (i > 0)
					yield return new WaitForSeconds(i);
			}
		}
		#endregion
	}
}
