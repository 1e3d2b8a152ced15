/*
 * Shows the arena result screen. Awake reads the result, stage ID, game mode sub type, both
 * ranking records and the reward delta from SceneBase.recvParam, picks the previous scene from the
 * sub type, and wires the Back and Lobby buttons. Start resets every widget, then fills the win,
 * lose or draw flag, play time, stage title and both teams with up to three masters each. It fills
 * the ranking panels only in ranking mode, and finally opens the reward popup. Team names and
 * levels come from GameManager.accounts, while scores come from the result data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Coma.Data;
using Coma.Data.Server;
using Coma.OutGame.UILogicEvent;
using Coma.Utility;
using Newtonsoft.Json.Linq;


namespace Coma.OutGame
{
    /// <summary>
    /// 아레나 결과
    /// </summary>
    public class ArenaResult : OutGameScene
    {
        /// <summary>
        /// 아레나 결과
        /// </summary>
        public ArenaResultData result;

        /// <summary>
        /// 승리 표시
        /// </summary>
        [Tooltip("승리 표시")]
        public GameObject __UI_GameObject_winFlag;
        /// <summary>
        /// 패배 표시
        /// </summary>
        [Tooltip("패배 표시")]
        public GameObject __UI_GameObject_loseFlag;
        /// <summary>
        /// 무승부 표시
        /// </summary>
        [Tooltip("무승부 표시")]
        public GameObject __UI_GameObject_drawFlag;
        /// <summary>
        /// 뒤로 가기 버튼
        /// </summary>
        [Tooltip("뒤로 가기 버튼")]
        public UIButton __UI_Button_Back;
        /// <summary>
        /// 플레이 시간
        /// </summary>
        [Tooltip("플레이 시간")]
        public UILabel __UI_Label_PlayTime;
        /// <summary>
        /// 스테이지 이름
        /// </summary>
        [Tooltip("스테이지 이름")]
        public UILabel __UI_Label_StageName;
        /// <summary>
        /// 로비로 가기 버튼
        /// </summary>
        [Tooltip("로비로 가기 버튼")]
        public UIButton __UI_Button_Lobby;
        /// <summary>
        /// 랭킹전 정보 : 플레이어 1
        /// </summary>
        [Tooltip("랭킹전 정보 : 플레이어 1")]
        public RankingInfo __UI_RankingInfo1;
        /// <summary>
        /// 랭킹전 정보 : 플레이어 2
        /// </summary>
        [Tooltip("랭킹전 정보 : 플레이어 2")]
        public RankingInfo __UI_RankingInfo2;

        /// <summary>
        /// Keeps the enum's default value 0 when "gameModeSubType" is missing, and the switch in
        /// Awake maps that value like any other.
        /// </summary>
        private CommonDataClass.GameModeSubType gameModeSubType;
        private CommonDataClass.DC_RANKING_WAR_INFO myRankingWarInfo;
        private CommonDataClass.DC_RANKING_WAR_INFO oppRankingWarInfo;

        private int stageID = -1;

        /// <summary>
        /// Each entry is read through its "type" and "amount" fields in showRewards.
        /// </summary>
        private JArray gr_reward_delta;
        
        protected override void Awake ()
        {
            base.Awake ();
            
            // 외부 변수에 의해 화면 정보를 변경한다.
            if (SceneBase.recvParam != null)
            {
                // Each key is read only when it is present, so missing ones keep their field
                // defaults, for example a null result.
                if (SceneBase.recvParam.Contains("ArenaResult"))
                {
                    this.result = SceneBase.recvParam.Get<ArenaResultData>("ArenaResult");
                }
                if (SceneBase.recvParam.Contains("stageID"))
                {
                    this.stageID = SceneBase.recvParam.Get<int>("stageID");
                }
                if (SceneBase.recvParam.Contains("gameModeSubType"))
                {
                    this.gameModeSubType = SceneBase.recvParam.Get<CommonDataClass.GameModeSubType>("gameModeSubType");
                    
                }
                if (SceneBase.recvParam.Contains("myRankingWarInfo"))
                {
                    myRankingWarInfo = SceneBase.recvParam.Get<CommonDataClass.DC_RANKING_WAR_INFO>("myRankingWarInfo");
                }
                if (SceneBase.recvParam.Contains("oppRankingWarInfo"))
                {
                    oppRankingWarInfo = SceneBase.recvParam.Get<CommonDataClass.DC_RANKING_WAR_INFO>("oppRankingWarInfo");
                }
                if (SceneBase.recvParam.Contains("gr_reward_delta"))
                {
                    gr_reward_delta = SceneBase.recvParam.Get<JArray>("gr_reward_delta");
                }
            }
            
            string previousSceneName = null;
            SceneParam previousSceneParam = null;
            // Wi-Fi mode goes back to "SelectExtraStage" with Mode set to ARENA, any unknown sub
            // type goes to "Lobby", and the other modes go to their own arena scenes.
            switch (gameModeSubType)
            {
                case CommonDataClass.GameModeSubType.RANKING:
                    previousSceneName = "ArenaRank";
                    break;
                case CommonDataClass.GameModeSubType.FRIEND:
                    previousSceneName = "Friend";
                    break;
                case CommonDataClass.GameModeSubType.NORMAL:
                    previousSceneName = "ArenaNormal";
                    break;
                case CommonDataClass.GameModeSubType.WIFI:
                    previousSceneName = "SelectExtraStage";
                    previousSceneParam = new SceneParam();
                    previousSceneParam.Add("Mode", (int)CommonDataClass.GameModeType.ARENA);
                    break;
                default:
                    previousSceneName = "Lobby";
                    break;
            }

            EventManager.Send(new Event.SetCurrentScene(this, previousSceneName, previousSceneParam));
            
            EventDelegate.Set(__UI_Button_Lobby.onClick, () => ChangeScene("Lobby"));
            // The lambda captures the local scene name and parameter, so Back returns to the scene
            // chosen above.
            EventDelegate.Set(__UI_Button_Back.onClick, () => ChangeScene(previousSceneName, previousSceneParam));
        }

        protected override void Start ()
        {
            base.Start ();
            
            // 정보를 설정한다.
            SetInfo();
            // Rewards are shown after the result details, and only when a non-empty reward delta
            // was received.
            showRewards(); // 보상 표시 
        }

        /// <summary>
        /// 예약된 정보를 초기화한다.
        /// </summary>
        private void reset()
        {
            // 승리 패배 무승부
            __UI_GameObject_winFlag.SetActive(false);
            __UI_GameObject_loseFlag.SetActive(false);
            __UI_GameObject_drawFlag.SetActive(false);
            
            // 진행 시간
            ZENMETORTextUtil.localize (__UI_Label_PlayTime);
            // 진행한 스테이지
            ZENMETORTextUtil.localize (__UI_Label_StageName);
            // team
            for (int i = 0; i < 2; ++i)
            {
                // Teams A and B are handled by the same loop body; a missing team container is
                // skipped.
                Transform wrapTrans;

                if (i == 0)
                {
                    wrapTrans = this.transform.Find("main/TeamA");
                }
                else
                {
                    wrapTrans = this.transform.Find("main/TeamB");
                }
                if (wrapTrans == null)
                {
                    continue;
                }

                // 점수
                wrapTrans.SetChildLabelText("score", string.Empty);
                // 레벨
                ZENMETORTextUtil.localize (wrapTrans, "lv");
                // 이름
                ZENMETORTextUtil.localize (wrapTrans, "name");

                // 플레이어1 ~ 플레이어3
                for (int j = 0; j < 3; j++)
                {
                    // The three master rows are named "1", "2" and "3" and are hidden here;
                    // SetInfo shows only the rows it fills.
                    Transform each = wrapTrans.Find(( j + 1 ).ToString());
                    each.SetActive(false);
                }
            }

            //랭킹전 정보
            __UI_RankingInfo1.reset ();
            __UI_RankingInfo2.reset ();
        }

        /// <summary>
        /// 초기화한 정보를 화면에 보여준다.
        /// </summary>
        private void SetInfo()
        {
            // Resetting first means a missing result leaves the blank screen rather than old
            // values.
            this.reset();

            if (result == null)
            {
                return;
            }

            // 승리 패배 무승부
            __UI_GameObject_winFlag.SetActive(this.result.uiStageResult == UIStageResult.Win);
            __UI_GameObject_loseFlag.SetActive(this.result.uiStageResult == UIStageResult.Lose);
            __UI_GameObject_drawFlag.SetActive(this.result.uiStageResult == UIStageResult.Draw);

            // 진행 시간
            ZENMETORTextUtil.localize(__UI_Label_PlayTime,
                "UI.ArenaResult.PlayTime",
                new object[] {
                    ((int)(result.playTime / 60f)).ToString("D2"),
                    ((int)(result.playTime % 60f)).ToString("D2")
                }
            );
            // 진행 스테이지
            StageTable stage = StageTable.Get(result.stageID);
            if (stage != null)
            {
                ZENMETORTextUtil.localize(__UI_Label_StageName, stage.stageTitle);
            }

            // 팀 정부
            for (int i = 0; i < 2; ++i)
            {
                // Team i's owner comes from GameManager.accounts[i] as JSON, and the "lv" and
                // "n_name" fields are read from it.
                JObject team_i_owner = JsonUtil.ToJObject(Singleton<GameManager>.Instance.accounts[i]);
                var masterScores = result.teamInfo[i].scores;

                Transform wrapTrans;
                if (i == 0)
                {
                    wrapTrans = this.transform.Find("main/TeamA");
                }
                else
                {
                    wrapTrans = this.transform.Find("main/TeamB");
                }

                // 점수
                wrapTrans.SetChildLabelText("score", result.teamInfo[i].totalKill.ToString());
                // 레벨
                ZENMETORTextUtil.localize(wrapTrans, "lv", "Glossary.Common.Level", new object[] { (int)team_i_owner["lv"] });
                // 이름
                ZENMETORTextUtil.localize(wrapTrans, "name", (string)team_i_owner["n_name"]);

                // 플레이어1 ~ 플레이어3
                for (int p_count = 0 ; p_count < 3 ; ++p_count)
                {
                    // masterScore is null when the team has fewer than three scores; in that case
                    // master also stays null and the row is hidden before masterScore is used.
                    var masterScore = (p_count < masterScores.Count) ? masterScores[p_count] : null;

                    Master master = null;
                    if (p_count < masterScores.Count)
                    {
                        if (!string.IsNullOrEmpty(masterScores[p_count].name))
                        {
                            // Matches a master whose lowercased data name contains the lowercased
                            // score name.
                            master = Master.Find((data) => data.name.ToLower().Contains(masterScores[p_count].name.ToLower()));
                        }
                    }

                    Transform each = wrapTrans.Find((p_count + 1).ToString());
                    if (master == null)
                    {
                        // 마스터 정보가 없으면 숨긴다.
                        each.SetActive(false);
                        continue;
                    }

                    // 얼굴 그림
                    each.SetChildSpriteName("face", System.IO.Path.GetFileName(master.icon));
                    // 이름
                    ZENMETORTextUtil.localize(each, "name", master.name);
                    // 레벨
                    ZENMETORTextUtil.localize(each, "lv", "Glossary.Common.Level", new object[] { masterScore.level });
                    // 킬/데스
                    each.SetChildLabelText ("score", string.Format("{0}/{1}", masterScore.kill, masterScore.death));

                    // 등급
                    for (var star_count = 1; star_count <= 5; ++star_count)
                    {
                        each.SetChildSpriteName(string.Format("star/{0}", star_count), (star_count <= masterScore.stars) ? "star_on" : "star_off" );
                    }

                    each.SetActive(true);
                }
            }

            //랭킹전 정보
            if (this.gameModeSubType == CommonDataClass.GameModeSubType.RANKING)
            {
                // Ranking panels are filled only for ranking games; in other modes they stay as
                // reset.
                this.__UI_RankingInfo1.setArenaRankData (this.myRankingWarInfo);
                __UI_RankingInfo2.setArenaRankData (this.oppRankingWarInfo);
            }
        }

        /** 보상 표시 */
        void showRewards()
        {
            if (
                ( this.gr_reward_delta == null) ||
                ( this.gr_reward_delta.Count == 0 )
            ) return;

            // Each delta entry becomes one RewardData, with its resource type taken from the
            // integer in "type" and its amount from "amount".
            List<RewardData> resourceRewards = new List<RewardData>();
            for (int i = 0, nc = this.gr_reward_delta.Count; i < nc; i++)
            {
                var jt = this.gr_reward_delta[i];
                RewardData rd = new RewardData();

                rd.resourceType = (CommonDataClass.GameResourceType)Convert.ToInt32( jt["type"] );
                rd.resourceNum = Convert.ToInt32( jt["amount"] );
                
                resourceRewards.Add(rd);
            }

            // 획득 보상 표시.
           EventManager.Send( Coma.OutGame.UILogicEvent.ItemAcquire_Open.createInstanceResourceAndDropItem( resourceRewards, JArray.FromObject (Singleton<DataManager>.Instance.clearReward.reward_drop_item) ) );
        }
    }
}
