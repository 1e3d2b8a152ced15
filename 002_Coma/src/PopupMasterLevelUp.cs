/*
 * Lets the player put exp potion items into slots to level up one master. Items hold remaining
 * counts, and each slot holds one itemSID, with 0 meaning empty. UpdateExpAdd sums the itemParam02
 * of the slotted items, previews the result through CheckLevelUp and toggles OK. OnClickOK packs
 * the slots into up to four uid/count pairs and sends them. On success it stores the returned data
 * and plays the level-up animation. The account level caps how far the master can level.
 */
using System;
using System.IO;
using CommonDataClass;
using Coma.Game.GUI;
using Newtonsoft.Json.Linq;
using System.Linq;
using Coma.Data;
using Coma.Utility;

namespace Coma
{
    namespace OutGame
    {
        public class PopupMasterLevelUp : PopupBase
        {
            [Serializable]
            public struct Attributes
            {
                public UnityEngine.Transform portrait;
                public UILabel currentLevel;
                public UILabel currentExp;
                public UILabel nextLevel;
                public UILabel nextExp;
                public GradeStars grade;
                public ResultLevelExp levelup;
                public UISlider expSlider1;
                public UISlider expSlider2;
                public UnityEngine.GameObject arrow;
            }

            public Attributes attributes;
            /// <summary>
            /// Collected once in Awake from the popup's children.
            /// </summary>
            private LevelUpPotionItem[] items;
            private LevelUpPotionSlot[] slots;
            /// <summary>
            /// The master is looked up again by this sid wherever it is needed, so each method
            /// reads the latest data.
            /// </summary>
            private int masterSID;
            /// <summary>
            /// Total exp from the slotted items, recomputed by UpdateExpAdd.
            /// </summary>
            private int expAdd;
            /// <summary>
            /// True when the master level has reached the account level. It keeps OK disabled.
            /// </summary>
            private bool reachedLevelLimit;

            protected override void Awake()
            {
                base.Awake();
                items = transform.GetComponentsInChildren<LevelUpPotionItem>();
                slots = transform.GetComponentsInChildren<LevelUpPotionSlot>();
            }

            public void Show(int masterSID)
            {
                // An unknown sid leaves the popup unshown.
                DC_CHAR master = Singleton<DataManager>.Instance.FindMaster(masterSID);

                if (master == null)
                {
                    return;
                }

                this.masterSID = masterSID;

                base.Show();
                // Slots and items are reset before the info and the preview are read.
                Clear();
                SetMasterInfo();
                UpdateExpAdd();


                if (attributes.levelup != null)
                {
                    attributes.levelup.ShowLevelupEffect(false, 0);
                }
            }

            public void Clear()
            {
                attributes.arrow.SetActive(false);

                Array.ForEach(slots, x => { x.Init(); });
                Array.ForEach(items, x => { x.Init(); });
            }

            public void OnClickPotionItem(LevelUpPotionItem item)
            {
                // An item with none left is ignored.
                if (item.amount == 0)
                {
                    return;
                }

                // A local sum of the current slots, separate from the expAdd field.
                int expAdd = 0;
                for (int i = 0; i<slots.Length; i++)
                {
                    ItemTable slotItem = ItemTable.Get(slots[i].itemSID);
                    if (slotItem != null)
                    {
                        expAdd += slotItem.itemParam02;
                    }
                }

                int level;
                int exp;
                CheckLevelUp(expAdd, out level, out exp);

                // If the current slots already reach the account level, no more potions are
                // accepted.
                if (level >= Singleton<DataManager>.Instance.accountInfo.lv)
                {
                    EventManager.Send(new Event.ShowMessage(Localization.Get("UI.MasterInfo.Popup.MasterLevelUp.AlreadyMax"), MessageBox.Type.OK, null));
                    return;
                }

                expAdd += ItemTable.Get(item.itemSID).itemParam02;
                CheckLevelUp(expAdd, out level, out exp);
                // If this potion would reach the cap, a yes/no prompt appears and the potion is
                // only added on yes.
                if (level >= Singleton<DataManager>.Instance.accountInfo.lv)
                {
                    EventManager.Send(new Event.ShowMessage(Localization.Get("UI.MasterInfo.Popup.MasterLevelUp.Max"), MessageBox.Type.YESNO, (yes) =>
                    {
                        if (yes)
                        {
                            AddToSlot(item);
                        }
                    }));
                }
                else
                {
                    AddToSlot(item);
                }
            }

