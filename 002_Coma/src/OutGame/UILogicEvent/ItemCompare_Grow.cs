using UnityEngine;

namespace Coma.OutGame.UILogicEvent
{
	/// <summary>
	/// 각인할 대상을 선택
	/// </summary>
	public struct ItemCompare_Grow : EventData
	{
		/// <summary>
		/// Item uid chosen for engraving.
		/// </summary>
		public long uid;

		/// <summary>
		/// Ctor
		/// </summary>
		public ItemCompare_Grow(long uid)
		{
			this.uid = uid;
		}
	}
}
