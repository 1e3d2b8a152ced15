using UnityEngine;

namespace Coma.OutGame.UILogicEvent
{
	/// <summary>
	/// 강화할 대상을 선택
	/// </summary>
	public struct ItemCompare_Enhance : EventData
	{
		/// <summary>
		/// Item uid chosen for enhancing.
		/// </summary>
		public long uid;

		/// <summary>
		/// Ctor
		/// </summary>
		public ItemCompare_Enhance(long uid)
		{
			this.uid = uid;
		}
	}
}
