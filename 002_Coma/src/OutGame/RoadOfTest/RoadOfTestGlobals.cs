/*
 * Holds the Road of Test state shared through static singletons. UIData keeps the server's mode
 * info and the selected stage ID, and sends RoadOfTest_InfoChanged and RoadOfTest_SelectStage when
 * they change. MasterDeploymentManager keeps a six-slot master ID array per stage, seeded from the
 * account's team slots. GameData snapshots the selected stage and masters when a run starts, then
 * tracks progress across 5 stages of 5 steps. During a run it also tracks the playing masters and
 * their reserves, and it totals currency and item rewards for the run's UI.
 */
using CommonDataClass;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using Coma.OutGame.UILogicEvent;
using Coma.Utility;
using Coma.Data;
using Coma.Data.Server;
using System;
using Coma.Game.Event;
using Coma.Game.GUI;

namespace Coma.OutGame.RoadOfTest
{
	public class RoadOfTestGlobals
	{
		/// <summary>
		/// Size of every deployment array and of the screen's slot loops; start passes exactly six
		/// master IDs.
		/// </summary>
		public const int MASTER_SLOT_COUNT = 6;

		/// <summary>
		/// Static instances outlive scene changes, so deployments and run data persist until reset
		/// or initData clears them.
		/// </summary>
		private static UIData _uiData = new UIData();
		private static MasterDeploymentManager _masterDeploymentManager = new MasterDeploymentManager ();
		private static GameData _gameData = new GameData ();

        public static UIData uiData { get { return _uiData; } }
        public static MasterDeploymentManager masterDeploymentManager { get { return _masterDeploymentManager; } }
		public static GameData gameData { get { return _gameData; } }
	}

	public class UIData
    {
        /// <summary>
        /// Begins from DC_ROAD_OF_TEST_INFO(0) so the queries below work before the server answers.
        /// </summary>
        private DC_ROAD_OF_TEST_INFO _road_of_test_info = new DC_ROAD_OF_TEST_INFO(0);
        public DC_ROAD_OF_TEST_INFO road_of_test_info { get { return _road_of_test_info; } }
        public int selectedStageID { get; private set; }

        // 서버통신 : 시련의 길 정보 설정
        public void setRoadOfTestInfo(JToken jt)
        {
            // A null token keeps the previous info and sends no event.
            if(null == jt)
            {
                return;
            }

            _road_of_test_info = jt.ToObject<DC_ROAD_OF_TEST_INFO>();
			EventManager.Send(new RoadOfTest_InfoChanged());
        }

        public void setSelectedStageID(int id)
        {
            // The event is sent even if the ID did not change.
            selectedStageID = id;
			EventManager.Send(new RoadOfTest_SelectStage());
		}

        public bool isLockedDifficulty(int difficulty)
        {
            // Difficulties up to unlocked_difficulty are open, e.g. with unlocked_difficulty 2 the
            // values 3 and 4 are locked.
            return difficulty > _road_of_test_info.unlocked_difficulty;
        }

		public bool isOverPlayCount()
		{
			// Reaching the maximum already counts as over, e.g. a maximum of 3 with 3 plays today
			// blocks.
			return this.getPlayCount() >= this.getMaxPlayCount();
		}

        public int getPlayCount()
        {
            // play_cnt counts only when ptime falls within today according to SBBUIUtil.IsInToday;
            // otherwise the daily count is 0.
            if (true == SBBUIUtil.IsInToday(_road_of_test_info.ptime))
            {
                return _road_of_test_info.play_cnt;
            }
            else
            {
                return 0;
            }
        }

		public int getMaxPlayCount()
		{
			// valueNum is truncated to int.
			return (int)GlobalValueTable.Get(500).valueNum;
		}
	}

	public class MasterDeploymentManager
	{
		/// <summary>
		/// Keyed by stage ID; each array holds MASTER_SLOT_COUNT master IDs, where 0 means the slot
		/// is empty.
		/// </summary>
		private Dictionary<int, int[]> masterDeploymentDic;
		/// <summary>
		/// Returned by getMasterIDArray for stage IDs missing from the dictionary; it is built in
		/// MasterSetting.
		/// </summary>
		private int[] emptyMasterIDArray;

