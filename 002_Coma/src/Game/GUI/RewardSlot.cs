/*
 * Shows one reward as an icon, a count, a background and grade stars, and shows a detail tooltip
 * while the slot is pressed. Every SetReward overload turns its input into UIRewardData and
 * reaches _SetReward, which resets the slot and applies the new data. Tooltip objects are static:
 * each kind is created on first use under the root of the slot that needs it, then reused by all
 * slots. The static rewardSlotOfCurrentToolTip records which slot owns the visible tooltip, so
 * only one tooltip shows at a time.
 */
using UnityEngine;
using Coma.Data;
using CommonDataClass;
using Coma.Data.Server;
using Coma.Utility;
using System.IO;
using Coma.OutGame.OAD;


namespace Coma.Game.GUI
{
	public class RewardSlot : MonoBehaviour {
		[Tooltip("수량 텍스트")]
		public UILabel __UI_Label_Count;
		[Tooltip("이미지")]
		public UISprite UISprite_Icon2;
		[Tooltip("이미지")]
						public UISprite UISprite_Icon;
		[Tooltip("배경")]
						public UISprite bg;
		[Tooltip("Coma.OutGame.GradeStars")]
						public GameObject grade;

		#region Tooltips
		/// <summary>
		/// These are shared by all slots; each is built once on first use and refilled with the
		/// pressed slot's data every time it is shown.
		/// </summary>
		static GameObject itemTooltip;
		static GameObject masterTooltip;
		static GameObject masterPartsTooltip;
		static GameObject coreTooltip;
		static GameObject runeTooltip;
		static GameObject usableTooltip;
		static GameObject oadCardTooltip;
		static GameObject defaultTooltip = null;

		public bool showPopup = true;
		#endregion
		/// <summary>
		/// The slot whose tooltip is shown now; switching to a new owner first hides the previous
		/// slot's tooltip.
		/// </summary>
		static RewardSlot rewardSlotOfCurrentToolTip = null;

		/// <summary>
		/// The original icon atlas, saved the first time a slot switches to another atlas so that
		/// later item icons can switch back to it.
		/// </summary>
		static UIAtlas itemAtlas = null;

		GameObject currentTooltip;
		bool toolTipVisible = false;

		UIRewardData data;
		bool dataSetted = false;
		
		void Awake()
		{
			// Skips the reset when SetReward already ran before Awake, so that data is not
			// cleared.
			if(dataSetted == false)
				Reset();
		}

		public static void hideCurrentToolTip()
		{
			setRewardSlotOfCurrentToolTip(null);
		}

		static void setRewardSlotOfCurrentToolTip(RewardSlot rewardSlot)
		{
			if(rewardSlot == rewardSlotOfCurrentToolTip)
				return;

			if(rewardSlotOfCurrentToolTip != null)
			{
				// Passes false so the old slot hides without calling back into this method and
				// clearing the owner a second time.
				rewardSlotOfCurrentToolTip._hideToolTip(false);
				rewardSlotOfCurrentToolTip = null;
			}

			if(rewardSlot != null)
			{
				rewardSlotOfCurrentToolTip = rewardSlot;
			}
		}

		void OnDestroy()
		{
			Reset();
		}

		void OnDisable()
		{
			hideToolTip();
		}

		public void Reset()
		{
			hideToolTip(); // NOTE : RewardSlot 재사용시에 OnDisable을 호출 안해줌
			currentTooltip = null;
			data = default(UIRewardData);

			updateIcon();
			setCount(0);
			setBG(null);
			setStarCount(0, 0);
		}

		public void SetReward(Coma.Data.Server.RewardDropItem rewardDropItem)
		{
			SetReward(GameResourceType.ITEM, rewardDropItem.item_sid, rewardDropItem.item_amt);
		}

		public void SetReward(Coma.Data.Server.RewardData rewardData)
		{
			SetReward(rewardData.resourceType, rewardData.resourceNum, rewardData.itemAmount);
		}

