/*
 * Shows the mailbox popup, loading mail from the server in pages into the shared DataManager.mails
 * list, which the scroll view indexes row by row. requestNextData fetches the next window starting
 * at the client count, and scrolling to the end asks for more until the server total or the
 * visible cap is reached. If the server total changes between pages, the list is discarded and
 * reloaded from the start. Selecting a row fills the right-hand panel. The attachment button
 * claims the mail, which removes it locally and fetches one replacement. The inRequest flag keeps
 * page requests from overlapping.
 */
namespace Coma.OutGame
{
	using Action = System.Action;
	using CommonDataClass;
	using Coma.Data;
	using Coma.Data.Server;
	using Coma.Game;
	using Coma.Game.GUI;
	using Coma.Network;
	using Coma.UI;
	using Coma.UI.Component;
	using Coma.Utility;
	using Newtonsoft.Json.Linq;
	using System;
	using System.Collections;
	using System.Collections.Generic;

	public partial class Mail : PopupBase
	{
		[Serializable]
		public struct Attributes
		{
			public string read;
			public string unread;
		}
		private const int MAX_REWARD_COUNT = 5;
		[UnityEngine.TooltipAttribute("첨부 아이템 5개")]
		public RewardSlot[] __UI_RewardSlot;
		[UnityEngine.TooltipAttribute("메일 목록")]
		public SBBUIScrollView __UI_ScrollView;
		[UnityEngine.TooltipAttribute("메일 개수")]
		public UILabel __UI_Label_MailCount;
		[UnityEngine.TooltipAttribute("제목")]
		public UILabel __UI_Label_Title;
		[UnityEngine.TooltipAttribute("보낸 사람")]
		public UILabel __UI_Label_Sender;
		[UnityEngine.TooltipAttribute("날짜")]
		public UILabel __UI_Label_Date;
		[UnityEngine.TooltipAttribute("내용")]
		public UILabel __UI_Label_Content;
		[UnityEngine.TooltipAttribute("첨부 아이템 받기 버튼")]
		public UIButton __UI_Button_GetAttachment;
		[UnityEngine.TooltipAttribute("우편 보관 기간 안내")]
		public UILabel __UI_Label_ExpireInfo;
		[UnityEngine.TooltipAttribute("메일이 없을때의 표시")]
		public UnityEngine.GameObject __UI_GameObject_NoMail;
		[UnityEngine.TooltipAttribute("선택한 메일이 없을때의 표시")]
		public UnityEngine.GameObject __UI_GameObject_NoSelectedMail;
		[UnityEngine.TooltipAttribute("메일을 선택했을때 표시할 내용들 (화면 오른쪽)")]
		public UnityEngine.GameObject __UI_GameObject_MailContent;
		public ChargeVIPPopup vipPopup;
		public Mail.Attributes attributes;
		/// <summary>
		/// Substrings that mark a mail string as a localization key. convertText localizes any
		/// value containing one of them and shows every other value as literal text.
		/// </summary>
		private List<string> localizationList = new List<string>
		{
			"Mail.Title.",
			"Mail.Text.",
			"Mail.SenderName.Admin",
			"Mail.Content.Item.NoInventorySpace"
		};
		/// <summary>
		/// Uid of the mail shown in the right panel; 0 means none is selected, which receiveItem
		/// treats as nothing to claim.
		/// </summary>
		private long current_muid;
		/// <summary>
		/// Caps how many mails the client holds and requests; Awake replaces the default with the
		/// global table value.
		/// </summary>
		private int mailMaxVisibleCount = 50;
		private int fetchSize = 10;
		/// <summary>
		/// Server-reported total; -1 means no page has arrived since the last reset, which lets the
		/// first request through and blanks the count label.
		/// </summary>
		private int mailCountOnServer = -1;
		/// <summary>
		/// Also serves as the begin index of the next page request.
		/// </summary>
		private int mailCountOnClient
		{
			get
			{
				return Singleton<DataManager>.Instance.mails.Count;
			}
		}
		private bool inRequest;
		public override void Initialize(bool isAdditiveUI = false)
		{
			EventManager.Add<UILogicEvent.MailEvent_Open>(new EventManager.Handler<UILogicEvent.MailEvent_Open>(this.OnOpen));
			// Activating then deactivating the object runs its Awake once, so callbacks and labels
			// are ready while the popup stays hidden until a MailEvent_Open arrives.
			if (isAdditiveUI)
			{
				base.gameObject.SetActive(true);
				base.gameObject.SetActive(false);
			}
			else
			{
				this._Show();
			}
		}
		protected override void Awake()
		{
			base.Awake();
			this.mailMaxVisibleCount = (int)GlobalValueTable.Get((int)GlobalValueType.MAIL_MAX_DISPLAY_COUNT).valueNum;
			int expireDays = (int)GlobalValueTable.Get((int)GlobalValueType.MAIL_EXPIRE_DELETE_DAYS).valueNum;
			ZENMETORTextUtil.localize(this.__UI_Label_ExpireInfo, "UI.Lobby.Mail.ExpiredTerm", new object[]
			{
				expireDays,
				this.mailMaxVisibleCount
			});
			this.__UI_ScrollView.onInitializeItem = new SBBUIScrollView.OnInitializeItem(this.onInitializeItem);
			this.__UI_ScrollView.onScrollEnd = new SBBUIScrollView.OnScrollEnd(this.onScrollEnd);
			EventDelegate.Set(this.__UI_Button_GetAttachment.onClick, delegate
			{
				this.receiveItem();
			});
			this.reset();
		}
		private void OnOpen(UILogicEvent.MailEvent_Open e)
		{
			this._Show();
		}
		private void _Show()
		{
			// Every open starts from an empty list and an unknown server count, so mail is always
			// reloaded from the first page.
			this.reset();
			this.requestNextData(-1);
			base.Show(null);
		}
		public override void Close()
		{
			base.Close();
			// Only mails already loaded are checked; the unread counter is zeroed only when none
			// of them is unread.
			List<DC_MAIL> unreadMails = Singleton<DataManager>.Instance.mails.FindAll((DC_MAIL e) => e.read == 0);
			if (unreadMails.Count == 0)
			{
				Singleton<DataManager>.Instance.newcntInfo.unread_mail_cnt = 0u;
				Singleton<DataManager>.Instance.CheckNewCntInfo();
			}
		}
		private void requestNextData(int count = -1)
		{
			if (this.inRequest)
			{
				return;
			}
			// Example: server total 30, cap 50, client 30 → no request. While the total is still
			// -1, the first page is always requested.
			if (this.mailCountOnServer != -1 && (this.mailCountOnClient >= this.mailCountOnServer || this.mailCountOnClient >= this.mailMaxVisibleCount))
			{
				return;
			}
			Action<JObject> onSuccess = delegate(JObject result)
			{
				this.inRequest = false;
				int totalMailNum;
				int.TryParse(result["total_mail_num"].ToString(), out totalMailNum);
				// inRequest is already cleared, and reset sets the total back to -1, so this
				// recursive call passes both guards and refetches from index 0.
				if (this.mailCountOnServer != -1 && this.mailCountOnServer != totalMailNum)
				{
					this.reset();
					this.requestNextData(-1);
					return;
				}
				this.mailCountOnServer = totalMailNum;
				this.addMailList(result);
				if (Singleton<DataManager>.Instance.newcntInfo.new_mail == 1u)
				{
					Singleton<DataManager>.Instance.AckNewCntInfo(AckNewCntInfoType.MAIL, null);
				}
				this.updateMailCount();
			};
			Action fail_func = delegate
			{
				this.inRequest = false;
			};
			this.inRequest = true;
			// Example: client 45, fetch size 10, cap 50 → begin 45, count trimmed to 5.
			int beginIndex = this.mailCountOnClient;
			int fetchCount = (count == -1) ? this.fetchSize : count;
			if (this.mailCountOnClient + fetchCount > this.mailMaxVisibleCount)
			{
				fetchCount = this.mailMaxVisibleCount - this.mailCountOnClient;
			}
			Singleton<NetworkManager>.Instance.Request(CMMCMsgType.GetMailList, onSuccess, fail_func, new object[]
			{
				beginIndex,
				fetchCount
			});
		}
		private void reset()
		{
			this.mailCountOnServer = -1;
			// Clearing the shared list before resetting the scroll view keeps rows from indexing
			// stale mail; the null selection then empties the right panel.
			Singleton<DataManager>.Instance.mails.Clear();
			this.__UI_ScrollView.Reset();
			this.updateMailCount();
			this.setSelectedMail(null);
		}
		private void addMailList(JObject result)
		{
			JArray mailList = result["mail_list"] as JArray;
			// A missing or empty mail_list leaves the list and row count unchanged, though the
			// total has already been stored.
			if (mailList != null && mailList.Count > 0)
			{
				for (int i = 0; i < mailList.Count; i++)
				{
					Singleton<DataManager>.Instance.mails.Add(mailList[i].ToObject<DC_MAIL>());
				}
				this.updateList();
			}
		}
		private void updateList()
		{
			this.updateMailCount();
			this.__UI_ScrollView.SetDataCount(this.mailCountOnClient);
		}
		private void updateMailCount()
		{
			if (this.mailCountOnServer == -1)
			{
				this.__UI_Label_MailCount.text = string.Empty;
				this.__UI_GameObject_NoMail.SetActive(false);
			}
			else
			{
				this.__UI_Label_MailCount.text = this.mailCountOnServer.ToString();
				this.__UI_GameObject_NoMail.SetActive(this.mailCountOnServer == 0);
			}
		}
		private void onInitializeItem(UnityEngine.GameObject go, int index)
		{
			// The row index maps straight into the shared list, and go.name stores it so
			// OnMailClick can map a click back to the mail.
			DC_MAIL mail = Singleton<DataManager>.Instance.mails[index];
			go.transform.SetChildActive("selection", mail.uid == this.current_muid, true);
			this.convertText(SBBUIUtil.getUIElement<UILabel>(go.transform, "title", true), mail.title);
			ZENMETORTextUtil.setDateTimeFormat(SBBUIUtil.getUIElement<UILabel>(go.transform, "time", true), Singleton<NetworkManager>.Instance.ConvertUTCTimeToAccountLocalTime(mail.utime));
			go.transform.SetChildActive("alarm", mail.read == 0, true);
			go.transform.SetChildSpriteName("icon", (mail.read == 0) ? this.attributes.unread : this.attributes.read, true);
			go.name = index.ToString();
			EventDelegate.Set(go.GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.OnMailClick));
		}
		private void onScrollEnd()
		{
			this.requestNextData(-1);
		}
		private void resetContentArea()
		{
			this.current_muid = 0L;
			ZENMETORTextUtil.localize(this.__UI_Label_Title, null, new object[0]);
			ZENMETORTextUtil.localize(this.__UI_Label_Sender, null, new object[0]);
			ZENMETORTextUtil.localize(this.__UI_Label_Content, null, new object[0]);
			ZENMETORTextUtil.localize(this.__UI_Label_Date, null, new object[0]);
			this.__UI_Button_GetAttachment.gameObject.SetActive(false);
			for (int i = 0; i < 5; i++)
			{
				this.__UI_RewardSlot[i].Reset();
				this.__UI_RewardSlot[i].gameObject.SetActive(false);
			}
			this.__UI_GameObject_NoSelectedMail.SetActive(true);
			this.__UI_GameObject_MailContent.SetActive(false);
			// Rows are redrawn so the selection highlight, which compares each uid with
			// current_muid, disappears.
			this.__UI_ScrollView.Refresh(true);
		}
		private void setSelectedMail(DC_MAIL mail)
		{
			if (mail == null)
			{
				this.resetContentArea();
				return;
			}
			this.__UI_GameObject_NoSelectedMail.SetActive(false);
			this.__UI_GameObject_MailContent.SetActive(true);
			this.current_muid = mail.uid;
			this.convertText(this.__UI_Label_Title, mail.title);
			this.convertText(this.__UI_Label_Sender, mail.from_name);
			this.convertText(this.__UI_Label_Content, mail.content);
			ZENMETORTextUtil.setDateTimeFormat(this.__UI_Label_Date, Singleton<NetworkManager>.Instance.ConvertUTCTimeToAccountLocalTime(mail.utime));
			bool hasReward = false;
			bool showButton = true;
			List<RewardData> rewards = null;
			int rewardCount = 0;
			// With no attachment, the button is shown as Delete. An attachment that parses to
			// rewards shows Receive. An attachment that parses to nothing hides the button.
			if (!string.IsNullOrEmpty(mail.attach))
			{
				rewards = SBBUIUtil.parseRewardString(mail.attach);
				rewardCount = ((rewards == null) ? 0 : rewards.Count);
				if (rewardCount > 0)
				{
					hasReward = true;
				}
				else
				{
					showButton = false;
				}
			}
			// Expects at least five reward slots; with seven rewards only the first five are
			// shown.
			for (int i = 0; i < 5; i++)
			{
				if (i < rewardCount)
				{
					this.__UI_RewardSlot[i].gameObject.SetActive(true);
					this.__UI_RewardSlot[i].SetReward(rewards[i]);
				}
				else
				{
					this.__UI_RewardSlot[i].Reset();
					this.__UI_RewardSlot[i].gameObject.SetActive(false);
				}
			}
			if (showButton)
			{
				this.__UI_Button_GetAttachment.gameObject.SetActive(true);
				if (hasReward)
				{
					ZENMETORTextUtil.localizeButton(this.__UI_Button_GetAttachment, "UI.Lobby.Mail.ReceiveItem", new object[0]);
				}
				else
				{
					ZENMETORTextUtil.localizeButton(this.__UI_Button_GetAttachment, "UI.Lobby.Mail.Delete", new object[0]);
					// Opening an unread mail without rewards marks it read on the server; the
					// callback updates the local flag and redraws rows so the alarm and icon
					// change.
					if (mail.read == 0)
					{
						Singleton<NetworkManager>.Instance.Request(CMMCMsgType.ReadMail, delegate(JObject obj)
						{
							mail.read = 1;
							this.__UI_ScrollView.Refresh(true);
						}, null, new object[]
						{
							this.current_muid
						});
					}
				}
			}
			else
			{
				this.__UI_Button_GetAttachment.gameObject.SetActive(false);
			}
			this.__UI_ScrollView.Refresh(true);
		}
		private void convertText(UILabel uiLabel, string value)
		{
			// Example: a title containing "Mail.Title." is localized as a key; "Hello" is set as
			// plain text.
			if (this.localizationList.Exists((string x) => value.Contains(x)))
			{
				ZENMETORTextUtil.localize(uiLabel, value, new object[0]);
			}
			else
			{
				ZENMETORTextUtil.setText(uiLabel, value);
			}
		}
		private void OnMailClick()
		{
			DC_MAIL mail = null;
			int index;
			// If the clicked row's name doesn't parse or no button is current, mail stays null and
			// the selection is cleared.
			if (UIButton.current != null && int.TryParse(UIButton.current.name, out index))
			{
				mail = Singleton<DataManager>.Instance.mails[index];
			}
			this.setSelectedMail(mail);
		}
		private void receiveItem()
		{
			if (this.current_muid == 0L)
			{
				return;
			}
			// The account state from before the claim is captured and handed to the cash-purchase
			// path along with the result.
			long prevCash = Singleton<DataManager>.Instance.accountInfo.c_money;
			int prevVIP = Singleton<DataManager>.Instance.accountInfo.vip_lv;
			long prevAccm = Singleton<DataManager>.Instance.accountInfo.c_accm_money;
			Action<JObject> onSuccess = delegate(JObject result)
			{
				Attendance.AttendanceGlobals.setAttendanceInfo(result["attendance_info"]);
				long muid;
				// Attendance info is applied first; the method then returns early if the returned
				// muid doesn't parse or the mail is no longer loaded.
				if (!long.TryParse(result["muid"].ToString(), out muid))
				{
					return;
				}
				int index = Singleton<DataManager>.Instance.mails.FindIndex((DC_MAIL x) => x.uid == muid);
				if (index == -1)
				{
					return;
				}
				DC_MAIL receivedMail = Singleton<DataManager>.Instance.mails[index];
				Singleton<DataManager>.Instance.mails.RemoveAt(index);
				// The local total is decremented so the total check in the next page request still
				// matches. Example: total 20→19, client 10→9, so requestNextData(1) asks for one
				// mail at index 9.
				this.mailCountOnServer--;
				this.updateList();
				this.setSelectedMail(null);
				this.requestNextData(1);
				// A positive refundable shop ID takes the cash-purchase path; all other mails take
				// the plain item-acquire path.
				if (receivedMail.refundable_shopID >= 1)
				{
					base.StartCoroutine(this.ProcessCashAcquire(receivedMail.refundable_shopID, result, prevCash, prevVIP, prevAccm));
				}
				else
				{
					base.StartCoroutine(this.ProcessAcquire(result));
				}
			};
			Singleton<NetworkManager>.Instance.Request(CMMCMsgType.ReadMailAndGetAttachment, onSuccess, null, new object[]
			{
				this.current_muid
			});
		}
		private IEnumerator ProcessAcquire(JObject result)
		{
			// Waits for the ItemAcquire modal to close, then for any reserved memories popup, and
			// only then applies the reward drops to DataManager. The handler is removed once the
			// wait ends.
			bool popupVisible = true;
			EventManager.Handler<Event.ModalPopUpClosed> OnModalPopUpClosed = delegate(Event.ModalPopUpClosed e)
			{
				if (e.modalPopUptype == Event.ModalPopUpType.ItemAcquire)
				{
					popupVisible = false;
				}
			};
			EventManager.Add<Event.ModalPopUpClosed>(OnModalPopUpClosed);
			SBBUIUtil.openItemAcquire(result, 0, 1);
			while (popupVisible)
			{
				yield return 0;
			}
			EventManager.Remove<Event.ModalPopUpClosed>(OnModalPopUpClosed);
			yield return base.StartCoroutine(PopupMasterMemories.openIfReserved());
			Singleton<DataManager>.Instance.AcquireReward(result["reward_drop_item"] as JArray);
			yield break;
		}
	}
}
