/*
 * Runs the in-game popups of a timed stage mode: a one-time title notice when the start count
 * reaches 1, a paid revive offer after a loss, and the clear or fail result popup. Handlers
 * registered in Awake react to start count, game finished, game result and back-navigation events,
 * and most of them read the stage mode found in Start. A loss with enough c_money opens the
 * restart popup. Its OK button asks the server to continue the run, and a successful continue
 * raises the next price through payCount. Cancel, a failed request or too little money send
 * GameOver with Lose.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Coma.Data;
using Coma.Utility;
using Coma.Game.Event;
using CommonDataClass;
using Coma.Network;
using Coma.Data.Server;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Coma.OutGame;
using Coma.OutGame.Event;


namespace Coma.Game.GUI
{
    public class ChaosForestUI : MonoBehaviour
    {
        public GameObject waveNotice;
        public GameObject clearPopup;
        public GameObject failPopup;
        public GameObject restartPopup;

        /// <summary>
        /// Counts successful paid revives in this run; it is the exponent of the revive price.
        /// </summary>
        private int payCount;
        private int cost; // 부활 초기 비용
        private int multiply; // 부활 증가 비용

        private Stage mode;

		/// <summary>
		/// Keeps the title notice to one playback, even if the start count reaches 1 again.
		/// </summary>
		private bool titlePlayed = false;


        void Awake()
        {
            this.clearPopup.SetActive(false);
            this.failPopup.SetActive(false);
            this.restartPopup.SetActive(false);
            EventManager.Add<ModeStartCount>(this.OnModeStartCount);
            EventManager.Add<GameFinished>(this.OnGameFinished);
            EventManager.Add<GameResult>(this.OnGameResult);

            //GlobalValueTable, ChaosForest cost
            int priceID = (int) (GlobalValueTable.Get(4).valueNum);
            PriceTable priceCost = PriceTable.Get(priceID);
            // With no price row, cost stays 0, so every revive price computed in OnGameFinished is
            // 0.
            if (priceCost != null)
            {
                this.cost = priceCost.price01Num;
            }

            this.multiply = (int) (GlobalValueTable.Get(5).valueNum);


            EventManager.Add<UIHistoryManagerBeforeGoBack>(OnUIHistoryManagerBeforeGoBack);

		}


        void Start()
        {
			SceneManager sm = UnityEngine.Object.FindObjectOfType<SceneManager>();
			// The `as` cast leaves mode null when the scene mode is not a Stage.
			this.mode = sm.mode as Stage;
        }

        void OnDestroy()
        {
            EventManager.Remove(this);
        }

        private void OnModeStartCount(ModeStartCount data)
        {
            if(data.count == 1 && !this.waveNotice.activeSelf)
			{
				if(!titlePlayed)
				{
					titlePlayed = true;
		            // The stage ID is parsed from the mode name, so a non-numeric name makes
		            // int.Parse throw.
		            StageTable stage = StageTable.Get(int.Parse(this.mode.name));
		            ZENMETORTextUtil.localize(this.waveNotice.transform, "Label01", stage.stageTitle);
		            ZENMETORTextUtil.localize(this.waveNotice.transform, "Label02", stage.stageTitle);
		            this.waveNotice.SetActive(true);
		            this.waveNotice.transform.ReplayTweeners();
				}
            }
        }

        void OnGameFinished(GameFinished data)
        {
            // A finish started by the user skips both the time tally and the revive offer.
            if (data.byUser == true)
            {
                return;
            }
            ChaosStage stage = this.mode as ChaosStage;
            if(stage != null)
            {
                // Time adds up across revives: each finish adds the floored scene time, so 61.7 s
                // and then 30.2 s give 91.
                stage.totalElapsedTime += Mathf.FloorToInt(GameScene.Instance.elapsedTime);
            }

            if (data.uiStageResult == UIStageResult.Win)
            {
                EventManager.Send(new GameOver(UIStageResult.Win), false);
            }
            else
            {
                // The price grows geometrically: with cost 100 and multiply 2, payCount 0, 1 and 2
                // give 100, 200 and 400. Mathf.Pow returns a float, which is cast back to int.
                int price = this.cost * (int)Mathf.Pow(this.multiply, this.payCount);
                // The offer needs strictly more c_money than the price; an equal balance goes
                // straight to a loss.
                if ( price < DataManager.Instance.accountInfo.c_money)
                {
                    this.ShowRestartPopup( price );
                }
                else
                {
                    EventManager.Send(new GameOver(UIStageResult.Lose), false);
                }
            }
        }

        void OnGameResult(GameResult data)
        {
            if (data.uiStageResult == UIStageResult.Win)
            {
                this.ShowClearPopup();
            }
            else
            {
                this.ShowFailPopup();
            }
        }

        void setElapsedTime(Transform t, string childPath)
        {
            // Convert.ToInt32 rounds to the nearest second, with halves going to even. A
            // ChaosStage replaces this with its accumulated total, which is then shown as minutes
            // and seconds, so 125 gives 2 and 5.
            int time = Convert.ToInt32(GameScene.Instance.elapsedTime);
            ChaosStage stage = this.mode as ChaosStage;
            if( stage != null)
            {
                time = stage.totalElapsedTime;
            }

            ZENMETORTextUtil.localize(t, childPath, "UI.Common.Time.MinSec", time / 60, time % 60);
        }

        public void ShowClearPopup()
        {
            this.clearPopup.SetActive(true);
            int stage_id = DataManager.Instance.clearReward.stage_id;

            StageTable stage = StageTable.Get(stage_id);
            int rewardId = 0;
            // A saved record with clr_state 3 or higher pays rewardID2; otherwise, including when
            // there is no record, the stage pays rewardID.
            if(SaveData.chaosForest.records.ContainsKey(stage_id) && SaveData.chaosForest.records[stage_id].clr_state >= 3)
            {
                rewardId = stage.rewardID2;
            }
            else
            {
                rewardId = stage.rewardID;
            }

            ZENMETORTextUtil.localizeFunc(this.clearPopup.transform, "Title", ()=> string.Format("{0} {1}", Localization.Get(stage.stageTitle), Localization.Get("UI.Common.Complete")));
            setElapsedTime(this.clearPopup.transform, "Area/Time");

            UIGrid uiGrid = this.clearPopup.FindComponent<UIGrid>("Area/grid");
            // Passing true also returns inactive slots; the loop below indexes two of them, so the
            // grid needs at least two.
            RewardSlot[] rewards = uiGrid.transform.GetComponentsInChildren<RewardSlot>(true);
            int rewardCount = 0;
            int r = 0;
            int rewardTableCount = 0;
            int dropItemCount = 0;
            int dropItemIndex = 0;
            List<RewardData> rewardList = SBBUIUtil.getRewardDataList(rewardId);
            if (rewardList != null)
            {
                // 보상에 블록 포인트를 제거한다
                rewardList.RemoveAll(x => x.resourceType == GameResourceType.BlockPoint);
                rewardTableCount = rewardList.Count;
            }
            if( DataManager.Instance.clearReward != null && DataManager.Instance.clearReward.reward_drop_item != null )
            {
                dropItemCount = DataManager.Instance.clearReward.reward_drop_item.Count;
            }

            // Fills two slots, table rewards first and then server drop items. For example, one
            // table reward and three drops show the reward and the first drop, giving rewardCount
            // 2. A slot with nothing left is hidden.
            for (int i = 0; i < 2; i ++)
            {
                if (r < rewardTableCount)
                {
                    rewards[i].gameObject.SetActive(true);
                    rewards[i].SetReward(rewardList[r]);
                    ++r;
                    ++rewardCount;
                }
                else if (dropItemIndex < dropItemCount)
                {
                    rewards[i].gameObject.SetActive(true);
                    rewards[i].SetReward(DataManager.Instance.clearReward.reward_drop_item[dropItemIndex]);
                    ++dropItemIndex;
                    ++rewardCount;
                }
                else
                {
                    rewards[i].gameObject.SetActive(false);
                }
            }

            // Hidden slots take no space, and all shown slots sit on one line; with none shown,
            // the line width falls back to 2.
            uiGrid.hideInactive = true;
            uiGrid.maxPerLine = rewardCount > 0 ? rewardCount : 2;
            uiGrid.Reposition();

            this.clearPopup.transform.SetChildButtonOnClickHandler("Button", this.OnClickResult);
        }
        public void ShowFailPopup()
        {
            this.failPopup.SetActive(true);

            int stageID = GameManager.Instance.stage_id;

            setElapsedTime(this.failPopup.transform, "Area/Time");

            ToolTip tooltip = this.failPopup.FindComponent<ToolTip>("Area/FreeBuff");
            // The FreeBuff tooltip shows the item skill named by param01 of this stage's extra
            // mode row; both lookups must return a row.
            ExtraGameModeStage extraStage = ExtraGameModeStage.Get( stageID );
            ItemSkillTable itemSkill = ItemSkillTable.Get(extraStage.param01);
            tooltip.SetTooltip(itemSkill.itemSkillName, itemSkill.itemSkillDescription);

            this.failPopup.transform.SetChildButtonOnClickHandler("Button", this.OnClickResult);

            StageTable stage = StageTable.Get( stageID );
            ZENMETORTextUtil.localizeFunc(this.failPopup.transform, "Label", ()=> string.Format("{0} {1}", Localization.Get(stage.stageTitle), Localization.Get("UI.Common.Fail")));
        }

        public void ShowRestartPopup(int price)
        {
            ZENMETORTextUtil.localize(this.restartPopup.transform, "Area/Text", "UI.ChaosForest.AllDead", price.ToString());
            this.restartPopup.transform.SetChildLabelText("Area/Cash", price.ToString());
            this.restartPopup.SetActive(true);
            this.restartPopup.transform.SetChildButtonOnClickHandler("CancelButton", this.OnClickFail);
            this.restartPopup.transform.SetChildButtonOnClickHandler("OKButton", this.OnRestartClick);
        }

        public void OnFinishWaveCount()
        {
            this.waveNotice.SetActive(false);
        }

        void OnClickResult()
        {
			SceneBase.DoChangeScene("ChaosForest", new SceneParam ());
        }

        void OnClickFail()
        {
            this.restartPopup.SetActive(false);
            EventManager.Send(new GameOver(UIStageResult.Lose), false);
        }

        void OnRestartClick()
        {
            // On success, the in-game finished flag is cleared and clearReward is replaced with
            // the server's copy, whose stage_key the next continue sends. payCount also rises, so
            // the next price is multiplied again.
            System.Action<JObject> onSuccess = delegate (JObject result)
            {
                DataManager.Instance.uiLogicManager.inGame.finished = false;
                DataManager.Instance.clearReward = result["clear_reward"].ToObject<ClearReward>();
                this.payCount++;
                EventManager.Send(new Event.AllMasterRevive(), false);
                this.restartPopup.SetActive(false);
            };

            // A failed request ends the run as a loss, the same as Cancel.
            System.Action onFailure = delegate ()
            {
                this.restartPopup.SetActive(false);
                EventManager.Send(new GameOver(UIStageResult.Lose), false);
            };

            // Without a client pair key, an empty string is sent. Otherwise the current stage key
            // is wrapped in a StageResult, serialized as compact JSON and AES-encrypted with that
            // key.
            string encryptedStageKey = string.Empty;
            if (NetworkManager.Instance.clientPairKey != null)
            {
                StageResult stageResult = new StageResult();
                stageResult.stk = DataManager.Instance.clearReward.stage_key;
                string payload = JsonUtil.ToJsonString(stageResult, Formatting.None);
                encryptedStageKey = Crypto.AESEncrypt256(payload, NetworkManager.Instance.clientPairKey);
            }

            NetworkManager.Instance.Request(CMMCMsgType.ContinueChaosForest, onSuccess, onFailure, new object[] { encryptedStageKey});
        }

        private void OnUIHistoryManagerBeforeGoBack(UIHistoryManagerBeforeGoBack e)
        {
            // Back navigation over a popup suppresses the default behavior: the clear or fail
            // popup acts like its button and reloads the scene, and the restart popup acts like
            // Cancel.
            if (this.clearPopup.activeSelf == true)
            {
                DataManager.Instance.uiHistoryManager.preventDefaultGoBackBehavior = true;
                OnClickResult();
            }
			else if( this.failPopup.activeSelf == true)
			{
				DataManager.Instance.uiHistoryManager.preventDefaultGoBackBehavior = true;
                OnClickResult();
			}
            else if( this.restartPopup.activeSelf == true )
			{
				DataManager.Instance.uiHistoryManager.preventDefaultGoBackBehavior = true;
                OnClickFail();
			}
        }
    }
}
