using UnityEngine;

namespace Coma.OutGame.UILogicEvent
{
	/// <summary>
	/// 챕터 버튼을 눌렀을 때
	/// </summary>
	public struct SelectChapter_RewardOpen : EventData
	{
		/// <summary>
		/// 챕터 ID
		/// </summary>
		public int chapterID;

		/// <summary>
		/// Ctor
		/// </summary>
		public SelectChapter_RewardOpen(int chapterID)
		{
			this.chapterID = chapterID;
		}
	}
}
