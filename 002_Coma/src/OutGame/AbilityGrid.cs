/*
 * Fills the rows of a UIGrid on the same GameObject with localized ability names and formatted
 * values, taken from one of four sources: an AbilityValues object, a JSON object, a character
 * master record, or an owned item. The first three overloads use each child's name twice, once as
 * the localization suffix and once, with its first letter lowercased, as the lookup key. The item
 * overload instead matches grid children 0 to 4 to the item's five ability slots. It scales each
 * value by level and upgrade table factors, can preview a target level or star grade, and
 * highlights abilities recommended for the current master.
 */
using System.Collections.Generic;
using CommonDataClass;
using UnityEngine;
using Coma.Data;
using Coma.Utility;
using System;
using Newtonsoft.Json.Linq;


namespace Coma.OutGame
{
	public class AbilityGrid : MonoBehaviour
	{
		/// <summary>
		/// Looked up lazily by each UpdateAbilities call; if the GameObject has no UIGrid, every
		/// call returns without touching anything.
		/// </summary>
		UIGrid grid;

		/// <summary>
		/// A boxed float is shown as a percent with two decimals, so 0.125f becomes "12.50%"; any
		/// other non-null value must be a boxed int, because the cast unboxes; null gives an empty
		/// string.
		/// </summary>
		public static string GetAbilityString(object ability)
		{
			if (ability != null)
			{
				if (ability.GetType() == typeof(float))
					return string.Format("{0}%", ((float)ability * 100f).ToString("n2"));
				else
					return ((int)ability).currencyFormat();
			}
			else
				return string.Empty;
		}

		/// <summary>
		/// Type 1 rounds to a whole number with Convert.ToInt32, which sends halves to even (2.5
		/// gives 2), then currency-formats it; type 2 is a percent, as in GetAbilityString; any
		/// other type gives an empty string.
		/// </summary>
		public static string GetItemAbilityString(float value, int type)
		{
			if (type == 1)
				return Convert.ToInt32(value).currencyFormat();
			else if (type == 2)
				return string.Format("{0}%", (value * 100f).ToString("n2"));
			else
				return string.Empty;
		}

		public void UpdateAbilities(AbilityValues values)
		{
			if (grid == null)
				grid = GetComponent<UIGrid>();

			if (grid == null)
				return;

			if (values == null)
				return;

			List<Transform> childList = grid.GetChildList();

			for (int i = 0; i < childList.Count; i++)
			{
				var trans = childList[i];

				var label = trans.GetComponent<UILabel>();

				if (label == null)
					continue;

				label.localize(string.Format("Ability.{0}", trans.name));

				var baseLabel = trans.FindComponent<UILabel>("base");
				// A child named "Attack" is localized as "Ability.Attack" and looks up "attack";
				// child names must be non-empty, or indexing the first character throws.
				var key = char.ToLower(trans.name[0]) + trans.name.Substring(1);

				if (baseLabel != null)
				{
					baseLabel.text = GetAbilityString(values[key]);
				}
			}
		}

        public void UpdateAbilities(JObject values)
        {
            if (grid == null)
                grid = GetComponent<UIGrid>();

            if (grid == null)
                return;

            if (values == null)
                return;

            // Reset on every pass, so a missing key never carries over the previous row's number.
            float value = 0;
            List<Transform> childList = grid.GetChildList();

            for (int i = 0; i < childList.Count; i++)
            {
                var trans = childList[i];

                var label = trans.GetComponent<UILabel>();

                if (label == null)
                    continue;

                label.localize(string.Format("Ability.{0}", trans.name));

                var baseLabel = trans.FindComponent<UILabel>("base");

                var key = char.ToLower(trans.name[0]) + trans.name.Substring(1);

                // A missing key is shown as "0.00%"; JSON values are always shown as percents
                // here.
                if (values[key] != null)
                    value = (float)values[key];
                else
                    value = 0;

                if (baseLabel != null)
                {
                    baseLabel.text = GetItemAbilityString(value, 2);
                }
            }
        }

