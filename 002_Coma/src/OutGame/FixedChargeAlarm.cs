/*
 * Shows a badge for a paid pass the account holds, either a monthly pass with its days left and
 * term or a lifetime pass, with a popup listing the pass's rewards. Show hides the badge and its
 * popup. SetType then turns the badge back on only when the account field for the configured type
 * is non-zero. Reward lines come from getDescriptionText, and OnSelect opens the popup while the
 * badge is selected.
 */
using UnityEngine;
using CommonDataClass;
using Coma.Data;
using System;
using Coma.Network;
using Coma.Utility;

namespace Coma.OutGame
{
	public class FixedChargeAlarm : MonoBehaviour
	{
		public enum Type
		{
			LifeTime,
			Monthly,
		}
		
		[System.Serializable]
		public struct Attributes
		{
			public Type type;
			public UILabel countLabel;
			public GameObject popup;
			public UILabel termLabel;
			public UILabel desc;
		}

		public Attributes attributes;

		//------------------------------------------------
		//public
		//------------------------------------------------

		public void Show()
		{
			gameObject.SetActive(false);

			SetType();

			attributes.popup.SetActive(false);
		}

		void SetType()
		{
			if(attributes.type== Type.Monthly)//정기과금
			{
				// A zero fc_type means no monthly pass, so the badge stays hidden.
				if(Singleton<DataManager>.Instance.accountInfo.fc_type == 0)
				{
					return;
				}

				gameObject.SetActive(true);

				FixedCharge data = FixedCharge.Get(Singleton<DataManager>.Instance.accountInfo.fc_type);
				DateTime start = Singleton<DataManager>.Instance.accountInfo.fc_time;
				DateTime expired = start.AddDays(data.useDay);

				// Days left run from server UTC now to start plus the pass's useDay. With 12.7
				// days left the label reads 12, and a past expiry is clamped to 0.
				TimeSpan span = expired - Singleton<NetworkManager>.Instance.ServerUtcNow;

				attributes.countLabel.text = Mathf.Max(0, (int)span.TotalDays).ToString();

				ZENMETORTextUtil.localizeFunc(attributes.termLabel, () => Localization.Format("Fixedcharge.Tooltip.Time", ZENMETORTextUtil.dateFormat(start), ZENMETORTextUtil.dateFormat(expired)));
				ZENMETORTextUtil.localizeFunc(attributes.desc, () => getDescriptionText(Singleton<DataManager>.Instance.accountInfo.fc_type));
			}
			else if(attributes.type == Type.LifeTime)//평생패스
			{
				if(Singleton<DataManager>.Instance.accountInfo.fc_lt == 0)
				{
					return;
				}

				gameObject.SetActive(true);

				ZENMETORTextUtil.localizeFunc(attributes.desc, () => getDescriptionText(Singleton<DataManager>.Instance.accountInfo.fc_lt));
			}
		}

		/// <summary>
		/// Reads the reward row named by the pass's rewardID2 and builds one line per used reward.
		/// It returns empty when either row is missing.
		/// </summary>
		string getDescriptionText(int fixedChargeID)
		{
			if(FixedCharge.Get(fixedChargeID) == null) return string.Empty;

			RewardTable data = RewardTable.Get(FixedCharge.Get(fixedChargeID).rewardID2);
			if(data == null) return string.Empty;

			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			for(int i = 1; i <= 5; i++)
			{
				// Columns are read by name, so i = 3 reads reward03Type and reward03Num. Entries
				// with zero count or NONE type are skipped, and a type without a case below gets
				// an empty name.
				GameResourceType rewardType = (GameResourceType)(int)data[string.Format("reward0{0}Type", i)];
				int count = (int)data[string.Format("reward0{0}Num", i)];
				if(count == 0 || rewardType == GameResourceType.NONE) continue;

				string name = string.Empty;
				switch(rewardType)
				{
					case GameResourceType.CASH_MONEY:
						name = Localization.Get("Glossary.Peri");
						break;
					case GameResourceType.ACTION_POINT:
						name = Localization.Get("Glossary.ActionPoint");
						break;
					case GameResourceType.GAME_MONEY:
						name = Localization.Get("Glossary.Gold");
						break;
				}

				sb.AppendLine(Localization.Format("Fixedcharge.Tooltip.Contents", name, count));
			}
			
			return sb.ToString();
		}

		void OnSelect(bool selected)
		{
			attributes.popup.SetActive(selected);
		}
	}
}
