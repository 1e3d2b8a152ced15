using UnityEngine;

namespace Coma.OutGame.UILogicEvent
{
		/// <summary>
		/// SDK로부터 초대메세지의 전송 결과를 응답받음
		/// </summary>
		public struct KakaoFriend_ResponseSendInviteMessage : EventData
		{
				/// <summary>
				/// 성공 여부
				/// </summary>
				public bool result;

				/// <summary>
				/// 초대 실패시, failure codes 리스트의 사전정의된 오류 코드
				/// </summary>
				public int errorCode;

				/// <summary>
				/// Ctor
				/// </summary>
				public KakaoFriend_ResponseSendInviteMessage(bool result, int errorCode)
				{
						// errorCode only has meaning when result is false.
						this.result = result;
						this.errorCode = errorCode;
				}
		}
}
