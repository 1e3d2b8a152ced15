/*
 * Prepares a single-player raid. The master list mirrors the slot ids from DataManager. Each row's
 * change button opens the selection popup and writes the chosen master back into that slot. The
 * start button hands the list to GameManager.
 */
using Coma.Data;
using System.Collections.Generic;
using UnityEngine;

namespace Coma.OutGame
{
    public class RaidReadySolo : RaidReadyImpl
    {
        /// <summary>
        /// Built as a new list, so picks from the popup change this list and not the collection
        /// GetSlots returned.
        /// </summary>
        public List<int> selectedMasters;

        public override void Start()
        {
            selectedMasters = new List<int>(DataManager.Instance.GetSlots());

            uiRoot.SetStageInfo(uiRoot.stageID);
            uiRoot.SetVisibleSuperPeerMark(false);
            uiRoot.SetStartButtonState(RaidReady.StartButtonState.START, new EventDelegate(OnClickStart));
            uiRoot.SetStartButtonEnable(true);

            uiRoot.InitMasterList(selectedMasters.Count);
            UpdateMasterList();
        }

        private void UpdateMasterList()
        {
            for (var index = 0; index < selectedMasters.Count; ++index)
            {
                var item = uiRoot.GetMasterItem(index);
                // Stops at the first index with no row, so no row is ever touched past the grid's
                // end.
                if (item == null)
                    break;
                
                var master = DataManager.Instance.FindMaster(selectedMasters[index]);
                // When FindMaster finds nothing, the row keeps its cleared state but still gets a
                // working change button.
                if (master != null)
                {
                    item.SetDisplayName(null, master.GetMaster().name);
                    item.SetLevel(master.lv);
                    item.SetGrade(master.star_grade);
                    item.SetMasterSID(master.sid);                    
                }

                // Copies the index because the lambda would otherwise capture the shared loop
                // variable and see selectedMasters.Count for every button.
                var gIndex = index;
                item.SetChangeButtonOnClickHandler(new EventDelegate(() => OnClickChangeMaster(gIndex)));
                item.SetChangeButtonEnable(true);
            }
        }

        private void OnClickChangeMaster(int index)
        {
            uiRoot.selectMasterPopup.Open(SelectMasterPopup.MasterSelectType.Default, selectedMasters, (data) =>
            {
				selectedMasters[index] = data.dcChar.sid;
				// Redraws every row after the pick, so the changed slot shows its new master.
				UpdateMasterList();
            }, selectedMasters[index]);
        }

        private void OnClickStart()
        {
            GameManager.Instance.Clear();
            GameManager.Instance.SetDefaultData(selectedMasters);
            // Reads entries 0, 1 and 2 of selectedMasters, so the slot list must hold at least
            // three ids.
            GameManager.Instance.StartGame(CommonDataClass.GameModeType.RAID, CommonDataClass.GameModeSubType.NORMAL, false, null, null, uiRoot.stageID, selectedMasters[0], selectedMasters[1], selectedMasters[2]);
        } 
    }
}