            private void AddToSlot(LevelUpPotionItem item)
            {
                // The first empty slot is used. With all slots full, nothing happens.
                LevelUpPotionSlot slot = Array.Find(slots, x => { return x.itemSID == 0; });

                if (slot != null && item.amount > 0)
                {
                    item.amount--;
                    slot.itemSID = item.itemSID;

                    UpdateExpAdd();
                }
            }

            public void OnClickPotionSlot(LevelUpPotionSlot slot)
            {
                if (slot.itemSID != 0)
                {
                    // The potion goes back to the item entry with the same sid.
                    LevelUpPotionItem item = Array.Find(items, x => { return x.itemSID == slot.itemSID; });
                    item.amount++;
                    slot.itemSID = 0;

                    UpdateExpAdd();
                }
            }

            public void OnClickCancel()
            {
                Close();
            }

            public void OnClickOK()
            {
                // The request takes four uid/count pairs. Slots holding the same item share one
                // pair. For example, slots A, A, B and an empty slot give uid [A, B, 0, 0] and
                // count [2, 1, 0, 0].
                long[] arg_uid = new long[4];
                int[] arg_cnt = new int[4];
                for (int i = 0; i < slots.Length; i++)
                {
                    DC_ITEM item = Singleton<DataManager>.Instance.items.Find(x => { return x.sid == slots[i].itemSID; });
                    // Slots whose sid matches no owned item are skipped.
                    if (item == null) continue;
                    int index = Array.FindIndex(arg_uid, x => { return x == item.uid; });
                    if (index == -1)
                        index = Array.FindIndex(arg_uid, x => { return x == 0; });
                    arg_uid[index] = item.uid;
                    arg_cnt[index]++;
                }

                DC_CHAR master = Singleton<DataManager>.Instance.FindMaster(masterSID);
                // The level and exp before the request, kept for the animation from old to new.
                int prevLv = master.lv;
                int prevExp = master.exp;
                Action<JObject> onSuccess = result =>
                {
                    // The returned master replaces the stored data, and its new level and exp feed
                    // the animation.
                    DC_CHAR resultMaster = Singleton<DataManager>.Instance.SetMasterData(result["target_char"]);
                    attributes.levelup.SetMasterLevelExp(masterSID, prevLv, resultMaster.lv, prevExp, resultMaster.exp);

                    foreach (JToken item in result["use_items"])
                    {
                        Singleton<DataManager>.Instance.SetItemData(item);
                    }

                    // The preview is reset, so the old potions do not show during the animation.
                    Clear();
                    attributes.nextLevel.text = string.Empty;
                    attributes.expSlider1.value = 0;
                    attributes.expSlider2.value = 0;

                    // The info and preview are redrawn only after the animation ends.
                    attributes.levelup.Play(0, () =>
                    {
                        SetMasterInfo();
                        UpdateExpAdd();
                    });
                    EventManager.Send(new Event.RefreshMasterList());
                };

                Network.NetworkManager.Instance.Request(Network.CMMCMsgType.UseCharExpPortionItems, onSuccess, null,
                    masterSID, arg_uid[0], arg_cnt[0], arg_uid[1], arg_cnt[1], arg_uid[2], arg_cnt[2], arg_uid[3], arg_cnt[3]);
            }

