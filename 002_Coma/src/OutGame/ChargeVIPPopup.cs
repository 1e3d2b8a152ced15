/*
 * Animates a VIP level and progress bar from an earlier state to a new one, and shows the rewards
 * for each level passed. Show blocks closing and disables the button, then runs ProcessLevelUp.
 * ProcessLevelUp fills the bar level by level through UpdateInformation and lists the next level's
 * rewards with UpdateReward. On each level-up it plays the effect and waits on ProcessReward,
 * which opens the item acquire popup from the server result and waits for it to close. Closing and
 * the button are enabled again only when the whole sequence ends.
 */
using System;
using System.Collections;
using UnityEngine;
using Newtonsoft.Json.Linq;
using CommonDataClass;
using Coma.Data;
using Coma.Data.Server;
using Coma.Game.GUI;
using Coma.Utility;


namespace Coma.OutGame {

	/// @brief
	/// VIP충전 팝업
	public class ChargeVIPPopup : PopupBase
	{
		[Serializable]
		public struct Attributes {
			public float levelupDuration;
			public float levelupDelay;
		}

		[Serializable]
		public struct UIAttributes {
			public UISprite title;
			public UISlider exp;
			public UILabel progressLabel;
			public UIGrid rewardGrid;
			public UILabel description;
			public GameObject levelupEffect;
			public GameObject rewardSlot;
			public UILabel maxDescription;
			public UIButton button;
		}
		
		public Attributes attritbues;
		public UIAttributes uiattributes;

		public void Show(int prevVIP, int nextVIP, long prevAccm, long nextAccm, JObject result) 
		{
			base.Show(null);
			isPossibleToClose = false;
			uiattributes.button.isEnabled = false;
			StartCoroutine(ProcessLevelUp(prevVIP, nextVIP, prevAccm, nextAccm, result));
		}

		/// <summary>
		/// Sets the title sprite and the bar for a level and returns the bar value. Below the top
		/// level the bar is the share of the span between this level's achieveCash and the next
		/// level's: with thresholds 100 and 300 and accm 200 it is 100/200 = 0.5, and the label
		/// reads "200 / 300". Level 0 starts the span at 0. At the top level the bar is full and
		/// the label shows the Max text.
		/// </summary>
		private float UpdateInformation(int level, long accm = 0) 
		{
			int next = 0;
			int reduce = 0;

			var talbe = VipTable.table;
			var max = VipTable.table.GetLast();
			uiattributes.title.spriteName = string.Format("VipText{0}", level);
			if (level < max.vipLevel) {
				if (level != 0) {
					reduce = talbe.Find(e => e.vipLevel == level).achieveCash;
				}
				
				next = talbe.Find(e => e.vipLevel == level + 1).achieveCash;
				uiattributes.exp.value = (float)(accm - reduce) / (float)(next - reduce);
				ZENMETORTextUtil.setText(uiattributes.progressLabel, string.Format("{0} / {1}", accm, next));
			}
			else {
				uiattributes.exp.value = 1.0f;
				ZENMETORTextUtil.localize(uiattributes.progressLabel, "UI.Common.Max");
			}

			return uiattributes.exp.value;
		}

		private void UpdateReward(int level) 
		{
			// Level 0 has no reward, so the description and the slots are cleared.
			if (level == 0) {
				ZENMETORTextUtil.localize(uiattributes.description, (string)null);
				uiattributes.rewardGrid.transform.RemoveAllChild();
				return;
			}

			ZENMETORTextUtil.localize(uiattributes.description, VipTable.Get(level).description);
			uiattributes.rewardGrid.transform.RemoveAllChild();

			var item = RewardTable.Get(VipTable.Get(level).rewardID);
			if (item == null) {
				return;
			}

			// A reward row holds five fixed type and number pairs; a type of 0 marks an empty pair
			// and adds no slot.
			for (int index = 0; index < 5; index ++) {
				int type = 0;
				int number = 0;

				if (index == 0) {
					type = item.reward01Type;
					number = item.reward01Num;
				}
				else if (index == 1) {
					type = item.reward02Type;
					number = item.reward02Num;
				}
				else if (index == 2) {
					type = item.reward03Type;
					number = item.reward03Num;
				}
				else if (index == 3) {
					type = item.reward04Type;
					number = item.reward04Num;
				}
				else if (index == 4) {
					type = item.reward05Type;
					number = item.reward05Num;
				}

				if (type == 0) {
					continue;
				}

				var slot = NGUITools.AddChild(uiattributes.rewardGrid.gameObject, uiattributes.rewardSlot);
				if (slot != null) {
					slot.GetComponent<RewardSlot>().SetReward(type.ToEnum<GameResourceType>(), number, 1);
					slot.GetComponent<RewardSlot>().SetScale(0.8f);
				}
			}

			uiattributes.rewardGrid.Reposition();
		}

