/*
 * A server and character selection popup for login. SetServerInfo and SetAccountInfo parse
 * server-group JSON and per-group character JSON into sorted lists, and SelectServer and
 * SelectAccount pick defaults from those lists and from saved data. Category tabs switch between
 * the character list and pages of ten servers, both shown through recycling scroll views whose row
 * callbacks read the lists. Clicking a selectable row reports the server, the character id and
 * false to the callback given to Show, then hides the popup. RefreshServerGroup refetches the
 * server list and rebuilds the tabs.
 */
using Coma.Data;
using Coma.Data.Definitions;
using Coma.Network;
using Coma.UI.Component;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using Coma.Utility;
using UnityEngine;

namespace Coma.OutGame
{
	public class ServerListPopup : PopupBase
	{
		/// <summary>
		/// One character entry. serverGroup comes from the JSON property key the character was
		/// listed under, not from the character object.
		/// </summary>
		public class AccountInfo
		{
			public int serverGroup;

			public string nickname;

			public int type;

			public int level;

			public long auid;
		}

		[Serializable]
		public struct Attributes
		{
			public SBBUIScrollView serverScrollview;

			public SBBUIScrollView accountScrollview;

			public UIGrid category;

			public UIButton refresh;
		}

		public GameObject categoryPrefab;

		public GameObject serverPrefab;

		public GameObject accountPrefab;

		/// <summary>
		/// Every parsed server that has an address, sorted by group. Paging, row setup and the
		/// click handlers look servers up here.
		/// </summary>
		private List<ServerInfo> servers = new List<ServerInfo>();

		/// <summary>
		/// The subset of servers whose status is 1. Only these can be returned by SelectServer and
		/// SelectRandomServer.
		/// </summary>
		private List<ServerInfo> activeServers = new List<ServerInfo>();

		private List<ServerListPopup.AccountInfo> accounts = new List<ServerListPopup.AccountInfo>();

		private int recommendedServerGroupID;

		public ServerListPopup.Attributes attributes;

		/// <summary>
		/// The page of up to ten servers shown by the server scroll view. Row indices refer to this
		/// list.
		/// </summary>
		private List<ServerInfo> currentServers = new List<ServerInfo>();

		private Action<ServerInfo, long, bool> serverChangeCallback;

		public int ServerCount
		{
			get
			{
				return this.servers.Count;
			}
		}

		public List<ServerListPopup.AccountInfo> FindAccounts(ServerInfo server)
		{
			return this.accounts.FindAll((ServerListPopup.AccountInfo e) => e.serverGroup == server.group);
		}

		/// <summary>
		/// Each property key is a server-group number read with int.Parse, and each value is an
		/// array of characters. New entries are appended to the existing list, which is then sorted
		/// again.
		/// </summary>
		public void SetAccountInfo(JObject info)
		{
			if (info == null)
			{
				return;
			}
			IEnumerator<KeyValuePair<string, JToken>> enumerator = info.GetEnumerator();
			while (enumerator.MoveNext())
			{
				KeyValuePair<string, JToken> current = enumerator.Current;
				JArray jArray = (JArray)current.Value;
				if (jArray != null)
				{
					for (int i = 0; i < jArray.Count; i++)
					{
						JObject jObject = (JObject)jArray[i];
						if (jObject != null)
						{
							ServerListPopup.AccountInfo item = new ServerListPopup.AccountInfo
							{
								level = Convert.ToInt32(jObject["level"]),
								nickname = Convert.ToString(jObject["nickname"]),
								type = Convert.ToInt32(jObject["type"]),
								serverGroup = int.Parse(current.Key),
								auid = Convert.ToInt64(jObject["auid"])
							};
							this.accounts.Add(item);
						}
					}
				}
			}
			// Highest level comes first, and equal levels go by ascending server group. For
			// example, levels 30 on group 2, 30 on group 1 and 45 on group 3 sort as group 3,
			// group 1, group 2. SelectAccount and OnChangeServerClick take the first match as the
			// highest-level character.
			this.accounts.Sort(delegate(ServerListPopup.AccountInfo x, ServerListPopup.AccountInfo y)
			{
				int num = y.level.CompareTo(x.level);
				if (num == 0)
				{
					num = x.serverGroup.CompareTo(y.serverGroup);
				}
				return num;
			});
			this.attributes.accountScrollview.SetDataCount(this.accounts.Count);
		}

