/*
 * Stage detail popup for the chapter screen. A SelectChapter_SelectStage event fetches the stage's
 * server info, then draws its title, stars, quests, remaining plays, rewards and button states,
 * and shows the popup. The play and sweep buttons only send start events, and a play-count reset
 * goes through a yes/no message box. The drawn state is kept in SelectChapterGlobals.currentInfo,
 * and it is redrawn whenever account info changes while the popup is visible.
 */
using System.Text;
using CommonDataClass;
using Newtonsoft.Json.Linq;
using Coma.Game.GUI;
using Coma.Network;
using Coma.Data;
using UnityEngine;
using Coma.Utility;
namespace Coma.OutGame.SelectChapter
{
	public class PopupStage : PopupBase
	{
		public MessageBox resetMsgBox;

		[Tooltip("소탕 5X 버튼")]
		public UIButton __UI_Button_CleanUp5X;
		[Tooltip("소탕 버튼")]
		public UIButton __UI_Button_CleanUp;
		[Tooltip("진행 버튼")]
		public UIButton __UI_Button_Play;

		[Tooltip("비활성화 상태 표시 : 소탕 5X 버튼")]
		public GameObject __UI_GameObject_CleanUp5XDisabledSkin;
		[Tooltip("비활성화 상태 표시 : 소탕 버튼")]
		public GameObject __UI_GameObject_CleanUpDisabledSkin;
		[Tooltip("비활성화 상태 표시 : 진행 버튼")]
		public GameObject __UI_GameObject_PlayDisabledSkin;

		[Tooltip("배경")]
		public UITexture __UI_Texture_BG;
		
		/// <summary>
		/// Set in updateScreen and read by both sweep buttons. It stays false until a stage has
		/// been drawn.
		/// </summary>
		private bool canToSweep;

		/// <summary>
		/// Turning the object on and straight off lets Unity run its activation callbacks such as
		/// Awake once, while the popup stays hidden. The event subscription here is what later
		/// makes it appear.
		/// </summary>
		public override void Initialize(bool isAdditiveUI = false)
		{
			EventManager.Add<UILogicEvent.SelectChapter_SelectStage>(OnSelectStage);

			gameObject.SetActive(true);
			gameObject.SetActive(false);
		}

		protected override void Start()
		{
			base.Start();

			EventDelegate.Set(__UI_Button_CleanUp5X.onClick, () =>
			{
				// Without three stars, the sweep buttons only show the sweep-condition message.
				// The event still goes out when the disabled skin is visible for other reasons,
				// such as action points.
				if (canToSweep)
				{
					EventManager.Send<UILogicEvent.SelectChapter_StartStageSweep5X>(new UILogicEvent.SelectChapter_StartStageSweep5X(), false);
				}
				else
				{
					SceneBase.ShowMessage(Localization.Get("UI.SelectChapter.CleanUpInfo"), MessageBox.Type.OK, null);	// 소탕조건 설명
				}
			});

			EventDelegate.Set(__UI_Button_CleanUp.onClick, () =>
			{
				if (canToSweep)
				{
					EventManager.Send<UILogicEvent.SelectChapter_StartStageSweep>(new UILogicEvent.SelectChapter_StartStageSweep(), false);
				}
				else
				{
					SceneBase.ShowMessage(Localization.Get("UI.SelectChapter.CleanUpInfo"), MessageBox.Type.OK, null);	// 소탕조건 설명
				}
			});

			EventDelegate.Set(__UI_Button_Play.onClick, () =>
			{
				EventManager.Send<UILogicEvent.SelectChapter_StartStage>(new UILogicEvent.SelectChapter_StartStage(), false);
			});

			EventManager.Add<Event.UpdateAccountInfo>(OnUpdateAccountInfo);
		}

		void requestStageInfo()
		{
			// The old stage info is cleared first so nothing stale is drawn if the reply has no
			// entry.
			SelectChapterGlobals.currentInfo.resetSelectedStageInfo();

			System.Action<JObject> ack = ( result ) =>
			{
				JArray stageInfoArray = (JArray)result["stage_info"];
				// With an empty stage_info array, the reset info is kept and the screen is still
				// drawn and shown.
				if (stageInfoArray.Count > 0)
				{
					DC_STAGE_INFO val = stageInfoArray[0].ToObject<DC_STAGE_INFO>();
					SelectChapterGlobals.currentInfo.setSelectedStageInfo(val);
					SaveData.story.SetStageInfo(val); 
				}

				updateScreen();
				// The popup is shown only after the reply has arrived and the screen has been
				// drawn.
				Show(null);
			};

			NetworkManager.Instance.Request(CMMCMsgType.GetStageInfo, ack, null, SelectChapterGlobals.currentInfo.getSelectedStage(), SelectChapterGlobals.currentInfo.getSelectedStage());
		}