		public void SetReward(GameResourceType type, int value, int count = 1)
		{
			_SetReward(SBBUIUtil.getReward(type, value, count));
		}

		public void SetReward(UIRewardData data)
		{
			_SetReward(data);
		}

		void _SetReward(UIRewardData newData)
		{
			// Identical data returns early; otherwise Reset hides any tooltip and blanks the slot
			// before the new data is applied.
			if(data.equals(newData))
				return;

			Reset();

			// Data without dataExist leaves the slot blank and leaves dataSetted unchanged.
			if(newData.dataExist)
			{
				dataSetted = true;
				data = newData;
				updateIcon();
				// A hidden count is passed as 0, which setCount shows as an empty label.
				setCount(data.countVisible ? data.count : 0);
				setBG(data.bg);
				setStarCount(data.starCurrent, data.starMax);
			}
		}

		void setStarCount(int current, int max)
		{
			if(grade == null)
				return;

			// Zero or negative current stars hide the grade widget instead of showing empty stars.
			if(current > 0)
			{
				grade.SetActive(true);
				grade.GetComponent<Coma.OutGame.GradeStars>().Value = current;
				grade.GetComponent<Coma.OutGame.GradeStars>().MaxValue = max;
			}
			else
			{
				grade.SetActive(false);
			}
		}

		void setCount(int value)
		{
			if(__UI_Label_Count == null)
				return;
			ZENMETORTextUtil.localizeFunc(__UI_Label_Count, ()=> {
				if(value > 0) {
					// Values at or above the divisor use the large-value string with one decimal,
					// truncated rather than rounded. With a divisor of 1000, 12345 gives 12.3 and
					// 5000 gives 5 with no decimal; 999 stays 999 and 0 gives an empty string.
					int divide = UISetting.isLargeNumber10000() ? 10000 : 1000;
					if(value >= divide) {
						float num = (int)((float)value / (float)divide * 10f)/10f ; // NOTE : retain decimal point
						float dot = num - (int)num; // NOTE : 소숫점
						if(dot > 0) {
							return Localization.Format("UI.RewardSlot.LargeValue", num.ToString("F1"));
						}
						else {
							return Localization.Format("UI.RewardSlot.LargeValue", ((int)num).ToString());
						}
					}
					else {
						return value.ToString();
					}
				}
				return string.Empty;
			});
		}

		void updateIcon()
		{
			if(data.dataExist)
			{
				if(UISprite_Icon2 != null)
					UISprite_Icon2.gameObject.SetActive(false);

				switch(data.type)
				{
				case GameResourceType.OAD_MONSTERTOWER:
					setIconSprite(OADGlobals.UIAtlas_OADCard, data.icon);
					break;
				case GameResourceType.ITEM_DROPID:
				case GameResourceType.ITEM:
					ItemTable itemTable = ItemTable.Get(data.itemID);
					// The second icon shows only for items whose table type is MASTER_PARTS; it
					// was hidden above for every other reward.
					if( UISprite_Icon2 != null && itemTable != null && itemTable.type == (int)ItemType.MASTER_PARTS )
						UISprite_Icon2.gameObject.SetActive(true);
					setIconSprite(null, data.icon);
					break;
				default:
					setIconSprite(null, data.icon);
					break;
				}
			}
			else
			{
				setIconSprite(null);
			}
		}

		void setIconSprite(UIAtlas uiAtlas, string spriteName = null)
		{
			if(UISprite_Icon == null)
				return;
			
			// A null atlas means the default item atlas: the saved atlas is restored if one
			// exists, otherwise the sprite keeps its current atlas.
			if(uiAtlas == null)
			{
				if(itemAtlas != null)
				{
					UISprite_Icon.atlas = itemAtlas;
				}
				// Path.GetFileName drops any folder part of the icon path, so a/b/name becomes
				// name; a null name stays null.
				UISprite_Icon.spriteName = Path.GetFileName(spriteName);
			}
			else
			{
				if(itemAtlas == null)
				{
					itemAtlas = UISprite_Icon.atlas;
				}

				UISprite_Icon.atlas = uiAtlas;
				UISprite_Icon.spriteName = Path.GetFileName(spriteName);
			}
		}

