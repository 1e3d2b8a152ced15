/*
 * Panel for combining five equipment items into one. Which items sit in the five slots is kept in
 * EquipmentGlobals.synethsis. The panel adds and removes uids there, and redraws whenever an
 * Equipment_SynethsisSlotChanged event arrives. updateScreen refreshes the slots and the cost and
 * chance labels for EquipmentGlobals.synthesisEquipGrade. The confirm button is enabled only when
 * all slots are filled and the gold suffices. OnSynthesisClick saves a recovery snapshot and sends
 * a SynthesisItem request with the grade and five uids. The reply updates used materials and shows
 * either the result popup or the failure popup. Afterwards it clears the selection, refreshes the
 * inventory and empties the slots.
 */
using System.Linq;
using UnityEngine;
using Coma.Network;
using Newtonsoft.Json.Linq;
using CommonDataClass;
using Coma.Data;
using Coma.Utility;
using Coma.Game.GUI;
using Coma.OutGame.Event;

namespace Coma.OutGame
{
    public class SynthesisPanel : PopupBase
    {
        public ItemResult popupSynthesisResult;
        public PopupSynthesisFail popupSynthesisFail;

        /// <summary>
        /// Static, so it is shared by every instance. It is set on enable and cleared on disable.
        /// </summary>
        public static bool IsActive = false;

        public UIButton confirmButton;

        /// <summary>
        /// The slots are collected from the children of "Slots" in hierarchy order; later code uses
        /// indices 0 to 4.
        /// </summary>
        ItemButton[] slots;

        UILabel cost;    // 비용
        UILabel chance;  // 성공확률      

        /// <summary>
        /// The grade of the last matched synthesis record, or 0 when none matched. OnSynthesisClick
        /// sends nothing while it is 0.
        /// </summary>
        int grade;
        
        protected override void Awake()
        {
            base.Awake();

            Transform trSlots = transform.Find("Slots");
            if (trSlots!=null)
            {
               slots = trSlots.GetComponentsInChildren<ItemButton>();    
            }
            
            cost = transform.FindComponent<UILabel>("MoneySection/money");
            chance = transform.FindComponent<UILabel>("ComposeFrame/text/chance");

            cost.text = string.Empty;
            chance.text = string.Empty;

            for(int i = 0; i < slots.Length; ++i)
            {
                // Each slot starts empty and reports clicks to OnMaterialSlotClick, which takes
                // that item out of the synthesis.
                slots[i].SetItem(false, false, null, OnMaterialSlotClick);
            }

            // Item selections from the inventory and changes to the shared slot state both arrive
            // as events.
            EventManager.Add<SelectEquipItem>(OnEquipItemSelect);
            EventManager.Add<Equipment_SynethsisSlotChanged>(OnSynethsisSlotChanged);

            // Stays disabled until UpdateCost finds all slots filled and the gold sufficient.
            confirmButton.isEnabled = false;
        }

        protected override void Start()
        {
            base.Start();

            // The shared slots are emptied on Start, Show and Close, so materials left from an
            // earlier visit do not carry over.
            RemoveAllMaterials();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Item tooltips are hidden while this panel is open.
            SceneBase.tooltipSetting.show = false;

            IsActive = true;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            IsActive = false;
        }

        public override void Close()
        {
            // Close sets the tab back to Equipment, undoing the Composition tab that Show selects.
            EquipmentGlobals.selectedTabName = EquipmentGlobals.TabName.Equipment;

            RemoveAllMaterials();

            base.Close();
        }

        public override void Show(Callback callback)
        {
            base.Show(callback);

            EquipmentGlobals.selectedTabName = EquipmentGlobals.TabName.Composition;            

            RemoveAllMaterials();
        }

        void UpdateCost(int grade)
        {
            if (slots == null)
            {
                return;
            }

            bool confirmable = false;

            // A slot counts as filled when its UID is non-zero. For example, 4 of 5 filled leaves
            // confirm disabled.
            int count = slots.Count(e => e.UID != 0);
            confirmable = (count == slots.Length);

            ItemSynthesisTable itemSync = ItemSynthesisTable.Find(e => e.grade == grade);
            if(itemSync != null)
            {
                this.grade = grade;

                cost.text = itemSync.needMoney.ToString("N0");
                // The probability is shown as a percentage, for example 0.35 as "35%".
                chance.text = itemSync.successProbability.ToString("0%");
                
                // Too little gold turns the cost red and disables confirm even when all slots are
                // full.
                if(itemSync.needMoney > Singleton<DataManager>.Instance.accountInfo.g_money)
                {
                    cost.color = Color.red;
                    confirmable = false;
                }
                else
                {
                    cost.color = Color.white;
                }
            }
            else
            {
                // No record for this grade: grade becomes 0 and the labels are blanked, which also
                // blocks OnSynthesisClick.
                this.grade = 0;

                cost.text = string.Empty;
                chance.text = string.Empty;
            }


                 
           confirmButton.isEnabled = confirmable;
        }

        /// <summary>
        /// 합성 슬롯에 등록된 객체를 제거합니다.
        /// </summary>
        public void RemoveAllMaterials()
        {
            EquipmentGlobals.synethsis.removeAllItems();
        }

        /// <summary>
        /// 합성 슬롯에 객체를 등록합니다.
        /// </summary>
        void SetMaterialItem(long uid)
        {
            EquipmentGlobals.synethsis.addItem(uid);
        }

