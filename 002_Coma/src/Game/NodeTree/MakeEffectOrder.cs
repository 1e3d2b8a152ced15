/*
 * Keeps one EffectOrder made in Awake. Each execution points its prefab source at the Effect
 * component of the prefab input; a null prefab makes Execute report failure.
 */
using System;
using UnityEngine;

namespace Coma.Game.NodeTree
{
	[NodeCategory("Effect")]
	[Serializable()]
	public class MakeEffectOrder : Decorator<EffectOrder>
	{
		[ValueInput(typeof(IValue<GameObject>))]
		public NodeInput prefab;

		public MakeEffectOrder() { }

		#region [[ Node ]]

		void Awake()
		{
			m_value = new EffectOrder();

			RegisterNodeInput(prefab);
		}

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			var p = prefab.ToValue<GameObject>();
			if (p == null)
				return false;

			m_value.prefab.source = p.GetComponent<Effect>();
			return true;
		}
		#endregion
	}
}
