/*
 * Tracks the selected master and keeps the owned Transcendence object pointed at it. selectMaster
 * maps any ID of zero or below to 0, then sends MasterInfo_SelectedMasterChanged.
 */
using UnityEngine;
using Coma.OutGame.UILogicEvent;

namespace Coma.Data.UILogic
{
    public class MasterInfo : UILogic
    {
        public MasterInfo()
        {
            // Transcendence is created before clear, because clear calls selectMaster, which calls
            // transcendence.setMasterID.
            transcendence = new Transcendence();
            clear();
        }

        public Transcendence transcendence { get; private set; }
        
        public int selectedMasterID { get; private set; }

        public void selectMaster(int masterID)
        {
            if(masterID > 0)
            {
                selectedMasterID = masterID;
            }
            else
            {
                selectedMasterID = 0;
            }

            transcendence.setMasterID(selectedMasterID);

            EventManager.Send(new MasterInfo_SelectedMasterChanged());
        }

        public override void clear()
        {
            selectMaster(0);
        }
    }
}
