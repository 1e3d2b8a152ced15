/*
 * Lists the stages of one extra game mode and starts the chosen one. The mode number arrives as
 * the "Mode" scene parameter in Start. UpdateData filters the shared ExtraGameModeStage table into
 * the stages list and sets the ticket counter, and it runs again when account info changes or the
 * solo/wifi toggle flips. The scroll view builds each row through OnInitializeItem, which indexes
 * into that same list. A row's start button leads to OnStartExtraGame, which opens the wifi invite
 * popup or goes to the raid ready scene.
 */
using System;
using System.Collections.Generic;
using CommonDataClass;
using UnityEngine;
using Coma.Data;
using Coma.Game;
using Coma.Game.GUI;
using Coma.Utility;
using Coma.UI.Component;
using Coma.OutGame;

namespace Coma.OutGame {
	public class SelectExtraStage : OutGameScene {

		public SBBUIScrollView scrollview;
		public GameObject modeItemPrefab;
		public GameObject rewardPrefab;
		/// <summary>
		/// Mode number taken from the "Mode" scene parameter; it stays 0 when the parameter is
		/// absent.
		/// </summary>
		private int mode;
		/// <summary>
		/// Filtered copy of ExtraGameModeStage.table; OnInitializeItem reads it by row index, so it
		/// must be rebuilt before the row count is set.
		/// </summary>
		private List<ExtraGameModeStage> stages = new List<ExtraGameModeStage>();

		private bool wifi;
		/// <summary>
		/// Static, so the toggle name chosen at the last start survives leaving and re-entering
		/// this scene.
		/// </summary>
		private static string lastSelectedGameOption = "SoloPlay";

		private Transform ticket;

		protected override void Awake() {
			base.Awake();

			// Rows get their content from OnInitializeItem, so it is hooked up before Start fills
			// the list.
			scrollview.onInitializeItem = OnInitializeItem;

			ticket = transform.FindChild("RaidStageList/Ticket");
			// Hidden until UpdateData finds a mode that shows a ticket count.
			ticket.SetActive(false);

			EventManager.Add<OutGame.Event.UpdateAccountInfo>(OnUpdateAccountInfo);
		}

		protected override void Start() {
			base.Start();
            if (param.Contains("Mode")) {
                mode = param.Get<int>("Mode");
            }

			bool showThisScene_Wifi = false;
			// The wifi toggles are wired only when this flag is set; otherwise the wifi option is
			// hidden and wifi stays false.
			if (showThisScene_Wifi) {
				transform.FindChild("RaidStageList/GameOption/WifiPlay").gameObject.SetActive(true);

				UIToggle toggleSolo = transform.FindChild("RaidStageList/GameOption/SoloPlay").GetComponent<UIToggle>();
				EventDelegate.Set(toggleSolo.onChange, OnToggleGameOption);
				// Each toggle starts on only if its object name matches the option stored by the
				// last OnStartExtraGame.
				toggleSolo.value = toggleSolo.name == lastSelectedGameOption;

				UIToggle toggleWifi = transform.FindChild("RaidStageList/GameOption/WifiPlay").GetComponent<UIToggle>();
				EventDelegate.Set(toggleWifi.onChange, OnToggleGameOption);
				toggleWifi.value = toggleWifi.name == lastSelectedGameOption;
			}
			else {
				transform.FindChild("RaidStageList/GameOption/WifiPlay").gameObject.SetActive(false);
			}

			// Existing children are cleared before UpdateData sets the row count.
			scrollview.transform.RemoveAllChild();
			UpdateData();

			EventManager.Send<OutGame.Event.SetCurrentScene>(new OutGame.Event.SetCurrentScene(this, "SelectGameMode"), false);
		
			// The stage tutorial is checked only when tutorialBT is null, and only RAID mode maps
			// to a tutorial step.
			if (tutorialBT == null) {
				var tutorialStep = TutorialStep.None;
                if (mode == (int)GameModeType.RAID) {
					tutorialStep = TutorialStep.Tutorial28;
				}
				if (tutorialStep != TutorialStep.None) {
					CheckAndStartTutorialFlag(tutorialStep);
				}
			}

		}

		void OnUpdateAccountInfo(OutGame.Event.UpdateAccountInfo data) {
			UpdateData();
		}

		public void OnToggleGameOption() {
			// A toggle group fires onChange for the toggle going off as well, so only the one
			// turning on updates the state.
			if (UIToggle.current.value) {
				wifi = UIToggle.current.name == "WifiPlay";
				UpdateData();
			}
		}

		void UpdateData() {
			// Keeps the stages of the current mode, skipping RANKING and WIFI subtypes, and
			// skipping NORMAL ones while wifi is set.
			stages.Clear();

			var list = ExtraGameModeStage.table;
			for (int i = 0; i < list.Count; i++) {
				if (list[i].modeType != mode) {
					continue;
				}

				if (list[i].gameModeSubType == (int) GameModeSubType.RANKING) {
					continue;
				}

				if (list[i].gameModeSubType == (int) GameModeSubType.WIFI) {
					continue;
				}
				if (list[i].gameModeSubType == (int) GameModeSubType.WIFI && wifi == false) {
					continue;
				}
				if (list[i].gameModeSubType == (int) GameModeSubType.NORMAL  && wifi == true) {
					continue;
				}
				stages.Add(list[i]);
			}

			// The count must match stages, because OnInitializeItem uses the index it gets to read
			// stages directly.
			scrollview.SetDataCount(stages.Count);

            switch ((GameModeType)this.mode) {
                case CommonDataClass.GameModeType.RAID: {
                        // Only RAID shows the ticket counter, filled from the account's raid_tk.
                        ticket.gameObject.SetActive(true);
                        ticket.GetComponentInChildren<UISprite>().spriteName = "RaidPoint";
                        ticket.SetChildLabelText("Value",DataManager.Instance.accountInfo.raid_tk.ToString());
                        break;
                    }
                default: {
                        ticket.gameObject.SetActive(false);
                        break;
                    }
            }
		}

