/*
 * Lets the player pick the masters for three stage slots. Awake wires each slot button to open a
 * shared selection popup. Start subscribes to SelectChapter_MasterChanged and draws the slots from
 * DataManager.Instance.stageMasterSlotInfo. A pick in the popup sends a changed copy of the slot
 * info to the server, and the reply replaces the stored info; local data is never edited before
 * the server answers.
 */
using System.Collections.Generic;
using CommonDataClass;
using Coma.Data;
using Coma.Network;
using Coma.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Coma.OutGame.SelectChapter
{
    /// <summary>
    /// 마스터 선택
    /// </summary>
    public class MasterSelect : ZENMETORContainerBase
    {
        [Tooltip("UI 요소들")]
        public UIElements uiElements;

        [System.Serializable]
        public struct UIElements
        {
            [Tooltip("텍스트 : 제목")]
            public UILabel UILabel_Title;
            [Tooltip("마스터 슬롯 (3개)")]
            public MasterSelectSlot[] Array_MasterSelectSlot;

            [Tooltip("마스터 선택 팝업 프리팹")]
            public GameObject Prefab_SelectMasterPopUp;
        }

        private SelectMasterPopup selectMasterPopup = null;

        #region - Unity -

        /// <summary>
        /// 유니티 : Awake
        /// </summary>
        void Awake()
        {
            uiElements.UILabel_Title.localize("UI.SelectChapter.MasterSelect.Title");
            
            // The loop expects at least three entries in Array_MasterSelectSlot, one for each of
            // slot1..slot3.
            for (int i = 0; i < 3; i++)
            {
                // Each slot receives its own index i by value. When clicked, it passes that index
                // back, so the popup knows which slot is being replaced.
                uiElements.Array_MasterSelectSlot[i].initialize(i, (index) =>
                {
                    showSelectMasterPopUp(index);      
                });
            }
        }

        /// <summary>
        /// 유니티 : Start
        /// </summary>
        void Start()
        {
            // The slots are redrawn every time SelectChapter_MasterChanged arrives, and also once
            // right away for the initial state.
            EventManager.Add<UILogicEvent.SelectChapter_MasterChanged>((e) =>
            {
                updateSlots();
            });

            updateSlots();
        }
        #endregion

        #region - Methods -

        void updateSlots()
        {
            uiElements.Array_MasterSelectSlot[0].setData(DataManager.Instance.stageMasterSlotInfo.slot1);
            uiElements.Array_MasterSelectSlot[1].setData(DataManager.Instance.stageMasterSlotInfo.slot2);
            uiElements.Array_MasterSelectSlot[2].setData(DataManager.Instance.stageMasterSlotInfo.slot3);
        }

        void showSelectMasterPopUp(int slotIndex)
        {
            // The popup is instantiated under the scene root on first use only and reused for
            // later clicks.
            if (selectMasterPopup == null)
            {
                GameObject go = NGUITools.AddChild(UIManager.GetSceneRoot().gameObject, uiElements.Prefab_SelectMasterPopUp);
                selectMasterPopup = go.GetComponent<SelectMasterPopup>();
            }

            // The current IDs of all three slots go to the popup. The clicked slot's own ID is
            // passed as the last argument, so the popup can mark the current choice.
            List<int> selectedMasterID = new List<int>()
                    {
                        DataManager.Instance.stageMasterSlotInfo.slot1,
                        DataManager.Instance.stageMasterSlotInfo.slot2,
                        DataManager.Instance.stageMasterSlotInfo.slot3
                    };

            selectMasterPopup.Open(SelectMasterPopup.MasterSelectType.Default, selectedMasterID, (data) =>
            {
                Request_SetStageMaster(slotIndex, data.master.ID);

            }, selectedMasterID[slotIndex]);
        }

        void Request_SetStageMaster(int slotIndex, int masterID)
        {
            System.Action<JObject> ack = (result) =>
            {
                DataManager.Instance.SetStageMasterSlotInfo(result["master_slot_info"]);
            };

            // Round-tripping through a JObject gives a separate DC_STAGE_MASTER_SLOT_INFO, so the
            // stored info keeps its old values until the ack replaces it. A slotIndex outside 0..2
            // leaves the copy unchanged, and it is still sent.
            DC_STAGE_MASTER_SLOT_INFO infoToChange = JsonUtil.ToJObject(DataManager.Instance.stageMasterSlotInfo).ToObject<DC_STAGE_MASTER_SLOT_INFO>();
            if (slotIndex == 0) infoToChange.slot1 = masterID;
            else if (slotIndex == 1) infoToChange.slot2 = masterID;
            else if (slotIndex == 2) infoToChange.slot3 = masterID;

            // The whole changed info is serialized to a JSON string and passed through
            // Crypto.base64Encode before sending.
            NetworkManager.Instance.Request(CMMCMsgType.SetStageMaster, ack, null, Crypto.base64Encode(JsonUtil.ToJsonString(JsonUtil.ToJObject(infoToChange))));
        }
        #endregion

     
    }
}
