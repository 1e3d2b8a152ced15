/*
 * Sends one CreateAmmo event per non-null location, with no target actor. Each ammo is placed at
 * the location offset by the center position and takes the location's rotation. Inputs are read
 * once when the coroutine starts, and the interval input paces the sends.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace Coma.Game.NodeTree.Logic
{
	[NodeCategory("Spawn")]
	[Serializable()]
	public class SpawnAmmos : TimeAction
	{
		[ValueInput(typeof(IValue<AmmoOrder>))]
		public NodeInput order;

		[ValueInput(typeof(IValue<Actor>))]
		public NodeInput owner;

		[ValueInput(typeof(IValue<Transform>))]
		[ValueInput(typeof(IValue<Actor>))]
		public NodeInput center;

		[ValueInput(typeof(IValue<Transform>))]
		[ValueInput(typeof(IValue<Actor>))]
		public NodeInput locations;

		[ValueInput(typeof(IValue<Number>))]
		public NodeInputNumber power;

		[ValueInput(typeof(IValue<Number>))]
		public NodeInputNumber interval;

		[ValueInput(typeof(IValue<Boolean>))]
		public NodeInputBool skill = true;

		public SpawnAmmos() { }

		#region [[ Node ]]

		void Awake()
		{
			RegisterNodeInput(order);
			RegisterNodeInput(owner);
			RegisterNodeInput(center);
			RegisterNodeInput(locations);
			RegisterNodeInput(power);
			RegisterNodeInput(interval);
			RegisterNodeInput(skill);
		}

		public override IEnumerator ExecuteEnumerator()
		{
			var o = order.ToValue<AmmoOrder>();
			var n = owner.ToValue<Actor>();
			var c = center.ToValue<Transform>();
			var l = locations.ToValues<Transform>();
			var p = power.value;
			var i = interval.value;
			var s = skill.value;

			if (o == null)
				yield break;

			for (int index = 0; index < l.Count; index++)
			{
				var location = l[index];
				if (location != null)
				{
					// The offsets add: a center at (10,0,5) and a location at (3,0,0) give
					// (13,0,5). Without a center, the location position is used as it is.
					var position = (c != null ? c.position : Vector3.zero) + location.position;
					var rotation = location.rotation;
					// The skill input only toggles the Skill flag; the other flags stay clear.
					var f = (s ? Power.Flags.Skill : Power.Flags.None);
					var info = new Coma.Game.Event.CreateAmmo(n, null, o, position, rotation, p, f);

					EventManager.Send(info, false);
				}

				// The wait follows each slot, so null locations still cost interval seconds each.
				if (i > 0)
					yield return new WaitForSeconds(i);
			}

			yield break;
		}
		#endregion
	}
}
