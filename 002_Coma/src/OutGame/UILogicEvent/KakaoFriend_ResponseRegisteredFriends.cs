using System.Collections.Generic;
using UnityEngine;

namespace Coma.OutGame.UILogicEvent
{
		/// <summary>
		/// SDK로부터 가입된 친구(AppFriend)의 리스트를 응답받음
		/// </summary>
		public struct KakaoFriend_ResponseRegisteredFriends : EventData
		{
				/// <summary>
				/// 친구 리스트(SBB아이디로 응답이 온 직후, 짧은시간내 3,4개의 그룹으로 응답이 나뉘어 들어온다. 
				/// 따라서 이 이벤트를 받은 쪽에서 완성된 리스트를 만들어서 따로 처리해주어야한다.)
				/// </summary>
				public List<KakaoFriend> friends;

				/// <summary>
				/// 친구 리스트 총개수
				/// </summary>
				public int totalCount;

				/// <summary>
				/// 다음친구 불러오는 기능을 쓸 수 있는지의 여부
				/// </summary>
				public bool hasNext;

				/// <summary>
				/// Ctor
				/// </summary>
				public KakaoFriend_ResponseRegisteredFriends(List<KakaoFriend> friends, int totalCount, bool hasNext)
				{
						// The list is shared, not copied; each event may hold only one partial
						// group, so receivers must merge.
						this.friends = friends;
						// totalCount is the full total, which can exceed friends.Count for a
						// partial group.
						this.totalCount = totalCount;
						this.hasNext = hasNext;
				}
		}
}
