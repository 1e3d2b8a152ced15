/*
 * Sends one CreateEffect event from the owner to each non-null target, paced by the interval
 * input. Inputs are read once at the start, and nothing is sent when no effect order is supplied.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace Coma.Game.NodeTree.Logic
{
	[NodeCategory("Create")]
	[Serializable()]
	public class CreateEffects : TimeAction
	{
		[ValueInput(typeof(IValue<EffectOrder>))]
		public NodeInput order;

		[ValueInput(typeof(IValue<Actor>))]
		public NodeInput owner;

		[ValueInput(typeof(IValue<Actor>))]
		public NodeInput targets;

		[ValueInput(typeof(IValue<Number>))]
		public NodeInputNumber interval;

		public CreateEffects() { }

		#region [[ Node ]]

		void Awake()
		{
			RegisterNodeInput(order);
			RegisterNodeInput(owner);
			RegisterNodeInput(targets);
			RegisterNodeInput(interval);
		}

		public override IEnumerator ExecuteEnumerator()
		{
			var o = order.ToValue<EffectOrder>();
			var n = owner.ToValue<Actor>();
			var t = targets.ToValues<Actor>();
			var i = interval.value;

			if (o == null)
				yield break;

			for (int index = 0; index < t.Count; index++)
			{
				var target = t[index];
				if (target != null)
					EventManager.Send(new Event.CreateEffect(n, target, o), false);

				// The delay also runs after null targets and after the last one, so two targets at
				// interval 1 hold the chain for 2 seconds.
				if (i > 0)
					yield return new WaitForSeconds(i);
			}
		}
		#endregion
	}
}
