/*
 * Implements a pop-up menu of guild actions for one member: an open event looks up the member, and
 * updateScreen shows rank and kick buttons according to the commands the guild data allows for
 * them. It then stacks the shown buttons under the name label, sizes the background around them
 * and places the menu at the selected object, clamped to the screen. The chosen member is kept in
 * a field that every click handler reads when clicked. The menu closes on a close event, after an
 * action, when no command is available, or when selection moves off its own elements.
 */
using Coma.Data;
using static Coma.Data.Guild;
using Coma.OutGame;
using Coma.OutGame.Friend;
using Coma.Utility;
using CommonDataClass;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Coma.OutGame.Guild
{
	public class ContentConfigMemberMenu : ZENMETORContainerBase
	{
		[Serializable]
		public struct UIElements
		{
			[Tooltip("텍스트 : 유저 이름")]
			public UILabel UILabel_UserName;
			[Tooltip("버튼 : 마스터")]
			public UIButton UIButton_Master;
			[Tooltip("버튼 : 보조 마스터")]
			public UIButton UIButton_SubMaster;
			[Tooltip("버튼 : 장로")]
			public UIButton UIButton_Elder;
			[Tooltip("버튼 : 추방")]
			public UIButton UIButton_Kick;
			[Tooltip("배경")]
			public UISprite UISprite_BG;
			[Tooltip("버튼 간격")]
			public int buttonGap;
			[Tooltip("메뉴 위/아래 여유값")]
			public int padding;
		}
		[Tooltip("UI 요소들")]
		public UIElements uiElements;
		/// <summary>
		/// Set by OpenGuildMemberMenu and read by the click handlers when clicked; close does not
		/// clear it, so the confirm callbacks still see it.
		/// </summary>
		private DC_GUILD_MEMBER guildMember;
		/// <summary>
		/// Objects whose selection keeps the menu open; any other selection closes it on the next
		/// Update.
		/// </summary>
		private List<GameObject> checkElementList;
		/// <summary>
		/// Replaced in Awake by the height of the Master button's child sprite.
		/// </summary>
		private float buttonHeight = 40f;
		public override void Initialize(bool isAdditiveUI = false)
		{
			EventManager.Add<UILogicEvent.Guild_OpenGuildMemberMenu>(OpenGuildMemberMenu);
			EventManager.Add<UILogicEvent.Guild_CloseGuildMemberMenu>(CloseGuildMemberMenu);
			// Activating the object once runs Awake if it has not run yet, so the check list and
			// handlers exist before the menu is first opened hidden.
			base.gameObject.SetActive(true);
			base.gameObject.SetActive(false);
		}
		private void Awake()
		{
			this.checkElementList = new List<GameObject>
			{
				this.uiElements.UISprite_BG.gameObject,
				this.uiElements.UIButton_Master.gameObject,
				this.uiElements.UIButton_SubMaster.gameObject,
				this.uiElements.UIButton_Elder.gameObject,
				this.uiElements.UIButton_Kick.gameObject
			};
			UISprite componentInChildren = this.uiElements.UIButton_Master.GetComponentInChildren<UISprite>();
			this.buttonHeight = (float)componentInChildren.localSize.y;
			// The rank buttons start hidden; updateScreen shows and relabels them per member.
			this.setAuthorityDelegationButton(this.uiElements.UIButton_Master, false, GuildMemberLevel.Member);
			this.setAuthorityDelegationButton(this.uiElements.UIButton_SubMaster, false, GuildMemberLevel.Member);
			this.setAuthorityDelegationButton(this.uiElements.UIButton_Elder, false, GuildMemberLevel.Member);
			ZENMETORTextUtil.localizeButton(this.uiElements.UIButton_Kick, "UI.Guild.Config.Menu.Kick", new object[0]);
			EventDelegate.Set(this.uiElements.UIButton_Kick.onClick, delegate
			{
				int currentForceQuitCount = DataManager.Instance.guild.getCurrentForceQuitCount();
				int maxForceQuitCount = DataManager.Instance.guild.getMaxForceQuitCount();
				string userName = FriendGlobals.getUserName(this.guildMember.auid);
				// Remaining kicks are clamped at zero, so max 5 with 7 used shows 0 rather than
				// -2.
				int num = Math.Max(maxForceQuitCount - currentForceQuitCount, 0);
				SceneBase.ShowMessage(Localization.Format("UI.Guild.Config.Menu.KickConfirm", new object[]
				{
					userName,
					num,
					maxForceQuitCount
				}), MessageBox.Type.YESNO, delegate(bool result)
				{
					if (result)
					{
						GuildUILogic.Request_GuildForceQuit(this.guildMember.auid, null);
					}
					// The menu closes whether the answer was yes or no.
					this.close();
				});
			});
		}
		private void Update()
		{
			this.checkOtherSelect();
		}
		private void updateScreen()
		{
			this.uiElements.UILabel_UserName.text = FriendGlobals.getUserName(this.guildMember.auid);
			List<UIButton> list = new List<UIButton>();
			// All four commands are read by indexer, so the dictionary must hold each key.
			Dictionary<GuildCommand, bool> availableCommands = DataManager.Instance.guild.getAvailableCommands(this.guildMember.auid);
			if (availableCommands[GuildCommand.ChangeMaster])
			{
				list.Add(this.uiElements.UIButton_Master);
				this.setAuthorityDelegationButton(this.uiElements.UIButton_Master, true, GuildMemberLevel.Master);
			}
			else
			{
				this.setAuthorityDelegationButton(this.uiElements.UIButton_Master, false, GuildMemberLevel.Member);
			}
			if (availableCommands[GuildCommand.ChangeSubMaster])
			{
				list.Add(this.uiElements.UIButton_SubMaster);
				this.setAuthorityDelegationButton(this.uiElements.UIButton_SubMaster, true, GuildMemberLevel.SubMaster);
			}
			else
			{
				this.setAuthorityDelegationButton(this.uiElements.UIButton_SubMaster, false, GuildMemberLevel.Member);
			}
			if (availableCommands[GuildCommand.ChangeElder])
			{
				list.Add(this.uiElements.UIButton_Elder);
				this.setAuthorityDelegationButton(this.uiElements.UIButton_Elder, true, GuildMemberLevel.Elder);
			}
			else
			{
				this.setAuthorityDelegationButton(this.uiElements.UIButton_Elder, false, GuildMemberLevel.Member);
			}
			if (availableCommands[GuildCommand.MemberKick])
			{
				list.Add(this.uiElements.UIButton_Kick);
				this.uiElements.UIButton_Kick.gameObject.SetActive(true);
			}
			else
			{
				this.uiElements.UIButton_Kick.gameObject.SetActive(false);
			}
			// With no allowed command the menu is closed instead of drawn empty.
			if (list.Count == 0)
			{
				this.close();
				return;
			}
			int count = list.Count;
			UILabel uILabel_UserName = this.uiElements.UILabel_UserName;
			// Total height is label, one gap, the buttons and the gaps between them: label 30, gap
			// 10, button 40, three buttons give 30+10+120+20 = 180.
			float num = (float)uILabel_UserName.height + (float)this.uiElements.buttonGap + this.buttonHeight * (float)count + (float)(this.uiElements.buttonGap * Mathf.Max(0, count - 1));
			// Items are laid out downward from half the height, centring the stack on the menu's
			// origin.
			float num2 = num * 0.5f;
			Vector3 localPosition = this.uiElements.UILabel_UserName.transform.localPosition;
			num2 -= (float)uILabel_UserName.height * 0.5f;
			localPosition.y = num2;
			this.uiElements.UILabel_UserName.transform.localPosition = localPosition;
			// Continuing the example, the label centre sits at 90-15 = 75, and the next top edge
			// is 75-15-10 = 50.
			num2 -= (float)uILabel_UserName.height * 0.5f + (float)this.uiElements.buttonGap;
			for (int i = 0; i < count; i++)
			{
				localPosition = list[i].transform.localPosition;
				num2 -= this.buttonHeight * 0.5f;
				localPosition.y = num2;
				list[i].transform.localPosition = localPosition;
				// Button centres fall at 30, -20 and -70, and the last bottom edge reaches -90,
				// the lower half of 180.
				num2 -= this.buttonHeight * 0.5f + (float)this.uiElements.buttonGap;
			}
			// Background height adds padding above and below: 180 with padding 8 gives 196.
			this.uiElements.UISprite_BG.height = (int)(num + (float)(this.uiElements.padding * 2));
			// The menu first moves to whatever was selected when it opened, then is pulled back
			// inside the screen using the background size.
			base.transform.position = UICamera.selectedObject.transform.position;
			base.transform.position = SBGUI.ClampInScreen(base.gameObject, this.uiElements.UISprite_BG.localSize);
		}
		private void setAuthorityDelegationButton(UIButton button, bool visible, GuildMemberLevel guildMemberLevel = GuildMemberLevel.Member)
		{
			if (visible)
			{
				button.gameObject.SetActive(true);
				// If the member already holds this rank the button removes it, setting them back
				// to Member; otherwise it grants this rank.
				bool flag = this.guildMember.level == (int)guildMemberLevel;
				if (flag)
				{
					// Text is given as a function, so the label is built by the lambda rather than
					// fixed here.
					ZENMETORTextUtil.localizeButtonFunc(button, () => Localization.Format("UI.Guild.Config.Menu.MemberLevelRemove", new object[]
					{
						GuildGlobals.getMemberLevelText(guildMemberLevel)
					}));
					EventDelegate.Set(button.onClick, delegate
					{
						string confirmText = Localization.Format("UI.Guild.Config.Menu.MemberLevelRemoveConfirm", new object[]
						{
							FriendGlobals.getUserName(this.guildMember.auid),
							GuildGlobals.getMemberLevelText(guildMemberLevel)
						});
						this.changeGuildMemberLevel(GuildMemberLevel.Member, confirmText);
					});
				}
				else
				{
					ZENMETORTextUtil.localizeButtonFunc(button, () => Localization.Format("UI.Guild.Config.Menu.MemberLevelAdd", new object[]
					{
						GuildGlobals.getMemberLevelText(guildMemberLevel)
					}));
					EventDelegate.Set(button.onClick, delegate
					{
						string confirmText = Localization.Format("UI.Guild.Config.Menu.MemberLevelAddConfirm", new object[]
						{
							FriendGlobals.getUserName(this.guildMember.auid),
							GuildGlobals.getMemberLevelText(guildMemberLevel)
						});
						this.changeGuildMemberLevel(guildMemberLevel, confirmText);
					});
				}
			}
			else
			{
				button.gameObject.SetActive(false);
			}
		}
		private void changeGuildMemberLevel(GuildMemberLevel guildMemberLevel, string text)
		{
			// The request is sent only if the player confirms; a no answer changes nothing.
			SceneBase.ShowMessage(text, MessageBox.Type.YESNO, delegate(bool result)
			{
				if (result)
				{
					GuildUILogic.Request_GuildDelegation(this.guildMember.auid, guildMemberLevel, null);
				}
			});
			// The menu closes right after the confirm box is shown, without waiting for the
			// answer.
			this.close();
		}
		private void open()
		{
			base.gameObject.SetActive(true);
			this.updateScreen();
			// Selection moves to the background after the layout, which places the menu at the
			// selected row, and before the first Update, whose focus check then keeps it open.
			UICamera.selectedObject = this.uiElements.UISprite_BG.gameObject;
		}
		private void close()
		{
			base.gameObject.SetActive(false);
		}
		/// <summary>
		/// Runs each frame from Update while the menu is active.
		/// </summary>
		private void checkOtherSelect()
		{
			for (int i = 0; i < this.checkElementList.Count; i++)
			{
				bool flag = UICamera.selectedObject == this.checkElementList[i].gameObject;
				if (flag)
				{
					return;
				}
			}
			this.close();
		}
		private void OpenGuildMemberMenu(UILogicEvent.Guild_OpenGuildMemberMenu e)
		{
			// A member missing from guild data closes the menu rather than opening it.
			this.guildMember = DataManager.Instance.guild.findMember(e.userAUID);
			bool flag = this.guildMember == null;
			if (flag)
			{
				this.close();
			}
			else
			{
				this.open();
			}
		}
		private void CloseGuildMemberMenu(UILogicEvent.Guild_CloseGuildMemberMenu e)
		{
			this.close();
		}
	}
}
