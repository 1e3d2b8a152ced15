/*
 * Turns game events into event codes and passes them to PublisherSDK's GameEventLog, unless
 * NetworkManager has its Offline flag set. The static constructor fills networkLog with one
 * numeric code per message type before any Log call runs. Log(type, ...) looks the type up in that
 * table, except for the two tutorial message types, whose code is computed from a step parameter.
 * Log(string) forwards a caller-supplied ID unchanged. Message types that are neither tutorial
 * types nor in the table are dropped without error.
 */
using Coma.Network;
using System.Collections.Generic;
using UnityEngine;

namespace Coma.Data
{
    public static class GameLog
    {
        /// <summary>
        /// Public and writable, so any code can replace or edit the table, and that changes what
        /// Log(type) reports. Log(type) reads it for every message type except the two tutorial
        /// ones.
        /// </summary>
        public static Dictionary<CMMCMsgType, int> networkLog;
        /// <summary>
        /// The runtime runs this once, before GameLog is first used, so networkLog is filled before
        /// any Log call can read it.
        /// </summary>
        static
        GameLog()
        {
            // Add throws on a duplicate key, so each message type may appear only once; a repeated
            // entry fails the static constructor and makes GameLog unusable.
            Dictionary<CMMCMsgType, int> log = new Dictionary<CMMCMsgType, int>();
            // Codes are ints that are sent as decimal strings. Inside most groups they rise by 20,
            // as in 35020, 35040 and 35060. Groups start at round values such as 36000, 40000 and
            // 50000.
            log.Add(CMMCMsgType.GetMyAccountInfo, 30000);
            log.Add(CMMCMsgType.SelectMasterOnProlog, 31000);
            log.Add(CMMCMsgType.ChangeAccountNickname, 35020);
            log.Add(CMMCMsgType.GetMissionReward, 35040);
            log.Add(CMMCMsgType.GetAttendanceReward, 35060);
            log.Add(CMMCMsgType.GetAdvanceAttendanceReward, 35080);
            log.Add(CMMCMsgType.GetCashChargeAttendanceReward, 35100);
            log.Add(CMMCMsgType.EventLevelupItemGet, 35120);
            log.Add(CMMCMsgType.EventGunshoot, 35140);
            log.Add(CMMCMsgType.EventLotteryScratch, 35160);
            log.Add(CMMCMsgType.DeleteFriend, 35180);
            log.Add(CMMCMsgType.SendFriendPoint, 35200);
            log.Add(CMMCMsgType.AskToBeFriend, 35220);
            log.Add(CMMCMsgType.DeleteAskToBeFriend, 35240);
            log.Add(CMMCMsgType.AnswerToBeFriend, 35260);
            log.Add(CMMCMsgType.UpgradeRune, 36000);
            log.Add(CMMCMsgType.DecomposeRune, 36020);
            log.Add(CMMCMsgType.UnequipRune, 36040);
            log.Add(CMMCMsgType.EquipRune, 36060);
            log.Add(CMMCMsgType.UnlockRuneSlot, 36080);
            log.Add(CMMCMsgType.UnlockPropertySlot, 36100);
            log.Add(CMMCMsgType.SelectProperty, 36120);
            log.Add(CMMCMsgType.ReadMailAndGetAttachment, 36140);
            log.Add(CMMCMsgType.UpdateTeamSlot, 36160);
            log.Add(CMMCMsgType.CreateOrUpgradeCharacter, 36180);
            log.Add(CMMCMsgType.UseCharExpPortionItems, 36200);
            log.Add(CMMCMsgType.SetCharacterSkin, 36220);
            log.Add(CMMCMsgType.CreateOrUpgradeCore, 36240);
            log.Add(CMMCMsgType.EquipCore, 36260);
            log.Add(CMMCMsgType.EquipItem, 36280);
            log.Add(CMMCMsgType.UnequipItem, 36300);
            log.Add(CMMCMsgType.UpgradeItem, 36320);
            log.Add(CMMCMsgType.LevelupItem, 36340);
            log.Add(CMMCMsgType.SynthesisItem, 36360);
            log.Add(CMMCMsgType.SellItem, 36380);
            log.Add(CMMCMsgType.BuyShopGacha, 40000);
            log.Add(CMMCMsgType.BuyCharacterSkin, 40100);
            log.Add(CMMCMsgType.StartStage, 50000);
            log.Add(CMMCMsgType.EndStage, 50020);
            log.Add(CMMCMsgType.ResetStagePlayCount, 50040);
            log.Add(CMMCMsgType.GetStageResult, 50060);
            log.Add(CMMCMsgType.GetBookCompleteReward, 50080);
            log.Add(CMMCMsgType.GetChapterCompleteReward, 50100);
            log.Add(CMMCMsgType.StartRaidNormal, 50120);
            log.Add(CMMCMsgType.EndRaidNormal, 50140);
            log.Add(CMMCMsgType.RefreshDailyQuest, 50160);
            log.Add(CMMCMsgType.StartTreasureHunter, 50180);
            log.Add(CMMCMsgType.EndTreasureHunter, 50200);
            log.Add(CMMCMsgType.ResetChaosForest, 50220);
            log.Add(CMMCMsgType.BuyChaosForestBuff, 50240);
            log.Add(CMMCMsgType.StartChaosForest, 50260);
            log.Add(CMMCMsgType.EndChaosForest, 50280);
            log.Add(CMMCMsgType.ContinueChaosForest, 50300);
            log.Add(CMMCMsgType.StartAbyssNest, 50320);
            log.Add(CMMCMsgType.EndAbyssNest, 50340);
            log.Add(CMMCMsgType.SendWarriorPerform, 50360);
            log.Add(CMMCMsgType.UnlockWarriorPerformSlot, 50380);
            log.Add(CMMCMsgType.ConfirmRecvWarriorPerformReq, 50400);
            log.Add(CMMCMsgType.GetWarriorPerformReward, 50420);
            // The codes are not contiguous: 50440 and 50500 are not assigned here. A code can't be
            // derived from its neighbour's code plus 20, so each new message type needs its own
            // entry.
            log.Add(CMMCMsgType.StartArenaNormal, 50460);
            log.Add(CMMCMsgType.EndArenaNormal, 50480);
            log.Add(CMMCMsgType.StartArenaRank, 50520);
            log.Add(CMMCMsgType.EndArenaRank, 50540);
            log.Add(CMMCMsgType.GetArenaRankReward, 50560);
            log.Add(CMMCMsgType.ResetArenaRankDailyPlayCount, 50580);
            log.Add(CMMCMsgType.StartRoadOfTest, 50600);
            log.Add(CMMCMsgType.EndRoadOfTest, 50620);
            log.Add(CMMCMsgType.StartArenaWifi, 51000);
            log.Add(CMMCMsgType.EndArenaWifi, 51020);
            log.Add(CMMCMsgType.StartRaidWifi, 51040);
            log.Add(CMMCMsgType.EndRaidWifi, 51060);
            // Published only after every entry is added, so readers never see a half-built table.
            networkLog = log;
        }
        /// <summary>
        /// Does no lookup and no check. The caller's string reaches the SDK exactly as given, so
        /// the caller must already hold the final event ID.
        /// </summary>
        public static void
        Log(string eventID)
        {
            // Offline play never reports, whatever the event.
            if ( Singleton<NetworkManager>.Instance.HasFlag(NetworkManager.Flag.Offline) ) { 
                return;
            }
            PublisherSDK.Instance.GameEventLog(eventID);
        }
        /// <summary>
        /// Only the two tutorial types read parameters. Every other type ignores them, so any
        /// arguments passed with those types have no effect.
        /// </summary>
        public static void
        Log(CMMCMsgType type, params object[] parameters)
        {
            // The offline check comes first, so tutorial and mapped events are both skipped while
            // offline.
            if ( Singleton<NetworkManager>.Instance.HasFlag(NetworkManager.Flag.Offline) ) {
                return;
            }
            //UpdateAccountTutorialStep, GetTutorialReward 특별 처리
            if (type == CMMCMsgType.UpdateAccountTutorialStep || type == CMMCMsgType.GetTutorialReward) {
                // Needs at least two parameters, with the second a boxed int. Otherwise the index
                // or the unboxing cast throws.
                int step = (int)parameters[1];
                // A step of zero or below is not reported.
                if (step > 0) {
                    // Tutorial codes sit above SelectMasterOnProlog's 31000, in steps of 20. For
                    // example, step 1 gives 31020 and step 5 gives 31100.
                    int qa = 31000 + step * 20;
                    // Sent as a decimal string, for example "31020", the same form used for the
                    // table codes below.
                    PublisherSDK.Instance.GameEventLog(qa.ToString());
                }
            }
            //그외
            else if (networkLog.ContainsKey(type)) {
                PublisherSDK.Instance.GameEventLog( networkLog[type].ToString() );                
            }
        }
    }
}
