/*
 * Shows one row of a Wi-Fi invite target list. SetInfo fills in the icon, level and name from a
 * HostInfo, and the properties let the owning list read and set the check toggle's value, enabled
 * flag and visibility.
 */
using UnityEngine;
using Coma.Data;
using Coma.UI.Component;

namespace Coma.OutGame.Wifi
{
	public class WifiInviteTargetItem : MonoBehaviour
	{
		public UITexture		masterIcon;
		public UILabel			playerLevel;
		public UILabel			playerName;
		public UIToggle			inviteCheck;
		public UISprite			frame;

		/// <summary>
		/// Not saved by Unity. Awake sets it from real time since startup, which ignores the time
		/// scale.
		/// </summary>
		[System.NonSerialized]
		public float			timeCreated;

		HostInfo				hostInfo;

		void Awake()
		{
			timeCreated = Time.realtimeSinceStartup;
		}

		void Start()
		{
		}

		public void SetInfo(HostInfo info)
		{
			hostInfo = info;
			var master = Master.Get(hostInfo.iconID);
			// If no master entry matches iconID, the icon texture is left unchanged.
			if (master != null)
				masterIcon.mainTexture = ResourceManager.LoadPNG(master.icon);
			playerLevel.text = "Lv " + hostInfo.accountLevel;
			playerName.text = hostInfo.accountName;
		}

		public bool inviteChecked
		{
			get { return inviteCheck.value; }
			set { inviteCheck.value = value; }
		}

		public bool inviteEnabled
		{
			get { return inviteCheck.enabled; }
			set { inviteCheck.enabled = value; }
		}

		public bool inviteActived
		{
			get { return inviteCheck.gameObject.activeSelf; }
			set {
				inviteCheck.gameObject.SetActive(value);
				// Hiding the toggle also greys the frame, and showing it makes the frame white.
				frame.color = value ? Color.white : Color.gray;
			}
		}

		public void SetCheckCallback(EventDelegate callback)
		{
			// Clearing first means repeated calls leave exactly one callback.
			inviteCheck.onChange.Clear();
			inviteCheck.onChange.Add(callback);
		}
	}
}