		void updateScreen()
		{
			ChapterTable chapter = ChapterTable.Get(SelectChapterGlobals.currentInfo.getSelectedChapter());
			StageTable stage = StageTable.Get(SelectChapterGlobals.currentInfo.getSelectedStage());

			// Drawing stops silently without a stage row or a "stage" child. In that case
			// canToSweep and the buttons keep their previous state.
			if (stage == null)
				return;

			Transform stageTransform = transform.Find("stage");
			if (stageTransform == null)
				return;

			int stageStar = SaveData.story.GetStageStar(SelectChapterGlobals.currentInfo.getSelectedStage());

			stageTransform.SetChildNGUITexture("Texture", stage.stageImage);	// 대표이미지

			stageTransform.localize("Title", stage.stageTitle);
			stageTransform.localize("Title_no", chapter.chapterTitle);
			stageTransform.localize("description", stage.description);
			stageTransform.localize("recommend", "Chapter.RecommendLevel", stage.recommendLevel);

			stageTransform.SetChildActive("recommend", !SBBUIUtil.isHardcoreStage(stage.ID), true);

			Transform clearedTransform = stageTransform.Find("cleared");
			// Each child of "cleared" is one star lit by position. For example, 2 stars over 3
			// children gives on, on, off.
			for (int i = 0; i < clearedTransform.childCount; i++)
			{
				clearedTransform.GetChild(i).SetSpriteName(stageStar >= i + 1 ? "star_on" : "star_off");
			}

			// Each of the three quest IDs adds a "- description" line only when its table row
			// exists, so missing quests leave no gap.
			transform.localizeFunc("quest/Label", () =>
			{
				StringBuilder strBuilder = new StringBuilder();

				StageQuestTable temp = StageQuestTable.Get(stage.stageQuestID01);
				if (temp != null) strBuilder.AppendFormat("- {0}\n", Localization.Get(temp.description));

				temp = StageQuestTable.Get(stage.stageQuestID02);
				if (temp != null) strBuilder.AppendFormat("- {0}\n", Localization.Get(temp.description));

				temp = StageQuestTable.Get(stage.stageQuestID03);
				if (temp != null) strBuilder.AppendFormat("- {0}\n", Localization.Get(temp.description));

				return strBuilder.ToString();
			});

			int playCount = SelectChapterGlobals.currentInfo.getSelectedStageInfo().dp_cnt;
			int maxCount = stage.challengeNum;
			if (playCount > maxCount)
			{
				Debug.LogError("wrong playCount in stageinfo");
			}

			transform.localize("challenge/Textcount", "UI.SelectChapter.ChallengeCount");

			string color;
			// "[-]" restores the label's previous colour in NGUI markup, while "[FF0000]" turns
			// the text red. For example, 2 plays of 5 gives "[-]3/5", and 5 of 5 gives
			// "[FF0000]0/5".
			if (playCount < maxCount)
			{
				color = string.Format("[{0}]{1}/{2}", "-", maxCount - playCount, maxCount);
			}
			else
			{
				color = string.Format("[{0}]{1}/{2}", 0xFF0000.ToString("X6"), maxCount - playCount, maxCount);
			}

			transform.SetChildLabelText("challenge/Textcount/count", color, true);
			transform.SetChildActive("challenge/clear", playCount >= maxCount, true);


			// Sweeping requires a three-star clear of the stage.
			canToSweep = stageStar >= 3;

			// play 버튼이 활성화 되었는지 비활성화 되었는지
			__UI_Button_Play.transform.SetChildLabelText("count", stage.consumeActionPoint.ToString(), true);
			// Play passes canToUse true, so only the start check decides whether its disabled skin
			// shows.
			updateDisabledSkinOfButton(__UI_GameObject_PlayDisabledSkin, true, true);
			
			// cleanup 버튼이 활성화 되었는지 비활성화 되었는지 
			int sweepActionPoint = SelectChapterGlobals.util.getSweepActionPoint();
			__UI_Button_CleanUp.transform.SetChildLabelText("count", sweepActionPoint.ToString(), true);
			updateDisabledSkinOfButton(__UI_GameObject_CleanUpDisabledSkin, canToSweep, false);

			// cleanup 5x 버튼이 활성화 되었는지 비활성화 되었는지
			int sweepMaxCount = SelectChapterGlobals.util.getSweepMaxRepeatCount();
			__UI_Button_CleanUp5X.transform.localize("Label", "UI.SelectChapter.CleanUp5X", sweepMaxCount);
			// The 5X cost is the single sweep cost times the repeat count, for example 10 × 5 =
			// 50.
			__UI_Button_CleanUp5X.transform.SetChildLabelText("count", (sweepActionPoint*sweepMaxCount).ToString(), true);
			updateDisabledSkinOfButton(__UI_GameObject_CleanUp5XDisabledSkin, canToSweep, false, sweepMaxCount);

            UIGrid rewardGrid = transform.FindComponent<UIGrid>("reward/grid", true);
            if (rewardGrid != null)
            {
                setReward(rewardGrid, stage.rewardID);
            }

            __UI_Texture_BG.mainTexture = ResourceManager.LoadPNG(stage.bgImage);
		}