		public void SetServerInfo(JObject info, int recommendedServerGroupID)
		{
			// The recommended group is stored even when info is null. In that case the previous
			// server lists are kept.
			this.recommendedServerGroupID = recommendedServerGroupID;
			if (info == null)
			{
				return;
			}
			IEnumerator<KeyValuePair<string, JToken>> enumerator = info.GetEnumerator();
			this.servers.Clear();
			this.activeServers.Clear();
			while (enumerator.MoveNext())
			{
				KeyValuePair<string, JToken> current = enumerator.Current;
				JObject jObject = (JObject)current.Value;
				// Entries without a non-empty sg_ip are skipped and never appear in any list.
				if (!(jObject == null) && !(jObject["sg_ip"] == null) && !string.IsNullOrEmpty(jObject["sg_ip"].ToString()))
				{
					ServerInfo serverInfo = new ServerInfo();
					// Only an allow_new_account value of 1 marks a server as open; any other value
					// makes it full.
					if (Convert.ToInt32(jObject["allow_new_account"]) == 1)
					{
						serverInfo.full = false;
					}
					else
					{
						serverInfo.full = true;
					}
					serverInfo.congestion = Convert.ToInt32(jObject["congestion"]);
					// Several addresses may be given, separated by semicolons, so "a;b" yields two
					// entries.
					serverInfo.addresses = jObject["sg_ip"].ToString().Split(new char[]
					{
						';'
					});
					serverInfo.status = Convert.ToInt32(jObject["status"]);
					serverInfo.group = Convert.ToInt32(jObject["sg_num"]);
					serverInfo.name = jObject["sg_name"].ToString();
					serverInfo.Select();
					this.servers.Add(serverInfo);
					if (serverInfo.status == 1)
					{
						this.activeServers.Add(serverInfo);
					}
				}
			}
			// Both lists are ordered by group number, so the ten-server pages list servers in
			// group order.
			this.servers.Sort((ServerInfo x, ServerInfo y) => x.group.CompareTo(y.group));
			this.activeServers.Sort((ServerInfo x, ServerInfo y) => x.group.CompareTo(y.group));
		}

		public void RefreshServerGroup()
		{
			Action<JObject> onSuccess = delegate(JObject result)
			{
				this.SetServerInfo(result["server_group_info"] as JObject, int.Parse(result["recommended_server_group_num"].ToString()));
				this.UpdateServerList();
			};
			// The success callback replaces both server lists and rebuilds the tabs. The refresh
			// button is disabled for five seconds, and cancelling any pending re-enable first
			// restarts that timer.
			PublisherSDK.Instance.RequestServerList(onSuccess);
			this.attributes.refresh.isEnabled = false;
			base.CancelInvoke("SetRefreshEnabled");
			base.Invoke("SetRefreshEnabled", 5f);
		}

		private void SetRefreshEnabled()
		{
			this.attributes.refresh.isEnabled = true;
		}

		/// <summary>
		/// Returns null when no server is active. Preference order: the recommended group for a new
		/// account, or the last connected server otherwise; then the group of the highest-ranked
		/// character; then a random server that is not both full and at congestion 2, or any
		/// active server when all are.
		/// </summary>
		public ServerInfo SelectServer(bool newAccount)
		{
			if (this.activeServers.Count == 0)
			{
				return null;
			}
			ServerInfo serverInfo = null;
			if (newAccount)
			{
				serverInfo = this.activeServers.Find((ServerInfo server) => server.group == this.recommendedServerGroupID);
			}
			else
			{
				int lastServer = SaveData.info.lastConnectedServer;
				serverInfo = this.activeServers.Find((ServerInfo server) => server.group == lastServer);
			}
			if (serverInfo == null)
			{
				for (int i = 0; i < this.accounts.Count; i++)
				{
					serverInfo = this.activeServers.Find((ServerInfo server) => server.group == this.accounts[i].serverGroup);
					if (serverInfo != null)
					{
						break;
					}
				}
			}
			if (serverInfo == null)
			{
				List<ServerInfo> list = this.activeServers.FindAll((ServerInfo server) => !server.full || server.congestion != 2);
				if (list.Count == 0)
				{
					list = this.activeServers;
				}
				// Random.Range with integer bounds excludes the maximum, so the index stays
				// between 0 and Count-1.
				serverInfo = list[UnityEngine.Random.Range(0, list.Count)];
			}
			return serverInfo;
		}

		public ServerInfo SelectRandomServer()
		{
			if (this.activeServers.Count == 0)
			{
				return null;
			}
			return this.activeServers[UnityEngine.Random.Range(0, this.activeServers.Count)];
		}

