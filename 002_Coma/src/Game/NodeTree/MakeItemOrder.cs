/*
 * Keeps one ItemOrder made in Awake. Each execution points its prefab source at the Item component
 * of the prefab input; a null prefab makes Execute report failure.
 */
using System;
using UnityEngine;

namespace Coma.Game.NodeTree
{
	[NodeCategory("Item")]
	[Serializable()]
	public class MakeItemOrder : Decorator<ItemOrder>
	{
		[ValueInput(typeof(IValue<GameObject>))]
		public NodeInput prefab;

		public MakeItemOrder() { }

		#region [[ Node ]]

		void Awake()
		{
			m_value = new ItemOrder();

			RegisterNodeInput(prefab);
		}

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			var p = prefab.ToValue<GameObject>();
			if (p == null)
				return false;

			m_value.prefab.source = p.GetComponent<Item>();
			return true;
		}
		#endregion
	}
}
