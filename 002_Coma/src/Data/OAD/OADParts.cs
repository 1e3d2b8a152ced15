/*
 * Keeps the client-side state for the OAD mode in five independent managers: a battle flag and
 * timer, a queue for claiming battle rewards, shop goods filtering, battle logs and rankings, and
 * a cached ranking-reward list. Reward receiving is an asynchronous chain. startRewardReceive
 * takes battle records one at a time and asks the server for the ranking and then the reward for
 * each. When the queue is empty it sends one event with the collected results. isProcessing stays
 * true until showItemAcquire shows the merged totals and resets the run. History and RewardInfo
 * take parsed server responses and raise change events for the UI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CommonDataClass;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Coma.Utility;
using Coma.Data.Server;
using Coma.Data;
using Coma.OutGame.UILogicEvent;
using Coma.OutGame.Friend;

namespace Coma.Data.OAD
{
    /// <summary>
    /// ゲームの状態を管理
    /// </summary>
    public class GameManager
    {
        /// <summary>
        /// True between a successful startBattle and endBattle, and used as the guard against
        /// starting or ending twice.
        /// </summary>
        public bool playing { get; private set; }
        public bool isTestMode { get; private set; }

        /// <summary>
        /// Set only by setStartTime. startBattle and endBattle never reset it, so getPlayTime
        /// counts from the last setStartTime call, or from game time zero if there was none.
        /// </summary>
        float startTime = default(float);

        public GameManager()
        {
            this.playing = false;
            this.isTestMode = false;
        }

        /// <summary>
        /// Returns false and changes nothing if a battle is already running. Otherwise it marks the
        /// battle as playing and records the test flag.
        /// </summary>
        public bool startBattle(bool isTestMode = false)
        {
            if (this.playing == true)
            {
                return false;
            }

            this.playing = true;
            this.isTestMode = isTestMode;

            return true;
        }

        /// <summary>
        /// Returns false if no battle is running. With needUnlock the matching manager's target
        /// user is unlocked before the flags are cleared.
        /// </summary>
        public bool endBattle(bool needUnlock)
        {
            if (this.playing == false)
            {
                return false;
            }

            if (needUnlock == true)
            {
                Singleton<DataManager>.Instance.oad.matchingManager.unlockMatchingTargetUser();
            }

            this.playing = false;
            this.isTestMode = false;

            return true;
        }

        /// <summary>
        /// 再戦時に再設定
        /// </summary>
        public void setStartTime()
        {
            // Ignored outside a battle, so a call before startBattle leaves the old start time in
            // place.
            if (this.playing == false)
            {
                return;
            }

            this.startTime = Time.time;
        }

        public int getPlayTime()
        {
            if (this.playing == false)
            {
                return 0;
            }

            // Whole seconds, truncated: with Time.time 125.7 and startTime 10.2 this returns 115.
            return (int)(Time.time - this.startTime);
        }
    }

    /// <summary>
    /// OAD被報酬受け取りデータ管理
    /// </summary>
    public class RewardManager
    {
        /// <summary>
        /// One entry per battle whose reward was claimed: time comes from the battle record,
        /// ranking from step1 and the two lists from step2.
        /// </summary>
        public class RewardData
        {
            public DateTime time;
            public List<Coma.Data.Server.RewardData> rewardDataList;
            public List<Coma.Data.Server.RewardDropItem> rewardDropItemList;
            public long ranking = -1;
        }
        /// <summary>
        /// Set by startRewardReceive and cleared only in endRewardReceive, so a new run is ignored
        /// until the current one is reset.
        /// </summary>
        private bool isProcessing;
        /// <summary>
        /// The caller's list itself. requestNextReward consumes it from the front, so the caller
        /// sees it shrink as the run proceeds.
        /// </summary>
        private List<AccountOadBattleInfo> list;
        private AccountOadBattleInfo currentBattleInfo;
        private RewardData currentRrewardData;
        private List<RewardData> rewardDataList;
        /// <summary>
        /// Totals merged across all claimed battles; showItemAcquire shows them.
        /// </summary>
        private List<Coma.Data.Server.RewardData> totalRewardDataList;
        private List<Coma.Data.Server.RewardDropItem> totalRewardDropItemList;

        public RewardManager()
        {
            this.isProcessing = false;
            this.rewardDataList = new List<RewardData>();
            this.totalRewardDataList = new List<Coma.Data.Server.RewardData>();
            this.totalRewardDropItemList = new List<Coma.Data.Server.RewardDropItem>();
        }

        /// <summary>
        /// Does nothing if a run is underway or the list is null or empty. Otherwise it clears
        /// leftovers from an earlier run before starting the chain.
        /// </summary>
        public void startRewardReceive(List<AccountOadBattleInfo> list)
        {
            if (this.isProcessing == true)
            {
                return;
            }
            if (list == null || list.Count == 0)
            {
                return;
            }
            this.isProcessing = true;
            this.list = list;

            this.rewardDataList.Clear();
            this.currentBattleInfo = null;
            this.currentRrewardData = null;
            this.totalRewardDataList.Clear();
            this.totalRewardDropItemList.Clear();

            // Starts the chain; every success or error callback below calls requestNextReward
            // again until the list is empty.
            this.requestNextReward();
        }

        private void endRewardReceive()
        {
            if (this.isProcessing == false)
            {
                return;
            }

            this.list = null;
            this.rewardDataList.Clear();
            this.currentBattleInfo = null;
            this.currentRrewardData = null;
            this.totalRewardDataList.Clear();
            this.totalRewardDropItemList.Clear();
            this.isProcessing = false;
        }

        /// <summary>
        /// Takes the oldest remaining battle record and starts a fresh result for it. An empty list
        /// ends the chain.
        /// </summary>
        private void requestNextReward()
        {
            if (this.list.Count == 0)
            {
                allRewardsReceiveCompleted();
                return;
            }

            this.currentBattleInfo = this.list[0];
            this.list.RemoveAt(0);
            this.currentRrewardData = new RewardData();
            this.currentRrewardData.time = this.currentBattleInfo.regDate;

            step1_requestRanking();
        }

        private void step1_requestRanking()
        {
            Action<JObject> onReceived = (result) =>
            {
                long ranking;
                // A myRank of -1, or a value that won't parse, skips this battle without
                // requesting its reward.
                if (long.TryParse(result["myRank"].ToString(), out ranking) == true && ranking != -1)
                {
                    this.currentRrewardData.ranking = ranking;
                    this.step2_requestReward();
                }
                else
                {
                    this.requestNextReward();
                }
            };
            // A failed request skips only this battle, so one network error doesn't stall the rest
            // of the queue.
            System.Action onError = () =>
            {
                this.requestNextReward();
            };
            Singleton<Coma.Network.NetworkManager>.Instance.oad.Request_OadRankingRequest(this.currentBattleInfo.currentBattleKey, onReceived, onError);
        }

        private void step2_requestReward()
        {
            Action<JObject> onReceived = (result) =>
            {
                // Applies the returned OAD account data and grants the dropped items, then parses
                // the same response into lists for display.
                Singleton<DataManager>.Instance.oad.myInfo.setAccountOAD(result["dc_account_oad"]);
                Singleton<DataManager>.Instance.AcquireReward(result["reward_drop_item"] as JArray);
                SBBUIUtil.parseRewardsData(result, out this.currentRrewardData.rewardDataList, out this.currentRrewardData.rewardDropItemList, 0, 1);

                // Only battles whose reward request succeeded reach rewardDataList.
                this.rewardDataList.Add(this.currentRrewardData);
                this.requestNextReward();
            };
            System.Action onError = () =>
            {
                this.requestNextReward();
            };
            Singleton<Coma.Network.NetworkManager>.Instance.oad.Request_OadRewardGet(this.currentBattleInfo.currentBattleKey, onReceived, onError);
        }

        /// <summary>
        /// With nothing claimed the run is reset at once and no event is sent. Otherwise the totals
        /// are merged and the event is sent, and the run stays open for showItemAcquire.
        /// </summary>
        private void allRewardsReceiveCompleted()
        {
            if (this.rewardDataList.Count == 0)
            {
                endRewardReceive();
                return;
            }

            this.mergeRewardData();
            EventManager.Send(new OAD_OpenRewardReceive(this.rewardDataList));
        }

        private void mergeRewardData()
        {
            this.rewardDataList.ForEach((x) =>
            {
                addRewardData(x.rewardDataList);
                addRewardDropItem(x.rewardDropItemList);
            });
        }

        /// <summary>
        /// Sums resources by resourceType. Entries of type A with 100 and 50 become one total entry
        /// with 150. The first occurrence is copied into a new object, so the per-battle entries
        /// are not changed.
        /// </summary>
        private void addRewardData(List<Coma.Data.Server.RewardData> rewardDataList)
        {
            if (rewardDataList == null || rewardDataList.Count == 0)
            {
                return;
            }
            rewardDataList.ForEach((x) =>
            {
                var rewardData = this.totalRewardDataList.Find((y) =>
                {
                    return y.resourceType == x.resourceType;
                });
                if (rewardData == null)
                {
                    rewardData = new Coma.Data.Server.RewardData();
                    rewardData.resourceType = x.resourceType;
                    rewardData.resourceNum = x.resourceNum;
                    rewardData.itemAmount = 0;
                    this.totalRewardDataList.Add(rewardData);
                }
                else
                {
                    rewardData.resourceNum += x.resourceNum;
                }
            });
        }

        /// <summary>
        /// Drop items are copied one by one and not merged, so the same item from two battles
        /// appears twice in the totals.
        /// </summary>
        private void addRewardDropItem(List<Coma.Data.Server.RewardDropItem> rewardDropItemList)
        {
            if (rewardDropItemList == null || rewardDropItemList.Count == 0)
            {
                return;
            }
            rewardDropItemList.ForEach((x) =>
            {
                var dropItemData = new Coma.Data.Server.RewardDropItem();
                dropItemData.item_uid = x.item_uid;
                dropItemData.item_sid = x.item_sid;
                dropItemData.item_amt = x.item_amt;
                this.totalRewardDropItemList.Add(dropItemData);
            });
        }

        /// <summary>
        /// Only acts during a run. It sends the merged totals only if there is at least one
        /// resource or drop item, then ends the run in either case.
        /// </summary>
        public void showItemAcquire()
        {
            if (this.isProcessing == false)
            {
                return;
            }
            if (this.totalRewardDataList.Count > 0 || this.totalRewardDropItemList.Count > 0)
            {
                EventManager.Send(new ItemAcquire_Open()
                {
                    dataType = ItemAcquire_Open.DataType.ResourceAndDropItem,
                    reward = totalRewardDataList.Clone(),
                    reward_drop_item = totalRewardDropItemList.Clone()
                });
            }
            this.endRewardReceive();
        }
    }

    /// <summary>
    /// OADショップの管理
    /// </summary>
    public class ShopManager
    {
        private DC_ACCOUNT_OAD_SHOP accountOADShop;
        private List<OadBuyHistory> oadBuyHistoryList;
        /// <summary>
        /// Used as a set of card IDs parsed from shopRandomOadCard; the stored value is always 1.
        /// </summary>
        private Dictionary<int, int> availableCardIDDic; //ランダム種別

        public ShopManager()
        {
            this.accountOADShop = new DC_ACCOUNT_OAD_SHOP();
            this.availableCardIDDic = new Dictionary<int, int>();
        }

        public void setAccountOADShop(JToken jt)
        {
            if (jt != null)
            {
                this.accountOADShop.MappingFromDictionary(jt.ToObject<Dictionary<string, object>>());
            }
        }

        public void setHistory(List<OadBuyHistory> list)
        {
            this.oadBuyHistoryList = list;
        }

        /// <summary>
        /// If the shop record is from today, the card set is rebuilt from local data and the
        /// callback runs synchronously. Otherwise both happen only after the server's card-list
        /// reply.
        /// </summary>
        public void refreshShopGoods(System.Action callback)
        {
            if (SBBUIUtil.IsInToday(this.accountOADShop.regDate))
            {
                this.refreshAvailableCardList();
                callback();
                return;
            }

            //取得できるカードを更新
            System.Action onCardListRefresh = () =>
            {
                this.refreshAvailableCardList();
                callback();
            };
            Singleton<Coma.Network.NetworkManager>.Instance.oad.Request_ShopOadCardList(onCardListRefresh);
        }

        /// <summary>
        /// Cleared first so cards from an earlier list don't linger. Array entries that aren't
        /// integers are skipped.
        /// </summary>
        private void refreshAvailableCardList()
        {
            this.availableCardIDDic.Clear();
            if (string.IsNullOrEmpty(this.accountOADShop.shopRandomOadCard) == false)
            {
                var list = JArray.Parse(this.accountOADShop.shopRandomOadCard);
                if (list != null && list.Count > 0)
                {
                    int cardID;
                    for (int i = 0, max = list.Count; i < max; i++)
                    {
                        if (int.TryParse(list[i].ToString(), out cardID) == true)
                        {
                            this.availableCardIDDic[cardID] = 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps only master rows with shopID 8. Rows with paramType01 500 are shown only if their
        /// paramNum01 is in the card set. Other rows are shown when accountCnt is 0 or below, or
        /// when the lifetime purchase count is under accountCnt; with accountCnt 3, two purchases
        /// show the row and three hide it.
        /// </summary>
        public List<Shop> getAvailableShopGoods()
        {
            return Shop.FindAll((x) =>
            {
                if(x.shopID != 8)
                {
                    return false;
                }

                if (x.paramType01 == 500)
                {
                    //カードランダム
                    if (this.availableCardIDDic.ContainsKey(x.paramNum01) == true)
                    {
                        return true;
                    }
                }
                else
                {
                    if (x.accountCnt > 0)
                    {
                        // false counts the purchase regardless of its date.
                        if (this.getGoodsBuyCount(x.ID, false) < x.accountCnt)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
                return false;
            });
        }

        /// <summary>
        /// Uses the first history entry with a matching id. With todayCheck its count applies only
        /// if buyDate is today, otherwise 0. A null or empty history gives 0.
        /// </summary>
        public int getGoodsBuyCount(int goodsID, bool todayCheck=true)
        {
            int count = 0;
            if (this.oadBuyHistoryList != null && this.oadBuyHistoryList.Count > 0)
            {
                var history = this.oadBuyHistoryList.Find((x) =>
                {
                    return x.id == goodsID;
                });
                if (history != null)
                {
                    if (todayCheck == true)
                    {
                        if (SBBUIUtil.IsInToday(history.buyDate) == true)
                        {
                            count = history.count;
                        }
                    }
                    else
                    {
                        count = history.count;
                    }
                }
            }
            return count;
        }
    }

    /// <summary>
    /// OAD履歴データ管理
    /// </summary>
    public class History
    {
        private List<DC_ACCOUNT_OAD_LOG> defenseLogList;
        private List<DC_ACCOUNT_OAD_LOG> offenseLogList;
        private List<OadRakingInfo> rankingInfoList;
        /// <summary>
        /// -1 until setRanking finds a rank.
        /// </summary>
        private long _myRanking = -1;
        /// <summary>
        /// Maps auid to a tie-aware rank and is rebuilt on every setRanking.
        /// </summary>
        private Dictionary<long, int> actualRankingDic;

        public long myRanking { get { return _myRanking; } }
        public int defenseLogCount { get { return this.defenseLogList == null ? 0 : this.defenseLogList.Count; } }
        public int offenseLogCount { get { return this.offenseLogList == null ? 0 : this.offenseLogList.Count; } }
        public int rankingInfoCount { get { return this.rankingInfoList == null ? 0 : this.rankingInfoList.Count; } }

        public History() { }

        /// <summary>
        /// Returns null for an out-of-range index, or when no log was received.
        /// </summary>
        public DC_ACCOUNT_OAD_LOG getDefenseLogAt(int index)
        {
            if (index < 0 || index >= this.defenseLogCount)
            {
                return null;
            }

            return this.defenseLogList[index];
        }

        public OadRakingInfo getRankingInfoAt(int index)
        {
            if (index < 0 || index >= this.rankingInfoCount)
            {
                return null;
            }

            return this.rankingInfoList[index];
        }

        public DC_ACCOUNT_OAD_LOG getOffenseLogAt(int index)
        {
            if (index < 0 || index >= this.offenseLogCount)
            {
                return null;
            }

            return this.offenseLogList[index];
        }

        /// <summary>
        /// A missing key leaves that log null, so its count is 0. Entries that fail IsInTodayOAD
        /// are dropped before the list is stored. The "sa" data is handed to FriendGlobals before
        /// the change event is sent.
        /// </summary>
        public void setLog(JObject result)
        {
            List<DC_ACCOUNT_OAD_LOG> defenseLogList = null;
            if (result["dc_account_oad_log_arr_defence"] != null)
            {
                defenseLogList = result["dc_account_oad_log_arr_defence"].ToObject<List<DC_ACCOUNT_OAD_LOG>>();

                //ゴミデータ対策として、最新データ以外は外してしまう
                defenseLogList.RemoveAll((x) =>
                {
                    return SBBUIUtil.IsInTodayOAD(x.regDate) == false;
                });
            }
            this.defenseLogList = defenseLogList;

            List<DC_ACCOUNT_OAD_LOG> offenseLogList = null;
            if (result["dc_account_oad_log_arr_attack"] != null)
            {
                offenseLogList = result["dc_account_oad_log_arr_attack"].ToObject<List<DC_ACCOUNT_OAD_LOG>>();

                //ゴミデータ対策として、最新データ以外は外してしまう
                offenseLogList.RemoveAll((x) =>
                {
                    return SBBUIUtil.IsInTodayOAD(x.regDate) == false;
                });
            }
            this.offenseLogList = offenseLogList;

            //マイページ用のデータ取得
            FriendGlobals.setSimpleAccountList(result["sa"]);

            EventManager.Send(new OAD_LogDataChanged());
        }

        /// <summary>
        /// A missing rankInfoList clears the stored list, so the rank map ends up empty.
        /// </summary>
        public void setRanking(JObject result)
        {
            //ランキング情報
            List<OadRakingInfo> rankingInfoList = null;
            if (result["rankInfoList"] != null)
            {
                rankingInfoList = JArray.Parse(result["rankInfoList"].ToString()).ToObject<List<OadRakingInfo>>();
            }
            this.rankingInfoList = rankingInfoList;

            //実質的なランキング番号を更新
            this.updateActualRanking();

            //マイページ用のデータ取得
            FriendGlobals.setSimpleAccountList(result["sa"]);

            //マイランキングは実ランクを参照し、なければ報告値を代用する
            long ranking = this.getActualRanking(Singleton<DataManager>.Instance.accountInfo.uid);
            // 0 means the account's uid is absent from the ranking list. The reported myRank is
            // used instead, or -1 if it is missing or won't parse.
            if (ranking == 0)
            {
                ranking = -1;
                long myRanking;
                if (result["myRank"] != null && long.TryParse(result["myRank"].ToString(), out myRanking) == true)
                {
                    ranking = myRanking;
                }
            }
            this._myRanking = ranking;

            EventManager.Send(new OAD_RankingDataChanged());
        }

        /// <summary>
        /// 実質的なランキング番号を更新
        /// </summary>
        private void updateActualRanking()
        {
            //初期化
            if (this.actualRankingDic == null)
            {
                this.actualRankingDic = new Dictionary<long, int>();
            }
            this.actualRankingDic.Clear();

            //空リストなら何もしない
            if (this.rankingInfoList == null || this.rankingInfoList.Count == 0)
            {
                return;
            }

            //EloRate大きい順で対象ランク付け
            this.rankingInfoList.Sort(
                (OadRakingInfo x, OadRakingInfo y) =>
                {
                    return -x.elo.CompareTo(y.elo);
                }
            );

            //同ランクの場合は同じ順位になる
            var maxElo = this.rankingInfoList[0].elo;
            var actualRanking = 1;
            var count = 0;
            this.rankingInfoList.ForEach(
                (x) =>
                {
                    count++;
                    if (x.elo < maxElo)
                    {
                        maxElo = x.elo;
                        actualRanking = count;
                    }
                    // A repeated auid is overwritten by its later, lower-elo entry.
                    this.actualRankingDic[x.auid] = actualRanking;
                }
            );
        }

        /// <summary>
        /// auidを渡して対象の実質的なランキング番号を取得
        /// </summary>
        public int getActualRanking(long auid)
        {
            // Returns 0 before any setRanking or for an unknown auid. Real ranks start at 1, so 0
            // always means "not ranked".
            if (this.actualRankingDic == null)
            {
                return 0;
            }

            if (this.actualRankingDic.ContainsKey(auid) == true)
            {
                return this.actualRankingDic[auid];
            }

            return 0;
        }
    }

    /// <summary>
    /// OADランキング報酬取得可能データ管理
    /// </summary>
    public class RewardInfo
    {
        public RewardInfo() { }

        /// <summary>
        /// Compares the given hash with the MD5 of the cached list serialized as compact JSON,
        /// ignoring case. On a match the change event is sent from the cache. An empty cache or a
        /// mismatch requests the list from the server with no callback.
        /// </summary>
        public void setMD5Hash(string hash)
        {
            //キャッシュデータのMD5と通知用のMD5を比べて同じなら取得要求を送らない
            var isCacheLatest = false;
            var list = this.getRewardList();
            if (list != null && list.Count > 0)
            {
                var json = JsonUtil.ToJsonString(JsonUtil.ToJArray(list), Formatting.None);
                isCacheLatest = StringComparer.OrdinalIgnoreCase.Equals(OADUtil.getMD5Hash(json), hash);
            }
            if (isCacheLatest == true)
            {
                //キャッシュで実データを反映させるために、イベントを上げる
                EventManager.Send(new OAD_RewardInfoChanged());
                return;
            }

            Singleton<Coma.Network.NetworkManager>.Instance.oad.Request_OadRewardList(null);
        }

        /// <summary>
        /// A null token still sends the change event, but nothing is saved.
        /// </summary>
        public void setRewardList(JToken jt)
        {
            if (jt != null)
            {
                var list = jt.ToObject<List<DC_OAD_REWARD>>();
                this.saveRewardList(list);
            }
            EventManager.Send(new OAD_RewardInfoChanged());
        }

        private void saveRewardList(List<DC_OAD_REWARD> list)
        {
            SaveData.oadData.saveRewardList(list);
        }

        /// <summary>
        /// Returns null when nothing is saved or the saved list is empty, and otherwise a clone of
        /// the saved list.
        /// </summary>
        public List<DC_OAD_REWARD> getRewardList()
        {
            if (SaveData.oadData.rewardList == null || SaveData.oadData.rewardList.Count == 0)
            {
                return null;
            }
            return SaveData.oadData.rewardList.Clone();
        }
    }
}
