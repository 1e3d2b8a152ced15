/*
 * Confirmation popup for raising an owned item's upgrade level by one. Show finds the item by uid
 * and works out the next level, capped at 5. It then looks up the upgrade record for the item's
 * grade and that level. If no record exists, it shows an "impossible" message and reports false
 * through the callback without opening. Otherwise it fills in the item preview, success bar, gold
 * cost, step labels and up to four material slots. The Yes button is enabled only when every
 * listed material and the gold are sufficient. Yes reports (true, next level) and No reports
 * (false, 0); both close the popup.
 */
using UnityEngine;
using CommonDataClass;
using Coma.Utility;
using Coma.Data;
using Coma.Network;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Coma.OutGame.Event;
using Coma.Game.GUI;

namespace Coma.OutGame
{
	public class PopupEnhance : PopupBase
	{
		public UIButton yes;
		public UIButton no;

		/// <summary>
		/// The item being enhanced. It is kept so Show's lookups use the same record.
		/// </summary>
		DC_ITEM info;

		System.Action<bool, int> callback;

		/// <summary>
		/// The level passed back on Yes, taken from the same capped value used for the record
		/// lookup.
		/// </summary>
		int nextGrade;

		protected override void Awake()
		{
			base.Awake();

				
			if( yes )			
			{
				EventDelegate.Add(yes.onClick, OnButtonYes);
			}

			if( no )
			{
				EventDelegate.Add(no.onClick, OnButtonNo);
			}
		}
		public void Show(long uid, System.Action<bool, int> callback = null)
		{
			this.info = Singleton<DataManager>.Instance.FindItem(uid);
			if(info == null)
			{
				return;
			}

			ItemTable itemTable = ItemTable.Get(info.sid);
			// For example, u_lv 2 gives 3. Any u_lv of 4 or higher gives 5, so at the cap the
			// lookup asks for the level-5 record again.
			int itemGrade = Mathf.Min(info.u_lv + 1, 5);
			this.nextGrade = itemGrade;

			var itemUpgrade = ItemUpgrade.Find(record => record.grade == itemTable.grade && record.upgradeLevel == itemGrade);
			if (itemUpgrade == null)
			{
				SceneBase.ShowMessage(Localization.Get("UI.Equipment.Enhancement.Impossible"), MessageBox.Type.OK, null);
				// The callback is stored before OnButtonNo runs, so the caller still hears false
				// when enhancing is impossible.
				this.callback = callback;
				OnButtonNo();
				return;
			}

			base.Show(null);

			this.callback = callback;

			Transform section1 = transform.Find("window/Section1");

			ToolTipUtil.SetItemInfo(section1, uid, info.lv, info.u_lv + 1);
			
			UISlider bar = transform.FindComponent<UISlider>("window/Section2/slider");
			if (bar != null)
			{
				bar.value = itemUpgrade.successProbability;
			}

			UILabel costLabel = transform.SetChildLabelText("window/Section4/Cost", itemUpgrade.needMoney.ToString("N0"));
			
			ZENMETORTextUtil.localize(transform, "window/Section4/StartLabel", "UI.Equipment.Enhancement.Step", info.u_lv);
			ZENMETORTextUtil.localize(transform, "window/Section4/EndLabel", "UI.Equipment.Enhancement.Step", itemGrade);

			bool activeYes = true;

			//재료
			Transform materials = transform.Find("window/Section3/Materials");
			// The upgrade record has four material field pairs, needItemID1..4 and
			// needItemNum1..4, read by name. Materials must have at least four children.
			for (int i = 0; i < 4; ++i )
			{
				int id =  Convert.ToInt32( itemUpgrade["needItemID" + (i+1) ] );
				int num =  Convert.ToInt32( itemUpgrade["needItemNum" + (i+1) ] );

				int haveNum = 0;
				// Each slot starts blank with its label hidden. A material ID that has no table
				// entry therefore leaves the slot empty and does not affect the Yes button.
				materials.GetChild(i).SetChildSpriteName("Texture", string.Empty);

				ItemTable mInfo = ItemTable.Get(id);

				materials.GetChild(i).SetChildActive("Label", false);

				if (mInfo == null)
				{
					continue;
				}

				
                // Upgrade-point materials are counted from the account property "item_upg_cnt"
                // plus the material's itemParam01, not from the item list. If that property is
                // absent, the slot stays blank.
                if(mInfo.type == (int)ItemType.ITEM_UPGRADE_POINT)
                {
					object value = Singleton<DataManager>.Instance.accountInfo.GetPropertyValue("item_upg_cnt" + mInfo.itemParam01);
					if (value == null)
					{
						continue;
					}

                    haveNum = Convert.ToInt32( value );

                    if (num > haveNum)
                    {
                        activeYes = false;
                    }

                }
                else
                {			
					List<DC_ITEM> items = Singleton<DataManager>.Instance.items.FindAll( (e) => e.sid == mInfo.ID );
					
				
					// This counts matching item records, not their amount fields.
					haveNum = items.Count;
					if( num > haveNum )
					{
						//보유 아이템 수 불충분.
						activeYes = false;
					}
				}
				
				materials.GetChild(i).SetChildActive("Label", true);
				materials.GetChild(i).SetChildSpriteName("Texture", mInfo.itemIcon);
				materials.GetChild(i).SetChildLabelText("Label", string.Format("{0}/{1}", num, haveNum));

				// This label overwrites the one set just above it. The NGUI colour tag turns the
				// text red when short, for example "[FF0000]1 / 3", and "[-]" keeps the default
				// colour.
				materials.GetChild(i).SetChildLabelText("Label", string.Format("[{0}]{1} / {2}", (haveNum >= num ? "-" : "FF0000"), haveNum, num ) );
				
			}			

			//골드
			if ( Singleton<DataManager>.Instance.accountInfo.g_money < itemUpgrade.needMoney)			
			{
				activeYes = false;
				if (costLabel != null)
				{
					costLabel.color = Color.red;
				}
			}
			else
			{
				if (costLabel != null)
				{

					costLabel.color = Color.white;
				}
			}

			// Yes is left disabled if any counted material or the gold fell short.
			yes.isEnabled = activeYes;
			
		}

		void OnButtonYes()
		{
			if (callback != null)
			{
				callback(true, nextGrade);
			}

			Close();
		}

		void OnButtonNo()
		{
			if (callback != null)
			{
				callback(false, 0);
			}

			Close();
		}
	}
}
