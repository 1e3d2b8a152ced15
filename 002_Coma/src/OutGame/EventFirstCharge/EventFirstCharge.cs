/*
 * Popup for the first-charge event. Initialize subscribes to the open and texture-download events
 * and leaves the object inactive. On open, the popup is shown and updateScreen clears it; if an
 * event is current, it raises the waiting indicator, requests the setting's background image by
 * URL and fills the reward slots. The image arrives through OnDownloadTextureFinish, which accepts
 * it only when its URL matches the current setting's bglink, then clears the waiting indicator.
 * Closing resets the slots, the texture and the waiting state.
 */
using CommonDataClass;
using Coma.Data.Server;
using Coma.Game.Event;
using Coma.Game.GUI;
using Coma.OutGame.Event;
using Coma.OutGame.UILogicEvent;
using Coma.Utility;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Coma.OutGame.EventFirstCharge
{
	public class EventFirstCharge : PopupBase
	{
        [Tooltip("UI 요소들")]                          public UIElements   uiElements;
	    
		/// <summary>
		/// Number of reward slots filled. RewardSlotArray needs at least this many entries, and
		/// rewards after the fifth are not shown.
		/// </summary>
		private int REWARD_COUNT = 5;
		
		public override void Initialize(bool isAdditiveUI = false) 
		{
			EventManager.Add<EventFisrtCharge_Open>(OnOpen);
			EventManager.Add<DownloadTextureFinish>(OnDownloadTextureFinish);

			this.gameObject.SetActive(true);
			this.gameObject.SetActive(false);
		}

		protected override void Start()
		{
			base.Start();

			EventDelegate.Add(uiElements.Button_Close.onClick, () => { Close(); });

			ZENMETORTextUtil.localizeButton(uiElements.Button_GoToStore, "UI.EventFirstCharge.Button.GoToStore");
			// Opens the Store scene on its Cash tab.
			EventDelegate.Add(uiElements.Button_GoToStore.onClick, () => { EventManager.Send(new ChangeScene("Store", new SceneParam() { { "TabName", "Cash" }})); });
		}

		public override void Close()
		{
			reset();
			base.Close();
		}

		private void _Show()
		{
			Show();
			updateScreen();
		}

		private void reset()
		{
			EventManager.Send(new SetWaiting(false));
			uiElements.Texture_Image.mainTexture = null;
			for(int i = 0; i < REWARD_COUNT; i++)
			{
				uiElements.RewardSlotArray[i].Reset();
				uiElements.RewardSlotArray[i].gameObject.SetActive(false);
			}
		}

		private void updateScreen()
		{
			reset();

			if(!EventFirstChargeGlobals.data.hasEvent)
				return;

			DC_SERVER_EVENT_FIRST_CHARGE_SETTING setting = EventFirstChargeGlobals.data.getEvent();
			EventManager.Send(new SetWaiting(true));
			Singleton<SystemUtil>.Instance.RequestWebTexture(setting.bglink);

			List<RewardData> rewards = SBBUIUtil.parseRewardString(setting.reward);
			int rewardCount = rewards.Count;

			// With three rewards, slots 0 to 2 are filled and shown, and slots 3 and 4 are reset
			// and hidden.
			for(int i = 0; i < REWARD_COUNT; i++)
			{
				if(i < rewardCount)
				{
					uiElements.RewardSlotArray[i].gameObject.SetActive(true);
					uiElements.RewardSlotArray[i].SetReward(rewards[i]);
				}
				else
				{
					uiElements.RewardSlotArray[i].Reset();
					uiElements.RewardSlotArray[i].gameObject.SetActive(false);
				}
			}
		}

		private void OnDownloadTextureFinish(DownloadTextureFinish e)
		{
			DC_SERVER_EVENT_FIRST_CHARGE_SETTING setting = EventFirstChargeGlobals.data.getEvent();
			// Downloads for other URLs, or with a null texture, are ignored and leave the waiting
			// indicator on.
			if(setting != null && !string.IsNullOrEmpty(setting.bglink) && setting.bglink.Equals(e.url) && e.texture != null)
			{
				uiElements.Texture_Image.mainTexture = e.texture;
				EventManager.Send(new SetWaiting(false));
			}
		}

		private void OnOpen(EventFisrtCharge_Open e)
		{
			_Show();
		}
		
		#region In-Editor Variables
		
		[System.Serializable]
		public struct UIElements
		{
			[Tooltip("닫기 버튼")]							public UIButton			Button_Close;
			[Tooltip("외부 이미지 불러올 영역")]			public UITexture		Texture_Image;
			[Tooltip("보상 슬롯 5개")]						public RewardSlot[]		RewardSlotArray;
			[Tooltip("상점 이동 버튼")]						public UIButton			Button_GoToStore;
		}
		#endregion In-Editor Variables
	}
}
