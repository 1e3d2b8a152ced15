/*
 * Works out which menu contents should show a "new" notice. Other code fills the public lists
 * `newItems`, `newCores` and `newMasters`, and `CheckLevelContents` sets the core and rune flags
 * on level-up. The Check methods read the lists and flags, and the core, rune and property checks
 * first require the account level to reach an open level from `GlobalValueTable`. The Clear
 * methods reset that state after the player has seen it. `CheckNewBattleContents` walks the
 * `ExtraGameMode` table and asks `CheckNewGameMode`, per mode ID, whether an unlocked mode has
 * something the player can act on now.
 */
using CommonDataClass;
using Coma.OutGame.AbyssNest;
using Coma.OutGame.ArenaRank;
using Coma.OutGame;
using Coma.OutGame.WarriorPerform;
using System.Collections.Generic;

namespace Coma.Data
{
    public static class ContentsChecker
    {
        /// <summary>
        /// Shared static state that lasts for the whole process: a non-empty list means there is
        /// something new to show, and it stays that way until the matching Clear call.
        /// </summary>
        public static List<long> newItems = new List<long>();
        public static List<int> newCores = new List<int>();
        public static List<int> newMasters = new List<int>();

        /// <summary>
        /// Set only by `CheckLevelContents` on the level that opens each system, and reset by
        /// `ClearNewCore` / `ClearNewRune`.
        /// </summary>
        private static bool coreOpened = false;
        private static bool runeOpened = false;

        /// <summary>
        /// These values are compared with `ExtraGameMode` IDs in `CheckNewGameMode`, so each one
        /// must match the ID of its row in that table.
        /// </summary>
        private enum ExtraGameModeID
        {
            ArenaNormal = 1,
            DailyQuest = 2,
            TreasureHunter = 3,
            ArenaRank = 4,
            WarriorPerform = 5,
            AbyssNest = 6,
            ChaosForest = 7,
            Raid = 8,
            RoadOfTest = 9,
        }


        /// <summary>
        /// 레벨업시 컨텐츠 오픈 여부 검사.
        /// </summary>
        public static void CheckLevelContents(int lv)
        {
            int openLv = 0;

            // 비기 시스템
            openLv = (int)GlobalValueTable.Get((int)GlobalValueType.CORE_SYSTEM_OPEN_LEVEL).valueNum;
            // Exact equality means only the level-up that lands on the open level sets the flag.
            // For example, with an open level of 10, a call with 10 sets it, but a call with 9 or
            // 11 does not.
            if (lv == openLv)
            {
                coreOpened = true;
            }

            // 룬 시스템
            openLv = (int)GlobalValueTable.Get((int)GlobalValueType.RUNE_SYSTEM_OPEN_LEVEL).valueNum;
            if (lv == openLv)
            {
                runeOpened = true;
            }
        }

