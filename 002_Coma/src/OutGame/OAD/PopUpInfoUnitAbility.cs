/*
 * Fills a popup that compares a card's six ability stats at its current level with an optional
 * next level. setData finds the ability row matching the card's statusID and level, then writes
 * each stat's localized name to text_0, its current value to text_1 and, when levelNext is
 * nonzero, the next-level value to text_2. Finally it sets or clears the next-level header.
 */
using Coma.Data;
using Coma.Utility;
using UnityEngine;

namespace Coma.OutGame.OAD
{
	public class PopUpInfoUnitAbility : ZENMETORContainerBase
	{
		[System.Serializable]
		public struct UIElements
		{
			[Tooltip("텍스트 : 현재 레벨")]
			public UILabel UILabel_LevelCurrent;

			[Tooltip("텍스트 : 다음 레벨")]
			public UILabel UILabel_LevelNext;

			[Tooltip("능력치 항목 (6개)")]
			public GameObject[] Array_RowItem;
		}

		[Tooltip("UI 요소들")]
		public UIElements uiElements;

		public void SetActive(bool value)
		{
			base.gameObject.SetActive(value);
		}

		public void setData(OadCardTable oadCardTable, int levelCurrent, int levelNext)
		{
			bool hasNextLevel = levelNext != 0;
			int shownNextLevel = 0;
			ZENMETORTextUtil.localize(uiElements.UILabel_LevelCurrent, "Glossary.Common.Level", levelCurrent);
			AbilityValues currentValues = AbilityValues.Find((AbilityValues x) => x.groupID == oadCardTable.statusID && x.level == levelCurrent);
			// With no row for the current level, all six rows are blanked. shownNextLevel stays 0,
			// so the next-level header is cleared even if levelNext was given.
			if (currentValues == null)
			{
				for (int i = 0; i < 6; i++)
				{
					GameObject rowItem = uiElements.Array_RowItem[i];
					ZENMETORTextUtil.localize(rowItem.transform, "text_0", null);
					rowItem.transform.SetChildLabelText("text_1", string.Empty, true);
					if (hasNextLevel)
					{
						rowItem.transform.SetChildLabelText("text_2", string.Empty, true);
					}
				}
			}
			else
			{
				AbilityValues nextValues = null;
				if (levelNext != 0)
				{
					nextValues = AbilityValues.Find((AbilityValues x) => x.groupID == oadCardTable.statusID && x.level == levelNext);
					shownNextLevel = levelNext;
				}
				// This order decides which row shows which stat, and the loop needs Array_RowItem
				// to hold at least six items.
				string[] abilityNames = new string[6] { "HP", "PhysicalDamage", "MagicalDamage", "PhysicalArmor", "MagicalArmor", "HPRegeneration" };
				for (int j = 0; j < 6; j++)
				{
					string abilityName = abilityNames[j];
					GameObject rowItem = uiElements.Array_RowItem[j];
					// Lowercases the first letter to build the indexer key, e.g. "PhysicalDamage"
					// becomes "physicalDamage".
					string propertyName = char.ToLower(abilityName[0]) + abilityName.Substring(1);
					ZENMETORTextUtil.localize(rowItem.transform, "text_0", $"Ability.{abilityName}");
					rowItem.transform.SetChildLabelText("text_1", AbilityGrid.GetAbilityString(currentValues[propertyName]), true);
					if (hasNextLevel)
					{
						// If no row exists for the next level, text_2 is emptied while the current
						// values still show.
						if (nextValues == null)
						{
							rowItem.transform.SetChildLabelText("text_2", string.Empty, true);
						}
						else
						{
							rowItem.transform.SetChildLabelText("text_2", AbilityGrid.GetAbilityString(nextValues[propertyName]), true);
						}
					}
				}
			}
			// The header label is optional. It reads, e.g., level 5 only when current values exist
			// and levelNext is 5; otherwise it is localized with null.
			if (uiElements.UILabel_LevelNext != null)
			{
				if (shownNextLevel > 0)
				{
					ZENMETORTextUtil.localize(uiElements.UILabel_LevelNext, "Glossary.Common.Level", shownNextLevel);
				}
				else
				{
					ZENMETORTextUtil.localize(uiElements.UILabel_LevelNext, null);
				}
			}
		}
	}
}
