/*
 * Popup for levelling an owned item up to a chosen target level and paying gold. Show stores the
 * callback, previews the item, reads the item's maximum and current level, and starts at either
 * the maximum or one level up. It also wires the +1 and Max buttons. UpdateLevel adds up the
 * per-level gold cost from ItemLevel for the item's grade and stops at the first level the player
 * cannot afford. The level actually reached is stored in curLevel, and a warning appears if the
 * target was cut short. Yes reports (true, curLevel) and No reports (false, 0).
 */
using UnityEngine;
using CommonDataClass;
using Coma.Utility;
using Coma.Data;
using Coma.Network;
using System;
using Newtonsoft.Json.Linq;
using Coma.OutGame.Event;
using Coma.Game.GUI;

namespace Coma.OutGame
{
	public class PopupGrow : PopupBase
	{
        public UIButton yes;
        public UIButton no;

        public UILabel costLabel;
        public UILabel startLabel;
        public UILabel endLabel;

        public UILabel warningLabel;

        public UIButton plusOneButton;
        public UIButton maxButton;

        /// <summary>
        /// startLevel is the item's level when shown. curLevel is the last affordable target, and
        /// maxLevel is the ceiling for +1 and Max.
        /// </summary>
        int startLevel;
        int curLevel;
        int maxLevel;

        DC_ITEM info;

        System.Action<bool, int> callback;

        protected override void Awake()
        {
            base.Awake();

            EventDelegate.Set(yes.onClick, OnButtonYes);
            EventDelegate.Set(no.onClick, OnButtonNo);
        }

        public void Show(long uid, bool growMax, System.Action<bool, int> callback = null)
        {
            // The popup is shown before the item lookup, so an unknown uid still leaves it open
            // with the callback stored.
            base.Show(null);

            this.callback = callback;

            Transform section1 = transform.Find("window/Section1");
            // This preview uses level 0 and is replaced by the one UpdateLevel draws at the chosen
            // level.
            ToolTipUtil.SetItemInfo(section1, uid, 0, 0);

            info = Singleton<DataManager>.Instance.FindItem(uid);
            if(info == null)
            {
                return;
            }

            maxLevel = Singleton<DataManager>.Instance.GetItemMaxLevel(uid);
            startLevel = info.lv;

            // For example, at level 3 without growMax the first target is 4.
            UpdateLevel(growMax ? maxLevel : startLevel + 1);
            
            // EventDelegate.Set replaces the previous handler, so repeated Show calls do not stack
            // button actions.
            EventDelegate.Set(plusOneButton.onClick, () => {

                // +1 never goes past maxLevel, even when pressed repeatedly.
                UpdateLevel(Math.Min(curLevel + 1, maxLevel));
            });

            // +1 is re-enabled on every Show because Max disables it.
            plusOneButton.isEnabled = true;

            EventDelegate.Set(maxButton.onClick, () => {

                plusOneButton.isEnabled = false;

                UpdateLevel(maxLevel);
            });
        }

        void UpdateLevel(int toLevel)
        {
            int useMoney = 0;
            int newToLevel = toLevel;
            if (toLevel == startLevel)
            {
                useMoney = 0;
            }
            else
            {
                ItemTable itemTable = ItemTable.Get(info.sid);
                // Each step costs the ItemLevel entry for the level being left. Example: start 3,
                // target 6, costs 100, 200 and 300 for levels 3, 4 and 5, with 250 gold. Level 3
                // adds 100. Level 4 would make 300, which exceeds 250, so the reached level
                // becomes 4 and the cost 100. Levels with no table row cost nothing.
                for (int lv = startLevel; lv < toLevel; ++lv)
                {
                    ItemLevel itemLevel = ItemLevel.Find(e => e.grade == itemTable.grade && e.itemLevel == lv);
                    if (itemLevel != null)
                    {
                        if (useMoney + itemLevel.needMoney > Singleton<DataManager>.Instance.accountInfo.g_money)
                        {
                            newToLevel = lv;
                            break;
                        }

                        useMoney += itemLevel.needMoney;
                    }
                }
            }
            

            // 레벨 표시
            this.curLevel = newToLevel;

            // The target was cut short by gold, so the warning is replayed with the maximum level
            // and the level actually reached.
            if (toLevel != newToLevel)
            {
                warningLabel.gameObject.SetActive(true);
                warningLabel.ReplayTweeners();
				ZENMETORTextUtil.localize(warningLabel, "UI.Equipment.Grow.Warning.MaxLevel", maxLevel, curLevel);
            }
            else
            {
                warningLabel.gameObject.SetActive(false);
            }

            ZENMETORTextUtil.localize(startLabel, "Glossary.Common.Level", startLevel);
            ZENMETORTextUtil.localize(endLabel, "Glossary.Common.Level", newToLevel);
            costLabel.text = useMoney.ToString("N0");

            // 강화 가능 여부
            if (useMoney == 0 || useMoney > Singleton<DataManager>.Instance.accountInfo.g_money)
            {
                costLabel.color = Color.red;
                yes.isEnabled = false;
            }
            else
            {
                costLabel.color = Color.white;
                yes.isEnabled = true;
            }

            Transform section1 = transform.Find("window/Section1");
            // The preview is redrawn at the reached level with the upgrade level unchanged.
            ToolTipUtil.SetItemInfo(section1, info.uid, newToLevel, info.u_lv);
        }

        void OnButtonYes()
        {
            if (callback != null)
            {
                // The caller receives the affordable level, not the level originally requested.
                callback(true, curLevel);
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