		void setBG(string value)
		{
			if(bg == null)
				return;

			if(string.IsNullOrEmpty(value))
			{
				bg.spriteName = string.Empty;
			}
			else
			{
				bg.spriteName = Path.GetFileName(value);
			}
		}

		public void hideToolTip()
		{
			// Acts only when this slot owns the visible tooltip, so disabling or resetting any
			// other slot leaves that tooltip alone.
			if(this == rewardSlotOfCurrentToolTip)
			{
				_hideToolTip();
			}
		}

		void _hideToolTip(bool setRewardSlot = true)
		{
			UICamera.selectedObject = null;
			setToolTipVisible(false, setRewardSlot);
		}

		public void SetScale(float scale)
		{
			Vector3 scaleVec = new Vector3(scale, scale, scale);
			transform.localScale = scaleVec;
		}

		void setToolTipVisible(bool bVisible, bool setRewardSlot = true)
		{
			// Does nothing when popups are turned off for this slot or the slot holds no data.
			if(!showPopup)
				return;
			if(false == data.dataExist)
				return;

			// The tooltip is looked up and refilled only when it goes from hidden to visible,
			// since the shared object may still hold another slot's info.
			if(bVisible && !toolTipVisible)
				currentTooltip = createToolTip();

			if(currentTooltip == null)
				return;

			if(bVisible)
			{
				if(toolTipVisible == false)
				{
					toolTipVisible = true;
					currentTooltip.SetActive(true);
					SBGUI.adjustToolTipPosition(currentTooltip, gameObject);

					// Taking ownership hides any tooltip that another slot is still showing.
					if(setRewardSlot)
						setRewardSlotOfCurrentToolTip(this);
				}
			}
			else
			{
				if(toolTipVisible == true)
				{
					toolTipVisible = false;
					currentTooltip.SetActive(false);

					if(setRewardSlot)
						setRewardSlotOfCurrentToolTip(null);
				}
			}
		}

		GameObject createToolTip()
		{
			GameObject tooltip;
			// Resource types that have their own tooltip are tried first; every other type falls
			// back to the item-type lookup.
			tooltip = createToolTipByGameResourceType();
			if(tooltip == null)
				tooltip = createToolTipByItemType();

			return tooltip;
		}

		GameObject createToolTipByGameResourceType()
		{
			GameObject tooltip = null;

			switch(data.type)
			{
			case GameResourceType.OAD_MONSTERTOWER:
			case GameResourceType.GAME_RESOURCE_TYPE_SKILL_PASSIVE_TOOL:
			case GameResourceType.GAME_RESOURCE_TYPE_SKILL_ACTIVE_TOOL:
				tooltip = getToolTip(data.type);
				break;
			}

			if(tooltip == null)
				return null;

			switch(data.type)
			{
			case GameResourceType.OAD_MONSTERTOWER:
				ToolTipUtil.SetOADCardInfo(tooltip.transform.Find("info"), data, OADGlobals.UIAtlas_OADCard);
				break;
			case GameResourceType.GAME_RESOURCE_TYPE_SKILL_PASSIVE_TOOL:
			case GameResourceType.GAME_RESOURCE_TYPE_SKILL_ACTIVE_TOOL:
				ToolTipUtil.SetDefaultInfo(tooltip.transform.Find("info"), data);
				break;
			}

			tooltip.SetActive(false);
			return tooltip;
		}