            private void SetMasterInfo()
            {
                DC_CHAR master = Singleton<DataManager>.Instance.FindMaster(masterSID);

                if (master == null)
                {
                    return;
                }

                //! 이미지 경로만 반환해준다.
                string path = Path.GetFileName(master.GetMaster().icon);
                // Only the file name of the icon path is used as the sprite name.
                attributes.portrait.SetSpriteName(path);

                attributes.currentLevel.text = master.lv.ToString();
                attributes.grade.Value = master.star_grade;

                LevelMaster info = LevelMaster.Get(master.lv);
                // The bar fills by exp over this level's needExp.
                attributes.levelup.GetComponent<UISlider>().value = (float)master.exp / (float)info.needExp;
                attributes.currentExp.text = string.Format("{0}/{1}", master.exp, info.needExp);

                // The account level caps the master level. Once it is reached, OK stays disabled.
                reachedLevelLimit = Singleton<DataManager>.Instance.accountInfo.lv <= master.lv;
                UpdateOkButtonState();
            }

            private void UpdateExpAdd()
            {
                expAdd = 0;
                for (int i = 0; i < slots.Length; i++)
                {
                    ItemTable item = ItemTable.Get(slots[i].itemSID);
                    if (item != null)
                    {
                        expAdd += item.itemParam02;
                    }
                }

                if (expAdd != 0)
                {
                    attributes.nextExp.text = string.Format("+{0}", expAdd);
                    DC_CHAR master = Singleton<DataManager>.Instance.FindMaster(masterSID);
                    LevelMaster info = LevelMaster.Get(master.lv);
                    // The first bar shows the current level filled with the added exp, capped at
                    // full.
                    attributes.expSlider1.value = UnityEngine.Mathf.Min(1.0f, (float)(master.exp + expAdd) / (float)info.needExp);

                    int level;
                    int exp;
                    CheckLevelUp(expAdd, out level, out exp);
                    info = LevelMaster.Get(level);
                    // The second bar shows the fill within the level that CheckLevelUp ends on.
                    attributes.expSlider2.value = (float)exp / (float)info.needExp;

                    // The arrow and the next level only appear when the preview actually gains a
                    // level.
                    if (level > master.lv)
                    {
                        attributes.nextLevel.text = level.ToString();
                        attributes.arrow.SetActive(true);
                    }
                    else
                    {
                        attributes.nextLevel.text = string.Empty;
                        attributes.arrow.SetActive(false);
                    }
                }
                else
                {
                    attributes.arrow.SetActive(false);
                    attributes.nextLevel.text = string.Empty;
                    attributes.nextExp.text = string.Empty;
                    attributes.expSlider1.value = 0;
                    attributes.expSlider2.value = 0;
                }
                UpdateOkButtonState();
            }

            /// <summary>
            /// For example, level 3 with needExp 100, exp 80 and 150 added gives 230 and then level
            /// 4 with exp 130. If level 4 needs 120, the result is level 5 with exp 10. Because the
            /// test is strict, exp equal to needExp does not level up. The loop stops once the
            /// level reaches the account level, and any leftover exp stays in exp.
            /// </summary>
            private void CheckLevelUp(int expAdd, out int level, out int exp)
            {
                DC_CHAR master = Singleton<DataManager>.Instance.FindMaster(masterSID);
                LevelMaster info = LevelMaster.Get(master.lv);

                level = master.lv;
                exp = master.exp + expAdd;

                while (exp > info.needExp)
                {
                    level = level + 1;
                    exp = exp - info.needExp;
                    info = LevelMaster.Get(level);

                    if(level >= Singleton<DataManager>.Instance.accountInfo.lv)
                    {
                        break;
                    }
                }
            }

            private void UpdateOkButtonState()
            {
                // OK needs the master below the level cap and at least some added exp.
                transform.SetChildButtonEnabled("OK", !reachedLevelLimit && expAdd != 0);
            }
        }
    }
}
