/*
 * Shows the icon of the potion placed in this slot. Assigning itemSID immediately redraws the
 * child sprite "Texture": it is shown with the table icon when the ID has a table entry, and
 * otherwise cleared and hidden. Init empties the slot by assigning 0.
 */
using UnityEngine;
using Coma.Data;
using CommonDataClass;
using Coma.Utility;
using Newtonsoft.Json.Linq;
using Coma.Network;
using Coma.OutGame.Event;
using Coma.Game.GUI;

namespace Coma.OutGame
{
    public class LevelUpPotionSlot : MonoBehaviour
    {
        int _itemSID;                       // 포션 SID

        // Use this for initialization
        void Start()
        {

        }

        public void Init()
        {
            // Assigning through the property, not the field, redraws the slot. The texture is
            // hidden unless the table has an entry for ID 0.
            itemSID = 0; 
        }

        public int itemSID
        {
            get
            {
                return _itemSID;
            }
            set
            {
                _itemSID = value;

                UpdateTexture();
            }
        }

        void UpdateTexture()
        {
            var itemInfo = ItemTable.Get(_itemSID);
            if (itemInfo != null)
            {
                transform.SetChildActive("Texture", true);
                transform.SetChildSpriteName("Texture", itemInfo.itemIcon);
            }
            else
            {
                // The sprite name is blanked before hiding, so no old icon reappears if the child
                // is reactivated elsewhere.
                transform.FindComponent<UISprite>("Texture").spriteName = string.Empty;
                transform.SetChildActive("Texture", false);
            }
        }
    }
}
