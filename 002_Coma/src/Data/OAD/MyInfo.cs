/*
 * Holds the player's own OAD account state. setAccountOAD maps the server token into accountOAD
 * and then parses its JSON string fields: the current battle info, the battle history (to find
 * unclaimed rewards), the buy history handed to shopManager, and the owned cards and items,
 * indexed by ID. The query methods read these caches. receiveRewardIfPossible hands a copy of the
 * unclaimed list to rewardManager.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using CommonDataClass;
using Coma.OutGame.UILogicEvent;
using Coma.Utility;
using Coma.Network;

namespace Coma.Data.OAD
{
    public class MyInfo
    {
        DC_ACCOUNT_OAD accountOAD;
        AccountOadBattleInfo myBattleInfo;

        /// <summary>
        /// Both maps are keyed by ID and rebuilt on each update; for a duplicate ID, the last entry
        /// wins.
        /// </summary>
        System.Collections.Generic.Dictionary<int, AccountOadCard> ownedCardDic;
        System.Collections.Generic.Dictionary<int, AccountOadItem> ownedItemDic;

        System.Collections.Generic.List<AccountOadBattleInfo> unreceivedRewardBattleInfoList; // 아직 받지않은 보상 배틀정보들

        public MyInfo()
        {
            accountOAD = new DC_ACCOUNT_OAD();
            ownedCardDic = new Dictionary<int, AccountOadCard>();
            ownedItemDic = new Dictionary<int, AccountOadItem>();

            unreceivedRewardBattleInfoList = new List<AccountOadBattleInfo>();
        }

        public void setAccountOAD(JToken jt)
        {
            if (jt != null)
            {
                // Battle info is parsed first, because the later steps and getCurrentBattleKey
                // depend on accountOAD's string fields being filled.
                accountOAD.MappingFromDictionary(jt.ToObject<System.Collections.Generic.Dictionary<string, object>>());
                myBattleInfo = JObject.Parse(accountOAD.oadBattle).ToObject<AccountOadBattleInfo>();

                checkUnreceivedRewards();
                DataManager.Instance.oad.shopManager.setHistory(JArray.Parse(accountOAD.oadBuyHistory).ToObject<System.Collections.Generic.List<OadBuyHistory>>());
                updateOwnedCardAndItem();

                EventManager.Send(new OAD_MyInfoUpdated());
            }
        }

        /// <summary>
        /// Returns an empty string until battle info has been received.
        /// </summary>
        public string getCurrentBattleKey()
        {
            if (myBattleInfo == null)
                return string.Empty;

            return myBattleInfo.currentBattleKey;
        }

        void updateOwnedCardAndItem()
        {
            ownedCardDic.Clear();
            var tmp = JArray.Parse(accountOAD.oadCard).ToObject<List<AccountOadCard>>();
            tmp.ForEach((x) => {
                ownedCardDic[x.id] = x;
            });

            ownedItemDic.Clear();
            var tmp2 = JArray.Parse(accountOAD.oadItem).ToObject<List<AccountOadItem>>();
            tmp2.ForEach((x) => {
                ownedItemDic[x.id] = x;
            });
        }

        public bool hasCard(int id)
        {
            if (ownedCardDic.ContainsKey(id))
                return true;

            return false;
        }

        public AccountOadCard getOwnedCard(int id)
        {
            if (ownedCardDic.ContainsKey(id))
                return ownedCardDic[id];

            return null;
        }

        // 다음 레벨로 업그레이드 하기위해 필요한 카드수 반환
        public int getNextLevelCardCount(int id)
        {
            if (ownedCardDic.ContainsKey(id))
            {
                AccountOadCard card = ownedCardDic[id];

                OadCardTable cardTable = OadCardTable.Get(card.id);
                if (cardTable == null) 
                    return 0;

                // Looks up the upgrade row for the card's group at the next level; a level 3 card
                // needs the row with upgradeLevel 4. Returns 0 when the card is not owned, has no
                // table row, or has no next level.
                OadCardUpgrade cardUpgrade = OadCardUpgrade.Find((x) => { return x.groupID == cardTable.groupID && x.upgradeLevel == (card.level + 1); });
                if (cardUpgrade == null) // vs 최대 업그레이드에 도달했다
                    return 0;

                return cardUpgrade.needCard;
            }

            return 0;
        }

        public bool hasUnreceivedReward()
        {
            return unreceivedRewardBattleInfoList.Count > 0;
        }

        void checkUnreceivedRewards()
        {
            // The list is rebuilt from scratch on each update, so rewards claimed since the last
            // update drop out.
            unreceivedRewardBattleInfoList.Clear();

            if (accountOAD == null)
                return;
            
            List<AccountOadBattleInfo> battleInfoList = JArray.Parse(accountOAD.oadBattleInfoList).ToObject<List<AccountOadBattleInfo>>();
            if (battleInfoList == null || battleInfoList.Count == 0)
                return;

            // The window is [today minus prevDay, today) in account local time, so today's battles
            // are excluded. With prevDay 3 and today the 10th, battles on the 7th, 8th and 9th
            // count.
            int prevDay = (int)GlobalValueTable.Get(4004).valueNum;
            DateTime todayAccountTime = NetworkManager.Instance.AccountLocalTime.Date;
            DateTime limitAccountTime = NetworkManager.Instance.AccountLocalTime.Date.AddDays(-prevDay);

            for (int i = 0, cnt = battleInfoList.Count; i < cnt; i++)
            {
                var battleInfo = battleInfoList[i];
                if (!battleInfo.isRewardGet && 
                    battleInfo.isAttack) 
                {
                    // 보상받지 않았고, 공격을 했다면 어카운트 로컬 시간을 기준으로 prevDay일 이내의 배틀정보를 리스트에 넣는다
                    // [limitAccount ~ todayAccount) 영역내에 포함되는지 확인

                    DateTime battleAccountLocalTime = NetworkManager.Instance.ConvertUTCTimeToAccountLocalTime(battleInfo.regDate);
                    if (limitAccountTime <= battleAccountLocalTime && battleAccountLocalTime < todayAccountTime)
                        unreceivedRewardBattleInfoList.Add(battleInfo);
                }
            }
        }

        public void receiveRewardIfPossible()
        {
            if (!hasUnreceivedReward())
                return;

            // A converted copy is passed, so the reward manager's list is separate from this one.
            List<AccountOadBattleInfo> receivedBattleInfo = JsonUtil.ToJArray(unreceivedRewardBattleInfoList).ToObject<List<AccountOadBattleInfo>>();
            DataManager.Instance.oad.rewardManager.startRewardReceive(receivedBattleInfo);
        }
        
        public bool isAvailableHealingArea()
        {
            // True only when the item under this key is owned and the server's UTC time is before
            // its expireDate.
            if (ownedItemDic.ContainsKey(101))
                return NetworkManager.Instance.ServerUtcNow < ownedItemDic[101].expireDate;

            return false;
        }

        public DateTime getItemExpireDate(OadItemType itemType)
        {
            if (ownedItemDic.ContainsKey((int)itemType))
                return ownedItemDic[(int)itemType].expireDate;

            // Returns DateTime.MinValue when the item is not owned.
            return DateTime.MinValue;
        }

        public int getScore()
        {
            if (myBattleInfo == null)
                return 0;

            return myBattleInfo.elo;
        }
        
        public float getDefenseRatio()
        {
            if (myBattleInfo == null)
                return 0f;

            if (myBattleInfo.defenceTotalCount <= 0)
                return 0f;

            // The ratio is wins over total; for example, 7 wins out of 10 gives 0.7. A total of
            // zero or less returns 0.
            return (float)myBattleInfo.defenceWinCount / myBattleInfo.defenceTotalCount;
        }

        /// <summary>
        /// Returns a converted copy, so callers cannot change the cached account data.
        /// </summary>
        public DC_ACCOUNT_OAD cloneAccountOAD()
        {
            return JsonUtil.ToJObject(accountOAD).ToObject<DC_ACCOUNT_OAD>();
        }
    }
}
