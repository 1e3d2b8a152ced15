/*
 * Shows one invited player's master icon and the label for that player's reply.
 */
using UnityEngine;
using Coma.Data;

namespace Coma.OutGame.Wifi {
	public class WifiInviteStatusItem : MonoBehaviour {
		public UITexture masterIcon;
		public GameObject labelWait;
		public GameObject labelIgnore;
		public GameObject labelRefuse;
		public GameObject labelAccept;

		void Start() {
		}

		public void SetInfo(InviteInfo info) {
			Master table = Master.Get(info.hostInfo.iconID);
			if (table != null) {
				masterIcon.mainTexture = ResourceManager.LoadPNG(table.icon);
			}
			// The labels are compared to the reply one by one, so only the one matching the
			// current reply is shown.
			labelWait.SetActive(InviteResponse.Wait == info.response);
			labelIgnore.SetActive(InviteResponse.Ignore == info.response);
			labelRefuse.SetActive(InviteResponse.Refuse == info.response);
			labelAccept.SetActive(InviteResponse.Accept == info.response);
		}
	}
}
