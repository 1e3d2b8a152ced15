/*
 * Shows every entry of Core.table in a scroll view, marking which the account owns, which are
 * flagged new and which is equipped, and fills an info panel for one selected entry. Awake hooks
 * the scroll view's item callback. Start then hides the enhance popup, builds the list, picks and
 * scrolls to a starting entry, and checks a tutorial step. Picking an item stores its index,
 * redraws the panel and refreshes the items. The upgrade and equip buttons send requests carrying
 * selectedCoreSID; their success callbacks update DataManager's cached cores, parts and account
 * info and then redraw.
 */
using Coma.Data;
using Coma.Network;
using Coma.OutGame;
using Coma.UI.Component;
using Coma.Utility;
using CommonDataClass;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Coma.OutGame
{
	public class CoreSystem : OutGameScene
	{
		/// <summary>
		/// Calls onInitializeItem for each item it shows; its item count comes from cores.Count in
		/// UpdateData.
		/// </summary>
		public SBBUIScrollView __UI_ScrollView;

		public CoreEnhancePopup popupEnhance;

		/// <summary>
		/// Written only by SetCoreInformation for a non-negative index, and sent as the argument of
		/// the upgrade and equip requests and to the contents guide.
		/// </summary>
		private int selectedCoreSID;

		/// <summary>
		/// Position in cores, not a core sid; OnCoreClick gets it back from the clicked item's
		/// name.
		/// </summary>
		private int selectedIndex;

		/// <summary>
		/// Holds Core.table in table order; an index here is what the scroll view items and
		/// selectedIndex refer to.
		/// </summary>
		private List<Core> cores = new List<Core>();

		public override void Initialize(bool isAdditiveUI = false)
		{
			// Turning the object on and off at once makes Unity run Awake, so the scroll view
			// callback is hooked while the screen stays hidden.
			if (isAdditiveUI)
			{
				base.gameObject.SetActive(true);
				base.gameObject.SetActive(false);
			}
		}

		protected override void Awake()
		{
			base.Awake();
			__UI_ScrollView.onInitializeItem = onInitializeItem;
		}

		protected override void Start()
		{
			base.Start();
			EventManager.Send(new Event.SetCurrentScene(this, "Lobby"), false);
			popupEnhance.gameObject.SetActive(false);
			// UpdateData must run first, because updateSelectedIndex searches cores for the
			// equipped sid.
			UpdateData();
			updateSelectedIndex();
			CheckAndStartTutorialFlag(TutorialStep.Tutorial21, null);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			ContentsChecker.ClearNewCore();
		}

		/// <summary>
		/// Any sid with no entry in the account's owned cores shows the Lock child. The item is
		/// named after its index, so the shared OnCoreClick handler can tell items apart.
		/// </summary>
		private void onInitializeItem(GameObject go, int index)
		{
			int coreSID = cores[index].ID;
			DC_CORE ownedCore = Singleton<DataManager>.Instance.cores.Find((DC_CORE e) => e.sid == coreSID);
			go.transform.SetChildSpriteName("Texture", cores[index].icon, true);
			go.transform.SetChildActive("Lock", ownedCore == null, true);
			go.name = index.ToString();
			go.transform.SetButtonOnClickHandler(OnCoreClick);
			go.transform.SetChildActive("SelectedCore", selectedIndex == index, true);
			go.transform.SetChildActive("Alarm", ContentsChecker.newCores.Exists((int e) => e == coreSID), true);
			go.transform.localize("using/label", "UI.MasterInfo.Used");
			go.transform.SetChildActive("using", coreSID == Singleton<DataManager>.Instance.accountInfo.equip_core, true);
		}

		/// <summary>
		/// Rebuilds cores from the table on each call, so owned state and grades read fresh from
		/// DataManager when items are next drawn.
		/// </summary>
		private void UpdateData()
		{
			cores.Clear();
			foreach (Core item in Core.table)
			{
				cores.Add(item);
			}
			__UI_ScrollView.SetDataCount(cores.Count);
		}

		/// <summary>
		/// With a tutorial running the first entry is chosen. Otherwise the equipped core is
		/// chosen; if its sid is not in the table, the first owned core is used. For example,
		/// equip_core 0 with owned core sid 5 at table position 3 gives index 3. If neither is
		/// found, index 0 is used.
		/// </summary>
		private void updateSelectedIndex()
		{
			int index = 0;
			if (tutorialBT == null)
			{
				int sid = Singleton<DataManager>.Instance.accountInfo.equip_core;
				index = cores.FindIndex((Core core2) => core2.ID == sid);
				if (index == -1 && Singleton<DataManager>.Instance.cores.Count > 0)
				{
					sid = Singleton<DataManager>.Instance.cores[0].sid;
					index = cores.FindIndex((Core core2) => core2.ID == sid);
				}
				if (index == -1)
				{
					index = 0;
				}
			}
			setSelectedIndex(index);
			__UI_ScrollView.scrollToIndex(index);
		}

		private void setSelectedIndex(int index)
		{
			selectedIndex = index;
			SetCoreInformation(selectedIndex);
			// Refreshing redraws each item, so the SelectedCore mark moves to the new index.
			__UI_ScrollView.Refresh(true);
		}

		private void SetCoreInformation(int index)
		{
			Transform coreInfo = base.transform.Find("CoreInfo");
			Transform contents = base.transform.Find("Contents");
			// A negative index blanks every field and disables both buttons.
			if (index < 0)
			{
				coreInfo.localize("CoreName", (string)null);
				coreInfo.localize("CoreType", (string)null);
				coreInfo.SetChildButtonEnabled("UpgradeCore", false);
				contents.localize("scrollview/EquipEffect", (string)null);
				contents.localize("UseType", (string)null);
				base.transform.SetChildButtonEnabled("EquipCore", false);
				coreInfo.FindComponent<UISlider>("CorePartsCount", true).value = 0f;
				coreInfo.localize("CorePartsCount/Label", (string)null);
				coreInfo.FindComponent<GradeStars>("CoreGrade", true).Value = 0;
				coreInfo.FindComponent<GradeStars>("CoreGrade", true).MaxValue = 0;
				coreInfo.SetChildActive("Core", false, true);
			}
			else
			{
				if (coreInfo == null)
				{
					return;
				}
				Core core = cores[index];
				if (core == null)
				{
					return;
				}
				DC_CORE coreData = Singleton<DataManager>.Instance.cores.Find((DC_CORE e) => e.sid == core.ID);
				selectedCoreSID = core.ID;
				coreInfo.SetChildActive("Core", true, true);
				coreInfo.SetChildSpriteName("Core/Texture", core.icon, true);
				UILabel typeLabel = coreInfo.FindComponent<UILabel>("CoreType", true);
				UISetting.SetCoreTextColor(typeLabel, core.type);
				DC_CORE ownedCore = Singleton<DataManager>.Instance.cores.Find((DC_CORE e) => e.sid == core.ID);
				coreInfo.localize("CoreName", cores[index].name);
				MasterType coreType = (MasterType)cores[index].type;
				coreInfo.localize("CoreType", $"Master.Type.{coreType.ToString()}");
				int grade = 0;
				int partsAmount = 0;
				int needExp = 0;
				DC_CORE_PARTS ownedParts = Singleton<DataManager>.Instance.coreParts.Find((DC_CORE_PARTS e) => e.sid == core.ID);
				if (ownedParts != null)
				{
					partsAmount = ownedParts.amount;
				}
				// An owned core needs the parts for its next grade and is labeled Evolve. An
				// unowned one needs the parts for its start grade and is labeled Acquire. needExp
				// stays 0 when no grade entry exists.
				if (ownedCore != null)
				{
					grade = ownedCore.grade;
					coreInfo.localize("UpgradeCore/Label", "UI.Common.Evolve");
					CoreGradeExp nextGradeExp = CoreGradeExp.Get(grade + 1);
					if (nextGradeExp != null)
					{
						needExp = nextGradeExp.needExp;
					}
				}
				else
				{
					grade = core.startGrade;
					coreInfo.localize("UpgradeCore/Label", "UI.Common.Acquire");
					CoreGradeExp startGradeExp = CoreGradeExp.Get(grade);
					if (startGradeExp != null)
					{
						needExp = startGradeExp.needExp;
					}
				}
				// The button stays enabled unless an owned core has reached endGrade. With too few
				// parts it opens the contents guide instead of sending the upgrade request.
				if (ownedCore != null && ownedCore.grade >= core.endGrade)
				{
					coreInfo.SetChildButtonEnabled("UpgradeCore", false);
				}
				else
				{
					coreInfo.SetChildButtonEnabled("UpgradeCore", true);
					if (partsAmount >= needExp)
					{
						coreInfo.SetChildButtonOnClickHandler("UpgradeCore", OnClickUpgradeCore);
					}
					else
					{
						coreInfo.SetChildButtonOnClickHandler("UpgradeCore", delegate
						{
							additiveSceneLoader.LoadScene("ContentsGuide", delegate
							{
								Transform popupGuide = base.transform.Find("PopupGuide");
								if (popupGuide != null)
								{
									ContentsGuide contentsGuide = popupGuide.GetComponent<ContentsGuide>();
									if (contentsGuide != null)
									{
										// selectedCoreSID is read when the guide finishes loading,
										// not when the handler was set.
										contentsGuide.Show(ContentsGuide.Type.Core, selectedCoreSID);
									}
								}
							});
						});
					}
				}
				// For example, 30 parts against needExp 50 shows "30/50" with the slider at 0.6;
				// 70/50 clamps to 1. needExp 0 leaves the slider at 0 so there is no division by
				// zero.
				float progress = 0f;
				if (grade >= core.endGrade)
				{
					coreInfo.localize("CorePartsCount/Label", "UI.Common.Max");
					progress = 1f;
				}
				else
				{
					coreInfo.setText("CorePartsCount/Label", $"{partsAmount}/{needExp}");
					if (needExp != 0)
					{
						progress = Mathf.Clamp((float)partsAmount / (float)needExp, 0f, 1f);
					}
				}
				UISlider partsSlider = coreInfo.FindComponent<UISlider>("CorePartsCount", true);
				if (partsSlider != null)
				{
					partsSlider.value = progress;
				}
				coreInfo.FindComponent<GradeStars>("CoreGrade", true).Value = grade;
				coreInfo.FindComponent<GradeStars>("CoreGrade", true).MaxValue = core.endGrade;
				if (contents == null)
				{
					return;
				}
				ItemAbility itemAbility = ItemAbility.Get(core.itemAbilityID);
				GameObject prefab = ResourceManager.LoadPrefab(string.Format("Game/Core/{0}", core.actorprefab));
				if (prefab != null)
				{
					Coma.Game.CoreSkill coreSkill = prefab.GetComponent<Coma.Game.CoreSkill>();
					float chargeTime = 0f;
					if (coreSkill != null)
					{
						chargeTime = coreSkill.chargeAttributes.chargeTime;
					}
					// The penalty is the scaled ability times abilityPenalty. With ability1Value
					// 0.05, coefficient 1.2 and penalty 0.5, that is 0.06 and 0.03, shown as 6 and
					// 3 when ability1NumType is 2.
					float abilityValue = itemAbility.ability1Value * coreData.GetCoefficient();
					float penaltyValue = itemAbility.ability1Value * coreData.GetCoefficient() * core.abilityPenalty;
					if (itemAbility.ability1NumType == 2)
					{
						abilityValue *= 100f;
						penaltyValue *= 100f;
					}
					// When activeParam1Type is 2, all four active params are multiplied by 100
					// before being put into the description.
					if (core.activeParam1Type == 2)
					{
						contents.getUIElement<UILabel>("scrollview/EquipEffect", true).localize(core.description, abilityValue, penaltyValue, chargeTime, core.activeParam1 * 100f, core.activeParam2 * 100f, core.activeParam3 * 100f, core.activeParam4 * 100f);
					}
					else
					{
						contents.getUIElement<UILabel>("scrollview/EquipEffect", true).localize(core.description, abilityValue, penaltyValue, chargeTime, core.activeParam1, core.activeParam2, core.activeParam3, core.activeParam4);
					}
				}
				else
				{
					contents.getUIElement<UILabel>("scrollview/EquipEffect", true).localize((string)null);
				}
				contents.localize("UseType", core.conditions);
				// Equipping is offered only for owned cores.
				base.transform.SetChildButtonEnabled("EquipCore", ownedCore != null);
			}
		}

		/// <summary>
		/// The cache changes only when the response holds both "core" and a non-empty "core_parts".
		/// A new core is added and announced through the acquire popup, using the type 9 item whose
		/// itemParam01 is its sid. An owned core is overwritten in place. Parts replace a cached
		/// entry only if one with that sid exists.
		/// </summary>
		public void OnClickUpgradeCore()
		{
			Action<JObject> onSuccess = delegate(JObject result)
			{
				DC_CORE core = null;
				DC_CORE_PARTS parts = null;
				if (result["core"] != null)
				{
					core = result["core"].ToObject<DC_CORE>();
				}
				if (result["core_parts"] != null && ((JArray)result["core_parts"]).Count > 0)
				{
					parts = ((JArray)result["core_parts"])[0].ToObject<DC_CORE_PARTS>();
				}
				if (core != null && parts != null)
				{
					DC_CORE ownedCore = Singleton<DataManager>.Instance.cores.Find((DC_CORE e) => e.sid == core.sid);
					if (ownedCore == null)
					{
						Singleton<DataManager>.Instance.cores.Add(core);
						ItemTable itemTable = ItemTable.Find((ItemTable e) => e.type == 9 && e.itemParam01 == core.sid);
						JArray dropItems = new JArray();
						JObject dropItem = new JObject();
						dropItem["item_sid"] = itemTable.ID;
						dropItem["item_amt"] = 1;
						dropItems.Add(dropItem);
						EventManager.Send(UILogicEvent.ItemAcquire_Open.createInstancePopupTypeAndDropItem(ItemAcquirePopup.Type.Normal, dropItems), false);
					}
					else
					{
						// Show runs before the grade is overwritten, so the popup receives both
						// the old and the new grade.
						popupEnhance.Show(ownedCore, ownedCore.grade, core.grade);
						ownedCore.grade = core.grade;
						ownedCore.owner_uid = core.owner_uid;
						ownedCore.sid = core.sid;
					}
					int partsIndex = Singleton<DataManager>.Instance.coreParts.FindIndex((DC_CORE_PARTS e) => e.sid == parts.sid);
					if (partsIndex != -1)
					{
						Singleton<DataManager>.Instance.coreParts[partsIndex] = parts;
					}
					// Rebuilds the list and redraws the panel for the same index, so the button,
					// slider and stars show the new grade and part count.
					UpdateData();
					SetCoreInformation(selectedIndex);
				}
			};
			Singleton<NetworkManager>.Instance.Request(CMMCMsgType.CreateOrUpgradeCore, onSuccess, null, selectedCoreSID);
		}

		public void OnClickEquipCore()
		{
			Action<JObject> onSuccess = delegate(JObject result)
			{
				// Only the account info and the item marks are updated; the info panel is not
				// redrawn, since its contents do not depend on which core is equipped.
				Singleton<DataManager>.Instance.accountInfo.equip_core = (int)result["core_sid"];
				EventManager.Send(default(Event.UpdateAccountInfo), false);
				__UI_ScrollView.Refresh(true);
			};
			Singleton<NetworkManager>.Instance.Request(CMMCMsgType.EquipCore, onSuccess, null, selectedCoreSID);
		}

		public void OnClickCloseButton()
		{
			base.gameObject.SetActive(false);
		}

		public void OnCoreClick()
		{
			// UIButton.current is the button being clicked; its name is the index set in
			// onInitializeItem.
			setSelectedIndex(int.Parse(UIButton.current.name));
		}
	}
}
