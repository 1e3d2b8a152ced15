/*
 * Shows one level-up reward row. It keeps only an index, and every read goes through getData, so a
 * click uses the entry present at click time. setData shows the level, up to five rewards and the
 * completed mark. It enables the receive button only when the reward is not completed and the
 * account level is at least the entry's level.
 */
using System.Collections.Generic;

using UnityEngine;

using CommonDataClass;
using Coma.Data;
using Coma.Game.GUI;
using Coma.Utility;
using Coma.UI;
using Coma.Data.Server;

namespace Coma.OutGame.Event
{
	public class ContentLevelUpListItem : MonoBehaviour
	{
		const int REWARD_COUNT = 5;

		[Tooltip("보상 완료 표시")]
		public GameObject __UI_GameObject_Completed;
		[Tooltip("레벨")]
		public UILabel __UI_Label_Level;
		[Tooltip("보상 슬롯 (5개)")]
		public RewardSlot[] __UI_RewardSlot;
		[Tooltip("보상 받기 버튼")]
		public UIButton __UI_Button_Receive;

		/// <summary>
		/// An index into the level-up event entries, set by setData; it is -1 until then.
		/// </summary>
		int dataIndex = -1;

		protected void Awake()
		{
			// Awake runs once per instance, so Add attaches this handler once.
			EventDelegate.Add(this.__UI_Button_Receive.onClick, () =>
			{
				DC_EVENT_LEVELUP_SETTING data = getData();

				if (data == null)
				{
					return;
				}

				// Sends the entry's level and its reward list, parsed again at click time, with a
				// null callback.
				EventUILogic.RequestEventLevelupItemGet(data.level, SBBUIUtil.parseRewardString(data.reward), null);
			});
		}

		public void reset()
		{
			ZENMETORTextUtil.localize(this.__UI_Label_Level);

			setCompleted(false);
			this.__UI_Button_Receive.isEnabled = false;
		}

		public void setData(int dataIndex)
		{
			this.dataIndex = dataIndex;

			DC_EVENT_LEVELUP_SETTING data = getData();

			if (data == null)
			{
				reset();
				return;
			}

			if (isCompleted() == true)
			{
				setCompleted(true);
				this.__UI_Button_Receive.isEnabled = false;
			}
			else
			{
				setCompleted(false);
				// For example, account level 10 enables an entry of level 10 but not one of level
				// 11.
				this.__UI_Button_Receive.isEnabled = (DataManager.Instance.accountInfo.lv >= data.level);
			}

			ZENMETORTextUtil.localize(this.__UI_Label_Level, "Glossary.Common.Level", data.level);

			List<RewardData> rewardDataList = SBBUIUtil.parseRewardString(data.reward);
			// A null reward list counts as zero rewards, so all five slots are hidden.
			int rewardCount = rewardDataList != null ? rewardDataList.Count : 0;
			for (int i = 0; i < REWARD_COUNT; ++i)
			{
				if (i < rewardCount)
				{
					this.__UI_RewardSlot[i].gameObject.SetActive(true);
					this.__UI_RewardSlot[i].SetReward(rewardDataList[i]);
				}
				else
				{
					this.__UI_RewardSlot[i].gameObject.SetActive(false);
				}
			}
		}

		DC_EVENT_LEVELUP_SETTING getData()
		{
			return EventGlobals.allEventData.levelUpEvent.getEventData(this.dataIndex);
		}

		bool isCompleted()
		{
			DC_EVENT_LEVELUP_SETTING data = getData();
			if (data == null)
			{
				return false;
			}

			return EventGlobals.allEventData.levelUpEvent.isCompleted(data.level);
		}

		void setCompleted(bool value)
		{
			this.__UI_GameObject_Completed.SetActive(value);
		}
	}
}
