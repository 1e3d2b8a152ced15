using UnityEngine;
using System;

namespace Coma.OutGame.WarriorPerform
{
    public class SendData
    {
		/// <summary>
		/// 0 means no friend.
		/// </summary>
		public long friendID;				// 마스터를 빌려준 친구의 uid
		/// <summary>
		/// -1 means locked, 0 means none.
		/// </summary>
		public int masterID;				// 보낸 마스터
		public int type;
		/// <summary>
		/// Time the character left.
		/// </summary>
		public DateTime sendTime;			// 결판내기를 떠난 시간
		public WarriorPerformSlotStatus status;
    }
}
