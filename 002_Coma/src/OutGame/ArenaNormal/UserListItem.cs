/*
 * Displays one opponent row in the normal arena list and starts a match from it. Awake localizes
 * the fixed texts and binds the battle button. SetData fills the name, level, combat power, leader
 * image and a reward preview from an account, or clears the row through Reset when given null. The
 * stored targetUserID links the row to the click handler.
 */
using System;
using Coma.Data;
using Coma.Game.GUI;
using CommonDataClass;
using UnityEngine;
using System.IO;
using Coma.Utility;

namespace Coma.OutGame.ArenaNormal
{
	public class UserListItem : MonoBehaviour
	{
		[Serializable]
		public struct UIElements
		{
			[Tooltip("보상 슬롯")]
			public RewardSlot RewardSlot;
			[Tooltip("대표 마스터 이미지")]
			public UISprite Texture_Master;
			[Tooltip("텍스트 : 전투력 제목")]
			public UILabel Label_CombatPowerTitle;
			[Tooltip("텍스트 : 전투력 값")]
			public UILabel Label_CombatPowerValue;
			[Tooltip("텍스트 : 레벨")]
			public UILabel Label_Level;
			[Tooltip("텍스트 : 유저 이름")]
			public UILabel Label_UserName;
			[Tooltip("대전 하기 버튼")]
			public UIButton Button_Battle;
		}

		[Tooltip("UI 요소들")]
		public UserListItem.UIElements uiElements;

		/// <summary>
		/// Read when the battle button is clicked, not when the handler is bound, so a click uses
		/// whatever account SetData stored last.
		/// </summary>
		private long targetUserID;

		private void Awake()
		{
			ZENMETORTextUtil.localize(this.uiElements.Label_CombatPowerTitle, "Glossary.CombatPower");
			ZENMETORTextUtil.localizeButton(this.uiElements.Button_Battle, "UI.ArenaRank.Button.Battle");

			EventDelegate.Set(this.uiElements.Button_Battle.onClick, delegate
			{
				ArenaNormalGlobals.StartArenaNormal(targetUserID);
			});
		}

		/// <summary>
		/// Also called by SetData on null input; clears every text and sprite, and disables the
		/// battle button.
		/// </summary>
		private void Reset()
		{
			resetUserInfo();
		}

		private void resetUserInfo()
		{
			this.targetUserID = 0L;

			this.uiElements.Label_UserName.text = string.Empty;
			ZENMETORTextUtil.localize(this.uiElements.Label_Level, null);
			this.uiElements.Label_CombatPowerValue.text = string.Empty;
			this.uiElements.Button_Battle.isEnabled = false;
			this.uiElements.Texture_Master.spriteName = string.Empty;
			this.uiElements.RewardSlot.Reset();
		}

		public void SetData(DC_SIMPLE_ACCOUNT data, int index = -1, bool canToBattle = false)
		{
			if (data == null)
			{
				Reset();
				return;
			}

			this.targetUserID = data.owner_uid;

			this.uiElements.Label_UserName.text = UIURLLabel.MakeVisitAccountText(data.owner_uid, data.name);
			ZENMETORTextUtil.localize(this.uiElements.Label_Level, "Glossary.Common.Level", SBBUIUtil.getLevelFromSimpleAccount(data));
			this.uiElements.Label_CombatPowerValue.text = ZENMETORTextUtil.currencyFormat(data.cbt_pow);
			// canToBattle defaults to false, so callers must pass true to enable the button.
			this.uiElements.Button_Battle.isEnabled = canToBattle;
			this.uiElements.Texture_Master.spriteName = Path.GetFileName(SBBUIUtil.getLeaderMasterImage(data));

			// 보상 표시
			int globalValueTableDataID = 0;
			// Only rows 0 to 3 get a reward. For example, index 2 reads global value 402, whose
			// value is cast to an int reward group. The default index of -1 leaves the ID at 0, so
			// the slot is cleared.
			if (index == 0)
			{
				globalValueTableDataID = 400;
			}
			else if (index == 1)
			{
				globalValueTableDataID = 401;
			}
			else if (index == 2)
			{
				globalValueTableDataID = 402;
			}
			else if (index == 3)
			{
				globalValueTableDataID = 403;
			}

			if (globalValueTableDataID > 0)
			{
				int rewardGroupID = (int)GlobalValueTable.Get(globalValueTableDataID).valueNum;
				var rewards = SBBUIUtil.getReward(rewardGroupID);
				// Only the first reward of the group is shown; an empty or null group clears the
				// slot.
				if (rewards != null && rewards.Count > 0)
				{
					this.uiElements.RewardSlot.SetReward(rewards[0]);
				}
				else
				{
					this.uiElements.RewardSlot.Reset();
				}
			}
			else
			{
				this.uiElements.RewardSlot.Reset();
			}
		}
	}
}
