using UnityEngine;

namespace Coma.OutGame.UILogicEvent
{
	/// <summary>
	/// 권을 선택할 때
	/// </summary>
	public struct SelectBook_RewardOpen : EventData
	{
		/// <summary>
		/// 권 ID
		/// </summary>
		public int bookID;

		/// <summary>
		/// Ctor
		/// </summary>
		public SelectBook_RewardOpen(int bookID)
		{
			this.bookID = bookID;
		}
	}
}
