/*
 * Shows one row of the repeatable VIP package list. setData fills in the title, VIP sprite,
 * original and sale prices, up to five reward slots and the received state. reset clears the row
 * and hides its button. Awake localizes the buy button and wires its click to a yes/no prompt. A
 * yes answer sends a repeat-package request with the repeatable event's id and this row's package
 * name. The data field is shared between setData and the click handler.
 */
using Coma.Data.Server;
using Coma.UI.Component;
using CommonDataClass;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;

using Coma.Utility;
using Coma.Data;
using Coma.OutGame.UILogicEvent;

namespace Coma.OutGame.Event
{
	/// <summary>
	/// 반복 가능 VIP 패키지 - 항목 하나
	/// </summary>
	public class ContentVIPPackageRepeatableListItem : MonoBehaviour
	{
		/// <summary>
		/// Both loops run five times over rewardSlotArray, which must hold at least five slots.
		/// </summary>
		private const int REWARD_COUNT = 5;

		[Tooltip("UI 요소들")]
		public UIElements uiElements;

		/// <summary>
		/// While this is null the row is blank and the buy click does nothing.
		/// </summary>
		private VipRepeatPackageEventProperty data;

		#region Unity events
		
		protected void Awake()
		{
			ZENMETORTextUtil.localizeButton (uiElements.Button_Reward, "UI.Popup.Buy");

			EventDelegate.Set (uiElements.Button_Reward.onClick, delegate {
				if (data == null)
					return;
				
				// The prompt formats the package name and sale price taken from data at click
				// time.
				SceneBase.ShowMessage(Localization.Format("UI.EventFirstCharge.BuyConfirm", data.packagename, data.saleprice), MessageBox.Type.YESNO, delegate(bool result)
				{
					if (result) {
						// The event id is read from the shared repeatable handler when the buyer
						// confirms, not when the row was filled.
						EventUILogic.RequestEventServerVipRepeatReward (
							EventGlobals.allEventData.repeatableVIPPackageEvent.getEvent().event_id,
							data.packagename);
					}
				});
			});
		}
		
		#endregion Unity events

		#region Public

		/// <summary>
		/// Hides all five slots, the completed mark and the button, so an emptied row shows nothing
		/// that can be clicked.
		/// </summary>
		public void reset()
		{
			data = null;
			
			uiElements.Label_Title.text = string.Empty;
			uiElements.Sprite_VIP.spriteName = null;
			uiElements.Label_PriceOriginal.text = string.Empty;
			uiElements.Label_PriceFinal.text = string.Empty;

			for (int i = 0; i < REWARD_COUNT; i++) {
				uiElements.rewardSlotArray[i].Reset();
				uiElements.rewardSlotArray[i].gameObject.SetActive(false);
			}

			uiElements.GameObject_Completed.SetActive(false);
			uiElements.Button_Reward.gameObject.SetActive(false);
		}

		/// <summary>
		/// A null argument goes to reset. Otherwise the labels, sprite and prices are set first,
		/// then the reward slots, then the received state.
		/// </summary>
		public void setData(VipRepeatPackageEventProperty data)
		{
			if (data == null) {
				reset();
				return;
			}
			this.data = data;
			
			uiElements.Label_Title.text = data.packagename;
			uiElements.Sprite_VIP.spriteName = string.Format("VipText{0}", data.vipcondition);
			uiElements.Label_PriceOriginal.text = string.Format("[s]{0}[/s]", ZENMETORTextUtil.currencyFormat(data.originalprice));
			uiElements.Label_PriceFinal.text = ZENMETORTextUtil.currencyFormat(data.saleprice);
			
			List<RewardData> rewardDataList = data.reward.parseRewardString();
			// A null reward list means no slots are shown. For example, 2 rewards show slots 0 and
			// 1, and slots 2 to 4 are reset and hidden.
			int rewardCount = !ReferenceEquals(rewardDataList, null) ? rewardDataList.Count : 0;
			for (int i = 0; i < REWARD_COUNT; i++) {
				if (i < rewardCount) {
					uiElements.rewardSlotArray[i].gameObject.SetActive(true);
					uiElements.rewardSlotArray[i].SetReward(rewardDataList[i]);
				}
				else {
					uiElements.rewardSlotArray[i].Reset();
					uiElements.rewardSlotArray[i].gameObject.SetActive(false);
				}
			}

			// The received state comes from the shared handler by package name. The button stays
			// visible but disabled once the package is received.
			bool isCompleted = EventGlobals.allEventData.repeatableVIPPackageEvent.isRewardReceived(data.packagename);
			uiElements.GameObject_Completed.SetActive(isCompleted);
			uiElements.Button_Reward.gameObject.SetActive(true);
			uiElements.Button_Reward.isEnabled = !isCompleted;
		}

		#endregion Public

		#region Private

		#endregion Private

		#region Types

		[Serializable]
		public struct UIElements
		{
			[Tooltip("제목")]
			public UILabel Label_Title;
			[Tooltip("VIP 제한")]
			public UISprite Sprite_VIP;
			[Tooltip("원래 가격")]
			public UILabel Label_PriceOriginal;
			[Tooltip("판매 가격")]
			public UILabel Label_PriceFinal;
			[Tooltip("보상 슬롯 (5개)")]
			public Game.GUI.RewardSlot[] rewardSlotArray;
			[Tooltip("완료 표시")]
			public GameObject GameObject_Completed;
			[Tooltip("보상 받기 버튼")]
			public UIButton Button_Reward;
		}

		#endregion Types
	}
}