        void RemoveMaterialItem(long uid)
        {
            EquipmentGlobals.synethsis.removeItem(uid);
        }

        void updateScreen()
        {
            // Exactly five slots are redrawn from the shared slot state.
            for (int i = 0; i < 5; ++i)
            {
                slots[i].UpdateItem(EquipmentGlobals.synethsis.getSlotUID(i));
            }

            UpdateCost(EquipmentGlobals.synthesisEquipGrade);     
        }
        
        void OnEquipItemSelect(SelectEquipItem data)
        {
            // Selections made while the panel is inactive are ignored.
            if (this.gameObject.activeSelf == false)
            {
                return;
            }

            // 합성 슬롯에 이미 들어가 있는 아이템은 무시
            if (EquipmentGlobals.synethsis.isEquipItem(data.uid) == true)
            {
                return;
            }

            DC_ITEM item = Singleton<DataManager>.Instance.FindItem(data.uid);
            if (item != null)
            {
                // An eq_sid of 0 is treated as unequipped, and such an item is added straight
                // away. An equipped item needs a yes in the message box. No prompt is shown while
                // the result popup or another message box is open.
                if (item.eq_sid == 0)
				{
					SetMaterialItem(data.uid);
				}
				else
				{
                    // 합성결과창이 떠있으면 체크하지 않음
                    if (popupSynthesisResult.isActiveAndEnabled == true)
                    {
                        return;
                    }

                    if (SceneBase.messagebox==null || SceneBase.messagebox.isActiveAndEnabled==false)
                    {
                        SceneBase.ShowMessage(Localization.Get("UI.Equipment.Synthesis.EquippedItem"), MessageBox.Type.YESNO, (response) =>
                        {
                            if (response)
                            {
                                SetMaterialItem(data.uid);
                            }
                        });
                    }
				}
			}
        }

        void OnSynethsisSlotChanged(Equipment_SynethsisSlotChanged e)
        {            
            updateScreen();
        }

        void OnMaterialSlotClick(string name, bool equip)
        {
            // The slot's object name is read as a 1-based number, so "3" refers to index 2.
            int index = int.Parse(name);

            // SynthesisCompose 내부에 0~4부터 인덱스임
            index = Mathf.Clamp(index-1, 0, slots.Length);

            RemoveMaterialItem(slots[index].UID);
        }

        /// <summary>
        /// 자동 선택 버튼에 바인딩 할 함수. 
        /// </summary>
        public void OnAutoSelectClick()
        {
            EquipmentGlobals.synethsis.autoSelect();
        }

        public void OnSynthesisClick()
        {
            System.Action<JObject> OnGetResult = (result) =>
            {
                // Holds the last consumed record whose remaining amount is non-zero. The failure
                // popup receives it as the item to show, and it stays 0 if every material was used
                // up.
                long costItemUid = 0;

                // 합성 재료로 사용된 아이템들 데이터 갱신
                JArray listCostItem = (JArray)result["cost_element_item"];
                if (listCostItem != null)
                {
                    for (int i = 0; i < listCostItem.Count; i++)
                    {
                        if (listCostItem[i] == null)
                            continue;

                        DC_ITEM costItem = Singleton<DataManager>.Instance.FindItem( System.Convert.ToInt64(listCostItem[i]["uid"]) );
                        if (costItem != null)
                        {
                            int amount = System.Convert.ToInt32(listCostItem[i]["amount"]);

                            // An amount of 0 means the server consumed the whole record, so it is
                            // removed locally as well.
                            if (amount == 0)
                            {
                                // 수량이 0이면 삭제
                                Singleton<DataManager>.Instance.RemoveItem(costItem);
                            }
                            else
                            {
                                // 수량이 남아 있으면 유니크가 아닌 객체, 갯수변화
                                costItemUid = costItem.uid;
                            }
                        }
                    }
                }

                // Success is decided only by whether the reply contains "synthesis_item".
                bool isSuccess = false;
                // 합성된 아이템 추가
                if (result["synthesis_item"] != null)
                {
                    DC_ITEM synthItem = result["synthesis_item"].ToObject<DC_ITEM>();
                    if (synthItem != null)
                    {
                        Singleton<DataManager>.Instance.AddItem(synthItem);

                        isSuccess = true;
                        popupSynthesisResult.Show(synthItem);

                        // The new item's grade is reported to GameCenter after each success.
                        Singleton<GameCenter>.Instance.SetItemSynthesis(synthItem.GetItem().grade);
                    }
                }

                // 성공이 아니면 실패를 띄워줍니다.
                if (isSuccess == false)
                {
                    // "saved_cost" is read as an int and shown as the refunded gold.
                    popupSynthesisFail.Show((int)result["saved_cost"], costItemUid);
                }

                // Equip item unselect
                EventManager.Send(new SelectEquipItem(0), false);

                // Refresh inventory
                EventManager.Send(new RefreshEquipItem(), false);

                // Clear material slots
                RemoveAllMaterials();

            };
                   
            if (grade != 0)
            {
                //석재 아이템 합성 복구 기능 임시저장 
                EquipmentGlobals.synethsis.SetRecovery();

                // The arguments are the grade followed by the five slot UIDs in slot order.
                Singleton<NetworkManager>.Instance.Request(CMMCMsgType.SynthesisItem, OnGetResult, null, grade, slots[0].UID, slots[1].UID, slots[2].UID, slots[3].UID, slots[4].UID);
            }
        }
    }
}
