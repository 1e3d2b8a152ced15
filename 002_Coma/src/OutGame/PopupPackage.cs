/*
 * Lists every item a drop group can yield, together with its chance, in a scroll view. Show opens
 * the popup and rebuilds contents from the matching ItemDrop rows, then tells the scroll view how
 * many rows exist. The scroll view calls OnInitializeItem for each row it draws, which reads the
 * entry by index. Awake assigns that callback before any Show.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Coma.Data;
using Coma.Utility;
using Coma.Game.GUI;
using Coma.UI.Component;


namespace Coma.OutGame
{
    public class PopupPackage : PopupBase
    {
        protected struct Package
        {
            public int sid;
            public string name;
            public float probability;
        }

        public SBBUIScrollView scrollview;

        private List<Package> contents = new List<Package>();

        protected override void Awake()
        {
            base.Awake();

            scrollview.onInitializeItem = OnInitializeItem;
        }

        public void Show(int dropID, Callback callback = null)
        {
            base.Show(callback);

            SetData(dropID);
        }

        private void SetData(int dropID)
        {
            contents.Clear();

            var array = ItemDrop.FindAll(e => e.dropGroupID == dropID);
            for (int index = 0; index < array.Count; index ++)
            {
                var row = array[index];
                // Each drop row has ten numbered item columns, item1ID/item1Prob through
                // item10ID/item10Prob. The probability is scaled by 100 to a percent, and IDs with
                // no ItemTable row are skipped.
                for (int itemIndex = 1; itemIndex <= 10; itemIndex ++)
                {
                    var itemID = (int)row[string.Format("item{0}ID", itemIndex)];
                    var itemProb = (float)row[string.Format("item{0}Prob", itemIndex)] * 100;
                    var data = ItemTable.Get(itemID);
                    if (data != null)
                    {
                        contents.Add(new Package()
                        {
                            sid = itemID,
                            name = data.itemName,
                            probability = itemProb,
                        });
                    }
                }
            }

            scrollview.SetDataCount(contents.Count);
        }

        private void OnInitializeItem(GameObject go, int index)
        {
            var trans = go.transform;

            var contents = this.contents[index];

            var rewardSlot = trans.FindComponent<RewardSlot>("RewardSlot");
            rewardSlot.hideToolTip();
            var rewardItem = new Coma.Data.Server.RewardDropItem();
			rewardItem.item_sid = contents.sid;
			rewardSlot.SetReward(rewardItem);

            ZENMETORTextUtil.localize(trans, "Name", contents.name);
			// Two decimals are always shown: a stored 0.125 becomes 12.5 and then "12.50%".
			trans.SetChildLabelText("Probability", string.Format("{0}%", contents.probability.ToString("F2")));
        }
    }
}
