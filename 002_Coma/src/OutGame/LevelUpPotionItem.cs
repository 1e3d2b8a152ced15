/*
 * Shows the icon and owned count of the potion whose table ID is itemSID. The display is refreshed
 * every time the object is enabled. Init reads the icon from ItemTable and the count from the
 * player's item list in DataManager. Setting amount also writes the count into the child label
 * "Amount".
 */
using UnityEngine;
using Coma.Data;
using CommonDataClass;
using Newtonsoft.Json.Linq;
using Coma.Network;
using Coma.Utility;
using Coma.OutGame.Event;
using Coma.Game.GUI;

namespace Coma.OutGame
{
public class LevelUpPotionItem : MonoBehaviour
    {
        public int itemSID;                 // SID
        
        int _amount = 0;                    // 보유량

        // Use this for initialization
        void Start()
        {		
        }

        void OnEnable()
        {

            // Re-reading on enable keeps the count current after items were used or gained while
            // the object was hidden.
            Init();

        }

        public void Init()
        {
            var itemInfo = ItemTable.Get(itemSID);
            if (itemInfo == null)
            {
                // With no table entry for itemSID, the icon and count label keep whatever they
                // showed before.
                return;
            }

            transform.SetChildSpriteName("Texture", itemInfo.itemIcon);

            // Only the first record with this SID is used. If the player owns none, the count
            // shows 0.
            DC_ITEM itemRecord = Singleton<DataManager>.Instance.items.Find(x => x.sid == itemSID);

            // 있을 경우에 수량 셋팅
            if (itemRecord != null) 
            {
                amount = itemRecord.amount;
            }
            else
            {
                amount = 0;
            }
        }

        public int amount
        { 
            get
            {
                return _amount;
            }
            set
            {

                // The backing field and the label change together, so the label always shows the
                // stored value.
                _amount = value;

                transform.SetChildLabelText("Amount", _amount.ToString());
            }
        }
    }
}