		public void MasterSetting()
		{
			emptyMasterIDArray = new int[RoadOfTestGlobals.MASTER_SLOT_COUNT];

			for (int i = 0; i < RoadOfTestGlobals.MASTER_SLOT_COUNT; ++i)
				emptyMasterIDArray[i] = 0;

			reset();
		}

		public void reset()
		{
			// 초기화
			masterDeploymentDic = new Dictionary<int, int[]>();

			// 게임 모드 스테이지 목록
			var list = ExtraGameModeStage.FindAll(x => x.modeType == (int)GameModeType.ROAD_OF_TEST);
			// With no stages the dictionary stays empty, and every lookup gets the fallback
			// values.
			if (list == null || list.Count == 0)
			{
				return;
			}

			// 스테이지
			foreach (var v in list)
			{
				var masterIDArray = new int[RoadOfTestGlobals.MASTER_SLOT_COUNT];

				// 초기화
				for (int i = 0; i < RoadOfTestGlobals.MASTER_SLOT_COUNT; ++i)
				{
					masterIDArray[i] = 0;
				}

				// 최초 3명만 기본 마스터 설정 (서버에서 받아온 3명)
				masterIDArray[0] = Singleton<DataManager>.Instance.accountInfo.team_slot1;
				masterIDArray[1] = Singleton<DataManager>.Instance.accountInfo.team_slot2;
				masterIDArray[2] = Singleton<DataManager>.Instance.accountInfo.team_slot3;

				// A repeated stage ID overwrites the earlier entry.
				masterDeploymentDic[v.ID] = masterIDArray;
			}
		}

		private bool isValid(int stageID, int slotIndex)
		{
			if(false == masterDeploymentDic.ContainsKey(stageID))
			{
				return false;
			}

			if(slotIndex < 0 || slotIndex >= RoadOfTestGlobals.MASTER_SLOT_COUNT)
			{
				return false;
			}

			return true;
		}

		public void setMasterID(int stageID, int slotIndex, int masterID)
		{
			if(false == isValid(stageID, slotIndex))
			{
				return;
			}

			// Unknown stages and out-of-range slots are ignored silently.
			masterDeploymentDic[stageID][slotIndex] = masterID;
		}

		public int getMasterID(int stageID, int slotIndex)
		{
			if(false == isValid(stageID, slotIndex))
			{
				return 0;
			}

			return masterDeploymentDic[stageID][slotIndex];
		}

		public int[] getMasterIDArray(int stageID)
		{
			if(false == isValid(stageID, 0))
			{
				return emptyMasterIDArray;
			}
			
			// The stored array itself is returned, so callers that write into it change the
			// deployment.
			return masterDeploymentDic[stageID];
		}

		public void setMasterIDOfSelectedStage(int slotIndex, int masterID)
		{
			setMasterID(RoadOfTestGlobals.uiData.selectedStageID, slotIndex, masterID);
		}

		public int getMasterIDOfSelectedStage(int slotIndex)
		{
			return getMasterID(RoadOfTestGlobals.uiData.selectedStageID, slotIndex);
		}

		public int[] getMasterIDArrayOfSelectedStage()
		{
			return getMasterIDArray(RoadOfTestGlobals.uiData.selectedStageID);
		}
	}

	public class GameData
	{
		public const int STAGE_COUNT = 5;
		public const int STEP_COUNT = 5;
		/// <summary>
		/// 5 × 5 = 25 steps in a full run.
		/// </summary>
		public const int TOTAL_STEP_COUNT = STAGE_COUNT * STEP_COUNT;
		