		/// <summary>
		/// Base labels come from GetBasisAbility(true) and "add" labels are wrapped as "(+x)"; both
		/// tables are requested again for every row.
		/// </summary>
		public void UpdateAbilities(DC_CHAR master, GameManager.Master gameMaster = null)
		{
			if (grid == null)
				grid = GetComponent<UIGrid>();

			if (grid == null)
				return;

			if (master == null)
				return;

			var list = grid.GetChildList();

			for (int i = 0; i < list.Count; ++i)
			{
				var trans = list[i];

				var label = trans.GetComponent<UILabel>();

				if (label == null)
					continue;

				label.localize(string.Format("Ability.{0}", trans.name));

				var baseLabel = trans.FindComponent<UILabel>("base");
				var addLabel = trans.FindComponent<UILabel>("add");

				var key = char.ToLower(trans.name[0]) + trans.name.Substring(1);

				if (baseLabel != null)
				{
					baseLabel.text = GetAbilityString(master.GetBasisAbility(true)[key]);
				}

				if (addLabel != null)
				{
					addLabel.text = string.Format("(+{0})", GetAbilityString(master.GetAddedAbility(gameMaster)[key]));
				}
			}
		}

		/// <summary>
		/// 유저 장비 정보 적용 
		/// </summary>
		/// <param name="info">User item info.</param>
		public void UpdateAbilities(DC_ITEM info, int level = 0, int star_grade = 0)
		{
			if (grid == null)
				grid = GetComponent<UIGrid>();

			if (grid == null)
				return;

			if (info == null)
				return;

			// info.sid and its abilityID are expected to have table rows.
			var itemTable = ItemTable.Get(info.sid);
			var itemAbility = ItemAbility.Get(itemTable.abilityID);

			//recommendAbility
			int recommendAbility = 0;
			// With no master found, recommendAbility stays 0 and no row is highlighted.
			var master = Master.Get(EquipmentGlobals.currentMasterID);
			if (master != null)
			{
				recommendAbility = master.recommendAbility;
			}

			string abilityName;
			float abilityValue;

			int numType = 1;

			// 레벨 코드 / 업그레이드 코드에 따른 스탯 밸류 변화
			for (int i = 0; i < 5; ++i)
			{
				if (i == 0)
				{
					abilityName = itemAbility.ability1;
					abilityValue = itemAbility.ability1Value;
					numType = itemAbility.ability1NumType;
				}
				else if (i == 1)
				{
					abilityName = itemAbility.ability2;
					abilityValue = itemAbility.ability2Value;
					numType = itemAbility.ability2NumType;
				}
				else if (i == 2)
				{
					abilityName = itemAbility.ability3;
					abilityValue = itemAbility.ability3Value;
					numType = itemAbility.ability3NumType;
				}
				else if (i == 3)
				{
					abilityName = itemAbility.ability4;
					abilityValue = itemAbility.ability4Value;
					numType = itemAbility.ability4NumType;
				}
				else if (i == 4)
				{
					abilityName = itemAbility.ability5;
					abilityValue = itemAbility.ability5Value;
					numType = itemAbility.ability5NumType;
				}
				else
				{
					abilityName = string.Empty;
					abilityValue = 0;

					numType = 1;
				}

				// Slot i is written into grid child i, so the grid needs at least five children.
				var gridChild = grid.GetChild(i);

				// Names of zero or one character hide the row and clear its highlight.
				if (abilityName.Length > 1)
				{
					var key = string.Format("{0}{1}", char.ToLower(abilityName[0]), abilityName.Substring(1));

					// Factor from the item's current level and upgrade level: for example, base
					// 100, level factor 1.5 and coefficient 1.2 give 180. With no level row the
					// factor starts at 1.
					var value_level = 1.0f;

					//장비 레벨 코드
					var itemLevel = ItemLevel.Find((row) => { return row.grade == itemTable.grade && row.itemLevel == info.lv; });

					// 있을 경우 레벨코드 exel 대로 가고 아닐 경우 1배 상승
					if (itemLevel != null)
					{
						// The ItemLevel row is read by the lowercased ability key, so its columns
						// hold a per-ability multiplier.
						value_level = Convert.ToSingle(itemLevel[key]);
					}

					//장비 스타 레벨 코드
					var itemUpgrade = ItemUpgrade.Find((row) =>
					{
						return row.grade == itemTable.grade && row.upgradeLevel == info.u_lv;
					});

					if (itemUpgrade != null)
					{
						value_level *= itemUpgrade.coefficient;
					}
					
					gridChild.gameObject.SetActive(true);

					//스탯 이름
					SBBUIUtil.getUIElement<UILabel>(gridChild).localize(string.Format("Ability.{0}", abilityName));

					var value = abilityValue * value_level;
					var value2 = gridChild.FindChild("value2");

					// Without a "value2" child, any preview is appended inside the "value" label,
					// in NGUI color tags: green arrow, then white again.
					if (value2 == null)
					{
						if (level != 0 || star_grade != 0)
						{
							// The preview is worked out from the target level and star grade
							// alone, not on top of the current factor.
							value_level = 1.0f;
							var itemLevel2 = ItemLevel.Find((row) => { return row.grade == itemTable.grade && row.itemLevel == level; });

							// 있을 경우 레벨코드 exel 대로 가고 아닐 경우 1배 상승
							if (itemLevel2 != null)
							{
								// The preview starts again from the target level's factor; with no
								// row for that level, it starts again from 1.
								value_level = Convert.ToSingle(itemLevel2[key]);
							}

							//장비 스타 레벨 코드
							var itemUpgrade2 = ItemUpgrade.Find((row) =>
							{
								return row.grade == itemTable.grade && row.upgradeLevel == star_grade;
							});

							if (itemUpgrade2 != null)
							{
								value_level *= itemUpgrade2.coefficient;
							}


							// Shows current value ▶ (value at target level and star grade).
							gridChild.SetChildLabelText("value", string.Format("{0}[00FF00]▶({1})[FFFFFF]",
							GetItemAbilityString(value, numType),
							GetItemAbilityString(abilityValue * value_level, numType)));
						}
						else
						{
							//스탯 값
							gridChild.SetChildLabelText("value", GetItemAbilityString(value, numType));

						}
					}
					else if (level != 0 || star_grade != 0)
					{
						// Same target-level factor as above, but here the preview goes to the
						// separate "value2" label.
						value_level = 1.0f;
						var itemLevel2 = ItemLevel.Find((row) => { return row.grade == itemTable.grade && row.itemLevel == level; });

						// 있을 경우 레벨코드 exel 대로 가고 아닐 경우 1배 상승
						if (itemLevel2 != null)
						{
							value_level = Convert.ToSingle(itemLevel2[key]);
						}

						//장비 스타 레벨 코드
						var itemUpgrade2 = ItemUpgrade.Find((row) =>
						{
							return row.grade == itemTable.grade && row.upgradeLevel == star_grade;
						});

						if (itemUpgrade2 != null)
						{
							value_level *= itemUpgrade2.coefficient;
						}


						gridChild.SetChildLabelText("value", GetItemAbilityString(value, numType));
						gridChild.SetChildLabelText("value2", string.Format("[00FF00]▶({0})", GetItemAbilityString(abilityValue * value_level, numType)));
					}
					else
					{
						//스탯 값
						gridChild.SetChildLabelText("value", GetItemAbilityString(value, numType));
						// Cleared so a preview from an earlier call does not stay on a reused row.
						gridChild.SetChildLabelText("value2", string.Empty);
					}

					{
						//추천 스탯 강조
						var highlight = checkCorrespondAbility(recommendAbility, abilityName);
						gridChild.SetChildActive("highlight", highlight);
					}
				}
				else
				{
					//해당 스탯 비활성화
					gridChild.gameObject.SetActive(false);

					//추천 스탯 강조 비활성화
					gridChild.SetChildActive("highlight", false);
				}
			}
		}

		/// <summary>
		/// Returns false for 0 or an unknown id. Otherwise the row's abilityName is split on ';',
		/// and each trimmed entry is compared case-sensitively, so "Attack; Defense" matches
		/// "Defense" but not "defense".
		/// </summary>
		private bool checkCorrespondAbility(int recommendAbility, string abilityKey)
		{
			if (recommendAbility == 0) {
				return false;
			}

            var info = RecommendEquip.Get(recommendAbility);

            if (info == null)
            {
                return false;
            }
			
			string[] idArray = info.abilityName.Split(';');
			
			foreach(string key in idArray) {
				if(key.Trim().Equals(abilityKey)) {
					return true;
				}
			}

			return false;
		}
	}
}