		GameObject createToolTipByItemType()
		{
			ItemTable itemTable = null;

			// NOTE : 아이템 종류는 따로 검사함
			if(data.type == GameResourceType.ITEM_DROPID || data.type == GameResourceType.ITEM)
			{
				itemTable = ItemTable.Get(data.itemID);
			}

			GameObject tooltip = null;
			// Non-item rewards and item IDs missing from ItemTable both get the default tooltip
			// with default info.
			if(itemTable == null)
				tooltip = getToolTip(ItemType.NONE);
			else
				tooltip = getToolTip((ItemType)itemTable.type);

			if(itemTable == null)
			{
				ToolTipUtil.SetDefaultInfo(tooltip.transform.Find("info"), data);
			}
			else
			{
				switch((ItemType)itemTable.type)
				{
				case ItemType.MASTER:
				case ItemType.MASTER_PARTS:
					ToolTipUtil.SetMasterInfo(tooltip.transform.Find("info"), itemTable, data);
					break;
				case ItemType.PROPERTY:
				case ItemType.POINT_ACCUMULATE:
				case ItemType.POINT_CONSUMPTION:
				case ItemType.POINT_UMANITY:
				case ItemType.POINT_EXP:
				case ItemType.POINT_UMANITY_QP:
				case ItemType.CORE:
				case ItemType.RUNE:
				case ItemType.USE:
					// These item kinds are filled from the item's table entry with an amount of 1,
					// not the reward count.
					ToolTipUtil.SetItem(tooltip.transform.Find("info"), itemTable, 1);
					break;
				default:
					ToolTipUtil.SetDefaultInfo(tooltip.transform.Find("info"), data);
					break;
				}
			}

			tooltip.SetActive(false);
			return tooltip;
		}

		GameObject getToolTip(GameResourceType gameResourceType)
		{
			GameObject tooltip = null;
			switch(gameResourceType)
			{
			case GameResourceType.OAD_MONSTERTOWER:
				if(oadCardTooltip == null)
					oadCardTooltip = createToolTipPrefab("oadCard");
				tooltip = oadCardTooltip;
				break;
			default:
				if(defaultTooltip == null)
					defaultTooltip = createToolTipPrefab("default");
				tooltip = defaultTooltip;
				break;
			}
			return tooltip;
		}

		GameObject getToolTip(ItemType itemType)
		{
			GameObject tooltip = null;
			switch(itemType)
			{
			case ItemType.PROPERTY:
			case ItemType.POINT_ACCUMULATE:
			case ItemType.POINT_CONSUMPTION:
			case ItemType.POINT_UMANITY:
			case ItemType.POINT_EXP:
			case ItemType.POINT_UMANITY_QP:
				if(itemTooltip == null)
					itemTooltip = createToolTipPrefab("item");
				tooltip = itemTooltip;
				break;
			case ItemType.MASTER:
				if(masterTooltip == null)
					masterTooltip = createToolTipPrefab("master");
				tooltip = masterTooltip;
				break;
			case ItemType.MASTER_PARTS:
				if(masterPartsTooltip == null)
					masterPartsTooltip = createToolTipPrefab("masterparts");
				tooltip = masterPartsTooltip;
				break;
			case ItemType.CORE:
				if(coreTooltip == null)
					coreTooltip = createToolTipPrefab("core");
				tooltip = coreTooltip;
				break;
			case ItemType.RUNE:
				if(runeTooltip == null)
					runeTooltip = createToolTipPrefab("rune");
				tooltip = runeTooltip;
				break;
			case ItemType.USE:
				if(usableTooltip == null)
					usableTooltip = createToolTipPrefab("usable");
				tooltip = usableTooltip;
				break;
			default:
				if(defaultTooltip == null)
					defaultTooltip = createToolTipPrefab("default");
				tooltip = defaultTooltip;
				break;
			}
			return tooltip;
		}

		GameObject createToolTipPrefab(string prefabPath)
		{
			GameObject tooltipPrefab = ResourceManager.LoadPrefab(UISetting.GetPopupPath(prefabPath));
			// Creates the popup prefab as a child of this slot's root object, where other slots
			// can reuse it.
			return NGUITools.AddChild(gameObject.GetRoot(), tooltipPrefab);
		}

		void OnPress(bool isDown)
		{
			// NGUI sends OnPress with true on press and false on release, so the tooltip shows
			// only while the slot is held.
			setToolTipVisible(isDown);
		}
	}
}
