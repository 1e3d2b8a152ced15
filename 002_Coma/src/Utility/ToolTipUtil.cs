/*
 * Fills a tooltip's UI hierarchy under a parent Transform from item, core, master and reward data,
 * addressing fixed child paths such as "ItemFrame/ItemTexture", "ItemName" and "ItemAbility/grid".
 * ClearItemInfo blanks those children. SetItem starts from a table row: it builds a temporary
 * DC_CORE or DC_ITEM with default level and grade and passes it to SetCoreInfo or SetItemInfo. The
 * uid overload of SetItemInfo does the same for an owned item, and SetMasterInfo does it using the
 * master's start grade. SetItemInfo with a DC_ITEM does most of the work, and SetOADCardInfo fills
 * the same grade and name children for one reward type from its own table.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Coma.Data;
using Coma.OutGame;
using UnityEngine;
using CommonDataClass;
using Newtonsoft.Json.Linq;
using ExplorerValueType = CommonDataClass.GameResourceType;

namespace Coma.Utility
{
    public class ToolTipUtil
    {
        /// <summary>
        /// A null parent is ignored. Sprites and labels are emptied, the stars and master nodes are
        /// hidden if present, and each ability row keeps its place but loses its label text, value
        /// and highlight.
        /// </summary>
        public static void ClearItemInfo(Transform parent)
        {
            if (parent == null)
            {
                return;
            }

            parent.SetChildSpriteName("ItemFrame/ItemTexture", string.Empty);
            parent.SetChildSpriteName("ItemFrame/ItemBG", string.Empty);
            ZENMETORTextUtil.localizeChildNoError(parent, "ItemFrame/ItemLevel", null);
            ZENMETORTextUtil.localizeChildNoError(parent, "ItemType", null);
            ZENMETORTextUtil.localize(parent, "ItemGrade", null);
            ZENMETORTextUtil.localize(parent, "ItemName", null);
            parent.SetChildSpriteName("ItemGrade/GradeLabel", string.Empty);

            var stars = parent.Find("ItemStars");
            if (stars != null)
            {
                stars.SetActive(false);
            }

            var master = parent.Find("Master");
            if (master != null)
            {
                master.gameObject.SetActive(false);
            }
            parent.SetChildSpriteName("Master", string.Empty, false);

            ZENMETORTextUtil.localizeChildNoError(parent, "MoneySection/money", null);

            UIGrid grid = parent.FindComponent<UIGrid>("ItemAbility/grid");
            if (grid != null)
            {
                List<Transform> childList = grid.GetChildList();
                for (int i = 0; i < childList.Count; i++)
                {
                    ZENMETORTextUtil.localize(childList[i].GetComponent<UILabel>(), null);
                    childList[i].SetChildLabelText("value", string.Empty);
                    childList[i].SetChildActive("highlight", false);
                }
            }
        }

        public static void SetCoreInfo(Transform parent, DC_CORE info)
        {
            // Everything is cleared before the lookups, so when the core or its item row is
            // missing the tooltip stays blank instead of keeping earlier data.
            parent.SetChildSpriteName("ItemFrame/ItemTexture", string.Empty);
            ZENMETORTextUtil.localize(parent, "ItemName", null);
            ZENMETORTextUtil.localizeChildNoError(parent, "ItemType", null);
            ZENMETORTextUtil.localize(parent, "ItemDescription", null);
            ZENMETORTextUtil.localizeChildNoError(parent, "ItemGrade", null);
            parent.SetChildSpriteName("ItemGrade/GradeLabel", string.Empty, false);

            // Load Core.
            var core = Core.Get(info.sid);
            if (core == null)
            {
                return;
            }

            // The item row for this core is the one with type 9 and itemParam01 equal to the
            // core's sid. Its description and grade are shown, while the icon and name come from
            // the core.
            var item = ItemTable.Find(x => x.type == 9 && x.itemParam01 == info.sid);
            if (item == null)
            {
                return;
            }

            parent.SetChildSpriteName("ItemFrame/ItemTexture", core.icon);
            ZENMETORTextUtil.localize(parent, "ItemName", core.name);

            // Stars show the core's current grade out of its endGrade.
            GradeStars stars = parent.FindComponent<GradeStars>("ItemStars", true);
            stars.Value = info.grade;
            stars.MaxValue = core.endGrade;
            // The enum name becomes a PascalCase key: MASTER_WARE gives "Item.Type.MasterWare".
            var name = ((ItemType)item.type).ToString().Replace("_", " ");
            var textInfo = new CultureInfo("en-US", false).TextInfo;
            name = textInfo.ToTitleCase(name.ToLower());
            name = name.Replace(" ", string.Empty);

            ZENMETORTextUtil.localizeChildNoError(parent, "ItemType", string.Format("Item.Type.{0}", name));
            ZENMETORTextUtil.localize(parent, "ItemDescription", item.itemDescription);
            ZENMETORTextUtil.localizeChildNoError(parent, "ItemGrade", string.Format("Item.Grade.{0}", ((ItemGradeType)item.grade).ToString()));
            parent.SetChildSpriteName("ItemGrade/GradeLabel",
                string.Format("UI/Common/ItemIcon/Item_Label_{0}", ((ItemGradeType)item.grade).ToString()), false);

        }

        /// <summary>
        /// levelTo and gradeTo only pass through to the ability grid. If the sid has no ItemTable
        /// row, nothing is changed and earlier content stays.
        /// </summary>
        public static void SetItemInfo(Transform parent, DC_ITEM info, int levelTo = 0, int gradeTo = 0)
        {
            // Load Item.
            var item = ItemTable.Get(info.sid);
            if (item == null)
            {
                return;
            }

            parent.SetChildSpriteName("ItemFrame/ItemTexture", item.itemIcon);
            parent.SetChildSpriteName("ItemFrame/ItemBG", UISetting.GetItemBG(item.grade));

            // The grade colour entry is looked up with item.grade - 1. Its "gradient_top" and
            // "gradient_bottom" strings become the name label's gradient below.
            var gradeColor = UISetting.ItemGrade(item.grade - 1);

            // Common
            ZENMETORTextUtil.localizeChildNoError(parent, "ItemFrame/ItemLevel", "Glossary.Common.Level", info.lv);
            StringBuilder key = new StringBuilder();
            key.Append("Item.Type.");
            var itemType = ((ItemType)item.type).ToString().Replace("_", " ");
            var itemTextInfo = new CultureInfo("en-US", false).TextInfo;
            itemType = itemTextInfo.ToTitleCase(itemType.ToLower());
            itemType = itemType.Replace(" ", string.Empty);
            key.Append(itemType);
            ZENMETORTextUtil.localizeChildNoError(parent, "ItemType", key.ToString());
            ZENMETORTextUtil.localizeChildNoError(parent, "ItemGrade", string.Format("Item.Grade.{0}", ((ItemGradeType)item.grade).ToString()));
            parent.SetChildSpriteName("ItemGrade/GradeLabel",
                string.Format("UI/Common/ItemIcon/Item_Label_{0}", ((ItemGradeType)item.grade).ToString()), false);

            UILabel itemNameLabel = SBBUIUtil.getUIElement<UILabel>(parent, "ItemName", false);
            if (itemNameLabel != null)
            {
                ZENMETORTextUtil.localize(itemNameLabel, item.itemName);
                itemNameLabel.gradientTop = gradeColor["gradient_top"].ToString().ToColor();
                itemNameLabel.gradientBottom = gradeColor["gradient_bottom"].ToString().ToColor();
            }

            GradeStars stars = parent.FindComponent<GradeStars>("ItemStars");
            if (stars != null)
            {
                // Stars appear only when some ItemUpgrade row exists for this item's grade, and
                // they show the upgrade level u_lv.
                ItemUpgrade upgradeInfo = ItemUpgrade.Find(e => e.grade == item.grade);
                if (upgradeInfo == null)
                {
                    stars.gameObject.SetActive(false);
                }
                else
                {
                    stars.gameObject.SetActive(true);
                    stars.Value = info.u_lv;
                }
            }

            // Master
            DC_CHAR attachedMaster = Singleton<DataManager>.Instance.FindMaster(info.eq_sid);
            if (attachedMaster != null)
            {
                var master = parent.Find("Master");
                if (master != null)
                {
                    master.gameObject.SetActive(true);
                }
                parent.SetChildSpriteName("Master", Path.GetFileName(attachedMaster.GetMaster().icon), false);
            }
            else
            {
                var master = parent.Find("Master");
                if (master != null)
                {
                    master.gameObject.SetActive(false);
                }
            }

            // Ability
            AbilityGrid grid = parent.FindComponent<AbilityGrid>("ItemAbility/grid");
            if (grid != null)
            {
                grid.UpdateAbilities(info, levelTo, gradeTo);
            }

            // Sell
            ZENMETORTextUtil.localizeChildNoError(parent, "MoneySection/money", ZENMETORTextUtil.currencyFormat(info.GetPrice()));
        }

        /// <summary>
        /// Finds the owned item by uid; a null parent or unknown uid leaves the UI unchanged.
        /// </summary>
        public static void SetItemInfo(Transform parent, long uid, int levelTo = 0, int gradeTo = 0)
        {
            if (parent == null)
            {
                return;
            }

            // Load Item
            var itemInfo = Singleton<DataManager>.Instance.FindItem(uid);
            if (itemInfo == null)
            {
                return;
            }

            SetItemInfo(parent, itemInfo, levelTo, gradeTo);
        }

        public static void SetItem(Transform parent, ItemTable item, int amount = 1)
        {
            if (parent == null)
            {
                return;
            }

            // item must not be null, since its type is read here.
            var typeEnum = (ItemType)item.type;
            if (typeEnum == ItemType.CORE)
            {
                // Core.
                DC_CORE itemInfo = new DC_CORE();
                itemInfo.sid = item.itemParam01;
                itemInfo.grade = 1;
                SetCoreInfo(parent, itemInfo);
            }
            else
            {
                // Item.
                DC_ITEM itemInfo = new DC_ITEM();
                itemInfo.amount = amount;
                itemInfo.lv = 1;
                itemInfo.sid = item.ID;
                itemInfo.u_lv = 0;

                // For the listed types, amount is passed as an argument to the description text;
                // every other type shows the description without arguments.
                switch (typeEnum)
                {
                    case ItemType.MASTER_WARE:
                    case ItemType.EVENT_MASTER_WARE:
                    case ItemType.STONE_POW:
                    case ItemType.STONE_ELE:
                    case ItemType.WARE_SUIT_FROG:
                    // 아래 아이템은 아이템 설명을 이미 다 변수에 넣어서 만들었습니다.
                    case ItemType.QUICK_SLOT:
                    case ItemType.FRIEND_POINT:
                    case ItemType.GUILD_COIN:
                    case ItemType.CASH_MONEY:
                    case ItemType.DIAMOND_PAID:
                    case ItemType.DIAMOND_FREE:
                    case ItemType.GAME_MONEY:

                    ZENMETORTextUtil.localize(parent, "ItemDescription", item.itemDescription, amount);
                    break;

                    default:
                    ZENMETORTextUtil.localizeChildNoError(parent, "ItemDescription", item.itemDescription);
                    break;
                }

                SetItemInfo(parent, itemInfo);
            }
        }

        public static void SetDefaultInfo(Transform parent, UIRewardData data)
        {
            if (parent == null)
            {
                return;
            }

            // Only the name and description children are filled, both by the reward data itself.
            data.setName(parent, "name");
            data.setDescription(parent, "description");
        }

        public static void SetMasterInfo(Transform parent, ItemTable item, UIRewardData data)
        {
            if (parent == null)
            {
                return;
            }

            // Item.
            DC_ITEM itemInfo = new DC_ITEM();
            itemInfo.amount = 1;
            itemInfo.lv = 1;
            itemInfo.sid = item.ID;
            // u_lv takes the master's startGrade, or stays 0 when itemParam01 names no master.
            // SetItemInfo then shows it on the stars, so a startGrade of 3 shows 3 if an
            // ItemUpgrade row matches the grade.
            itemInfo.u_lv = Master.Get(item.itemParam01)?.startGrade ?? itemInfo.u_lv;

            data.setDescription(parent, "ItemDescription");
            var master = Master.Get(item.itemParam01);
            if (master != null)
            {
                // The type label key and icon path both use the MasterType name, the path in lower
                // case.
                ZENMETORTextUtil.localize(parent, "MasterType/Label", string.Format("Master.Type.{0}",
                    master.type.ToEnum<MasterType>().ToString()));

                parent.SetChildSpriteName("MasterType", string.Format("UI/Common/MasterType/{0}",
                    master.type.ToEnum<MasterType>().ToString().ToLower()));
            }
            SetItemInfo(parent, itemInfo);
        }

        public static void SetOADCardInfo(Transform parent, UIRewardData data, UIAtlas uiAtlas)
        {
            if (parent == null)
            {
                return;
            }

            // Only OAD_MONSTERTOWER rewards whose data exists are shown. Anything else, or an
            // itemID missing from OadCardTable, returns with the UI untouched.
            if (!data.dataExist || data.type != ExplorerValueType.OAD_MONSTERTOWER)
            {
                return;
            }

            OadCardTable table = OadCardTable.Get(data.itemID);
            if (table == null)
            {
                return;
            }

            // The card image is set as a sprite from the given atlas, and the texture child is
            // cleared.
            parent.SetChildAtlasAndSpriteName("ItemFrame/ItemSprite", uiAtlas, data.icon);
            parent.SetChildSpriteName("ItemFrame/ItemTexture", null);
            parent.SetChildSpriteName("ItemFrame/ItemBG", data.bg);

            // starGrade plays the part item.grade plays in SetItemInfo: it picks the grade
            // colours, the grade label key and the label sprite.
            var grade = table.starGrade;
            var gradeColor = UISetting.ItemGrade(grade - 1);
            ZENMETORTextUtil.localizeChildNoError(parent, "ItemGrade", string.Format("Item.Grade.{0}", ((ItemGradeType)grade).ToString()));
            parent.SetChildSpriteName("ItemGrade/GradeLabel",
                string.Format("UI/Common/ItemIcon/Item_Label_{0}", ((ItemGradeType)grade).ToString()), false);

            UILabel itemNameLabel = SBBUIUtil.getUIElement<UILabel>(parent, "ItemName", true);
            if (itemNameLabel != null)
            {
                ZENMETORTextUtil.localize(itemNameLabel, data.name);
                itemNameLabel.gradientTop = gradeColor["gradient_top"].ToString().ToColor();
                itemNameLabel.gradientBottom = gradeColor["gradient_bottom"].ToString().ToColor();
            }

            data.setDescription(parent, "ItemDescription");
        }
    }
}
