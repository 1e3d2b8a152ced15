/*
 * Ordered list of condition nodes that picks a node by testing conditions in order.
 */
using System;
using UnityEngine;


namespace Coma.Phases
{
	[Serializable]
	public class TreeConditionSwitch
	{
		[Serializable]
		public class Element
		{
			public ConditionNode node;
		}
	
		public Element[] elements = new Element[0];

		public int length {
			get {
				return elements.Length;
			}
		}

		/// <summary>
		/// Tests entries in order and returns the first node whose Success is true. Null entries
		/// and nodes are skipped, and the result is null when none pass.
		/// </summary>
		public TreeNode Get() {
			if(elements == null) return null;

			for(int i = 0; i < elements.Length; ++i) {
				var element = elements[i];

				if(element == null) continue;
				if(element.node == null) continue;
				if(element.node.Success()) return element.node;				
			}

			return null;
		}


		/// <summary>
		/// Looks up a node by index without checking its condition. An out-of-range index gives
		/// null.
		/// </summary>
		public TreeNode Get(int index) {
			return 0 <= index && index < elements.Length? elements[index].node : null;
		}
	}
}
