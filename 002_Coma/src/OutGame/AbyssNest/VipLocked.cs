/*
 * Shows which VIP level unlocks a locked slot by finding the VIP table row whose slot count
 * matches this slot.
 */
using Coma.Data;
using UnityEngine;
using Coma.Utility;

namespace Coma.OutGame.AbyssNest
{
	public class VipLocked : MonoBehaviour
	{
		[Tooltip("VIP 레벨 텍스트")]
		public UILabel __UI_Label_Level;

		public void setVipSlotIndex(int index)
		{
			// Slot indexes start at zero, so index 2 looks for a row granting 3 slots.
			int slotCount = index + 1;

			var vipData = VipTable.Find(x => x.standByMasterUPAbyssNest == slotCount);
			if (vipData != null)
			{
				ZENMETORTextUtil.localize(__UI_Label_Level, "UI.VIP.Level", vipData.vipLevel);
			}
			else
			{
				ZENMETORTextUtil.localize(__UI_Label_Level, null);
			}
		}
	}
}