		void OnInitializeItem(GameObject item, int index) {
			ExtraGameModeStage record = stages[index];
			StageTable stageMasterTable = StageTable.Get(record.ID);
			// With no stage entry there is no reward entry either, and the row gets an empty name.
			RewardTable rewardMasterTable = stageMasterTable != null ? RewardTable.Get(stageMasterTable.rewardID) : null;
			string name = stageMasterTable != null ? stageMasterTable.mapName : string.Empty;
			int limitLevel = record.minLevel;

			item.name = name;
			item.transform.localize("StageText", record.modeStageTitle);
			item.transform.SetChildNGUITexture("Image", record.selectStageImage);
			item.transform.localize("LevelValue", "Chapter.LimitLevel", limitLevel);
			item.transform.SetChildLabelText("EnterItemValue", record.pointNum.ToString());

			//보상 슬롯 채우기
			Transform rewardRoot = item.transform.FindChild("Reward");
			if (rewardRoot != null) {
				// Each child of "Reward" is one slot, and the slot's index picks the reward
				// column: 0, 1 or 2. Slots past the third get a prefab but no reward.
				for (int i = 0; i < rewardRoot.childCount; i++) {
					var reward = rewardRoot.GetChild(i);
					reward.RemoveAllChild();

					// Without reward data the slot is only cleared and stays empty.
					if (rewardMasterTable == null) {
						continue;
					}

					GameObject slot = NGUITools.AddChild(reward.gameObject, rewardPrefab);
					slot.transform.localScale = Vector3.one;
					slot.transform.localPosition = Vector3.zero;

					var rewardSlot = slot.GetComponent<RewardSlot>();
					if (rewardSlot == null) {
						continue;
					}

					rewardSlot.SetScale(0.6f);

					switch (i) {
						case 0: {
								if (rewardMasterTable != null) {
									rewardSlot.SetReward((GameResourceType)rewardMasterTable.reward01Type, rewardMasterTable.reward01Num);
								}
							}
							break;
						case 1: {
								if (rewardMasterTable != null) {
									rewardSlot.SetReward((GameResourceType)rewardMasterTable.reward02Type, rewardMasterTable.reward02Num);
								}
							}
							break;
						case 2: {
								if (rewardMasterTable != null) {
									rewardSlot.SetReward((GameResourceType)rewardMasterTable.reward03Type, rewardMasterTable.reward03Num);
								}
							}
							break;
					}
				}
			}

			UIButton startBtn = item.transform.FindChild("Start").GetComponent<UIButton>();
			EventDelegate.Set(startBtn.onClick, () => {
				// The stage ID is read again from the record's "ID" field as text and parsed, and
				// the click passes it to OnStartExtraGame.
				OnStartExtraGame(int.Parse(record["ID"].ToString()));
			});

			//입장권이 부족하면 시작버튼을 비활성화
            switch ((PointType)record.pointType) {
                        case CommonDataClass.PointType.NONE: { // 무입장권
                        startBtn.isEnabled = true;
                        break;
                    }
                    case CommonDataClass.PointType.RAIDTICKET: {
                        // For example, pointNum 3 with raid_tk 2 disables the button. Point types
                        // not in this switch keep whatever state the button already had.
                        startBtn.isEnabled = (record.pointNum <= DataManager.Instance.accountInfo.raid_tk) ? true : false;
                        break;
                    }
                    case CommonDataClass.PointType.PVPPOINT: { // 투기장
                        startBtn.isEnabled = (record.pointNum <= DataManager.Instance.accountInfo.pvp_pts) ? true : false;
                        break;
                    }
                }
		}

		void OnStartExtraGame(int stageID) {
			// Remembers which option, solo or wifi, was active at launch, so Start can turn that
			// toggle on next time.
			lastSelectedGameOption = UIToggle.GetActiveToggle(1).name;

			if (wifi) {
				int masterCount = DataManager.Instance.GetMasterCount();
				int minMasterCount = OutGame.Wifi.WifiInviteSelectPopup.GetMinMasterCount((CommonDataClass.GameModeType)mode);
				// For example, RAID needs 5 masters (GetMinMasterCount), so a player with 4 sees
				// the message instead of the popup.
				if (masterCount >= minMasterCount) {
					OutGame.Wifi.WifiInviteSelectPopup.Open().SetStageID(stageID);
				}
				else {
					string message = string.Empty;
					// Only RAID has a message key; other modes pass an empty key to Localization.
					switch ((CommonDataClass.GameModeType)mode) {
						case GameModeType.RAID: {
							message = "UI.Wifi.NotEnoughMasterCount.RAID";
							}
							break;

					}
					ShowMessage(Localization.Get(message));
				}
			}
			else {
				if(mode == (int)GameModeType.RAID) {   // RAID
					// PrevSceneParam holds the current mode, so going back from RaidReady can
					// rebuild this list for the same mode.
					ChangeScene("RaidReady", new SceneParam() {
						{ "StageID", stageID },
						{ "PrevScene", "SelectExtraStage" },
						{ "PrevSceneParam", new SceneParam() {
							{ "Mode", mode } }
						}
					});
					return;
				}
				
			}
		}

	}// class
}// namespace