        /// <summary>
        /// 새로운 종족 특성 획득 여부 검사.
        /// </summary>
        public static bool CheckNewAccountProperty()
        {
            // 종족 특성 시스템 오픈 검사
            bool opened = checkUnlockedSystem(GlobalValueType.PROPERTY_SYSTEM_OPEN_LEVEL);
            if (opened == false)
            {
                return false;
            }

            // Each position in the property string matches a property ID: index i is ID i+1. A '4'
            // at any index whose ID exists in `PropertyTable` makes the result true, and IDs
            // missing from the table are skipped.
            char[] p = Singleton<DataManager>.Instance.accountInfo.property.ToCharArray();
            for (int i = 0; i < PropertyTable.table.Count; i++)
            {
                var data = PropertyTable.Get(i + 1);
                if (data == null) continue;

                if (p[i] == '4')
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 새로운 아이템 획득 여부 검사.
        /// </summary>
        public static bool CheckNewEquipment()
        {
            return newItems.Count > 0 ? true : false;
        }

        /// <summary>
        /// 새로운 아이템 획득 여부 초기화.
        /// </summary>
        public static void ClearNewEquipment()
        {
            newItems.Clear();
        }

        /// <summary>
        /// 비기 개방 및 획득 여부 검사.
        /// </summary>
        public static bool CheckNewCore()
        {
            // 비기 시스템 오픈 여부 검사
            bool opened = checkUnlockedSystem(GlobalValueType.CORE_SYSTEM_OPEN_LEVEL);
            if (opened == false)
            {
                return false;
            }
            // 새로 획득하거나 새로 개방한 비기가 있으면 true
            return newCores.Count > 0 || coreOpened;
        }

        /// <summary>
        /// 비기 개방 및 획득 여부 초기화.
        /// </summary>
        public static void ClearNewCore()
        {
            coreOpened = false;
            newCores.Clear();
        }

        /// <summary>
        /// 새로운 룬 획득 여부 검사.
        /// </summary>
        public static bool CheckNewRune()
        {
            // 룬 시스템 오픈 여부 검사
            bool opened = checkUnlockedSystem(GlobalValueType.RUNE_SYSTEM_OPEN_LEVEL);
            if (opened == false)
            {
                return false;
            }
            // New runes come from the saved rune checker instead of a list here, so `ClearNewRune`
            // resets only the open flag and leaves that checker untouched.
            return SaveData.runeChecker.hasNewRune() || runeOpened;
        }

        public static void ClearNewRune()
        {
            runeOpened = false;
        }

        /// <summary>
        /// Unlike the core and rune checks, this one has no open-level gate: it depends only on
        /// `newMasters`.
        /// </summary>
        public static bool CheckNewMaster()
        {
            return newMasters.Count > 0 ? true : false;
        }

        public static void ClearNewMaster()
        {
            newMasters.Clear();
        }

        /// <summary>
        /// 새 전투 컨텐츠 알림 여부
        /// </summary>
        public static bool CheckNewBattleContents()
        {
            // Stops at the first unlocked mode that reports something new, in table order, and
            // skips locked modes entirely.
            foreach (var gameMode in ExtraGameMode.table)
            {
                if (CheckGameModeOpened(gameMode.ID) == false)
                    continue;

                if (CheckNewGameMode(gameMode.ID) == true)
                    return true;
            }

            return false;
        }

        public static bool CheckGameModeOpened(int modeID)
        {
            var gameModeData = ExtraGameMode.Get(modeID);
            if (gameModeData == null)
                return false;

            // A mode is unlocked only when both conditions hold: the account level is at least
            // `minLevel` and the required story stage has been cleared.
            if (Singleton<DataManager>.Instance.accountInfo.lv < gameModeData.minLevel
                || SaveData.story.IsStageClear(gameModeData.clearStageID) == false)
                return false;

            return true;
        }

        public static bool CheckNewGameMode(int modeID)
        {
            switch (modeID)
            {
                case (int)ExtraGameModeID.ArenaNormal:
                    var mode = ExtraGameModeStage.FindAll(e => e.modeType == (int)GameModeType.ARENA && e.gameModeSubType == (int)GameModeSubType.NORMAL);
                    // Sorting ascending by `pointNum` puts the cheapest normal arena stage first.
                    // With costs 10 and 5 and `pvp_pts` of 6, mode[0] costs 5, so the result is
                    // true.
                    mode.Sort((x, y) => { return x.pointNum.CompareTo(y.pointNum); });
                    if (mode.Count > 0 && Singleton<DataManager>.Instance.accountInfo.pvp_pts >= mode[0].pointNum)
                        return true;
                    break;
                case (int)ExtraGameModeID.DailyQuest:
                    // True while daily quests played today are below the global per-day count.
                    if (Singleton<DataManager>.Instance.accountInfo.day_qst_cnt < (int)GlobalValueTable.Get((int)GlobalValueType.DAILYQUEST_PLAY_NUM).valueNum)
                        return true;
                    break;
                case (int)ExtraGameModeID.TreasureHunter:
                    bool opened, possible, treasure;
                    TreasureHunter.CheckPlayable(out opened, out possible, out treasure);
                    // Needs both the opened and treasure outputs to be set.
                    if (opened && treasure)
                        return true;
                    break;
                case (int)ExtraGameModeID.ArenaRank:
                    int playCount = 0, maxPlayCount = 0;
                    ArenaRankGlobals.GetArenaRankPlayCount(out playCount, out maxPlayCount);
                    // True when play count is still below the maximum, or when a rank reward
                    // string is waiting to be collected.
                    return playCount < maxPlayCount ||
                        string.IsNullOrEmpty(Singleton<DataManager>.Instance.rankingWarInfo.rank_reward) == false;
                case (int)ExtraGameModeID.WarriorPerform:
                    // Checks three slots; any slot in `BeforeSend` is enough, otherwise the result
                    // comes from `checkWarriorPerformDone`.
                    for (int i = 0; i < 3; ++i)
                    {
                        if (WarriorPerformGlobals.GetStatusAt(i) == WarriorPerformSlotStatus.BeforeSend)
                            return true;

                    }
                    return WarriorPerformGlobals.checkWarriorPerformDone();
                case (int)ExtraGameModeID.AbyssNest:
                    // Checks four slots, skipping null ones; a game in the `None` or `OnGoing`
                    // state counts as playable.
                    for (int i = 0; i < 4; ++i)
                    {
                        var info = AbyssNestGlobals.getGameInfo(i);
                        if (info != null)
                        {
                            if (info.gameState == GameState.None || info.gameState == GameState.OnGoing)
                            {
                                return true;
                            }
                        }
                    }
                    break;
                case (int)ExtraGameModeID.ChaosForest:
                    // True while the play count is below `ChaosForest.maxTicket`.
                    return Singleton<DataManager>.Instance.chaosForest.play_cnt < ChaosForest.maxTicket;
                case (int)ExtraGameModeID.Raid:
                    var raidMode = ExtraGameModeStage.FindAll(e => e.modeType == (int)GameModeType.RAID && e.gameModeSubType == (int)GameModeSubType.NORMAL);
                    // Same cheapest-stage rule as the normal arena, but compared against raid
                    // tickets instead of PvP points.
                    raidMode.Sort((x, y) => { return x.pointNum.CompareTo(y.pointNum); });
                    if (raidMode.Count > 0 && Singleton<DataManager>.Instance.accountInfo.raid_tk >= raidMode[0].pointNum)
                        return true;
                    break;
                case (int)ExtraGameModeID.RoadOfTest:
                    return Singleton<DataManager>.Instance.newcntInfo.new_roadoftest != 0;
            }

            // Reached by mode IDs not in the enum and by cases that break out without finding
            // anything.
            return false;
        }
        /// <summary>
        /// 컨텐츠 개방 여부 검사.
        /// </summary>
        private static bool checkUnlockedSystem(GlobalValueType globalValueType)
        {
            int openLv = (int)GlobalValueTable.Get((int)globalValueType).valueNum;
            // Uses >=, so the system stays open at every level after the threshold, unlike the
            // exact-level check in `CheckLevelContents`.
            return Singleton<DataManager>.Instance.accountInfo.lv >= openLv;
        }
    }
}
