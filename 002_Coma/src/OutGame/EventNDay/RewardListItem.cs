/*
 * Draws one reward row for a single event setting: a condition text, up to five reward slots,
 * completion marks and a claim button. The popup calls setData with a setting, or with null to
 * blank the row. A stage-clear condition is turned into book, chapter and stage positions by
 * scanning the chapter and book tables. The button sends the stored event_id as a claim request,
 * and that request triggers the popup redraw that calls setData again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CommonDataClass;
using Coma.Data;
using Coma.Data.Server;

namespace Coma.OutGame.EventNDay
{
    public class RewardListItem : MonoBehaviour
    {
        #region - Types

        [Serializable]
        public struct UIElements
        {

            [Tooltip("조건")]
            public UILabel Label_Info;

            [Tooltip("보상 슬롯 5개")]
            public Game.GUI.RewardSlot[] RewardSlot;

            [Tooltip("진행중 전체")]
            public GameObject GameObject_Progress;

            [Tooltip("완료 전체")]
            public GameObject GameObject_Completed;

            [Tooltip("완료 및 보상 수령 후")]
            public GameObject GameObject_CompletedAndRewardReceived;

            [Tooltip("진행 현황 텍스트 : 제목")]
            public UILabel Label_ProgressTitle;

            [Tooltip("진행 현황 텍스트 : 값")]
            public UILabel Label_ProgressValue;

            [Tooltip("진행 현황 그래프")]
            public UISprite Sprite_Progress;

            [Tooltip("보상 받기 버튼")]
            public UIButton Button_Reward;

        }

        #endregion


        #region - UI

        [Tooltip("UI 요소들")]
        public UIElements uiElements;

        #endregion


        #region - Private Fields

        /// <summary>
        /// Event the claim button sends. It is -1 while the row is blank, and then a click does
        /// nothing.
        /// </summary>
        private long event_id = -1;

        #endregion


        #region - Initialize

        protected void Start()
        {
            EventDelegate.Set(uiElements.Button_Reward.onClick, () =>
            {
                if (event_id == -1)
                {
                    return;
                }

                EventNDayUILogic.RequestEventServerOpenNdayRewardGet(event_id);
            });
        }

        #endregion


        #region - Private Methods

        /// <summary>
        /// Blanks the row: it hides every slot and mark, disables the button and forgets the event.
        /// </summary>
        private void reset()
        {
            Coma.Utility.ZENMETORTextUtil.localize(uiElements.Label_Info);

            for (int i = 0, iend = uiElements.RewardSlot.Length; i < iend; ++i)
            {
                uiElements.RewardSlot[i].Reset();
                uiElements.RewardSlot[i].gameObject.SetActive(false);
            }

            uiElements.GameObject_Progress.SetActive(false);
            uiElements.GameObject_Completed.SetActive(false);
            uiElements.GameObject_CompletedAndRewardReceived.SetActive(false);

            uiElements.Label_ProgressTitle.text = string.Empty;
            uiElements.Label_ProgressValue.text = string.Empty;

            uiElements.Sprite_Progress.fillAmount = 0f;

            uiElements.Button_Reward.isEnabled = false;

            event_id = -1;
        }

        #endregion


        #region - Public Methods

        public void setData(CommonDataClass.DC_SERVER_OPEN_NDAY_EVENT_SETTING data)
        {
            if (data == null)
            {
                reset();
                return;
            }

            event_id = data.event_id;

            string localizationKey = string.Format("UI.EventNDay.ServerOpenEventConditionType.Desc.{0}", (ServerOpenEventConditionType)data.conditionType);

            // A stage-clear text needs book, chapter and stage positions rather than the raw stage
            // ID that other conditions pass.
            if (data.conditionType == (int)ServerOpenEventConditionType.STAGE_CLEAR)
            {
                int chapterIndex = 0; // clear 하는 챕터 넘버(1~)
                int stageIndex = 0; // clear 하는 스테이지 넘버(1~)
                int bookIndex = 0; // clear 하는 도감 인덱스
                StageTable stage = StageTable.Get(data.conditionParam);
                if (stage != null)
                {
                    bool found = false;

                    ChapterTable foundChapter = null;
                    for (int i = 0, iend = ChapterTable.table.Count; i < iend; ++i)
                    {
                        ChapterTable chapter = ChapterTable.table[i];
                        // Each chapter row has six stage columns, stage1ID to stage6ID. The first
                        // column holding the stage ID gives stageIndex; for example, a match in
                        // stage4ID gives 4.
                        for (int j = 0, jend = 6; j < jend; ++j)
                        {
                            if ((int)chapter[string.Format("stage{0}ID", j + 1)] == stage.ID)
                            {
                                found = true;
                                stageIndex = j + 1;
                                foundChapter = chapter;
                                break;
                            }
                        }

                        if (found)
                        {
                            break;
                        }
                    }

                    if (foundChapter != null)
                    {
                        found = false;
                        for (int i = 0, iend = BookTable.table.Count; i < iend; ++i)
                        {
                            BookTable book = BookTable.table[i];
                            // Books list chapters in twelve columns. The column position becomes
                            // chapterIndex and the book's ID becomes bookIndex; for example, a
                            // chapter in chapter2ID of book 3 gives 3 and 2. If the stage or
                            // chapter is not found, the indices stay 0.
                            for (int j = 0, jend = 12; j < jend; ++j)
                            {
                                if ((int)book[string.Format("chapter{0}ID", j + 1)] == foundChapter.ID) 
                                {
                                    bookIndex = book.ID;
                                    chapterIndex = j + 1;
                                    found = true;
                                    break;
                                }
                            }

                            if (found)
                            {
                                break;
                            }
                        }
                    }
                }

                // The lambda builds the text from the localized book title and the two positions.
                Utility.ZENMETORTextUtil.localizeFunc(uiElements.Label_Info, () => 
                {
                    string bookname = Localization.Get(string.Format("Book.BookTitle.{0}", bookIndex));

                    return Localization.Format(
                    localizationKey, bookname, chapterIndex, stageIndex);
                });
            }
            else
            {
                Coma.Utility.ZENMETORTextUtil.localize(uiElements.Label_Info, localizationKey, data.conditionParam);
            }

            List<RewardData> reward = Coma.Utility.SBBUIUtil.parseRewardString(data.reward);
            int rewardCount = (reward == null) ? 0 : reward.Count;

            // Slots past the reward count are cleared and hidden. Rewards beyond the number of
            // slots are not shown.
            for (int i = 0, iend = uiElements.RewardSlot.Length; i < iend; ++i)
            {
                if (i < rewardCount)
                {
                    uiElements.RewardSlot[i].gameObject.SetActive(true);
                    uiElements.RewardSlot[i].SetReward(reward[i]);
                }
                else
                {
                    uiElements.RewardSlot[i].Reset();
                    uiElements.RewardSlot[i].gameObject.SetActive(false);
                }
            }

            bool isCompleted = EventNDayGlobals.data.isCompleted(data.event_id);
            bool isRewardReceived = EventNDayGlobals.data.isRewardReceived(data.event_id);

            uiElements.GameObject_Progress.SetActive(false);
            uiElements.GameObject_Completed.SetActive(true);
            uiElements.GameObject_CompletedAndRewardReceived.SetActive(isRewardReceived);

            // The claim button works only for a completed event whose reward is still waiting.
            uiElements.Button_Reward.isEnabled = (isCompleted && !isRewardReceived);
        }

        #endregion

    }
}
