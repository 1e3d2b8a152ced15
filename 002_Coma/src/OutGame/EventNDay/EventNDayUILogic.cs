/*
 * Sends a reward claim for one event to the server. When the result arrives, it adds the dropped
 * items to the player's data and opens the acquisition popup. It then asks the event popup to
 * redraw and finally runs the optional callback.
 */
using System;
using System.Collections.Generic;
using CommonDataClass;
using Newtonsoft.Json.Linq;

namespace Coma.OutGame.EventNDay
{
    using Action = System.Action;
    using Data.Server;
    using Game;
    using Network;
    using Utility;

    public class EventNDayUILogic
    {
		public static void RequestEventServerOpenNdayRewardGet(long event_id, Action callback = null)
        {
			Action<JObject> onResult = delegate(JObject result) {

				Data.DataManager.Instance.AcquireReward(result["reward_drop_item"] as JArray);

                // 이 이벤트 ID 기반으로 획득 팝업용 보상 데이터 수집
                List<RewardData> dummy = null;

				// The popup's reward list comes from the local setting's reward string, and it
				// stays null if the event ID is not among the settings.
				DC_SERVER_OPEN_NDAY_EVENT_SETTING eventInfo = EventNDayGlobals.data.server_open_nday_settings.Find(x => x.event_id == event_id);

                if (eventInfo != null)
                {
                    dummy = SBBUIUtil.parseRewardString(eventInfo.reward); // reward_drop_item 이 없을 수 있으니 기존 데이터 기반 갱신
                }

				EventManager.Send(UILogicEvent.ItemAcquire_Open.createInstanceResourceAndDropItem(dummy, result["reward_drop_item"]));

                EventManager.Send(new UILogicEvent.EventNDay_Refresh());

				if (callback != null) {
					callback();
				}
			};


			NetworkManager.Instance.Request(
				CMMCMsgType.EventServerOpenNdayRewardGet,
				onResult,
				null,
				new object[] { event_id });
		}

    }
}
