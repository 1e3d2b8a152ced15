/*
 * Popup where the player picks which nearby wifi hosts to invite to a stage. Open creates it, and
 * the caller sets the mode limits with SetStageID in the same frame, before Unity runs Start;
 * Start then builds one row per host from WifiLobbyManager.HostList. Host add, update and delete
 * events keep the rows current. Each row is named by its player GUID, so FindTargetItem and the
 * invite list both use that name. UpdateSelectedCount counts the checked rows, enforces
 * maxInviteCount and refreshes the count label and the invite button.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Coma;
using Coma.Data;
using Coma.OutGame.Event;
using Coma.UI.Component;
using Coma.Utility;

namespace Coma.OutGame.Wifi {
	public class WifiInviteSelectPopup : PopupBase {
		public GameObject itemPrefab;

		public UIGrid grid;
		public UIScrollView scrollview;

		public SBBUILocalize descLabel;
		public UILabel countLabel;
		public UIButton inviteButton;

		/// <summary>
		/// Defaults are the raid values; SetStageID replaces them by game mode.
		/// </summary>
		private int maxInviteCount = 4;
		private int minMasterCount = 5;
		private int stageID;
		private int curInviteCount;


		public static WifiInviteSelectPopup Open() {
			var obj = ResourceManager.LoadPrefab("UI/OutGame/wifi/WifiInviteSelectPopup");
			var inst = NGUITools.AddChild(UIManager.GetSceneRoot().gameObject, obj);
			return inst.GetComponent<WifiInviteSelectPopup>();
		}

		protected override void Start() {
			base.Start();

			// Invitable rows come first, and within each group the row with the smaller
			// timeCreated comes first.
			grid.onCustomSort = (Transform x, Transform y) => {
				WifiInviteTargetItem item_x = x.GetComponent<WifiInviteTargetItem>();
				WifiInviteTargetItem item_y = y.GetComponent<WifiInviteTargetItem>();
				if (item_x.inviteActived == item_y.inviteActived) {
					return (item_x.timeCreated < item_y.timeCreated) ? -1 : 1;
				}
				return (item_x.inviteActived) ? -1 : 1;
			};

			InitWifiHostList();
			UpdateSelectedCount();
		}

		protected override void OnEnable() {
			base.OnEnable();
			EventManager.Add<WifiHostAdd>(OnWifiHostAdd);
			EventManager.Add<WifiHostUpdate>(OnWifiHostUpdate);
			EventManager.Add<WifiHostDelete>(OnWifiHostDelete);
		}

		public override void Close() {
			Destroy(gameObject);
		}


		void RemoveTargetItem(string guid) {
			WifiInviteTargetItem item = FindTargetItem(guid);
			if (item != null) {
				grid.RemoveChild(item.transform);
				Destroy(item.gameObject);

				scrollview.InvalidateBounds();
				scrollview.RestrictWithinBounds(false);
			}
			// Runs even when no row was found, so the count and button state are always refreshed.
			UpdateSelectedCount();
		}

		WifiInviteTargetItem FindTargetItem(string guid) {
			List<Transform> children = grid.GetChildList();
			Transform child = children.Find(x => x.name == guid);
			if (child == null) {
				return null;
			}
			return child.GetComponent<WifiInviteTargetItem>();
		}

		void UpdateTargetItem(HostInfo info, bool reposition = true) {
			WifiInviteTargetItem item = FindTargetItem(info.playerGUID);
			if (item == null) {
				GameObject obj = NGUITools.AddChild(grid.gameObject, itemPrefab);
				obj.name = info.playerGUID;

				UIDragScrollView drag = obj.GetComponent<UIDragScrollView>();
				drag.scrollView = scrollview;

				item = obj.GetComponent<WifiInviteTargetItem>();
				item.SetCheckCallback(new EventDelegate(this, "OnInviteToggle"));
			}

			item.SetInfo(info);
			item.inviteActived = CheckCanInvite(info);
			// A checked row stays clickable so it can be unchecked, and an unchecked row is
			// clickable only while there is room for more.
			item.inviteEnabled = item.inviteChecked || CheckCanMoreCheck();

			if (reposition) {
				grid.Reposition();
			}
		}

		bool CheckCanInvite(HostInfo info) {
			string myServerGUID = DataManager.Instance.accountInfo.guid;
			// A host is invitable only if its serverID equals this account's guid and it has at
			// least minMasterCount masters.
			return myServerGUID == info.serverID && minMasterCount <= info.masterCount;
		}

		bool CheckCanMoreCheck() {
			return curInviteCount < maxInviteCount;
		}

		void UpdateSelectedCount() {
			WifiInviteTargetItem[] items = grid.GetComponentsInChildren<WifiInviteTargetItem>();
			// For example, with maxInviteCount 4 and 4 rows checked, every unchecked row is
			// disabled and the label reads "4/4".
			curInviteCount = items.Count(x => x.inviteChecked == true);
			items.ForEach(x => {
				x.inviteEnabled = x.inviteChecked || CheckCanMoreCheck();
			});

			countLabel.text = string.Format("{0}/{1}", curInviteCount, maxInviteCount);
			inviteButton.isEnabled = curInviteCount > 0;
		}

		void InitWifiHostList() {
			grid.transform.RemoveAllChild();
			Singleton<WifiLobbyManager>.Instance.HostList.ForEach((HostInfo x) => {
				// Reposition is left out for each row and done once after the loop.
				UpdateTargetItem(x, false);
			});
			grid.Reposition();
		}

		void OnWifiHostAdd(WifiHostAdd e) {
			UpdateTargetItem(e.info, true);
		}

		void OnWifiHostDelete(WifiHostDelete e) {
			RemoveTargetItem(e.info.playerGUID);
		}

		void OnWifiHostUpdate(WifiHostUpdate e) {
			UpdateTargetItem(e.info, true);
		}

		void OnInviteToggle() {
			UpdateSelectedCount();
		}

		public void OnClickInvite() {
			// Unity destroys an object only at the end of the frame, so the rows can still be read
			// after Close.
			Close();
			List<WifiInviteTargetItem> items = new List<WifiInviteTargetItem>(grid.GetComponentsInChildren<WifiInviteTargetItem>());
			items = items.FindAll(x => x.inviteChecked == true);
			if (items.Count > maxInviteCount) {
				Debug.LogError("Invite count over");
				return;
			}

			List<string> inviteList = new List<string>();
			items.ForEach(x => {
				// Row names are player GUIDs, so the list sent holds GUIDs.
				inviteList.Add(x.name);
			});

			// The status popup opens only if InviteSend returns true; otherwise a failure message
			// is shown.
			if (Singleton<WifiLobbyManager>.Instance.InviteSend(stageID, inviteList)) {
				WifiInviteStatusPopup.Open();
			}
			else {
				SceneBase.ShowMessage(Localization.Get("UI.Wifi.InviteSelect.FailedSend"));
			}
		}

		public void OnClickClose() {
			Close();
		}

		public void SetStageID(int stageID) {
			StageTable data = StageTable.Get(stageID);
			if (data == null) {
				Debug.LogError("Unknown stage. stageID: " + stageID);
				Close();
				return;
			}
			this.stageID = stageID;

			// Any mode other than ARENA or RAID closes the popup in the switch below.
			minMasterCount = GetMinMasterCount((CommonDataClass.GameModeType)data.modeType);

			switch ((CommonDataClass.GameModeType)data.modeType) {
				case CommonDataClass.GameModeType.ARENA: {
						maxInviteCount = 1;

						descLabel.Key = "UI.Wifi.InviteSelect.Desc.ARENA";
					}
					break;
				case CommonDataClass.GameModeType.RAID: {
						maxInviteCount = 4;

						descLabel.Key = "UI.Wifi.InviteSelect.Desc.RAID";
					}
					break;
				default: {
						Debug.LogError("Unexpected GameModeType. stageID: " + stageID + " GameModeType: " + data.modeType);
						Close();
						return;
					}
			}
		}

		/// <summary>
		/// Also used by SelectExtraStage before it opens the popup: RAID needs 5 masters, ARENA
		/// needs 3, and any other mode needs 0.
		/// </summary>
		public static int GetMinMasterCount(CommonDataClass.GameModeType type) {
			switch (type) {
				case CommonDataClass.GameModeType.RAID: {
						return 5;
					}
				case CommonDataClass.GameModeType.ARENA: {
						return 3;
					}
			}
			return 0;
		}
	}
}
