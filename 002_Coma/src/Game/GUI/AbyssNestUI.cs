/*
 * Runs the in-game Abyss Nest panel. Awake localizes the wave title, builds a round-to-reward
 * table when the current stage is in Abyss Nest mode, shows wave 0/0, and subscribes to wave and
 * reserve-spawn events. Each wave update shows current/max and, when that wave's round has a
 * reward, adds its game money to a running total. Start fills three VIP slots with the masters
 * selected past the first three. Each reserve spawn removes the first of those masters and shifts
 * the icons forward.
 */
using System.Collections.Generic;
using Coma.Data;
using CommonDataClass;
using Coma.OutGame.AbyssNest;
using Coma.Utility;

namespace Coma.Game.GUI
{
    /// <summary>
    /// 어비스 네스트 UI 클래스
    /// </summary>
    public class AbyssNestUI : UnityEngine.MonoBehaviour
    {
        [UnityEngine.Tooltip("웨이브 타이틀 텍스트")]
        public UILabel                                  __UI_Label_WaveTitle;
        [UnityEngine.Tooltip("웨이브 텍스트")]
        public UILabel                                  __UI_Label_Wave;
        [UnityEngine.Tooltip("텍스트 : 게임 머니")]
        public UILabel                                  __UI_Label_GameMoney;
        [UnityEngine.Tooltip("게임 머니 루트")]
        public UnityEngine.Transform                    __UI_GameMoneyRoot;
        [UnityEngine.Tooltip("VIP 마스터 슬롯 (3개)")]
        public AbyssNestVIPMasterSlot[]                 __UI_VIPMasterSlot;

        private int totalGameMoney;
        /// <summary>
        /// Keyed by round index, which is one less than the wave number. The table is built only
        /// when the stage is in Abyss Nest mode.
        /// </summary>
        private Dictionary<int, RewardData> rewardDataDic;
       
        /// <summary>
        /// Holds the masters selected beyond the first three, in selection order. The front entry
        /// is removed on each reserve spawn.
        /// </summary>
        private List<Coma.Data.Master> reserveMasterList;

        private void Awake()
        {
            ZENMETORTextUtil.localize(__UI_Label_WaveTitle, "UI.Common.Wave");

            // Shows the starting total of 0 before any reward arrives.
            updateRewardText();

            int stageID = Singleton<Coma.Data.GameManager>.Instance.stage_id;
            var stageTable =  StageTable.Get(stageID);

            if (stageTable != null && 
                stageTable.modeType == (int)GameModeType.ABYSS_NEST)
            {
                //라운드 리워드 타입 테이블 파싱.
                this.rewardDataDic = new Dictionary<int, RewardData>();

                // Only rows whose roundRewardID matches the stage's rewardID are kept. If two rows
                // share a round, the later one replaces the earlier one in the table.
                List<RoundReward> roundRewardList = RoundReward.FindAll(
                    (x) =>
                    {
                        return x.roundRewardID == stageTable.rewardID;
                    }
                );

                if (roundRewardList != null)
                    roundRewardList.ForEach(
                        (x) =>
                        {
                            this.rewardDataDic[x.round] = new RewardData(x.rewardID);
                        }
                    );
            }

            // Shows 0/0. The round index looked up here is -1.
            setWave(0, 0);

            EventManager.Add<Coma.Game.Event.DefenseUI>(onDefenseUI);
            EventManager.Add<Event.ReserveMasterSpawn>(onReserveMasterSpawn);
        }

        private void Start()
        {
            initVIPSlots();
        }

        void OnDestroy()
        {
            EventManager.Remove(this);
        }

        void setWave(int waveCurrent, int waveMax)
        {
            __UI_Label_Wave.text = string.Format("{0}/{1}", waveCurrent, waveMax);

            //waveCurrent = 1 (index = 0)
            //보상이 있으면 리워드 아이템 쏜다.
            int roundIndex = waveCurrent - 1;
            // For example, wave 3 of 10 looks up round key 2. This runs on every DefenseUI event,
            // so each event carrying a rewarded wave adds that reward once.
            if (this.rewardDataDic.ContainsKey(roundIndex))
                addReward(this.rewardDataDic[roundIndex]);
        }


        void addReward(RewardData rewardData)
        {
            // The money tween replays only when money was gained, but the label is refreshed
            // either way.
            if (rewardData.gameMoney > 0)
            {
                this.totalGameMoney += rewardData.gameMoney;

                __UI_GameMoneyRoot.ReplayTweeners();
            }

            updateRewardText();
        }

        void updateRewardText()
        {
            __UI_Label_GameMoney.text = totalGameMoney.currencyFormat();
        }

        void initVIPSlots()
        {
            this.reserveMasterList = new List<Coma.Data.Master>();
            
            //3마리는 정상 출격 한다. 나머지는 VIP니까 리스트에 쌓아 두자
            List<int> masterIDList = AbyssNestGlobals.selectedGameInfo.getMasterIDList(false);

            // With three or fewer masters, the reserve list stays empty and every slot is hidden.
            // For example, five selected masters put indices 3 and 4 in reserve. IDs that
            // Master.Get does not find are skipped.
            if(masterIDList.Count >= 3)
            {
                //3번 인덱스부터 VIP 처리
                for (int i = 3; i < masterIDList.Count; i++)
                {
                    var masterInfo = Coma.Data.Master.Get(masterIDList[i]);

                    if(masterInfo != null)
                        this.reserveMasterList.Add(masterInfo);
                }
            }

            updateVIPSlots();
        }

        void updateVIPSlots()
        {
            var count = this.reserveMasterList.Count;

            // Exactly three slots are written. Slot i shows the i-th reserved master's icon, and
            // slots past the reserve count get null, which hides them.
            for (int i = 0; i < 3; i++)
            {
                if(i < count)
                    this.__UI_VIPMasterSlot[i].setIcon(this.reserveMasterList[i].icon);
                else
                    this.__UI_VIPMasterSlot[i].setIcon(null);
            }
        }

        void onDefenseUI(Event.DefenseUI data)
        {
            setWave(data.wave, data.maxWave);
        }
        
        void onReserveMasterSpawn(Event.ReserveMasterSpawn data)
        {
            if(this.reserveMasterList.Count > 0)
            {
                // Removing index 0 moves the rest forward, so the next reserved master then shows
                // in the first slot. When the list is empty, the event is ignored.
                this.reserveMasterList.RemoveAt(0); //앞에서 부터 제거된다.
                updateVIPSlots();
            }
        }

        /// <summary>
        /// 라운드 별 보상 데이터 클래스.
        /// </summary>
        class RewardData
        {
            /// <summary>
            /// Game money paid for the round. It stays 0 when the reward has no GAME_MONEY entry or
            /// the reward list is empty.
            /// </summary>
            public int gameMoney;
            
            public RewardData(int rewardID)
            {
                var rewardList = SBBUIUtil.getReward(rewardID);

                if (rewardList == null || rewardList.Count == 0)
                    return;

                // Each match assigns rather than adds, so if several GAME_MONEY entries exist, the
                // last one sets the amount.
                rewardList.ForEach(
                    (x) =>
                    {
                        if(x.type == GameResourceType.GAME_MONEY)
                            this.gameMoney = x.count;

                    }
                    );
            }
        }
    }
}