		/// <summary>
		/// 1-based step inside the current stage, while stepTotal counts across the whole run.
		/// </summary>
		private int stepInStage = 1;
		private int stepTotal = 1;
		private int stageID = 0;
		private string stageTitle = string.Empty;
		private int playTime = 0;
		private float stepStartTime = 0.0f;
		private List<int> playingMasterList = null;
		/// <summary>
		/// Masters beyond the first three non-empty slots, promoted in order when a playing master
		/// dies.
		/// </summary>
		private List<int> candidateMasterList = null;
		private List<RewardData> totalRewardDataList = null;
		private List<RewardDropItem> totalRewardDropItemList = null;
		/// <summary>
		/// Item of the lowest-round reward; addRewards keeps rewardItemCount in step with it.
		/// </summary>
		private int rewardItemID = 0;
		private int rewardItemCount = 0;

		public GameData()
		{
			playingMasterList = new List<int>();
			candidateMasterList = new List<int>();
			totalRewardDataList = new List<RewardData>();
			totalRewardDropItemList = new List<RewardDropItem>();
		}

		private void checkNewCntInfoAfterGameStart()
		{
			// 새로운 정보 확인
			if (Singleton<DataManager>.Instance.newcntInfo.new_roadoftest > 0)
			{
				// 플레이 횟수
				int playCount = RoadOfTestGlobals.uiData.getPlayCount();
				// 최대 플레이 횟수
				int maxPlayCount = RoadOfTestGlobals.uiData.getMaxPlayCount();

				//  최대 플레이 횟수 도달
				if ((playCount + 1) >= maxPlayCount)
				{
					// Acknowledged when this run uses the last play, e.g. a maximum of 3 with a
					// play count of 2 gives 2 + 1 >= 3.
					Singleton<DataManager>.Instance.AckNewCntInfo(AckNewCntInfoType.ROAD_OF_TEST);
				}
			}
		}

		public void start()
		{
			// 플레이 횟수
			if (RoadOfTestGlobals.uiData.isOverPlayCount())
			{
				SceneBase.ShowMessage(Localization.Get("UI.RoadOfTest.Error.PlayCountOver"), MessageBox.Type.OK, null);
				return;
			}
			
			// 화면정보 보존
			var masterIDArray = RoadOfTestGlobals.masterDeploymentManager.getMasterIDArrayOfSelectedStage();
			// initData runs before the game request, so run state already reflects this stage and
			// these masters when the callback fires.
			initData(RoadOfTestGlobals.uiData.selectedStageID, masterIDArray);

			// 게임모드 타입 & 파라미터
			// 0. 스테이지 id
			// 1 ~ 6. 마스터 id
			System.Action<JObject> callback = delegate (JObject result)
			{
				checkNewCntInfoAfterGameStart();
				// The step timer starts only when the start callback runs, not when the button is
				// pressed.
				stepStartTime = UnityEngine.Time.time;
			};

			// 게임 시작
			Singleton<Coma.Data.GameManager>.Instance.Clear();

			Singleton<Coma.Data.GameManager>.Instance.stage_id = stageID;

			Singleton<Coma.Data.GameManager>.Instance.SetDefaultData(new List<int>(masterIDArray));

			Singleton<Coma.Data.GameManager>.Instance.StartGame(
				GameModeType.ROAD_OF_TEST,
				GameModeSubType.NORMAL,
				false,
				callback,
				null,
				stageID,
				masterIDArray[0],
				masterIDArray[1],
				masterIDArray[2],
				masterIDArray[3],
				masterIDArray[4],
				masterIDArray[5]);
		}

