/*
 * Shows the extra game mode menu as a horizontally scrolling zigzag of buttons and sends a click
 * to that mode's scene. InitData builds one button per ExtraGameMode record and locks those whose
 * level or clear condition the account has not met. Each button is named by its mode ID, which
 * OnClickMode parses to look up the record and pick a scene. OnClick makes the lobby character
 * play a touch animation when it is tapped.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Coma.Data;
using CommonDataClass;
using Coma.Utility;
using Coma.OutGame;
using Coma.UI.Component;

namespace Coma.OutGame {
	public class SelectGameMode : OutGameScene {
		/// <summary>
		/// Buttons alternate between these two heights, and each one is placed zigzag_offsetX
		/// further right than the one before.
		/// </summary>
		public int zigzag_y1 = 75;
		public int zigzag_y2 = -130;
		public int zigzag_offsetX = 310;
		public GameObject modeItemPrefab;
		private UIScrollView scrollview;

		public Animator animator;
		public Camera modelCamera;

		protected override void Start() {
			base.Start();

			scrollview = transform.FindComponent<UIScrollView>("GameModeList/scrollview");

			InitData();

			EventManager.Send<OutGame.Event.SetCurrentScene>(new OutGame.Event.SetCurrentScene(this, "Lobby"), false);

			if (animator != null) {
				animator.SetTrigger("greeting");
				ResourceManager.UpdateShader(animator.gameObject);
			}
		}

		void InitData() {
			scrollview.transform.RemoveAllChild();
			// The table is sorted on a clone, so the shared ExtraGameMode.table keeps its order.
			List<ExtraGameMode> table = ExtraGameMode.table.Clone();

			//정렬 (minLevel -> clearStageID -> ID)
			table.Sort((ExtraGameMode a, ExtraGameMode b) => {
				int result = 0;

				result = a.minLevel.CompareTo(b.minLevel);

				if (result == 0)
					result = a.clearStageID.CompareTo(b.clearStageID);

				if (result == 0)
					result = a.ID.CompareTo(b.ID);

				return result;
			});

			int x = 0;

			for (int i = 0; i < table.Count; i++) {
				ExtraGameMode data = table[i];
				GameObject go = NGUITools.AddChild(scrollview.gameObject, modeItemPrefab);
				go.transform.localScale = Vector3.one;

				go.transform.SetChildNGUITexture("Image", string.Format("UI/Common/GameMode/{0}", data.modeAtlas));

				UIButton button = go.GetComponent<UIButton>();
                if (DataManager.Instance.accountInfo.lv < data.minLevel ||
				    !SaveData.story.IsStageClear(data.clearStageID)) {
					go.transform.localize("restrictionLevel/label", data.clearDescription);
					go.transform.FindChild("restrictionLevel").gameObject.SetActive(true);
					go.transform.SetButtonEnabled(false);
				}
				else {
					go.transform.FindChild("restrictionLevel").gameObject.SetActive(false);
					go.transform.SetButtonEnabled(true);
				}
				// The alarm marker shows only for modes that are both opened and new.
				go.transform.SetChildActive("Alarm", ContentsChecker.CheckGameModeOpened(data.ID) && ContentsChecker.CheckNewGameMode(data.ID));
				EventDelegate.Set(button.onClick, OnClickMode);
				// OnClickMode reads this name back to find which mode was clicked.
				go.name = data.ID.ToString();
				go.transform.FindChild("ModeText").GetComponent<UILabel>().localize(data.modeTitle);
				go.transform.FindChild("ModeDesc").GetComponent<UILabel>().localize(data.description);
				// With the defaults, index 0 sits at (0, 75), 1 at (310, -130) and 2 at (620, 75).
				go.transform.localPosition = new Vector2(x, i % 2 == 0 ? zigzag_y1 : zigzag_y2);

				x += zigzag_offsetX;
			}

			// An empty child with an 8000 by 1000 trigger collider and a UIDragScrollView, so
			// dragging the gaps between buttons still scrolls the view.
			GameObject dummyObj = NGUITools.AddChild(scrollview.gameObject);
			dummyObj.transform.localScale = Vector3.one;

			var drag = dummyObj.AddComponent<UIDragScrollView>();
			drag.scrollView = scrollview;
			var col = dummyObj.AddComponent<BoxCollider>();
			col.isTrigger = true;
			col.size = new Vector2(8000f, 1000f);

			scrollview.ResetPosition();
		}

		void OnClickMode() {
			if (UIButton.current == null) {
				return;
			}

			// A button name that is not a number makes int.Parse throw, and ID 0 is ignored.
			int id = int.Parse(UIButton.current.name);
			if (id == 0) {
				return;
			}

			ExtraGameMode gameMode = ExtraGameMode.Get(id);
			if (gameMode == null) {
				return;
            }

            // Only the level is checked again here. The stage-clear lock works by disabling the
            // button in InitData.
            if (DataManager.Instance.accountInfo.lv < gameMode.minLevel)
                return;

			switch ((GameModeType)gameMode.modeType) {
				case CommonDataClass.GameModeType.ARENA: {
						// 투기장
						if (gameMode.gameModeSubType == (int)GameModeSubType.RANKING) {
							ChangeScene("ArenaRank", new SceneParam() { { "Mode", gameMode.modeType } });
						}
						else {
							ChangeScene("ArenaNormal");
						}
					}
					break;
				case CommonDataClass.GameModeType.DAILY_QUEST: {
						// 일일퀘스트
						ChangeScene("DailyQuest", new SceneParam() { { "Mode", gameMode.modeType } });
					}
					break;
				case CommonDataClass.GameModeType.TREASURE_HUNTER: { // 트레져헌터
						ChangeScene("TreasureHunter", new SceneParam() { { "Mode", gameMode.modeType } });
					}
					break;
				case CommonDataClass.GameModeType.ABYSS_NEST: { // 심연의 둥지
						//심연의 둥지
						ChangeScene("AbyssNest", new SceneParam() { { "Mode", gameMode.modeType } });
					}
					break;
				case CommonDataClass.GameModeType.CHAOS_FOREST: { // 지옥의 숲
						//지옥의 숲
						ChangeScene("ChaosForest", new SceneParam() { { "Mode", gameMode.modeType } });
					}
					break;
				case CommonDataClass.GameModeType.WARRIOR_PERFORM: { // 전사의 퍼레이드 
						//전사의 퍼레이드
						ChangeScene("WarriorPerform", new SceneParam() { { "Mode", gameMode.modeType } });
					}
					break;
				// Raid has no scene of its own; it opens SelectExtraStage, whose stage list is
				// filtered by this mode.
				case CommonDataClass.GameModeType.RAID: {
						ChangeScene("SelectExtraStage", new SceneParam() { { "Mode", gameMode.modeType } });
					}
					break;
				case CommonDataClass.GameModeType.ROAD_OF_TEST: {//시련의 길
						ChangeScene("RoadOfTest", new SceneParam() { { "Mode", gameMode.modeType } });
					}
					break;
			}
		}

		void OnClick() {

			if (clickable == false)
				return;

			// 클릭 체크
			if (SBInput.IsTouchEnded()) {
				Vector3 position = SBInput.GetTouchPoint();

				RaycastHit hit = new RaycastHit();
				bool isClick = Physics.Raycast(modelCamera.ScreenPointToRay(position), out hit);
				if (isClick && hit.transform.gameObject) {
					Animator anim = hit.transform.gameObject.GetComponent<Animator>();
					if (anim == animator) {
						// Only an idle model reacts, so taps during a running animation are
						// ignored.
						if (anim.GetCurrentAnimatorStateInfo(0).IsName("idle")) {
							// Random.Range with int arguments excludes the upper bound, so this
							// picks trigger touch1 or touch2.
							int index = UnityEngine.Random.Range(1, 3);
							anim.SetTrigger(string.Format("touch{0}", index));
						}
					}
				}
			}
		}
	}
}
