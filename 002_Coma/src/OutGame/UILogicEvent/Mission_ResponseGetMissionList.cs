using UnityEngine;
using Newtonsoft.Json.Linq;
using Coma.Data.Server;

namespace Coma.OutGame.UILogicEvent
{
	/// <summary>
	/// 미션 리스트 불러오기에 성공
	/// </summary>
	public struct Mission_ResponseGetMissionList : EventData
	{
		/// <summary>
		/// 서버로부터 받은 미션 정보
		/// </summary>
		public JToken mission_info;

		/// <summary>
		/// Ctor
		/// </summary>
		public Mission_ResponseGetMissionList(JToken mission_info)
		{
			// The raw JToken is kept unparsed, so each receiver must read its own fields.
			this.mission_info = mission_info;
		}
	}
}
