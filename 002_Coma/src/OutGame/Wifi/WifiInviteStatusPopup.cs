/*
 * Shows the reply of each invited player while a wifi invite is pending. It rebuilds its rows from
 * WifiLobbyManager.inviteList whenever a status update event arrives. Update moves the timeout
 * slider every frame. Timeout, refusal by everyone, a closed invite or a lost server connection
 * each show a message and close the popup after a delay. The sender's start button turns on once
 * at least two players have accepted.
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
	public class WifiInviteStatusPopup : PopupBase {
		public GameObject itemPrefab;

		public UIGrid statusGrid;
		public UIButton startButton;
		public UIButton cancelButton;
		public UISlider timeoutSlider;
		public SBBUILocalize messageLabel;

		public static WifiInviteStatusPopup Open() {
			var obj = ResourceManager.LoadPrefab("UI/OutGame/wifi/WifiInviteStatusPopup");
			var inst = NGUITools.AddChild(UIManager.GetSceneRoot().gameObject, obj);
			return inst.GetComponent<WifiInviteStatusPopup>();
		}

		protected override void Start() {
			base.Start();
			// The start button stays off until a status update counts enough acceptances.
			startButton.isEnabled = false;
			messageLabel.gameObject.SetActive(false);
			UpdatePlayerList();
		}

		void Update() {
			timeoutSlider.value = Singleton<WifiLobbyManager>.Instance.GetInviteWaitTimeRemainRatio();
		}

		protected override void OnEnable() {
			base.OnEnable();
			EventManager.Add<WifiInviteStatusUpdate>(OnInviteStatusUpdate);
			EventManager.Add<WifiInviteTimeout>(OnWifiInviteTimeout);
			EventManager.Add<WifiInviteAllRefused>(OnWifiInviteAllRefused);
			EventManager.Add<WifiInviteClosed>(OnWifiInviteClosed);
			EventManager.Add<RoomDisconnectedFromServer>(OnRoomDisconnectedFromServer);
		}

		public override void Close() {
			base.Close();
			Destroy(gameObject);
		}

		void DelayClose(string message, float time = 1.0f) {
			messageLabel.Key = message;
			messageLabel.gameObject.SetActive(true);
			SetActiveButtons(false);
			// Events are unregistered first, so later events cannot start another delayed close
			// while this one is waiting.
			EventManager.Remove(this);
			// Invoke calls Close by its method name after the delay, 1 second by default.
			Invoke("Close", time);
		}

		void SetActiveButtons(bool value) {
			cancelButton.gameObject.SetActive(value);
			startButton.gameObject.SetActive(value);
		}

		void UpdatePlayerList() {
			// Rows are rebuilt from scratch from inviteList on every update, not patched one by
			// one.
			statusGrid.transform.RemoveAllChild();
			foreach (InviteInfo info in Singleton<WifiLobbyManager>.Instance.inviteList) {
				GameObject obj = NGUITools.AddChild(statusGrid.gameObject, itemPrefab);
				WifiInviteStatusItem item = obj.GetComponent<WifiInviteStatusItem>();
				item.SetInfo(info);
			}
			statusGrid.Reposition();
		}

		void OnInviteStatusUpdate(WifiInviteStatusUpdate e) {
			UpdatePlayerList();
			// Only the sender can start, and it needs at least 2 accepted entries in inviteList.
			if (Singleton<WifiLobbyManager>.Instance.IsInvitationSender()) {
				int cnt = Singleton<WifiLobbyManager>.Instance.inviteList.Count(x => x.response == InviteResponse.Accept);
				startButton.isEnabled = (cnt >= 2);
			}
		}

		void OnWifiInviteTimeout(WifiInviteTimeout e) {
			DelayClose("UI.Wifi.InviteStatus.TimeOut");
		}

		void OnWifiInviteAllRefused(WifiInviteAllRefused evt) {
			DelayClose("UI.Wifi.InviteStatus.AllRefused");
		}

		void OnWifiInviteClosed(WifiInviteClosed evt) {
			DelayClose("UI.Wifi.InviteStatus.Closed");
		}

		void OnRoomDisconnectedFromServer(RoomDisconnectedFromServer e) {
			DelayClose("UI.Wifi.InviteStatus.Closed");
		}

		public void OnClickCancel() {
			// The lobby manager is told about the cancel before the popup closes.
			Singleton<WifiLobbyManager>.Instance.InviteCancel();
			Close();
		}

		public void OnClickStart() {
			Singleton<RoomManager>.Instance.StartMasterSelect();
		}
	}
}
