using UnityEngine;

namespace Coma.OutGame.UILogicEvent
{
	/// <summary>
	/// 상점구매
	/// </summary>
	public struct ArenaRank_StoreBuyOpen : EventData
	{
		/// <summary>
		/// 구매할 상품 정보
		/// </summary>
		public Data.Shop data;

		/// <summary>
		/// Ctor
		/// </summary>
		public ArenaRank_StoreBuyOpen(Data.Shop data)
		{
			// Data.Shop is passed by reference as given; null is not rejected here.
			this.data = data;
		}
	}
}