		private IEnumerator ProcessLevelUp(int prevVIP, int nextVIP, long prevAccm, long nextAccm, JObject result) 
		{
			long accm = prevAccm;
			UpdateInformation(prevVIP, accm);
			uiattributes.levelupEffect.SetActive(false);

			// The loop includes nextVIP itself, so the last pass fills the bar inside the final
			// level up to nextAccm.
			for (int level = prevVIP; level <= nextVIP; level ++) {
				/// Reward는 Level Max에서는 표현안함
				if (level >= VipTable.table.GetLast().vipLevel) {
					transform.SetChildActive("Next", false);
					uiattributes.maxDescription.gameObject.SetActive(true);
					break;
				}
				else {
					transform.SetChildActive("Next", true);
					uiattributes.maxDescription.gameObject.SetActive(false);
				}
				UpdateReward(level + 1);

				// diff is the span of the current level and is the base for each animation step;
				// at level 0 it is the whole threshold of level 1.
				int next = VipTable.Get(level + 1).achieveCash;
				int diff = next;
				
				if (level > 0) {
					diff -= VipTable.Get(level).achieveCash;
				}

				if (level == nextVIP) {
					next = (int)nextAccm;
				}

				// Only the bar moves here, and accm may overshoot next by part of a step, which is
				// why it is set to next after a level-up and to nextAccm at the end. With diff
				// 200, levelupDuration 1 and a 0.02 second frame, each step is 4, about 50 frames
				// per level.
				while (accm < next) {
					// Each step adds deltaTime/levelupDuration of diff; a tiny step still adds
					// at least 1 so the loop keeps advancing.
					accm += Math.Max(1L, (long)((UnityEngine.Time.deltaTime / attritbues.levelupDuration) * diff));
					UpdateInformation(level, accm);
					yield return 0;
				}
				
				if (level != nextVIP) {
					accm = next;
					UpdateInformation(level + 1, accm);
					
					// =================================================
					// Effect 표현
					uiattributes.levelupEffect.SetActive(true);
					uiattributes.levelupEffect.transform.ReplayTweeners();
					yield return new WaitForSeconds(attritbues.levelupDelay);

					// =================================================
					// 보상내역 가지고옴, 보상 내역
					yield return StartCoroutine(ProcessReward(level + 1, result));
				}
			}

			// Snaps the display to the exact final values, then waits for any reserved
			// PopupMasterMemories popup before the popup may close.
			UpdateInformation(nextVIP, nextAccm);
			yield return StartCoroutine(PopupMasterMemories.openIfReserved());
			
			uiattributes.button.isEnabled = true;
			isPossibleToClose = true;
		}		

		private IEnumerator ProcessReward(int level, JObject result) 
		{
			JObject arrayItem = null;
			JObject arrayDelta = null;
			/**
			 * @warning VIP에서는 'vip_' 없을때에는 'reward_'에서 봄
			 */
			arrayItem = (JObject)result["vip_reward_drop_item"];
			arrayDelta = (JObject)result["vip_gr_reward_delta"];
			if (arrayItem == null || arrayDelta == null) {
				arrayItem = (JObject)result["reward_drop_item"];
				arrayDelta = (JObject)result["gr_reward_delta"];
			}
			if (arrayItem == null || arrayDelta == null)
				yield break;
			
			string key = level.ToString();
			JArray rewardItem = (JArray)arrayItem[key];
			JArray rewardDelta = (JArray)arrayDelta[key];
			
			var rewardResource = new System.Collections.Generic.List<RewardData>();
			// Without deltas for this level no acquire popup is shown.
			if (rewardDelta == null)
				yield break;
			
			for (int index = 0; index < rewardDelta.Count; index ++) {
				if (rewardDelta[index] != null) {
					rewardResource.Add(new RewardData(){
						resourceType = (GameResourceType)(int)rewardDelta[index]["type"],
						resourceNum = (int)rewardDelta[index]["amount"]
					});
				}
			}

			GameObject popup = null;
			bool opened = false;
			SceneBase.LoadAdditiveScene("ItemAcquire", () => {
				EventManager.Send(
					UILogicEvent.ItemAcquire_Open.createInstanceResourceAndDropItem(rewardResource, rewardItem));
				popup = scene.transform.GetComponentInChildren<ItemAcquirePopup>().gameObject;
				opened = true;
			});

			// The first loop waits for the scene load callback; the second waits until the acquire
			// popup's GameObject has been deactivated, so ProcessLevelUp resumes only after it is
			// hidden.
			while (true) {
				if (opened) {
					break;
				}
				yield return 0;
			}

			while (true) {
				if (popup != null && popup.activeSelf == false) {
					break;
				}
				yield return 0;
			}
			yield return 0;
		}
	}
}