		public long SelectAccount()
		{
			// With no saved character id, this returns the first account, which is the highest
			// level after sorting, or 0 when there are none. A saved id that is not in the list
			// also yields 0.
			if (SaveData.info.lastConnectedAUID == 0L)
			{
				return (this.accounts.Count == 0) ? 0L : this.accounts[0].auid;
			}
			ServerListPopup.AccountInfo accountInfo = this.accounts.Find((ServerListPopup.AccountInfo e) => e.auid == SaveData.info.lastConnectedAUID);
			return (accountInfo == null) ? 0L : accountInfo.auid;
		}

		public string GetAccountName(long auid)
		{
			ServerListPopup.AccountInfo accountInfo = this.accounts.Find((ServerListPopup.AccountInfo e) => e.auid == auid);
			if (accountInfo != null)
			{
				return accountInfo.nickname;
			}
			return string.Empty;
		}

		/// <summary>
		/// The row callbacks are assigned before base.Show and UpdateServerList, so the scroll view
		/// refreshes fill rows from the current lists.
		/// </summary>
		public void Show(Action<ServerInfo, long, bool> serverChangeCallback)
		{
			this.serverChangeCallback = serverChangeCallback;
			this.attributes.serverScrollview.onInitializeItem = new SBBUIScrollView.OnInitializeItem(this.OnServerInitializeItem);
			this.attributes.accountScrollview.onInitializeItem = new SBBUIScrollView.OnInitializeItem(this.OnAccountInitializeItem);
			base.Show(null);
			this.UpdateServerList();
		}

		public void Hide()
		{
			base.Close();
		}

		private void UpdateServerList()
		{
			UIGrid category = this.attributes.category;
			category.transform.RemoveAllChild();
            // The first tab is the character list and starts selected. Its toggle handler shows
            // the account view and hides the server view.
            GameObject gameObject = NGUITools.AddChild(category.gameObject, this.categoryPrefab);
            UIToggle uitoggle;
            if (gameObject != null)
            {
                gameObject.transform.localScale = Vector3.one;
                gameObject.GetComponentInChildren<UILabel>().localize("UI.Login.MyAccount", new object[0]);
                uitoggle = gameObject.GetComponent<UIToggle>();
                uitoggle.value = true;
                EventDelegate.Set(uitoggle.onChange, new EventDelegate(new EventDelegate.Callback(this.OnAccountToggle)));
            }
            // There is one tab per ten servers. With 23 servers, (23-1)/10+1 gives three tabs
            // labelled 01~10, 11~20 and 21~30 and named 0, 10 and 20, and OnServerToggle reads
            // that name back as the start index. With no servers, integer division still gives one
            // tab.
            for (int i = 0; i < (this.servers.Count - 1) / 10 + 1; i++)
			{
				gameObject = NGUITools.AddChild(category.gameObject, this.categoryPrefab);
				gameObject.transform.localScale = Vector3.one;
                gameObject.GetComponentInChildren<UILabel>().text = string.Format("{0:D2}~{1:D2}", i * 10 + 1, (i + 1) * 10);
				gameObject.name = (i * 10).ToString();
				uitoggle = gameObject.GetComponent<UIToggle>();
				EventDelegate.Set(uitoggle.onChange, new EventDelegate(new EventDelegate.Callback(this.OnServerToggle)));
			}
			category.Reposition();
			category.transform.parent.GetComponent<UIScrollView>().ResetPosition();
			this.attributes.serverScrollview.Refresh(true);
			this.attributes.accountScrollview.Refresh(true);
		}

		/// <summary>
		/// Returns true only for an active server, which is what makes a row clickable, and a full
		/// server shows the full label whatever its congestion. A null server passes a null key to
		/// localize and returns false. Statuses outside the three handled cases leave the label
		/// unchanged and return false.
		/// </summary>
		public static bool UpdateServerStatus(UILabel label, ServerInfo server)
		{
			bool result = false;
			if (server == null)
			{
				label.localize(null, new object[0]);
				result = false;
			}
			else
			{
				switch ((ServerGroupStatus)server.status)
				{
				case ServerGroupStatus.ACTIVE:
					result = true;
					if (server.full)
					{
						label.localize("UI.Login.Server.AccountFull", new object[0]);
					}
					else
					{
						switch ((ServerGroupCongestion)server.congestion)
						{
						case ServerGroupCongestion.Normal:
							label.localize("UI.Login.Server.Smooth", new object[0]);
							break;
						case ServerGroupCongestion.Heavy:
							label.localize("UI.Login.Server.Busy", new object[0]);
							break;
						case ServerGroupCongestion.Full:
							label.localize("UI.Login.Server.VeryBusy", new object[0]);
							break;
						}
					}
					break;
				case ServerGroupStatus.FAILURE:
					result = false;
					label.localize("UI.Login.Server.Obstacle", new object[0]);
					break;
				case ServerGroupStatus.MAINTAINANCE:
					result = false;
					label.localize("UI.Login.Server.Check", new object[0]);
					break;
				}
			}
			return result;
		}

