/*
 * Tracks a consumption-based reward event with the same flow as the charge event, using
 * detailConsume, consumePeri and rewardListConsume instead. setEventData drops ended settings and
 * calls refresh. refresh selects the event active at server UTC time and parses its detailConsume
 * array into reward tiers. setMyData loads the player's record separately. hasUnreceivedReward
 * reports true when some tier is reached by consumePeri and its key is absent from
 * rewardListConsume.
 */
using System;
using System.Collections.Generic;
using Coma.Network;
using CommonDataClass;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Coma
{
    namespace OutGame
    {
        namespace Event
        {
            /** 현물 소비 이벤트 */
            public class CashConsumeEvent
            {
                /// <summary>
                /// Filled only by setEventData; refresh chooses from it, so a future event becomes
                /// current without new server data once refresh runs inside its window.
                /// </summary>
                private List<DC_EVENT_PERICHARGECONSUME_SETTING> allEventList;          /** 이벤트 목록 (현재 및 미래 시점) */
                private DC_EVENT_PERICHARGECONSUME_SETTING currentEvent;                /** 현재 이벤트 (현재 시점에 맞는 이벤트) */
                /// <summary>
                /// The previous list is cleared in place before a new one is assigned, so
                /// references taken earlier through getDetailList become empty.
                /// </summary>
                private List<PeriChargeConsumeEventProperty> detailList;                /** 현재 이벤트에 설정된 현물 보상 정보 리스트 */
                private PeriChargeConsumeAcquireInfo myData;                            /** 내 참여 정보 */

                /** 생성자 */
                public CashConsumeEvent()
                {
                    allEventList = new List<DC_EVENT_PERICHARGECONSUME_SETTING>();
                    currentEvent = null;
                    detailList = new List<PeriChargeConsumeEventProperty>();
                    myData = null;
                }

                /** 이벤트 보유 여부 */
                public bool hasEvent
                {
                    get
                    {
                        return currentEvent != null;
                    }
                }

                /** 현재 이벤트 반환 */
                public DC_EVENT_PERICHARGECONSUME_SETTING getEvent()
                {
                    return currentEvent;
                }

                /** 현재 이벤트 현물 보상 정보 리스트 반환 */
                public List<PeriChargeConsumeEventProperty> getDetailList()
                {
                    return detailList;
                }

                /** 내 참여 정보 반환 */
                public PeriChargeConsumeAcquireInfo getMyData()
                {
                    return myData;
                }

                /** 이벤트 정보 설정, 대부분의 처리 */
                public void setEventData(JToken jt)
                {
                    // Clearing before the null check means a null token leaves no current event;
                    // myData is not changed.
                    allEventList.Clear();
                    currentEvent = null;
                    detailList.Clear();

                    if (jt == null)
                    {
                        return;
                    }

                    // Server UTC time is used, so the filter follows the server clock.
                    DateTime now = NetworkManager.Instance.ServerUtcNow;

                    /** key 값은 무시 */
                    var list = jt.ToObject<Dictionary<string, DC_EVENT_PERICHARGECONSUME_SETTING>>();
                    // Dictionary keys are discarded; an event ending exactly at now is kept here,
                    // but refresh, whose end bound is exclusive, never selects it.
                    foreach (var event_info in list.Values)
                    {
                        /** 종료 시각이 지난 이벤트는 포함하지 않음 */
                        if (event_info.endDate < now)
                        {
                            continue;
                        }

                        allEventList.Add(event_info);
                    }

                    // Runs after the list is rebuilt so the selection reflects the new settings.
                    refresh();
                }

                /** 이벤트 데이터들의 갱신
                    - 이벤트 여부를 판단
                    - 이벤트 상세 내역 갱신
                */
                public void refresh()
                {
                    DateTime currentTime = NetworkManager.Instance.ServerUtcNow;

                    // The first event in list order with startDate <= now < endDate is chosen.
                    // Example: with a window of 09:00 to 18:00, 18:00 itself no longer counts.
                    currentEvent = allEventList.Find(x => currentTime >= x.startDate && currentTime < x.endDate);

                    detailList.Clear();
                    if (hasEvent == true)
                    {
                        // detailConsume must be a JSON array string, or JArray.Parse throws.
                        JToken jt = JArray.Parse(currentEvent.detailConsume);
                        detailList = jt.ToObject<List<PeriChargeConsumeEventProperty>>();
                    }
                }

                /** 내 참여 내역 설정, 대부분의 처리
                    서버 정보 값이 null이거나 빈 문자열이면 내역이 없는 것으로 판단
                */
                public void setMyData(string serverPeriChargeConsume)
                {
                    // No record is stored as null, so isValid turns false.
                    if (string.IsNullOrEmpty(serverPeriChargeConsume) == true)
                    {
                        myData = null;
                    }
                    else
                    {
                        // Expects a JSON object string; invalid text throws from JObject.Parse.
                        JToken jt = JObject.Parse(serverPeriChargeConsume);
                        myData = jt.ToObject<PeriChargeConsumeAcquireInfo>();
                    }
                }

                /** 참여 여부 판단 */
                public bool isValid()
                {
                    // Guards the reward methods, which read myData without their own null check.
                    return currentEvent != null && myData != null;
                }

                /** 구매 보상 수령 여부 판단 */
                public bool isRewardReceived(int key)
                {
                    // Checks the key against rewardListConsume; calling this while myData is null
                    // throws.
                    return myData.rewardListConsume.Exists(x => x.key == key);
                }

                /** 미수령 보상 존재 여부 판단 */
                public bool hasUnreceivedReward()
                {
                    // A record whose event_id differs from the current event counts as having
                    // nothing pending.
                    if (isValid() == true && currentEvent.event_id == myData.event_id)
                    {
                        // Reparses detailConsume instead of using detailList.
                        List<PeriChargeConsumeEventProperty> event_buy_reward_data = JArray.Parse(currentEvent.detailConsume).ToObject<List<PeriChargeConsumeEventProperty>>();
                        if (event_buy_reward_data.Count > 0)
                        {
                            for (int i2 = 0, count2 = event_buy_reward_data.Count; i2 < count2; ++i2)
                            {
                                // Pending means unclaimed and consumePeri at or above
                                // conditionPeri. Example: consumePeri 200 with tiers 100
                                // (received) and 200 returns true on the 200 tier.
                                if (isRewardReceived(event_buy_reward_data[i2].key) == false
                                    && myData.consumePeri >= event_buy_reward_data[i2].conditionPeri)
                                {
                                    return true;
                                }
                            }
                        }
                    }

                    return false;
                }
            }
        }
    }
}