		private void initData(int stageID, int[] masterIDArray)
		{
			this.stageID = stageID;
			stepInStage = 1;
			stepTotal = 1;
			playingMasterList.Clear();
			candidateMasterList.Clear();
			playTime = 0;
			stepStartTime = 0.0f;
			totalRewardDataList.Clear();
			totalRewardDropItemList.Clear();
			rewardItemID = 0;
			rewardItemCount = 0;

			// 스테이지 정보
			var stageTable = StageTable.Get(stageID);
			if (stageTable == null)
			{
				stageTitle = string.Empty;
			}
			else
			{
				// 타이틀
				stageTitle = stageTable.stageTitle;
				
				// 첫 라운드 보상 아이템
				var list = RoundReward.FindAll(x => x.roundRewardID == stageTable.rewardID);
				if (list != null && list.Count > 0)
				{
					// Sorting by round makes list[0] the lowest round; only the first item of that
					// reward is kept.
					list.Sort((x, y) => x.round.CompareTo(y.round));

					// 1라운드 보상
					var rewardID = list[0].rewardID;
					var uiRewardDataList = SBBUIUtil.getReward(rewardID);
					if (uiRewardDataList != null && uiRewardDataList.Count > 0)
					{
						rewardItemID = uiRewardDataList[0].itemID;
					}
				}
			}

			// 마스터
			int size = masterIDArray.Length;
			// Zero IDs are skipped. The first three non-zero IDs in slot order play and the rest
			// become candidates, e.g. [11,0,12,13,14,0] gives playing 11,12,13 and candidate 14.
			for(int i = 0; i < size; ++i)
			{
				if(0 == masterIDArray[i])
				{
					continue;
				}

				if (playingMasterList.Count < 3)
				{
					playingMasterList.Add(masterIDArray[i]);
				}
				else
				{
					candidateMasterList.Add(masterIDArray[i]);
				}
			}
			
			// 이벤트 전송
			dataUpdated();
		}

		public bool isLastStep()
		{
			// True once stepTotal reaches 25.
			return stepTotal >= TOTAL_STEP_COUNT;
		}

		public void endStepForCalculate()
		{
			// Whole seconds since stepStartTime; each call overwrites playTime rather than adding
			// to it.
			playTime = (int)(UnityEngine.Time.time - stepStartTime);
		}

		public void stepComplete(System.Action callback)
		{
			// 결과 계산 및 정리
			Singleton<Coma.Data.GameManager>.Instance.roadOfTest_endStep(delegate ()
			{
				// 등록해 둔 RoadOfTest_UpdateUI 의 호출
				// 스테이지 클리어 UI에 소유유닛 정보 전달 
				this.dataUpdated();

				// 스테이지 클리어에서 소유 유닛을 확인 후, 확인버튼 클릭시 기존 스테이지 클리어 UI 후속처리 하던 로직을 실행 할 수 있도록 콜백으로 받음
				callback();
			});
		}

		public void gotoNextStep()
		{
			// 스테이지 타임
			stepStartTime = UnityEngine.Time.time;

			// 스텝 횟수 증가
			++stepInStage;
			++stepTotal;

			// 스테이지 횟수는 5를 넘으면 다음 스테이지 진행
			// 스테이지 시작할 때에 스테이지 타이틀 UI가 보이면서 정상적으로 시작
			if (stepInStage > STEP_COUNT)
			{
				// 다음 스테이지
				stepInStage = 1;
				++stageID;

				// 스테이지 테이블 획득
				var stage = StageTable.Get(stageID);

				if (stage != null && null != Singleton<Coma.Data.GameManager>.Instance.uiScene)
				{
					// 맵 변경
					Singleton<Coma.Data.GameManager>.Instance.uiScene.ChangeGameScene(
						false,
						stage.mapName,
						new SceneParam() { { "StageID", stage.ID } });
				}
			}
			else
			{
				// 이벤트 전송
				dataUpdated();
			}
		}

