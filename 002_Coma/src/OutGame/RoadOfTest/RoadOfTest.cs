/*
 * Runs the Road of Test mode selection screen. Start resets the per-stage master deployment and
 * sets up the master slots, with slots from index 3 on possibly VIP-locked. It also creates the
 * master selection popup, fills the stage scroll view with this mode's ExtraGameModeStage rows,
 * selects the first stage and asks the server for mode info. Changes come back as events:
 * RoadOfTest_InfoChanged refreshes the start button's play count and the list, and
 * RoadOfTest_SelectStage refreshes masters and rewards for the chosen stage. A slot click opens
 * the popup and stores the picked master for the selected stage; the start button hands off to
 * RoadOfTestGlobals.gameData.start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CommonDataClass;
using Coma.UI.Component;
using Coma.Utility;
using Coma.Data;
using Coma.OutGame.Event;
using Coma.OutGame.UILogicEvent;
using Coma.Game.GUI;

namespace Coma.OutGame.RoadOfTest
{
	using Action = System.Action;
	public class RoadOfTest : OutGameScene
	{
		[Tooltip("UI 요소들")]
		public UIElements uiElements;

		[Serializable]
		public struct UIElements
		{
			[Tooltip("텍스트 : 제목")]
			public UILabel Label_Title;
			[Tooltip("텍스트 : 지역 선택")]
			public UILabel Label_TitleStage;

			[Tooltip("보상 슬롯 (5개)")]
			public RewardSlot[] Array_RewardSlot;
			[Tooltip("보상 Grid")]
			public UIGrid UIGrid_Reward;

			[Tooltip("스테이지 목록")]
			public SBBUIScrollView ScrollView;
			[Tooltip("시작 버튼")]
			public UIButton Button_Start;

			[Tooltip("마스터 선택 프리팹")]
			public GameObject selectMasterPrefab;
			[Tooltip("마스터 슬롯 6개")]
			public MasterSlot[] MasterSlotArray;
		}

		/// <summary>
		/// Created once in Start from selectMasterPrefab and reused for every slot click.
		/// </summary>
		private SelectMasterPopup selectMasterPopup = null;
		/// <summary>
		/// Holds this mode's stages in FindAll order; onInitializeItem indexes straight into it.
		/// </summary>
		private List<ExtraGameModeStage> dataList = null;


		/// <summary>
		/// Number of reward slots updateRewards walks; Array_RewardSlot must have at least this
		/// many entries.
		/// </summary>
		private const int REWARD_COUNT = 5;		

		protected override void Start()
		{
			base.Start();

			// Runs before a stage is selected, so every stage starts with the account's three
			// team-slot masters.
			RoadOfTestGlobals.masterDeploymentManager.reset();

			// bg music
			EventManager.Send(new SetCurrentScene(this, "SelectGameMode"));

			// title label
			ZENMETORTextUtil.localize(uiElements.Label_Title, "UI.RoadOfTest.Title");
			ZENMETORTextUtil.localize(uiElements.Label_TitleStage, "UI.RoadOfTest.Title.Stage");

			// MasterSlotArray
			for (int i = 0; i < RoadOfTestGlobals.MASTER_SLOT_COUNT; ++i)
			{
				// A per-iteration copy, so each click delegate captures its own slot index.
				int index = i;
				// Slots 0 to 2 never need VIP. For i = 4, slotOffset is 1 and vipSlotCount is 2,
				// so the VIP row whose standByMasterUPRoadOfTest equals 2 sets the required level.
				int slotOffset = index - 3;
				int requiredVip = 0;
				bool vipLocked = false;

				if (0 <= slotOffset)
				{
					int vipSlotCount = slotOffset + 1;

					var vip = VipTable.Find(x => x.standByMasterUPRoadOfTest == vipSlotCount);
					// With no matching VIP row the slot stays unlocked and the required level
					// stays 0.
					if (vip != null)
					{
						requiredVip = vip.vipLevel;
						vipLocked = (Singleton<DataManager>.Instance.accountInfo.vip_lv < requiredVip);
					}																
				}

				uiElements.MasterSlotArray[i].init(vipLocked, requiredVip, delegate()
				{
					this.masterSlot_onClick(index);
				});
			}

			selectMasterPopup = NGUITools.AddChild(this.gameObject, uiElements.selectMasterPrefab).GetComponent<SelectMasterPopup>();
			// Closed right after creation so it stays hidden until a slot is clicked.
			selectMasterPopup.Close();

			EventManager.Add<RoadOfTest_InfoChanged>(OnInfoChanged);
			EventManager.Add<RoadOfTest_SelectStage>(OnSelectStage);

			// ScrollView
			uiElements.ScrollView.onInitializeItem = this.onInitializeItem;

			dataList = ExtraGameModeStage.FindAll(x => x.modeType == (int)GameModeType.ROAD_OF_TEST);

			if (dataList == null || dataList.Count == 0)
			{
				uiElements.ScrollView.SetDataCount(0);
			}
			else
			{
				uiElements.ScrollView.SetDataCount(dataList.Count);
				// The first row becomes the default selection.
				RoadOfTestGlobals.uiData.setSelectedStageID(dataList[0].ID);
			}

			// Button_Start
			EventDelegate.Set(uiElements.Button_Start.onClick, delegate()
			{
				RoadOfTestGlobals.gameData.start();
			});

			// 화면
			updateScreen();

			// 서버에 정보요청
			RoadOfTestUILogic.Request_GetRoadOfTestInfo();
		}

		private void updateScreen()
		{
			// 플레이 횟수
			int maxPlayCount = RoadOfTestGlobals.uiData.getMaxPlayCount();
			// Play count is 0 when the last play was not today, so with a maximum of 3 and one
			// play today the button shows 2 of 3.
			int remainPlayCount = maxPlayCount - RoadOfTestGlobals.uiData.getPlayCount();

			ZENMETORTextUtil.localizeButton(uiElements.Button_Start, "UI.Treasure.Enter", remainPlayCount, maxPlayCount);

			// 스테이지 목록
			uiElements.ScrollView.Refresh(true);
		}

		private void updateScreenBySelectedStage()
		{			
			// 마스터
			updateMasters();
			// 보상
			updateRewards();
		}

		private void updateMasters()
		{
			int[] masterIDArray = RoadOfTestGlobals.masterDeploymentManager.getMasterIDArrayOfSelectedStage();
			for (int i = 0; i < RoadOfTestGlobals.MASTER_SLOT_COUNT; ++i)
			{
				// Relies on the returned array having MASTER_SLOT_COUNT entries, one per slot.
				uiElements.MasterSlotArray[i].setMasterData(masterIDArray[i]);
			}
		}

		private void updateRewards()
		{
			// The selected stage ID doubles as the StageTable key; if no row is found, every
			// reward slot is hidden.
			StageTable stage = StageTable.Get(RoadOfTestGlobals.uiData.selectedStageID);
			List<UIRewardData> uIRewardDataList = null;
			if (stage != null)
			{
				uIRewardDataList = SBBUIUtil.getTotalRoundReward(stage.rewardID);
			}

			int validSlotCount = 0;
			int size = uIRewardDataList == null ? 0 : uIRewardDataList.Count;
			for (int i = 0; i < REWARD_COUNT; ++i)
			{
				if(i < size)
				{
					uiElements.Array_RewardSlot[i].SetReward(uIRewardDataList[i]);
					uiElements.Array_RewardSlot[i].gameObject.SetActive(true);
					++validSlotCount;
				}
				else
				{
					uiElements.Array_RewardSlot[i].Reset();
					uiElements.Array_RewardSlot[i].gameObject.SetActive(false);
				}				
			}

			uiElements.UIGrid_Reward.hideInactive = true;
			// Puts all shown rewards on one grid line, e.g. 3 rewards gives maxPerLine 3; with
			// none shown it falls back to 5.
			uiElements.UIGrid_Reward.maxPerLine = validSlotCount > 0 ? validSlotCount : REWARD_COUNT;
			uiElements.UIGrid_Reward.Reposition();
		}

		private void masterSlot_onClick(int index)
		{
			// Checked here as well as in start, so masters cannot be changed once today's plays
			// are used up.
			if(RoadOfTestGlobals.uiData.isOverPlayCount())
			{
				SceneBase.ShowMessage(Localization.Get("UI.RoadOfTest.Error.PlayCountOver"), MessageBox.Type.OK, null);
				return;
			}

			int[] masterIDArray = RoadOfTestGlobals.masterDeploymentManager.getMasterIDArrayOfSelectedStage();

			selectMasterPopup.Open(SelectMasterPopup.MasterSelectType.Default, masterIDArray, delegate (SelectMasterItemData data)
			{
				// Stores dcChar.sid in the clicked slot of the selected stage; the trailing
				// argument passes the slot's current master to the popup.
				RoadOfTestGlobals.masterDeploymentManager.setMasterIDOfSelectedStage(index, data.dcChar.sid);

				// UI 업데이트
				updateMasters();
			},
			masterIDArray[index]);			
		}

		// 스테이지 목록
		private void onInitializeItem(GameObject go, int index)
		{
			// An index of -1 blanks the row through setData(null).
			go.GetComponent<ListItem>().setData(index == -1? null : dataList[index]);
		}

		private void OnInfoChanged(RoadOfTest_InfoChanged e)
		{
			// 플레이 횟수
			updateScreen();
		}

		private void OnSelectStage(RoadOfTest_SelectStage e)
		{
			// 선택된 스테이지 데이터의 변경으로 화면 갱신
			updateScreenBySelectedStage();
		}
	}
}
