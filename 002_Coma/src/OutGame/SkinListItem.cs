/*
 * One entry in a skin list. SetSkin fills the name, illustration, equipped marker, buy button with
 * price, and a stat preview from a CostumeTable row. It also stores the select and buy callbacks
 * that the handlers bound in Awake invoke. Whether the skin is owned, plus the character's current
 * skin from DataManager, decides whether the equipped marker or the buy button is shown.
 */
using System;
using CommonDataClass;
using Coma.Data;
using Coma.Utility;
using UnityEngine;

namespace Coma.OutGame
{
    using Action = System.Action;
    public class SkinListItem : MonoBehaviour 
    {
        public UISprite illust;

        public Coma.UI.Component.SBBUILocalize skinName;
       
        public GameObject equipped;

        public UIButton buyButton;
        public UILabel priceLabel;
        private Action onClickSelect;
        private Action onClickBuy;
	    
	    void Awake ()
	    {
	        var button = GetComponent<UIButton>();
            // The handlers read the callback fields at click time, so later SetSkin calls swap
            // behaviour without rebinding.
            EventDelegate.Set(button.onClick, ()=>{ onClickSelect(); });
	        EventDelegate.Set(buyButton.onClick, ()=>{ onClickBuy(); });
	    }

        public void SetSkin(CostumeTable skin, Action onClickSelect, Action onClickBuy = null)
        {
            // A null callback becomes an empty delegate, so clicking then does nothing.
            this.onClickSelect = onClickSelect ?? delegate{};
            this.onClickBuy = onClickBuy ?? delegate{};

            skinName.Key = skin.name;
            // The sprite name is lowercased before the atlas lookup.
            illust.spriteName = skin.illust.ToLower();
            illust.atlas = SBBUIUtil.FindMasterAtlas(illust.spriteName, true);
            // Falls back to the master's "<illust>_skins" prefab atlas. If the prefab or its
            // UIAtlas is missing, the atlas stays null.
            if (illust.atlas == null)
            {
                var table = Master.Get(skin.masterID);
                var prefabName = string.Format("UI/OutGame/MasterSkin/{0}_skins", table.GetIllust());
                var go = ResourceManager.LoadPrefab(prefabName);
                if (go != null)
                {
                    var atlas = go.GetComponent<UIAtlas>();
                    if (atlas != null)
                    {
                        illust.atlas = atlas;
                    }
                }
            }

            var charTable = Singleton<Data.DataManager>.Instance.FindMaster(skin.masterID);
            var isOwned = Singleton<Data.DataManager>.Instance.IsOwnedSkin(skin.masterID, skin.ID);
            // A skin with costumeOrder 1 counts as the initial skin.
            var isInitialSkin = skin.costumeOrder == 1;

            if (charTable != null && isOwned)
            {
                // A c_skin of 0 counts as wearing the initial skin. For example, c_skin 0 with a
                // costumeOrder 1 skin shows the equipped marker.
                bool isEquipped = (charTable.c_skin == skin.ID) ||
                                  (charTable.c_skin == 0 && isInitialSkin);
                equipped.SetActive(isEquipped);
                buyButton.gameObject.SetActive(false);
            }
            else
            {
                equipped.SetActive(false);

                var priceTable = PriceTable.Get(skin.priceID);
                if (priceTable != null && priceTable.ID > 0)
                {
                    // Buying is offered only for non-initial skins of a character the player has,
                    // and only when the price row exists with a positive ID.
                    buyButton.gameObject.SetActive(isInitialSkin == false && charTable != null);
                    priceLabel.text = priceTable.price01Num.ToString("N0");
                }
                else
                {
                    buyButton.gameObject.SetActive(false);
                }
            }

            // The Cos_Pre preview is optional. Its labels are zeroed first, so a missing
            // AbilityValues row still shows 0 for each stat.
            Transform cosPre = transform.Find("Cos_Pre");
            if (cosPre == null) return;
            cosPre.SetChildLabelText("hp/Label", "0", true);
            cosPre.SetChildLabelText("attack/Label", "0", true);
            cosPre.SetChildLabelText("defense/Label", "0", true);

            AbilityValues abilities = AbilityValues.Get(skin.abilityID);
            if (abilities == null) return;
            cosPre.SetChildLabelText("hp/Label", abilities.hP.ToString(), true);
            // Attack and defense combine physical and magical values: 30 and 12 damage show "42".
            cosPre.SetChildLabelText("attack/Label", (abilities.physicalDamage + abilities.magicalDamage).ToString(), true);
            cosPre.SetChildLabelText("defense/Label", (abilities.physicalArmor + abilities.magicalArmor).ToString(), true);
        }
    }
}