		public void addRewards(JObject result)
		{			
			List<RewardData> rewardDataList = null;
			List<RewardDropItem> rewardDropItemList = null;
			SBBUIUtil.parseRewardsData(result, out rewardDataList, out rewardDropItemList);

			// 보상: 통화
			if (rewardDataList != null && rewardDataList.Count > 0)
			{
				foreach (var v in rewardDataList)
				{
					var rewardData = v;

					// 리스트에서 찾기
					int index = totalRewardDataList.FindIndex(x => x.resourceType == rewardData.resourceType);
									
					// 없으면 새로 추가
					if(-1 == index)
					{
						totalRewardDataList.Add(rewardData);
					}
					// 있으면 재화량 추가
					else
					{
						// Adds into the object already stored from an earlier result, which is the
						// one later totals read.
						totalRewardDataList[index].resourceNum += rewardData.resourceNum;
					}

				}
			}

			// 보상: 아이템
			if (rewardDropItemList != null && rewardDropItemList.Count > 0)
			{
				foreach (var v in rewardDropItemList)
				{
					var rewardDropItem = v;
					var itemTable = ItemTable.Get(rewardDropItem.item_sid);
					if(itemTable != null)
					{
						// 재화형 아이템만 수량 표기: 골드열쇠, 다이너마이트
						if (SBBUIUtil.isCountvisibleType((ItemType)itemTable.type))
						{
							// 리스트에서 찾기
							int index = totalRewardDropItemList.FindIndex(x => x.item_sid == rewardDropItem.item_sid);
							
							// 없으면 새로 추가
							if (-1 == index)
							{
								totalRewardDropItemList.Add(rewardDropItem);
							}
							// 있으면 수량 추가
							else
							{
								totalRewardDropItemList[index].item_amt += rewardDropItem.item_amt;
							}
						}
						else
						{
							totalRewardDropItemList.Add(rewardDropItem);
						}
					}
				}
			}

			// 보상: 1라운드 아이템이 보존되어있으면 수량 갱신
			var finded = totalRewardDropItemList.Find(x => x.item_sid == rewardItemID);
			if(null == finded)
			{
				rewardItemCount = 0;
			}
			else
			{
				rewardItemCount = finded.item_amt;
			}
		}

		public List<int> getPlayingMaster()
		{
			return playingMasterList;
		}

		public bool hasCandidateMaster()
		{
			return candidateMasterList.Count > 0;
		}

		// 사망한 마스터 삭제 및 다음 후보 있으면 추가
		public int getNextCandidateMaster(string deadMasterName)
		{
			// 사망한 마스터 이름을 찾아서 MasterID 를 가진다.
			string name = string.Format("Master.Name.{0}", deadMasterName);
			// Matches the Master row whose name equals "Master.Name." plus the dead master's name.
			var master = Master.Find(x => x.name.Equals(name));
			
			// 없으면 리턴
			if(null == master)
			{
				return 0;
			}
			
			int index = playingMasterList.FindIndex(x => x == master.ID);
			
			// 있으면 삭제
			if(-1 != index)
			{
				// The dead master is removed even when no candidate remains.
				playingMasterList.RemoveAt(index);
			}

			// 다음 후보가 없으면 리턴
			if(false == hasCandidateMaster())
			{
				return 0;
			}
						
			// Candidates are promoted first-in, first-out, in slot order.
			int nextMasterID = candidateMasterList[0];

			// 리스트에서 뽑아옴
			candidateMasterList.RemoveAt(0);
			playingMasterList.Add(nextMasterID);
			
			// 다음 후보 반환
			return nextMasterID;
		}

		private void dataUpdated()
		{			
			EventManager.Send(new RoadOfTest_UpdateUI());
		}

		// 진행 횟수
		public int getTotalStep()
		{
			return stepTotal;
		}

		// 지역명
		public string getStageTitle()
		{
			return stageTitle;
		}

		// 전리품
		public int getTotalGameMoney()
		{
			// Only GAME_MONEY counts toward this total.
			var finded = totalRewardDataList.Find(x => x.resourceType == GameResourceType.GAME_MONEY);
			if(null == finded)
			{
				return 0;
			}

			return finded.resourceNum;
		}

		// 사용 시간
		public int getPlayTime()
		{
			return playTime;
		}

		// 전리품: 아이템
		public List<RewardDropItem> getRewardDropItemList()
		{
			return totalRewardDropItemList;
		}

		// 보상 아이템 아이콘
		public string getRewardItemIcon()
		{
			// 0 means the first-round reward had no item.
			if(0 == rewardItemID)
			{
				return null;
			}

			var itemTable = ItemTable.Get(rewardItemID);
			if(null == itemTable)
			{
				return null;
			}

			return itemTable.itemIcon;
		}

		// 보상 아이템 개수
		public int getRewardItemCount()
		{
			return rewardItemCount;
		}
	}
}