		private void OnServerInitializeItem(GameObject go, int index)
		{
			// The index counts within currentServers, the page chosen by OnServerToggle.
			ServerInfo serverInfo = this.currentServers[index];
			go.transform.localize("name", serverInfo.name, new object[0]);
			bool selectable = false;
			UILabel uILabel = go.FindComponent<UILabel>("status", true);
			if (uILabel)
			{
				selectable = ServerListPopup.UpdateServerStatus(uILabel, serverInfo);
			}
			UIButton component = go.GetComponent<UIButton>();
			// Clearing onClick on rows that can't be selected removes any handler a recycled row
			// still carries from an earlier server.
			if (selectable)
			{
				EventDelegate.Set(component.onClick, new EventDelegate.Callback(this.OnChangeServerClick));
			}
			else
			{
				component.onClick.Clear();
			}
			// The group number is stored as the object name, so OnChangeServerClick can parse it
			// back from UIButton.current.
			go.name = serverInfo.group.ToString();
		}

		private void OnAccountInitializeItem(GameObject go, int index)
		{
			ServerListPopup.AccountInfo account = this.accounts[index];
			// The server can be missing when the character's group had no address. The status and
			// name labels then receive null.
			ServerInfo server = this.servers.Find((ServerInfo e) => e.group == account.serverGroup);
			UILabel uILabel = go.FindComponent<UILabel>("nickname", true);
			if (uILabel)
			{
				uILabel.text = account.nickname;
			}
			uILabel = go.FindComponent<UILabel>("serverstatus", true);
			if (uILabel)
			{
				ServerListPopup.UpdateServerStatus(uILabel, server);
			}
			go.transform.localize("portrait/level", "Glossary.Common.Level", new object[]
			{
				account.level
			});
			go.transform.localize("servername", (server == null) ? null : server.name, new object[0]);
			UIButton component = go.GetComponent<UIButton>();
			EventDelegate.Add(component.onClick, new EventDelegate.Callback(this.OnChangeAccountClick));
			// The row's index into accounts is stored as the name for OnChangeAccountClick.
			go.name = index.ToString();
		}

		private void OnChangeServerClick()
		{
			if (UIButton.current != null)
			{
				int index = Convert.ToInt32(UIButton.current.name);
				if (this.serverChangeCallback != null)
				{
					// Passes the first character on that group, which is the highest-level one
					// after sorting, or 0 when the group has none.
					List<ServerListPopup.AccountInfo> list = this.accounts.FindAll((ServerListPopup.AccountInfo e) => e.serverGroup == index);
					this.serverChangeCallback(this.servers.Find((ServerInfo server) => server.group == index), (list.Count == 0) ? 0L : list[0].auid, false);
				}
			}
			// The popup hides even when no button is current or no callback is set.
			this.Hide();
		}

		private void OnChangeAccountClick()
		{
			if (UIButton.current != null)
			{
				int index = Convert.ToInt32(UIButton.current.name);
				ServerListPopup.AccountInfo account = this.accounts[index];
				if (this.serverChangeCallback != null)
				{
					this.serverChangeCallback(this.servers.Find((ServerInfo server) => server.group == account.serverGroup), account.auid, false);
				}
			}
			this.Hide();
		}

		private void OnAccountToggle()
		{
			if (UIToggle.current.value)
			{
				this.attributes.serverScrollview.gameObject.SetActive(false);
				this.attributes.accountScrollview.gameObject.SetActive(true);
			}
		}

		private void OnServerToggle()
		{
			if (UIToggle.current.value)
			{
				this.attributes.serverScrollview.gameObject.SetActive(true);
				this.attributes.accountScrollview.gameObject.SetActive(false);
				// The tab name holds the first server index of its page. For example, name 20 with
				// 23 servers copies indices 20 to 22.
				int num = int.Parse(UIToggle.current.name);
				this.currentServers.Clear();
				for (int i = num; i < Mathf.Min(num + 10, this.servers.Count); i++)
				{
					this.currentServers.Add(this.servers[i]);
				}
				this.attributes.serverScrollview.SetDataCount(this.currentServers.Count);
				this.attributes.serverScrollview.Refresh(true);
			}
		}
	}
}
