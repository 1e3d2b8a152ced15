/*
 * Weighted list of tree nodes. Get reads an entry by index, and Decide picks one at random in
 * proportion to each entry's rate.
 */
using System;
using UnityEngine;
using Coma.Utility;


namespace Coma.Phases
{
	[Serializable]
	public class TreePrioritySwitch
	{
		[Serializable]
		public class Element
		{
			public TreeNode node;
			/// <summary>
			/// Weight used by Decide. A rate of 0 or less removes the entry from the draw.
			/// </summary>
			public float rate = 1f;
		}
	
		public Element[] elements = new Element[0];

		public int Length {
			get { return elements.Length;}
		}

		public TreeNode this[int index] {
			get {
				return Get(index);
			}
		}

		public TreeNode Get(int index) {
			var element = 0 <= index && index < elements.Length? elements[index] : null;
			return element != null? element.node : null;
		}

		/// <summary>
		/// Sums the positive rates and draws a value from 0 up to that sum. It then walks the
		/// entries, subtracting each rate until the draw falls inside one. Example: with rates 1
		/// and 3 and a draw of 2.5, the first entry is skipped (leaving 1.5) and the second is
		/// picked. Null or non-positive entries never win.
		/// </summary>
		public TreeNode Decide(SBRandom random) {		
			var sum = 0f;

			for(int i = 0; i < elements.Length; ++i) {
				var element = elements[i];
				if(element != null && element.rate > 0) {
					sum += element.rate;
				}
			}

			TreeNode node = null;
			var rand = random.Range(0, sum);

			for(int i = 0; i < elements.Length; ++i) {
				var element = elements[i];

				if(element != null && element.rate > 0 && rand < element.rate) {
					node = element.node;
					break;
				}

				if(element != null && element.rate > 0) {
					rand -= element.rate; //기준 갱신
				}
			}

			return node;
		}
	}
}
