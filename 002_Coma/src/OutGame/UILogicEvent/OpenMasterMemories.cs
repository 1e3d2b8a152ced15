using System.Collections.Generic;
using UnityEngine;
using CommonDataClass;
namespace Coma.OutGame.UILogicEvent
{
	/// <summary>
	/// 스토리 주인공 해금 팝업 소스 보내기용
	/// </summary>
	public struct OpenMasterMemories : EventData
	{
		/// <summary>
		/// 해금된 주인공들
		/// </summary>
		public List<DC_CHAR> masters;

		/// <summary>
		/// 해금된 부품들
		/// </summary>
		public List<DC_CHAR_PARTS> parts;

		/// <summary>
		/// 보상의 총획득량 표시
		/// </summary>
		public bool reserve;

		/// <summary>
		/// reserve comes first here, unlike the field order; callers must pass it first.
		/// </summary>
		public OpenMasterMemories(bool reserve, List<DC_CHAR> masters, List<DC_CHAR_PARTS> parts)
		{
			this.masters = masters;
			this.parts = parts;
			this.reserve = reserve;
		}
	}
}
