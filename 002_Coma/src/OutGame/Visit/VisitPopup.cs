/*
 * Shows a read-only profile of another player when a ShowVisitAccount event arrives, with account
 * labels, core, property and rune slots, and 3D master models. Show stores the visit data, rewires
 * the buttons and registers the visited account as the opponent. It then fills the account panel,
 * spawns the masters and starts in account mode. Clicking a master slot switches to master mode,
 * which focuses that model and opens the master info panel; the panel's close callback returns to
 * account mode. SetMasters, OnClickMasterSlot and SetMode share the masters array and lastSlot, so
 * SetMasters must run before SetMode.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Newtonsoft.Json.Linq;


using Coma.Data;
using Coma.Network;
using Coma.Utility;

using CommonDataClass;

namespace Coma.OutGame.Visit
{
	using Action = System.Action;
	public class VisitPopup : PopupBase
	{
		public UIButton backButton;
		public AccountAttributes accountAttributes;
		public MasterAttributes masterAttributes;
		public UIElements uiElements;
		
		/// <summary>
		/// Visit payload for the current Show, read by the slot builders, master mode and the
		/// formation view.
		/// </summary>
		DC_VISIT_ACCOUNT visitInfo;
		/// <summary>
		/// Account details deserialized from the visit's JSON token on each Show.
		/// </summary>
		DC_ACCOUNT_INFO accountInfo;

		/// <summary>
		/// Spawned master models by slot; an entry stays null where the slot has no data or no
		/// instance was created. Fixed at three entries.
		/// </summary>
		LobbyMaster[] masters = new LobbyMaster[3];
		/// <summary>
		/// Index of the last clicked master slot; it starts at 0, so the first Show calls UnSelect
		/// on slot 0 if a model is there.
		/// </summary>
		int lastSlot;

		enum Mode
		{
			Account,
			Master
		}

		#region BASE

		public VisitPopup()
		{
		}

		/// <summary>
		/// Subscribes to the show event, so other screens can open this popup without holding a
		/// reference to it.
		/// </summary>
		public override void Initialize (bool isAdditiveUI)
		{
			base.Initialize(isAdditiveUI);
			EventManager.Add<UILogicEvent.ShowVisitAccount>(OnShowVisitAccount);
		}

		/// <summary>
		/// Keeps the formation and master info panels hidden until they are asked for.
		/// </summary>
		protected override void Awake ()
		{
			base.Awake();
			uiElements.formation.gameObject.SetActive(false);
			uiElements.masterInfo.gameObject.SetActive(false);
		}

		/// <summary>
		/// Resets both slide menus so the next visit starts from their initial position.
		/// </summary>
		protected override void afterClose ()
		{
			accountAttributes.slideMenuProperties.reset();
			accountAttributes.slideMenuRunes.reset();
		}

		void OnShowVisitAccount(UILogicEvent.ShowVisitAccount data)
		{
			Show(data.visit);
		}

		/// <summary>
		/// Rebuilds the whole popup from visit. EventDelegate.Set replaces handlers rather than
		/// adding them, so repeated calls don't stack listeners. The friend request lambda captures
		/// this call's auid.
		/// </summary>
		public void Show(DC_VISIT_ACCOUNT visit)
		{
			base.Show(null);
			visitInfo = visit;
			accountInfo = visit.accountInfo.ToObject<DC_ACCOUNT_INFO>();
			
			EventDelegate.Set(backButton.onClick, Close);
			EventDelegate.Set(accountAttributes.addFriendButton.onClick, () => {
				NetworkManager.Instance.Request(CMMCMsgType.AskToBeFriend, null, null, visit.auid);
			});
			EventDelegate.Set(accountAttributes.formationButton.onClick, OnFormationClick);

			GameManager.Instance.SetOpponent(visitInfo);
			
			SetAccountInfo();
			SetMasters();
			SetMode(Mode.Account);
		}

		#endregion

		#region ACCOUNT

		void SetAccountInfo()
		{
			//레벨, 닉네임, 전투력
			ZENMETORTextUtil.localize(accountAttributes.vipLevel, "UI.VIP.Level", accountInfo.vip_lv);
			ZENMETORTextUtil.localize(accountAttributes.level, "Glossary.Common.Level", accountInfo.lv);
			accountAttributes.combatPower.text = ZENMETORTextUtil.currencyFormat(accountInfo.cbt_pow);
			accountAttributes.nickname.text = accountInfo.n_name;

			//코어
			if(visitInfo.core != null && visitInfo.core.sid != 0)
			{
				Core core = Core.Get(visitInfo.core.sid);
				accountAttributes.coreSlot.transform.SetChildSpriteName("Texture", core.icon);
				ToolTipUtil.SetCoreInfo(accountAttributes.corePopup.transform.FindChild("info"), visitInfo.core);
				
				accountAttributes.corePopup.SetActive(false);

				UIEventTrigger trigger = accountAttributes.coreSlot.GetComponent<UIEventTrigger>();
				EventDelegate.Set(trigger.onPress, () => {
					accountAttributes.corePopup.SetActive(true);
				});
				EventDelegate.Set(trigger.onRelease, () => {
					accountAttributes.corePopup.SetActive(false);
				});
			}

			//속성
			int[] propertyIDs = Array.ConvertAll<char, int>(accountInfo.property.ToCharArray(), input => Convert.ToInt32(input - '0'));

			List<Transform> childList = accountAttributes.properties.GetChildList();
			for ( int i = 0; i < childList.Count; i++ )
			{
				// Property table rows are one-based, so child 0 reads row 1.
				PropertyTable property = PropertyTable.Get(i + 1);
				ItemSkillTable skill = null;

				// 0 keeps the slot locked with no skill; 1 to 3 unlock it and pick itemSkillID01
				// to 03; 4 unlocks it without a skill. Any other digit leaves Lock as it was and
				// sets no skill.
				switch ( propertyIDs[i] )
				{
					case 0:
						childList[i].SetChildActive("Lock", true);
						break;

					case 1:
						childList[i].SetChildActive("Lock", false);
						skill = ItemSkillTable.Get(property.itemSkillID01);
						break;

					case 2:
						childList[i].SetChildActive("Lock", false);
						skill = ItemSkillTable.Get(property.itemSkillID02);
						break;

					case 3:
						childList[i].SetChildActive("Lock", false);
						skill = ItemSkillTable.Get(property.itemSkillID03);
						break;
						
					case 4:
						childList[i].SetChildActive("Lock", false);
						break;
				}

				if(skill == null)
				{
					childList[i].FindComponent<UISprite>("Texture").spriteName = string.Empty;
				}
				else
				{
					childList[i].SetChildSpriteName("Texture", skill.itemSkillIconName);

					UIEventTrigger trigger = childList[i].GetComponent<UIEventTrigger>();
					// skill is declared inside the loop, so each handler captures its own slot's
					// skill. On press the shared popup is filled and moved to the pressed slot's
					// x, keeping its own y.
					EventDelegate.Set( trigger.onPress, () => {
						accountAttributes.propertyPopup.SetActive(true);
						
						Transform popupTransform = accountAttributes.propertyPopup.transform;

						popupTransform.SetChildSpriteName("texture", skill.itemSkillIconName);
						ZENMETORTextUtil.localize(popupTransform, "name", skill.itemSkillName);
						ZENMETORTextUtil.localize(popupTransform, "description", skill.itemSkillDescription);

						popupTransform.transform.position = new Vector3(UIEventTrigger.current.transform.position.x, popupTransform.position.y);
					} );

					EventDelegate.Set( trigger.onRelease, () => {
						accountAttributes.propertyPopup.SetActive(false);
					} );
				}
			}

			//룬
			childList = accountAttributes.runes.GetChildList();
			for ( int i = 0; i < childList.Count; i++ )
			{
				ItemTable item = null;
				// Rune slots past the visit's rune count, or whose sid has no ItemTable row, are
				// emptied and their press handlers cleared.
				if( i < visitInfo.runes.Count)
					item = ItemTable.Get(visitInfo.runes[i].sid);

				if(item == null)
				{
					childList[i].FindComponent<UISprite>("Texture").spriteName = null;
					UIEventTrigger trigger = childList[i].GetComponent<UIEventTrigger>();
					trigger.onPress.Clear();
					trigger.onRelease.Clear();
				}
				else
				{
					childList[i].SetChildSpriteName("Texture", item.itemIcon);

					UIEventTrigger trigger = childList[i].GetComponent<UIEventTrigger>();
					// As with properties, one shared rune popup is filled with the captured item
					// and aligned to the pressed slot's x.
					EventDelegate.Set( trigger.onPress, () => {
						accountAttributes.runePopup.SetActive(true);
						ToolTipUtil.SetItem(accountAttributes.runePopup.FindComponent<Transform>("info"), item, 1);
						
						accountAttributes.runePopup.transform.position = new Vector3(UIEventTrigger.current.transform.position.x, accountAttributes.runePopup.transform.position.y);
					} );

					EventDelegate.Set( trigger.onRelease, () => {
						accountAttributes.runePopup.SetActive(false);
					} );
				}
			}
		}

		#endregion

		#region MASTER

		void SetMasters()
		{
			// Each spawn point is cleared and its array entry nulled first, so a new visit never
			// keeps the previous visit's models.
			for(int i=0; i<masterAttributes.spawns.Length; ++i)
			{
				masterAttributes.spawns[i].RemoveAllChild();
				masters[i] = null;

				if(i >= visitInfo.masters.Count)
				{
					masterAttributes.masterClicker[i].onClick.Clear();
					continue;
				}

				Master master = Master.Get(visitInfo.masters[i].sid);
				// If instantiation yields null, the slot keeps a null entry but still gets the
				// click handler below.
				GameObject instance = ResourceManager.InstantiatePrefab(master.GetCostumePrefab(true));
				if(instance != null)
				{
					LobbyMaster lobbyMaster = instance.GetComponent<LobbyMaster>();
					lobbyMaster.SetMaster(i, visitInfo.masters[i].sid, visitInfo.masters[i].c_skin);

					// Reparenting, then resetting local position, rotation and scale, snaps the
					// model onto its spawn point.
					instance.transform.parent = masterAttributes.spawns[i];
					instance.transform.localPosition = Vector3.zero;
					instance.transform.localRotation = Quaternion.identity;
					instance.transform.localScale = Vector3.one;

					instance.ChangeLayer( LayerMask.NameToLayer("Popup3D") );
					// SetMode later parses this name back to find the model's entry in
					// visitInfo.masters.
					instance.name = master.ID.ToString();
					masters[i] = lobbyMaster;
				}

				// Slots without hero data have their click handler cleared above.
				EventDelegate.Set(masterAttributes.masterClicker[i].onClick, OnClickMasterSlot);
			}
		}


		void OnClickMasterSlot()
		{
			// The clicked button's GameObject name must be the slot index as digits, e.g. "1"
			// selects slot 1; any other name makes int.Parse throw.
			lastSlot = int.Parse(UIButton.current.name);
			SetMode(Mode.Master);
		}

		void SetMode(Mode mode)
		{
			switch(mode)
			{
				// Restores every model to its spawn position, undoing the focus move, and
				// unselects the last focused one.
				case Mode.Account:
					accountAttributes.root.SetActive(true);
					uiElements.masterInfo.Close();

					for(int i=0; i<masters.Length; ++i)
					{
						if(masters[i] != null)
						{
							masters[i].gameObject.SetActive(true);
							masters[i].transform.localPosition = Vector3.zero;

							if(lastSlot == i)
								masters[i].UnSelect();
						}
					}
					break;

				case Mode.Master:
					accountAttributes.root.SetActive(false);

					for(int i=0; i<masters.Length; ++i)
					{
						if(masters[i] != null)
						{
							// Only the clicked slot moves to the focus node's world position and
							// is selected; the others are hidden. The info panel gets the entry
							// whose sid equals the number in the model's name, and its callback
							// returns to account mode.
							if(lastSlot == i)
							{
								masters[i].transform.position = masterAttributes.focusNode.position;
								masters[i].Select();
								uiElements.masterInfo.SetMasterInfo(visitInfo, visitInfo.masters.Find(e => e.sid == int.Parse(masters[i].name)), () => {
									SetMode(Mode.Account);
								});
							}
							else
								masters[i].gameObject.SetActive(false);
						}
					}
					break;
			}
		}

		/// <summary>
		/// Opens the formation panel with the same visit and account data shown here.
		/// </summary>
		void OnFormationClick()
		{
			uiElements.formation.show(visitInfo, accountInfo);
		}

		#endregion

	#region INSPECTOR VARIABLE

		/// <summary>
		/// Inspector-assigned references for the account panel.
		/// </summary>
		[Serializable]
		public struct AccountAttributes
		{
			public GameObject root;
			public UILabel vipLevel;
			public UILabel level;
			public UILabel nickname;
			public UILabel combatPower;

			public UIButton coreSlot;
			public GameObject corePopup;

			public UIGrid properties;
			public GameObject propertyPopup;

			public UIGrid runes;
			public GameObject runePopup;

			public SlideMenu slideMenuProperties;
			public SlideMenu slideMenuRunes;

			public UIButton addFriendButton;

			public UIButton formationButton;
		}

		/// <summary>
		/// Parallel arrays indexed by slot: spawns[i] holds the model and masterClicker[i] selects
		/// it. Neither may be longer than the three-entry masters array.
		/// </summary>
		[Serializable]
		public struct MasterAttributes
		{
			public Transform[] spawns;
			public UIButton[] masterClicker;
			public Transform focusNode;
		}

		/// <summary>
		/// Sub-panels hidden in Awake and opened on demand.
		/// </summary>
		[Serializable]
		public struct UIElements
		{
			[Tooltip("진형 보기")]
			public Formation formation;
			[Tooltip("마스터 정보")]
			public MasterInfo masterInfo;
		}

	#endregion
	}
}
