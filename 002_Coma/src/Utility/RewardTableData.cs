/*
 * Pairs an integer reward type with a count; both are stored unchecked.
 */
using CommonDataClass;
using UnityEngine;

namespace Coma.Utility {
	public class RewardTableData {
		public int type;
		public int num;

		public RewardTableData( int type, int num ) {
			this.type		= type;
			this.num		= num;
		}
	}
}
