/*
 * Shows an invitation to a player who received one. Open instantiates the prefab under the scene
 * root, and SetInfo stores the sender, the stage key and the room address. While enabled, it
 * listens for invite timeout and close events and for the room connection result. Accept disables
 * both buttons and connects through RoomManager; the result then opens the status popup or shows a
 * failure message. Every path ends in Close, which destroys the popup.
 */
using UnityEngine;
using Coma.Data;
using Coma.UI.Component;
using Coma.OutGame.Event;

namespace Coma.OutGame.Wifi
{
	public class WifiInvitedPopup : PopupBase
	{
		public UILabel			senderNameLabel;
		public SBBUILocalize	stageNameLabel;
		public UIButton			refuseButton;
		public UIButton			acceptButton;

		/// <summary>
		/// Kept from SetInfo: accept connects to this address and port, and refuse replies to this
		/// IP.
		/// </summary>
		string					roomIpAddress;
		int						roomPort;

		public static WifiInvitedPopup Open()
		{
			GameObject prefab = ResourceManager.LoadPrefab("UI/OutGame/wifi/WifiInvitedPopup");
			GameObject obj = NGUITools.AddChild(Data.UIManager.GetSceneRoot().gameObject, prefab);

			return obj.GetComponent<WifiInvitedPopup>();
		}

		/// <summary>
		/// The handlers are registered here, so they only react once the popup is enabled.
		/// </summary>
		protected override void OnEnable()
		{
			base.OnEnable();

			EventManager.Add<WifiInviteTimeout>(OnWifiInviteTimeout);
			EventManager.Add<WifiInviteClosed>(OnWifiInviteClosed);
			EventManager.Add<RoomConnectedToServer>(OnRoomConnectedToServer);
			EventManager.Add<RoomFailedToConnect>(OnRoomFailedToConnect);
		}

		public void SetInfo(string senderName, string stageName, string ipAddress, int port)
		{
			senderNameLabel.text = senderName;
			// The stage name is used as a localization key, not as display text.
			stageNameLabel.Key = stageName;
			roomIpAddress = ipAddress;
			roomPort = port;
		}

		public override void Close()
		{
			base.Close();

			// The popup is destroyed after closing, so each invite calls Open to get a new
			// instance.
			Destroy(gameObject);
		}

		void OnWifiInviteTimeout(WifiInviteTimeout e)
		{
			Close();
		}

		void OnWifiInviteClosed(WifiInviteClosed e)
		{
			Close();
		}

		void OnRoomConnectedToServer(RoomConnectedToServer e)
		{
			// The status popup opens before this one closes.
			WifiInviteStatusPopup.Open();
			Close();
		}

		void OnRoomFailedToConnect(RoomFailedToConnect e)
		{
			SceneBase.ShowMessage(Localization.Get("UI.Wifi.Invited.FailedAccept"), MessageBox.Type.OK, null);
			Close();
		}

		public void OnRefuse()
		{
			WifiLobbyManager.Instance.InviteRefuse(roomIpAddress);
			Close();
		}

		public void OnAccept()
		{
			// Both buttons are disabled so the user cannot answer twice while the connection is
			// pending; the outcome then arrives by event.
			refuseButton.isEnabled = false;
			acceptButton.isEnabled = false;

			// A false return is an immediate failure. Otherwise the popup waits for
			// RoomConnectedToServer or RoomFailedToConnect.
			if (RoomManager.Instance.Connect(roomIpAddress, roomPort) == false)
			{
				SceneBase.ShowMessage(Localization.Get("UI.Wifi.Invited.FailedAccept"), MessageBox.Type.OK, null);
				Close();
			}
		}
	}
}