		/// <summary>
		/// The skin is hidden only when canToUse is true and checkStartOnly returns Success.
		/// isStart tells that check whether this is a play or a sweep, and sweepRepeatCount tells
		/// it how many repeats.
		/// </summary>
		void updateDisabledSkinOfButton(GameObject go, bool canToUse, bool isStart, int sweepRepeatCount = 1)
		{
			if(canToUse == false)
			{
				go.SetActive(true);
				return;
			}
			
			SelectChapterGlobals.Util.CheckStartResult r = SelectChapterGlobals.util.checkStartOnly(isStart, sweepRepeatCount);
			if(r != SelectChapterGlobals.Util.CheckStartResult.Success)
			{
				go.SetActive(true);
				return;
			}

			go.SetActive(false);
		}

		// 그리드를 받아 리워드 셋팅
		void setReward(UIGrid grid, int rewardID)
		{
			if (grid == null)
				return;

			RewardTable rewardTable = RewardTable.Get(rewardID);
			if (rewardTable == null)
				return;

			// Inactive slots are included, so slots hidden on an earlier draw can be turned back
			// on.
			RewardSlot[] rewardSlots = grid.transform.GetComponentsInChildren<RewardSlot>(true);
			for (int i = 0, max = rewardSlots.Length; i < max; i++)
			{
				// Slot i reads the columns named by a two-digit index: i = 0 reads "reward01Type"
				// and "reward01Num". A NONE type hides that slot.
				var type = (GameResourceType)(int)rewardTable[string.Format("reward{0}Type", (i + 1).ToString("00"))];

				if (type == GameResourceType.NONE)
				{
					rewardSlots[i].gameObject.SetActive(false);
					continue;
				}

				int count = (int)rewardTable[string.Format("reward{0}Num", (i + 1).ToString("00"))];

				rewardSlots[i].gameObject.SetActive(true);
				rewardSlots[i].SetReward(type, count, 1);

				rewardSlots[i].SetScale(0.7f);
			}
		}
		#region - Reset stage play count -

		void resetMsgBoxClosed(bool result)
		{
			// Only a yes answer sends the reset. The reply's stage info replaces the stored one
			// and the screen is redrawn.
			if (result)
			{
			    System.Action<JObject> ack = (jo) =>
			    {
			        SelectChapterGlobals.currentInfo.setSelectedStageInfo(jo["stage_info"].ToObject<DC_STAGE_INFO>());
			        updateScreen();
			    };
                
                NetworkManager.Instance.Request(CMMCMsgType.ResetStagePlayCount, ack, null, SelectChapterGlobals.currentInfo.getSelectedStage());
			}
		}

		public void OnResetChallengeCountClick()
		{
			if (resetMsgBox != null)
			{
                int paymentKey = (int)GlobalValueTable.Get(43).valueNum; //스테이지 초기화 지급값
                PriceTable pt = (PriceTable)PriceTable.Get(paymentKey);
                if (pt != null)
                {
			        // The message shows the first price amount of the price row. The box is opened
			        // before its history label and yes button are adjusted below.
			        resetMsgBox.Show(Localization.Format("Chapter.Reset.Description", new object[] { pt.price01Num}), MessageBox.Type.YESNO, resetMsgBoxClosed);

                    int resetLimit = (int)GlobalValueTable.Get(42).valueNum;    //스테이지 초기화 최대횟수
                    int reset = SelectChapterGlobals.currentInfo.getSelectedStageInfo().dpr_cnt; //스테이지 초기화 완료 횟수 

                    UILabel label = SBBUIUtil.getUIElement<UILabel>(resetMsgBox.transform, "window/history", true);
                    if (label != null)
                    {
                        // Remaining resets show in green, for example limit 3 with 1 used shows 2.
                        // Once the used count reaches the limit, 0 shows in red.
                        if (reset < resetLimit)
                        {
                            label.localize("Chapter.Reset.History", resetLimit - reset);
                            label.color = Color.green;
                        }
                        else
                        {
                            label.localize("Chapter.Reset.History", 0);
                            label.color = Color.red;
                        }
                    }

                    // Yes stays clickable only while resets remain, so a reset cannot be requested
                    // past the limit from this box.
                    if (reset < resetLimit)
                    {
                        resetMsgBox.transform.SetChildButtonEnabled("window/yes", true);
                    }
                    else
                    {
                        resetMsgBox.transform.SetChildButtonEnabled("window/yes", false);
                    }
                }
			}
		}
		#endregion

		void OnSelectStage(UILogicEvent.SelectChapter_SelectStage e)
		{
			requestStageInfo();
		}

		// 데이타 갱신시 스테이지 팝업 다시 그려줌
		void OnUpdateAccountInfo(Event.UpdateAccountInfo e)
		{
			// A hidden popup is not redrawn. It is drawn fresh on its next stage selection.
			if (gameObject.activeSelf == false)
				return;

			updateScreen();
		}
	}
}
