using System.Collections.Generic;
using UnityEngine;

namespace Coma.OutGame.UILogicEvent
{
		/// <summary>
		/// SDK로부터 초대가능한 친구의 리스트를 응답받음
		/// </summary>
		public struct KakaoFriend_ResponseInvitableFriends : EventData
		{
				/// <summary>
				/// 친구 리스트
				/// </summary>
				public List<KakaoFriend> friends;
				
				/// <summary>
				/// 초대가능한 친구 리스트 총개수
				/// </summary>
				public int totalCount;

				/// <summary>
				/// 다음친구 불러오는 기능을 쓸 수 있는지의 여부
				/// </summary>
				public bool hasNext;

				/// <summary>
				/// Ctor
				/// </summary>
				public KakaoFriend_ResponseInvitableFriends(List<KakaoFriend> friends, int totalCount, bool hasNext)
				{
						// The list is shared, not copied, so later changes by the sender show
						// through.
						this.friends = friends;
						// totalCount can be larger than friends.Count when hasNext is true.
						this.totalCount = totalCount;
						this.hasNext = hasNext;
				}
		}
}
