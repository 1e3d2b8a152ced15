using UnityEngine;

namespace Coma.OutGame.UILogicEvent
{
	/// <summary>
	/// 판매할 대상을 선택
	/// </summary>
	public struct ItemCompare_Sell : EventData
	{
		/// <summary>
		/// Item uid chosen for selling.
		/// </summary>
		public long uid;

		/// <summary>
		/// Ctor
		/// </summary>
		public ItemCompare_Sell(long uid)
		{
			this.uid = uid;
		}
	}
}
