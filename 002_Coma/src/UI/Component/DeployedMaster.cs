using Coma.Data;
using Coma.Network;
using Coma.OutGame;
using Coma.OutGame.Event;
using UnityEngine;

namespace Coma.UI.Component
{
	/// <summary>
	/// One team slot on the master screen: it shows the slot's master, and a click opens the master
	/// popup to put another master in the slot, which the server is told of.
	/// </summary>
	public class DeployedMaster : MonoBehaviour
	{
		private int slotIndex;
		private SelectMasterPopup popup;

		public void init(int slotIndex, int sid, SelectMasterPopup popup)
		{
			this.slotIndex = slotIndex;
			this.popup = popup;
			UpdateBasicInfo();
			EventDelegate.Set(GetComponent<UIButton>().onClick, OnClick);
		}

		public void UpdateBasicInfo()
		{
			int sid = DataManager.Instance.GetMasterSlot(slotIndex);
			CommonDataClass.DC_CHAR master = DataManager.Instance.FindMaster(sid);
			if (master != null)
			{
				SelectMasterPopup.setMasterProps(transform, master, Master.Get(sid));
			}
		}

		private void OnClick()
		{
			int[] slots = DataManager.Instance.GetSlots();
			popup.Open(SelectMasterPopup.MasterSelectType.Default, slots, data =>
			{
				slots[slotIndex] = data.dcChar.sid;
				// The team changes here only once the server has taken it.
				NetworkManager.Instance.Request(CMMCMsgType.UpdateTeamSlot, result =>
				{
					DataManager.Instance.accountInfo.team_slot1 = slots[0];
					DataManager.Instance.accountInfo.team_slot2 = slots[1];
					DataManager.Instance.accountInfo.team_slot3 = slots[2];
					EventManager.Send(new RefreshMasterList(), false);
				}, null, slots[0], slots[1], slots[2]);
			}, slots[slotIndex]);
		}
	}
}
