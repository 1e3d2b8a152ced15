/*
 * Static helpers that turn table data, account strings and server JSON into what the out-game UI
 * shows. Reward display runs in layers: getTotalRoundReward expands each round row through
 * getReward(int), which reads up to five type/amount columns and hands each pair to
 * getReward(type, value, count) to fill in icon, name, background and count. Server results are
 * handled separately: parseRewardsData and the reward-string parsers build RewardData lists, and
 * the daily-reset helpers place times into the game day. Prices come from getPriceData and are
 * drawn by setPrice, which checks each cost against getMyResourceValue. Nothing is stored here;
 * all state is read from static data tables and the NetworkManager and DataManager singletons.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Newtonsoft.Json.Linq;
using CommonDataClass;
using ComaData = Coma.Data;
using Coma.Network;
using Coma.OutGame;
using Coma.Data;
using Coma.Game.GUI;

namespace Coma.Utility
{
    /// <summary>
    /// Every member is static and the class keeps no fields, so calls can be made in any order and
    /// from anywhere.
    /// </summary>
    public class SBBUIUtil
    {
        // Simple Account

        public static int getLevelFromSimpleAccount(DC_SIMPLE_ACCOUNT simpleAccount)
        {
            // A missing account or an empty info string counts as level 0 and is not treated as an
            // error.
            if (simpleAccount == null || string.IsNullOrEmpty(simpleAccount.info))
            {
                return 0;
            }
            else
            {
                // The level is the first '/'-separated token of info, so "35/101,20,4" gives 35.
                // Convert.ToInt32 throws a FormatException if that token is not a number.
                return Convert.ToInt32(simpleAccount.info.Split('/')[0]);
            }
        }

        /// <summary>
        /// With no account the label shows "-"; otherwise it shows the time elapsed since utime in
        /// the "Before" format.
        /// </summary>
        public static void setLastConnectTimeFromSimpleAccount(UILabel label, DC_SIMPLE_ACCOUNT simpleAccount)
        {
            if (simpleAccount == null)
            {
                ZENMETORTextUtil.setText(label, "-");
            }
            else
            {
                ZENMETORTextUtil.setElapsedTime(label, simpleAccount.utime, ZENMETORTextUtil.TimeFormat.Before);
            }
        }

        /// <summary>
        /// Slots 0 to 2 map to tokens 1 to 3 of info, each holding "sid,lv,star_grade". For
        /// example, "35/101,20,4" with slot 0 reads token "101,20,4" and gives sid 101, lv 20,
        /// star_grade 4.
        /// </summary>
        public static bool tryParseSimpleCharFromSimpleAccount(DC_SIMPLE_ACCOUNT simpleAccount, int slotIndex, ref SimpleChar simpleChar)
        {
            if (slotIndex < 0 || slotIndex > 2)
            {
                return false;
            }

            var tokens = simpleAccount.info.Split('/');
            // An info string that lists fewer characters than the slot asks for returns false,
            // e.g. "35/101,20,4" with slot 1.
            if (slotIndex + 1 >= tokens.Length)
            {
                return false;
            }

            var arr = tokens[slotIndex + 1].Split(',');
            // Fields are written one at a time into the caller's simpleChar, so a false return can
            // still leave sid or lv filled from the earlier steps.
            if (!int.TryParse(arr[0], out simpleChar.sid))
            {
                return false;
            }

            if (!int.TryParse(arr[1], out simpleChar.lv))
            {
                return false;
            }

            if (!int.TryParse(arr[2], out simpleChar.star_grade))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Walks slots 0 to 2 in order and returns the icon of the first slot whose sid is non-zero
        /// and has a Master row. A sid of 0 is skipped as an empty slot. If no slot qualifies, the
        /// fixed unknown-icon path is returned.
        /// </summary>
        public static string getLeaderMasterImage(DC_SIMPLE_ACCOUNT simpleAccount)
        {
            for (int i = 0; i < 3; i++)
            {
                // A new SimpleChar is created for each slot so that values parsed for an earlier
                // slot cannot leak into the next one.
                SimpleChar simpleChar = new SimpleChar();
                if (tryParseSimpleCharFromSimpleAccount(simpleAccount, i, ref simpleChar))
                {
                    if (simpleChar.sid != 0)
                    {
                        var masterTable = ComaData.Master.Get(simpleChar.sid);
                        if (masterTable != null)
                        {
                            return masterTable.icon;
                        }
                    }
                }
            }
            return "UI/Common/MasterIcon/Unknown";
        }

        public static string getMasterImage(int masterID)
        {
            var masterTable = ComaData.Master.Get(masterID);
            if (masterTable != null)
            {
                // Only the last segment of the icon path is returned, so
                // "UI/Common/MasterIcon/Foo" becomes "Foo". The fallback "Unknown" has the same
                // bare-name form.
                return Path.GetFileName(masterTable.icon);
            }
            return "Unknown";
        }

        // Reward Data

        public static List<UIRewardData> getTotalRoundReward(int roundRewardID)
        {
            // Every round-reward row that shares the ID contributes. If no row exists, the result
            // is null rather than an empty list.
            var roundRewards = RoundReward.FindAll(x => x.roundRewardID == roundRewardID);
            if (roundRewards == null || roundRewards.Count == 0)
            {
                return null;
            }

            // Rewards are merged by resource type only, so two different items that share
            // GameResourceType.ITEM fold into one entry. Its itemID and icon come from the first
            // one seen.
            Dictionary<GameResourceType, UIRewardData> dic = new Dictionary<GameResourceType, UIRewardData>();
            // Each row's rewardID is expanded through getReward(int). Rows whose reward is missing
            // or empty are skipped by returning from the lambda.
            roundRewards.ForEach(x =>
            {
                var rewardList = getReward(x.rewardID);
                if (rewardList == null || rewardList.Count == 0)
                {
                    return;
                }

                rewardList.ForEach(y =>
                {
                    // The entry is read out, its count is increased and the result is written
                    // back, so the change is stored even when the entry is a value copy. For
                    // example, GAME_MONEY entries of 100 and 50 merge into one entry with count
                    // 150.
                    if (dic.ContainsKey(y.type))
                    {
                        var tmp = dic[y.type];
                        tmp.count += y.count;
                        dic[y.type] = tmp;
                    }
                    else
                    {
                        // The first reward of each type is stored as it is and becomes the base
                        // for later additions.
                        dic[y.type] = y;
                    }
                });
            });

            // This covers the case where rows existed but none of them produced a reward, and it
            // returns null just as when there are no rows.
            if (dic.Count == 0)
            {
                return null;
            }

            // The dictionary's values become the list. Order follows the dictionary's
            // enumeration, not the order of the reward rows.
            return dic.ToList();
        }

        /// <summary>
        /// Returns null only when the reward row is missing. An existing row with all five type
        /// columns at 0 gives an empty list. Filled slots are packed together, so slot positions
        /// are not kept.
        /// </summary>
        public static List<UIRewardData> getReward(int rewardID)
        {
            var reward = RewardTable.Get(rewardID);
            if (reward == null)
            {
                return null;
            }

            List<UIRewardData> list = new List<UIRewardData>();
            if (reward.reward01Type != 0)
            {
                // The column's number is passed as value and count keeps its default of 1. For
                // ITEM it is therefore the item ID with a count of 1, while in the default branch
                // the number itself becomes the displayed count.
                list.Add(getReward(EnumExtensions.ToEnum<GameResourceType>(reward.reward01Type), reward.reward01Num));
            }
            if (reward.reward02Type != 0)
            {
                list.Add(getReward(EnumExtensions.ToEnum<GameResourceType>(reward.reward02Type), reward.reward02Num));
            }
            if (reward.reward03Type != 0)
            {
                list.Add(getReward(EnumExtensions.ToEnum<GameResourceType>(reward.reward03Type), reward.reward03Num));
            }
            if (reward.reward04Type != 0)
            {
                list.Add(getReward(EnumExtensions.ToEnum<GameResourceType>(reward.reward04Type), reward.reward04Num));
            }
            if (reward.reward05Type != 0)
            {
                list.Add(getReward(EnumExtensions.ToEnum<GameResourceType>(reward.reward05Type), reward.reward05Num));
            }

            return list;
        }

        /// <summary>
        /// The meaning of value depends on type: a drop group ID, an item, buff, card, OAD item or
        /// map ID, a FixedCharge ID, or for other types the amount. dataExist is set to true only
        /// where a matching row is found, and NONE or a failed lookup returns the freshly built
        /// instance as it is.
        /// </summary>
        public static UIRewardData getReward(GameResourceType type, int value, int count = 1)
        {
            UIRewardData retData = new UIRewardData(type);
            switch (type)
            {
                case GameResourceType.ITEM_DROPID:
                    // Find returns the first drop row whose dropGroupID equals value, so a group
                    // with several rows is shown using the first row only.
                    var dropTable = ComaData.ItemDrop.Find(e => e.dropGroupID == value);
                    if (dropTable != null)
                    {
                        retData.dataExist = true;

                        retData.icon = dropTable.dropGroupIcon;
                        retData.name = dropTable.dropGroupName;
                        retData.desc = dropTable.dropGroupDescription;

                        // Only when item1 is set and item2 to item10 are all 0 is the drop shown
                        // as that single item, with its ID, quantity and grade background. Any
                        // other group keeps only the group icon, name and description.
                        if (dropTable.item1ID > 0 &&
                            dropTable.item2ID == 0 && dropTable.item3ID == 0 && dropTable.item4ID == 0 && dropTable.item5ID == 0 &&
                            dropTable.item6ID == 0 && dropTable.item7ID == 0 && dropTable.item8ID == 0 && dropTable.item9ID == 0 &&
                            dropTable.item10ID == 0)
                        {
                            var itemTable = ComaData.ItemTable.Get(dropTable.item1ID);
                            if (itemTable != null)
                            {
                                retData.itemID = dropTable.item1ID;
                                retData.count = dropTable.item1Num;
                                // Whether the count is visible depends on the item's own type, so
                                // consumables and Master items hide it.
                                retData.countVisible = isCountvisibleType((ItemType)itemTable.type);
                                retData.bg = ComaData.UISetting.GetItemBG(itemTable.grade);
                            }
                        }
                    }
                    break;
                // Here value is the item ID and count is the quantity from the caller, which is 1
                // when it comes from getReward(int).
                case GameResourceType.ITEM:
                    var itemTable2 = ComaData.ItemTable.Get(value);
                    if (itemTable2 != null)
                    {
                        retData.dataExist = true;

                        retData.itemID = value;
                        retData.icon = itemTable2.itemIcon;
                        retData.name = itemTable2.itemName;
                        retData.desc = itemTable2.itemDescription;
                        retData.count = count;
                        retData.countVisible = isCountvisibleType((ItemType)itemTable2.type);
                        retData.bg = ComaData.UISetting.GetItemBG(itemTable2.grade);
                        // For Master-type items, itemParam01 refers to a Master row whose starting
                        // grade fills the stars. The star maximum is set to 5.
                        if (itemTable2.type == (int)ItemType.MASTER)
                        {
                            Coma.Data.Master masterTable = Coma.Data.Master.Get(itemTable2.itemParam01);
                            if (masterTable != null)
                            {
                                retData.starCurrent = masterTable.startGrade;
                                retData.starMax = 5;
                            }
                        }
                    }
                    break;
                // Buff rewards get an icon, name, description and count, but no background, and
                // countVisible is left unchanged.
                case GameResourceType.BUFF:
                    var buffTable = BuffTable.Get(value);
                    if (buffTable != null)
                    {
                        retData.dataExist = true;

                        retData.itemID = value;
                        retData.icon = buffTable.buffIcon;
                        retData.name = buffTable.buffName;
                        retData.desc = buffTable.buffDescription;
                        retData.count = count;
                    }
                    break;
                // Card rewards always show their count, and their background comes from the card's
                // star grade through the same GetItemBG lookup used for item grades.
                case GameResourceType.OAD_MONSTERTOWER:
                    var oadCard = OadCardTable.Get(value);
                    if (oadCard != null)
                    {
                        retData.dataExist = true;

                        retData.itemID = value;
                        retData.icon = oadCard.cardImage;
                        retData.name = oadCard.unitCardName;
                        retData.desc = oadCard.unitDescription;
                        retData.count = count;
                        retData.countVisible = true;
                        retData.bg = UISetting.GetItemBG(oadCard.starGrade);
                    }
                    break;
                case GameResourceType.OAD_ITEM:
                    var oadItem = Coma.Data.OadItem.Get(value);
                    if (oadItem != null)
                    {
                        retData.dataExist = true;

                        retData.itemID = value;
                        retData.icon = oadItem.icon;
                        retData.name = oadItem.name;
                        retData.desc = oadItem.description;
                        retData.count = count;
                    }
                    break;
                case GameResourceType.OAD_MAPSKIN:
                    var oadMap = Coma.Data.OadMapTable.Get(value);
                    if (oadMap != null)
                    {
                        retData.dataExist = true;

                        retData.itemID = value;
                        retData.icon = oadMap.icon;
                        retData.name = oadMap.name;
                        retData.desc = oadMap.description;
                        retData.count = count;
                    }
                    break;
                case GameResourceType.NONE:
                    break;
                case GameResourceType.FIXED_CHARGE_LIMIT_TIME:
                    // The UI row is looked up by the resource type's own number, not by value.
                    // Here value is a FixedCharge ID, and its useDay becomes the count. If the
                    // FixedCharge row is missing, the count is left as the constructor set it.
                    var rewardUITable1 = RewardUITable.Get((int)type);
                    if (rewardUITable1 != null)
                    {
                        retData.dataExist = true;

                        retData.icon = rewardUITable1.rewardIcon;
                        retData.name = rewardUITable1.rewardName;
                        retData.desc = rewardUITable1.rewardDescription;
                        retData.countVisible = isCountVisibleType(type);

                        var fixedCharge = FixedCharge.Get(value);
                        if(fixedCharge != null)
                        {
                            retData.count = fixedCharge.useDay;
                        }
                    }
                    break;
                default:
                    // The display comes from the RewardUITable row keyed by the type number, and
                    // value is shown as the amount. When param01 is positive and names an existing
                    // item, that item provides itemID and the grade background.
                    var rewardUITable = RewardUITable.Get((int)type);
                    if (rewardUITable != null)
                    {
                        retData.dataExist = true;

                        retData.icon = rewardUITable.rewardIcon;
                        retData.name = rewardUITable.rewardName;
                        retData.desc = rewardUITable.rewardDescription;
                        retData.count = value;
                        retData.countVisible = isCountVisibleType(type);

                        if (rewardUITable.param01 > 0)
                        {
                            var itemTable = Coma.Data.ItemTable.Get(rewardUITable.param01);
                            if (itemTable != null)
                            {
                                retData.itemID = rewardUITable.param01;
                                retData.bg = Coma.Data.UISetting.GetItemBG(itemTable.grade);
                            }
                        }
                    }
                    // This runs whether or not the UI row was found, and for money types it
                    // replaces any background chosen through param01.
                    if(type == GameResourceType.GAME_MONEY)
                    {
                        retData.bg = "UI/Common/ItemIcon/Item_Gold";
                    }
                    else if(type == GameResourceType.CASH_MONEY)
                    {
                        retData.bg = "UI/Common/ItemIcon/Item_Cash";
                    }
                    break;
            }
            return retData;
        }

        /// <summary>
        /// A null table row is never treated as an inventory item.
        /// </summary>
        public static bool isInventoryItem(ComaData.ItemTable itemTable)
        {
            if (itemTable == null)
            {
                return false;
            }

            return isInventoryItemType((ItemType)itemTable.type);
        }

        /// <summary>
        /// Only the six consumable types count as inventory items, and every other type returns
        /// false.
        /// </summary>
        public static bool isInventoryItemType(ItemType type)
        {
            switch (type)
            {
                case ItemType.Mp:
                case ItemType.Hp:
                case ItemType.ActionPoneUsable:
                case ItemType.ActionPointUsable:
                case ItemType.DevilEssenceUsable:
                case ItemType.ArenaPointUsable:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Hides the count for the same six consumables as isInventoryItemType plus MASTER and
        /// Feed. Every other item type shows its count.
        /// </summary>
        public static bool isCountvisibleType(ItemType type)
        {
            switch (type)
            {
                case ItemType.Mp:
                case ItemType.Hp:
                case ItemType.ActionPoneUsable:
                case ItemType.ActionPointUsable:
                case ItemType.DevilEssenceUsable:
                case ItemType.ArenaPointUsable:
                case ItemType.MASTER:
                case ItemType.Feed:
                    return false;

                default:
                    return true;
            }
        }

        /// <summary>
        /// Used by the two RewardUITable branches of getReward. ITEM, Soul, WholeSoul and Costume
        /// hide their count, and all other resource types show it.
        /// </summary>
        private static bool isCountVisibleType(GameResourceType type)
        {
            switch (type)
            {
                case GameResourceType.ITEM:
                case GameResourceType.Soul:
                case GameResourceType.WholeSoul:
                case GameResourceType.Costume:
                    return false;

                default:
                    return true;
            }
        }

        // Result

        public static List<ComaData.Server.RewardData> parseRewardString(string rewardString)
        {
            // Both null and an empty string give null, never an empty list.
            if (string.IsNullOrEmpty(rewardString))
            {
                return null;
            }

            List<ComaData.Server.RewardData> rewardDataList = new List<ComaData.Server.RewardData>();
            // Entries are separated by ';' and each one must be "type,value,count". For example,
            // "1,500,0;3,1001,2" gives two RewardData. A malformed or empty entry, such as the one
            // after a trailing ';', is dropped, and if none survive the result is null.
            string[] results = rewardString.Split(';');
            for (int i = 0, count = results.Length; i < count; i++)
            {
                var result = results[i];
                var rewardData = parseRewardStringOne(result);
                if (rewardData != null)
                {
                    rewardDataList.Add(rewardData);
                }

            }

            if (rewardDataList.Count == 0)
            {
                return null;
            }

            return rewardDataList;
        }

        public static ComaData.Server.RewardData parseRewardStringOne(string rewardString)
        {
            var tokens = rewardString.Split(',');
            int type, value, count;
            // The entry needs exactly three comma-separated integers. Any extra or missing field,
            // or a non-number, gives null.
            if (tokens.Length == 3 && 
                int.TryParse(tokens[0], out type) && 
                int.TryParse(tokens[1], out value) && 
                int.TryParse(tokens[2], out count))
            {
                return new ComaData.Server.RewardData {
                    resourceType = EnumExtensions.ToEnum<GameResourceType>(type), 
                    resourceNum = value, itemAmount = count };
            }
            return null;
        }

        /// <summary>
        /// Always returns five entries in the column order of the row. Empty columns, or all five
        /// when the row is missing, stay at (0, 0), so callers can index by slot without checking
        /// for null.
        /// </summary>
        public static RewardTableData[] getRewardTableDataArray(int rewardID)
        {
            RewardTableData[] rewardTableDataArr = new RewardTableData[5];
            rewardTableDataArr[0] = new RewardTableData(0
                , 0);
            rewardTableDataArr[1] = new RewardTableData(0
                , 0);
            rewardTableDataArr[2] = new RewardTableData(0
                , 0);
            rewardTableDataArr[3] = new RewardTableData(0
                , 0);
            rewardTableDataArr[4] = new RewardTableData(0
                , 0);

            var reward = RewardTable.Get(rewardID);
            if (reward != null)
            {
                if (reward.reward01Type != 0)
                {
                    rewardTableDataArr[0].type = reward.reward01Type;
                    rewardTableDataArr[0].num = reward.reward01Num;
                }
                if (reward.reward02Type != 0)
                {
                    rewardTableDataArr[1].type = reward.reward02Type;
                    rewardTableDataArr[1].num = reward.reward02Num;
                }
                if (reward.reward03Type != 0)
                {
                    rewardTableDataArr[2].type = reward.reward03Type;
                    rewardTableDataArr[2].num = reward.reward03Num;
                }
                if (reward.reward04Type != 0)
                {
                    rewardTableDataArr[3].type = reward.reward04Type;
                    rewardTableDataArr[3].num = reward.reward04Num;
                }
                if (reward.reward05Type != 0)
                {
                    rewardTableDataArr[4].type = reward.reward05Type;
                    rewardTableDataArr[4].num = reward.reward05Num;
                }
            }

            return rewardTableDataArr;
        }

        public static List<ComaData.Server.RewardData> getRewardDataList(int rewardID)
        {
            List<ComaData.Server.RewardData> rewardList = new List<ComaData.Server.RewardData>();

            var arr = getRewardTableDataArray(rewardID);
            for(int i = 0, count = arr.Length; i < count; i++)
            {
                // Empty slots and drop-group slots are left out, and the remaining ones carry
                // itemAmount 0. If nothing remains, the result is null.
                if(arr[i].type == 0 || arr[i].type == (int)GameResourceType.ITEM_DROPID)
                {
                    continue;
                }

                ComaData.Server.RewardData rewardData = new ComaData.Server.RewardData();
                rewardData.resourceType = EnumExtensions.ToEnum<GameResourceType>(arr[i].type);
                rewardData.resourceNum = arr[i].num;
                rewardData.itemAmount = 0;
                rewardList.Add(rewardData);
            }

            if (rewardList.Count == 0)
            {
                return null;
            }

            return rewardList;
        }

        // Update UI

        public static UIAtlas FindMasterAtlas(string name, bool owned)
        {
            // Owned masters are looked up in the colour atlases and others in the gray ones. The
            // sprite name is compared in lowercase, the first atlas that contains it is returned,
            // and null means none of the four has it.
            string fileName = null;

            if (owned)
            {
                fileName = "UI/OutGame/MasterAtlas/Masters{0}";
            }
            else
            {
                fileName = "UI/OutGame/MasterAtlas/MastersGray{0}";
            }

            // The index fills the {0} slot, so i = 2 for an owned master loads
            // "UI/OutGame/MasterAtlas/Masters2". A prefab that is missing or has no UIAtlas is
            // skipped, not treated as a failure.
            for (int i = 1; i <= 4; i++)
            {
                string filePath = string.Format(fileName, i.ToString());

                var masterListGo = ResourceManager.LoadPrefab(filePath);
                if (masterListGo == null)
                {
                    continue;
                }

                var masterAtlas = masterListGo.GetComponent<UIAtlas>();
                if (masterAtlas == null)
                {
                    continue;
                }

                if (masterAtlas.GetSprite(name.ToLower()) != null)
                {
                    return masterAtlas;
                }
            }

            return null;
        }

        public static void SetMasterSpriteWithCostume(UISprite target, string name, int costumeid)
        {
            Coma.Data.CostumeTable costumeTable = Coma.Data.CostumeTable.Get(costumeid);
            // A missing costume row, or one with costumeOrder 1, falls back to the base master
            // sprite.
            if (costumeTable == null || costumeTable.costumeOrder == 1)
            {
                // If no master atlas contains the name, the atlas is set to null here.
                target.atlas = FindMasterAtlas(name, true); ;
                target.spriteName = name;
                return;
            }

            // Costume sprites come from a per-master "{name}_skins" atlas and use the costume's
            // illust in lowercase. If that prefab or its atlas is missing, target is left
            // unchanged.
            string filePath = string.Format("UI/OutGame/MasterSkin/{0}_skins", name);
            GameObject skinGo = ResourceManager.LoadPrefab(filePath);
            if (skinGo != null)
            {
                var atlas = skinGo.GetComponent<UIAtlas>();
                if (atlas != null)
                {
                    target.atlas = atlas;
                    target.spriteName = costumeTable.illust.ToLower();
                    return;
                }
            }
        }

        // OAD

        public static bool IsInToday(DateTime utcTime)
        {
            // AccountLocalTime is already local, so false stops a second conversion. With a reset
            // hour of 5 and a local time of 03:00 on day D, the window runs from D-1 05:00 to D
            // 05:00, and the UTC input is converted before it is compared.
            var currentDay = getPreviousServerResetTime(NetworkManager.Instance.AccountLocalTime, false);
            var nextDay = currentDay.AddDays(1);
            var localTime = NetworkManager.Instance.ConvertUTCTimeToAccountLocalTime(utcTime);

            return currentDay <= localTime && localTime < nextDay;
        }

        public static bool IsInTodayOAD(DateTime utcTime)
        {
            // Reads its reset hour from a different global value row than getDayResetHour, then
            // does the same calculation inline. For example, with reset 6 and account time 10:00
            // on day D, the window runs from D 06:00 to D+1 06:00.
            var dayReset = (int)Coma.Data.GlobalValueTable.Get(4002).valueNum;
            var accountTime = NetworkManager.Instance.AccountLocalTime;

            var currentDay = DateTime.MinValue;
            if (accountTime.Hour < dayReset)
            {
                currentDay = accountTime.Date.AddDays(-1).AddHours(dayReset);
            }
            else
            {
                currentDay = accountTime.Date.AddHours(dayReset);
            }

            var nextDay = currentDay.AddDays(1);
            var localTime = NetworkManager.Instance.ConvertUTCTimeToAccountLocalTime(utcTime);

            return currentDay <= localTime && localTime < nextDay;
        }


        // HelpData Data ------------------------------------------------

        public static bool isLastStageInBook(int stageID)
        {
            // An unknown stage gives book 0, and findLastStageIDOfBook returns 0 for a book with
            // no row.
            return stageID == findLastStageIDOfBook(findBookIDByStage(stageID));
        }

        public static int findBookIDByStage(int stageID)
        {
            var table = StageTable.Get(stageID);
            if (table != null)
            {
                return table.bookID;
            }
            return 0;
        }

        public static int findLastStageIDOfBook(int bookID)
        {
            // The chapter columns are read by name, chapter1ID to chapter12ID. The last non-zero
            // column wins, not the largest ID, and that chapter's stage6ID is taken as the book's
            // last stage. Any missing row gives 0.
            var table = BookTable.Get(bookID);

            if (table != null)
            {
                int lastChapterID = 0;
                for (int i = 0; i < 12; i++)
                {
                    // i = 0 builds "chapter1ID". The indexer value is cast to int, so each of the
                    // twelve columns has to exist on the row.
                    int chapterID = (int)table[string.Format("chapter{0}ID", i + 1)];
                    if (chapterID != 0)
                    {
                        lastChapterID = chapterID;
                    }
                }

                if (lastChapterID != 0)
                {
                    var chapterTable = ChapterTable.Get(lastChapterID);
                    if (chapterTable != null)
                    {
                        return chapterTable.stage6ID;
                    }
                }
            }
            return 0;
        }

        public static void hideToolTip()
        {
            // Hides the tooltip currently held by RewardSlot.
            RewardSlot.hideCurrentToolTip();
        }

        /// <summary>
        /// transform 에서 컴포넌트 찾기
        /// </summary>
        /// <typeparam name="T">Nguiz 컴포넌트</typeparam>
        /// <param name="t">transform</param>
        /// <param name="childPath">(필요시 하위 경로 명시)</param>
        /// <param name="showErrorMessage">(못찾았을 경우 출력)</param>
        /// <returns>해당 컴포넌트(못찾았다면 null)</returns>
        public static T getUIElement<T>(Transform t, string childPath = null, bool showErrorMessage = true) where T : UnityEngine.Component
        {
            if(t == null)
            {
                return null;
            }

            Transform child = null;
            if(string.IsNullOrEmpty(childPath))
            {
                child = t;
            }
            else
            {
                // A non-empty path is first resolved to a child Transform by the non-generic
                // overload, and then the component is taken from that child.
                child = getUIElement(t, childPath, showErrorMessage);
            }

            if (child == null)
            {
                return null;
            }

            T target = child.GetComponent<T>();

            return target;
        }

        /// <summary>
        /// transform의 child중 childPath에 해당하는 컴포넌트 찾기
        /// </summary>
        /// <param name="t">transform</param>
        /// <param name="childPath">(필요시 하위 경로 명시)</param>
        /// <param name="showErrorMessage">(못찾았을 경우 출력)</param>
        /// <returns>해당 transform(못찾았다면 null)</returns>
        public static Transform getUIElement(Transform t, string childPath, bool showErrorMessage = true)
        {
            if (t == null)
            {
                return null;
            }

            // childPath can be a '/'-separated path to a nested child. A missing child gives null.
            Transform child = t.FindChild(childPath);

            return child;
        }

        public static T getComponentInChildren<T>(GameObject target) where T : UnityEngine.Component
        {
            if (target == null)
            {
                return null;
            }

            // The true argument includes inactive objects, and the search covers target itself as
            // well as its children, so the first match may be on target.
            var components = target.GetComponentsInChildren<T>(true);
            if (components == null || components.Length == 0)
            {
                return null;
            }

            return components[0];
        }

        public static void removeComponent<T>(GameObject target) where T : UnityEngine.Component
        {
            if (target == null)
            {
                return;
            }

            var list = target.GetComponents<T>();
            if (list == null || list.Length == 0)
            {
                return;
            }

            for (int i = 0, count = list.Length; i < count; i++)
            {
                // DestroyImmediate removes each component at once instead of at the end of the
                // frame, so code that runs later in the same frame no longer finds them.
                UnityEngine.Object.DestroyImmediate(list[i]);
            }
        }

        public static void removeComponentsInChildren<T>(GameObject target) where T : UnityEngine.Component
        {
            if (target == null)
            {
                return;
            }

            // The search includes inactive children and target itself, so matching components on
            // the root object are destroyed too.
            var list = target.GetComponentsInChildren<T>(true);
            if (list == null || list.Length == 0)
            {
                return;
            }

            for (int i = 0, count = list.Length; i < count; i++)
            {
                UnityEngine.Object.DestroyImmediate(list[i]);
            }
        }

        public static void parseRewardsData(JObject result, out List<ComaData.Server.RewardData> rewardDataList, out List<ComaData.Server.RewardDropItem> rewardDropItemList, int goodsSID = 0, int count = 1)
        {
            // Both outputs start as null and stay null unless something is found, so callers must
            // check for null rather than count.
            rewardDataList = null;
            rewardDropItemList = null;

            List<ComaData.Server.RewardData> rdl = new List<ComaData.Server.RewardData>();
            Dictionary<ItemType, int> exceptDIC = new Dictionary<ItemType, int>();

            if (result["gr_reward_delta"] != null)
            {
                JArray rewardResult = result["gr_reward_delta"] as JArray;
                if (rewardResult != null && rewardResult.Count > 0)
                {
                    // Each delta entry becomes a RewardData with type and amount. Its mapped
                    // ItemType is recorded so that matching drop items can be removed further
                    // down.
                    for (int i = 0; i < rewardResult.Count; i++)
                    {
                        var tokenObject = rewardResult[i];

                        ComaData.Server.RewardData rewardData = new ComaData.Server.RewardData();
                        // The JSON number is read as an int first and then cast to the enum, so an
                        // unknown number still becomes a GameResourceType value.
                        rewardData.resourceType = (GameResourceType)(int)tokenObject["type"];
                        rewardData.resourceNum = (int)tokenObject["amount"];
                        rdl.Add(rewardData);

                        ItemType itemType = convertGameResourceTypeToItemType(rewardData.resourceType);
                        // Types with no mapping all fall to ItemType.NONE. That entry is harmless
                        // because None is not in the removal cases below.
                        exceptDIC[itemType] = 1;
                    }
                }
            }

            if (goodsSID != 0)
            {
                // Buff goods add no entry. Goods from the OAD shop add the shop's first parameter
                // as a reward.
                if(isBuffGoods(goodsSID))
                {
                }
                else if(isOADGoods(goodsSID))
                {
                    var shop = ComaData.Shop.Get(goodsSID);
                    if(shop != null)
                    {
                        ComaData.Server.RewardData rewardData = new ComaData.Server.RewardData();
                        rewardData.resourceType = (GameResourceType)shop.paramType01;
                        rewardData.resourceNum = shop.paramNum01;

                        // Only for resource type 500 does the purchase count passed in become
                        // itemAmount. Other types keep the default.
                        if((int)rewardData.resourceType == 500)
                        {
                            rewardData.itemAmount = count;
                        }
                        rdl.Add(rewardData);
                    }
                }
            }

            // The list is published only when at least one delta entry or shop reward was added.
            if (rdl.Count > 0)
            {
                rewardDataList = rdl;
            }

            if (result["reward_drop_item"] != null)
            {
                rewardDropItemList = result["reward_drop_item"].ToObject<List<ComaData.Server.RewardDropItem>>();

                // The loop runs from the end so that RemoveAt does not shift entries that have not
                // been checked yet.
                int removeIndex = rewardDropItemList.Count;
                while (--removeIndex >= 0)
                {
                    var itemTable = ComaData.ItemTable.Get(rewardDropItemList[removeIndex].item_sid);
                    if (itemTable != null)
                    {
                        // Only drop items of currency-like types are removed, and only when the
                        // delta already holds the same type. For example, a GAME_MONEY delta
                        // removes a GAME_MONEY drop item, and any ITEM_UPGRADE1 to ITEM_UPGRADE4
                        // delta removes upgrade-point drops.
                        switch ((ItemType)itemTable.type)
                        {
                            case ItemType.GAME_MONEY:
                            case ItemType.CASH_MONEY:
                            case ItemType.ACTION_POINT:
                            case ItemType.ITEM_UPGRADE_POINT:
                            case ItemType.RAID_TICKET:
                            case ItemType.COMMON_CHAR_PARTS:
                            case ItemType.BLOOD_STONE:
                            case ItemType.RANKINGWAR_POINT:
                            case ItemType.JEWEL_ENCHANT:
                            case ItemType.JEWEL_RECOVER_SCROLL:
                                if (exceptDIC.ContainsKey((ItemType)itemTable.type))
                                {
                                    rewardDropItemList.RemoveAt(removeIndex);
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }

        private static ItemType convertGameResourceTypeToItemType(GameResourceType gameResourceType)
        {
            // ITEM_UPGRADE1 to ITEM_UPGRADE4 all map to one ItemType. Types with no mapping return
            // NONE.
            switch (gameResourceType)
            {
                case GameResourceType.GAME_MONEY:
                    return ItemType.GAME_MONEY;

                case GameResourceType.CASH_MONEY:
                    return ItemType.CASH_MONEY;

                case GameResourceType.ACTION_POINT:
                    return ItemType.ACTION_POINT;

                case GameResourceType.BLOOD_STONE:
                    return ItemType.BLOOD_STONE;

                case GameResourceType.ITEM_UPGRADE1:
                case GameResourceType.ITEM_UPGRADE2:
                case GameResourceType.ITEM_UPGRADE3:
                case GameResourceType.ITEM_UPGRADE4:
                    return ItemType.ITEM_UPGRADE_POINT;

                case GameResourceType.RAID_TICKET:
                    return ItemType.RAID_TICKET;

                case GameResourceType.COMMON_CHAR_PARTS:
                    return ItemType.COMMON_CHAR_PARTS;

                case GameResourceType.RANKINGWAR_POINT:
                    return ItemType.RANKINGWAR_POINT;

                case GameResourceType.JEWEL_ENCHANT:
                    return ItemType.JEWEL_ENCHANT;

                case GameResourceType.JEWEL_RECOVER_SCROLL:
                    return ItemType.JEWEL_RECOVER_SCROLL;

                default:
                    return ItemType.NONE;
            }
        }

        public static void openItemAcquire(JObject result, int goodsSID = 0, int count = 1)
        {
            var uiEvent = OutGame.UILogicEvent.ItemAcquire_Open.createInstanceFromJObject(result, goodsSID, count);
            // The popup is opened only when at least one of the two lists has content. Otherwise a
            // closed event for the ItemAcquire popup is sent in its place.
            if (uiEvent.reward == null || uiEvent.reward.Count == 0)
            {
                if (uiEvent.reward_drop_item == null || uiEvent.reward_drop_item.Count == 0)
                {
                    EventManager.Send(new OutGame.Event.ModalPopUpClosed(OutGame.Event.ModalPopUpType.ItemAcquire), false);
                    return;
                }
            }

            EventManager.Send(uiEvent);
        }

        /// <summary>
        /// 일일 초기화 시각(hour)를 리턴 (0~23)
        /// </summary>
        /// <returns></returns>
        public static int getDayResetHour()
        {
            // The reset hour is taken from a global value row, cast from valueNum to int.
            return (int)Coma.Data.GlobalValueTable.Get(99999).valueNum;
        }

        /// <summary>
        /// 새벽0시 ~ 일일초기화 전 까지
        /// </summary>
        /// <param name="hour"></param>
        /// <returns></returns>
        public static bool isBeforeDayResetHour(int hour)
        {
            return hour < getDayResetHour();
        }

        /// <summary>
        /// 전 날 일일초기화 Time을 리턴
        /// (등록일로부터 생성된 값이므로 첫 초기화는 없을수도 있음,,, )
        /// </summary>
        /// <param name="dateTime"></param>
        /// <param name="isUTCTime"></param>
        /// <returns></returns>
        public static DateTime getPreviousServerResetTime(DateTime dateTime, bool isUTCTime = true)
        {
            if (isUTCTime) // UTCTime일 경우 로컬타임으로 변경 후 계산
            {
                dateTime = NetworkManager.Instance.ConvertUTCTimeToAccountLocalTime(dateTime);
            }

            // With a reset hour of 5: local 03:00 on day D is before the reset, so checkHour is -1
            // and the result is D-1 05:00. At exactly 05:00 it is not before, so the result is D
            // 05:00.
            var resetHour = getDayResetHour();
            var checkHour = 0;
            if (isBeforeDayResetHour(dateTime.Hour))
            {
                checkHour = -1;
            }

            return dateTime.Date.AddDays(checkHour).AddHours(resetHour);
        } 
        
        /// <summary>
        /// 다음 날 일일초기화 Time을 리턴
        /// (등록일로부터 생성된 값이므로 첫 초기화는 없을수도 있음,,, )
        /// </summary>
        /// <param name="dateTime"></param>
        /// <param name="isUTCTime"></param>
        /// <returns></returns>
        public static DateTime getNextServerResetTime(DateTime dateTime, bool isUTCTime = true)
        {
            // Always exactly one day after the previous reset, so the hour rule and the time
            // conversion follow getPreviousServerResetTime.
            return getPreviousServerResetTime(dateTime, isUTCTime).AddDays(1);
        }


        // Buff

        public static List<ComaData.BuffTable> getCurrentBuffList(string accountBuffManager)
        {
            // The JSON string is parsed directly, so malformed input throws from JObject.Parse. A
            // manager with no buff list gives null.
            var manager = JObject.Parse(accountBuffManager).ToObject<AccountBuffManager>();
            if (manager == null || manager.buffInfoList == null || manager.buffInfoList.Count == 0)
            {
                return null;
            }

            List<ComaData.BuffTable> currentBuffList = new List<ComaData.BuffTable>();
            var now = NetworkManager.Instance.ServerUtcNow;
            manager.buffInfoList.ForEach(x => 
            {
                // A buff counts as expired when now has reached expireDate, so an expiry exactly
                // equal to now is already excluded.
                if (now >= x.expireDate) return;

                ComaData.BuffTable table = ComaData.BuffTable.Get((int)x.buffKey);
                // Buffs whose key has no BuffTable row are left out. If nothing is left, the
                // method returns null.
                if (table == null) return;

                currentBuffList.Add(table);
            });

            if (currentBuffList.Count == 0) 
            {
                return null;
            }

            return currentBuffList;
        }

        public static bool isBuffGoods(int shop_sid)
        {
            ComaData.Shop shop = ComaData.Shop.Get(shop_sid);
            if(shop == null)
            {
                return false;
            }

            // A shop item counts as a buff when its first parameter type is BUFF. A missing shop
            // row returns false.
            return shop.paramType01 == (int)GameResourceType.BUFF;
        }

        public static bool isOADGoods(int shop_sid)
        {
            ComaData.Shop shop = ComaData.Shop.Get(shop_sid);
            if (shop == null)
            {
                return false;
            }

            // The check depends only on shopID, not on what the item grants.
            return shop.shopID == 8;
        }

        // price

        public static List<PriceTableData> getPriceData(int priceID)
        {
            List<PriceTableData> list = new List<PriceTableData>();

            var table = ComaData.PriceTable.Get(priceID);
            if(table != null)
            {
                // Each price row has two columns, so at most two prices are returned. Only the
                // currency types listed below are kept, and other types are skipped.
                for (int i = 0; i < 2; i++)
                {
                    // i = 0 builds "price01Type" and "price01Num", and i = 1 builds the "02" pair.
                    string typeColumn = string.Format("price{0}Type", (i + 1).ToString("00"));
                    string valueColumn = string.Format("price{0}Num", (i + 1).ToString("00"));

                    GameResourceType type = (GameResourceType)(int)table[typeColumn];
                    // The amount is read as an int and widened to long, so the multiplication in
                    // setPrice is done in 64 bits.
                    long value = (int)table[valueColumn];
                    switch (type)
                    {
                        //SKYB-305 팔찌 
                        case GameResourceType.ACTION_POINT:
                        case GameResourceType.PVP_POINT:
                        case GameResourceType.ITEM_UPGRADE1:
                        case GameResourceType.ITEM_UPGRADE2:
                        case GameResourceType.ITEM_UPGRADE3:
                        case GameResourceType.ITEM_UPGRADE4:
                        case GameResourceType.GAME_MONEY:
                        case GameResourceType.CASH_MONEY:
                        case GameResourceType.JEWEL_ENCHANT:
                        case GameResourceType.GUILDCOIN:
                        case GameResourceType.BLOOD_STONE:
                        case GameResourceType.RAID_TICKET:
                        case GameResourceType.RANKINGWAR_POINT:
                        case GameResourceType.COMMON_CHAR_PARTS:
                        case GameResourceType.JEWEL_RECOVER_SCROLL:
                        //SKYB-378
                        case GameResourceType.FRIEND_POINT:
                            list.Add(new PriceTableData(type, value));
                            break;
                        default:
                            break;
                    }
                }
            }

            if(list.Count == 0)
            {
                return null;
            }

            return list;
        }

        public static void setPrice(int priceID, int count, UIGrid grid)
        {
            // Resolves the price row through getPriceData and draws it with the list overload.
            setPrice(getPriceData(priceID), 1, grid);
        }

        public static void setPrice(List<PriceTableData> list, int count, UIGrid grid)
        {
            // With no prices, the whole grid is hidden and its children are left as they are.
            if(list == null || list.Count == 0)
            {
                grid.gameObject.SetActive(false);
                return;
            }

            int listCount = list.Count;
            int maxPerLine = 0;

            grid.gameObject.SetActive(true);
            for (int i = 0; i < 2; i++)
            {
                // The grid must have at least two children. Slot i shows list[i], and slots beyond
                // the list are hidden.
                var child = grid.transform.GetChild(i);
                if (i < listCount)
                {
                    var data = list[i];
                    child.gameObject.SetActive(true);
                    child.SetChildSpriteName("icon", data.icon);
                    // The unit price is multiplied by count. For example, 300 × 2 = 600 is
                    // compared against holdings, and the label turns red when the player has less
                    // than that.
                    long price = data.value * count;
                    var label = child.SetChildLabelText("Label", price.currencyFormat());
                    long myResourceValue = getMyResourceValue(data.type);
                    if (myResourceValue < price)
                    {
                        label.color = Color.red;
                    }
                    else
                    {
                        label.color = data.color;
                    }

                    maxPerLine++;
                }
                else
                {
                    child.gameObject.SetActive(false);
                }
            }


            // hideInactive makes Reposition lay out only the active slots, and maxPerLine is the
            // number of prices shown, so one price uses one column.
            grid.hideInactive = true;
            grid.maxPerLine = maxPerLine > 0 ? maxPerLine : 2;
            grid.Reposition();
        }

        /// <summary>
        /// Buff goods are counted by buff ID and OAD goods through the OAD shop manager by shop ID.
        /// Other goods use Store.shopInfo keyed by the shop ID string. If none of these applies,
        /// the count is 0.
        /// </summary>
        public static int getGoodsPurchasedCount(ComaData.Shop shop)
        {
            if (shop == null)
            {
                return 0;
            }

            // 400 is compared as a raw number here, while isBuffGoods uses GameResourceType.BUFF.
            if (shop.paramType01 == 400) // Buff
            {
                return DataManager.Instance.getAccountBuffBuyCount(shop.paramNum01);
            }
            else if(shop.paramType01 == (int)GameResourceType.OAD_MONSTERTOWER || shop.paramType01 == (int)GameResourceType.OAD_ITEM)
            {
                return DataManager.Instance.oad.shopManager.getGoodsBuyCount(shop.ID);
            }
            else if (Store.shopInfo[shop.ID.ToString()] != null)
            {
                return (int)Store.shopInfo[shop.ID.ToString()];
            }

            return 0;
        }

        public static long getMyResourceValue(GameResourceType type)
        {
            // Covers the same sixteen types that getPriceData keeps, so every price it returns has
            // a holding to compare with. Any other type counts as 0 held.
            switch (type)
            {
                //SKYB-378
                case GameResourceType.FRIEND_POINT:
                    return DataManager.Instance.accountInfo.cur_friend_point;
                case GameResourceType.CASH_MONEY:
                    return DataManager.Instance.accountInfo.c_money;
                case GameResourceType.GAME_MONEY:
                    return DataManager.Instance.accountInfo.g_money;
                case GameResourceType.BLOOD_STONE:
                    return DataManager.Instance.accountInfo.b_stone;
                case GameResourceType.RANKINGWAR_POINT:
                    return DataManager.Instance.accountInfo.rw_pts;
                case GameResourceType.JEWEL_ENCHANT:
                    return DataManager.Instance.accountInfo.mj_enchant;
                case GameResourceType.GUILDCOIN:
                    return DataManager.Instance.accountInfo.guildCoin;
                case GameResourceType.ITEM_UPGRADE1:
                    return DataManager.Instance.accountInfo.item_upg_cnt1;
                case GameResourceType.ITEM_UPGRADE2:
                    return DataManager.Instance.accountInfo.item_upg_cnt2;
                case GameResourceType.ITEM_UPGRADE3:
                    return DataManager.Instance.accountInfo.item_upg_cnt3;
                case GameResourceType.ITEM_UPGRADE4:
                    return DataManager.Instance.accountInfo.item_upg_cnt4;
                case GameResourceType.ACTION_POINT:
                    return DataManager.Instance.accountInfo.act_pts;
                case GameResourceType.PVP_POINT:
                    return DataManager.Instance.accountInfo.pvp_pts;
                case GameResourceType.RAID_TICKET:
                    return DataManager.Instance.accountInfo.raid_tk;
                case GameResourceType.COMMON_CHAR_PARTS:
                    return DataManager.Instance.accountInfo.ccup;
                case GameResourceType.JEWEL_RECOVER_SCROLL:
                    return DataManager.Instance.accountInfo.mj_rcv_scroll;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// 하드코어 스테이지 체크
        /// </summary>
        /// <param name="stageID"></param>
        /// <returns></returns>
        public static bool isHardcoreStage(int stageID)
        {
            var stage = StageTable.Get(stageID);
            if (stage == null)
            {
                return false;
            }

            // Both conditions must hold. A missing stage row is never hardcore.
            return stage.modeType == 1 && stage.bookID >= 4;
        }

        /// <summary>
        /// 밸류 테이블값 캐스팅해서 가져오기
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="type"></param>
        /// <returns></returns>
        public static T getGlobalValue<T>(GlobalValueType type)
        {
            // valueNum is converted with Convert.ChangeType, so T must be a type it can convert
            // to, such as int or float. Otherwise it throws InvalidCastException.
            return (T)Convert.ChangeType(GlobalValueTable.Get((int)type).valueNum, typeof(T));
        }

        public static bool isAvailableMoreGameButton()
        {
            // Both the publisher SDK flag and the UI setting must be true for the button to be
            // available.
            return PublisherSDK.Instance.IsAvailableStoreDeveloperPage && UISetting.getBooleanValue(Coma.Data.UISetting.BooleanValueType.more_game);
        }

        /// <summary>
        /// Transform으로 상위 부모 콤포넌트까지 검색해서 Component 받아오기
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="trans"></param>
        /// <returns></returns>
        public static T findComponentInParents<T>(Transform trans) where T : Component
        {
            if (trans == null)
                return null;

            // trans itself is checked first, then each parent in turn up to the root. The first
            // match is returned, or null if there is none.
            T c = trans.GetComponent<T>();
            if (c == null)
            {
                for (Transform t = trans.parent; t != null && c == null; t = t.parent)
                {
                    c = t.gameObject.GetComponent<T>();
                }
            }

            return c;
        }
    }
}
