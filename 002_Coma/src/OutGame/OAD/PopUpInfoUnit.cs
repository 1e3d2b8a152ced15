/*
 * Displays one OAD unit card and, when the player owns it and a next level exists, offers an
 * upgrade. An OAD_OpenInfoUnit event stores the card ID, opens the popup and calls updateScreen.
 * updateScreen reads OadCardTable and the player's owned-card data, fills the shared header and
 * picks a layout through setScreenType. For the upgrade layout, setUpgradePrice records the price,
 * the confirm message key and parameters, and the canUpgrade flag that the upgrade button reads.
 * Because show can run before Start has wired and localized the UI, updateScreen does nothing
 * until startCompleted is set, and Start then draws the pending card itself.
 */
using System.Text;
using CommonDataClass;
using Coma.Data;
using Coma.Network;
using Coma.OutGame.UILogicEvent;
using Coma.Utility;

namespace Coma.OutGame.OAD
{
	/// <summary>
	/// 전투 화면 : 유닛 정보 팝업
	/// </summary>
	public class PopUpInfoUnit : PopupBase
	{
		#region UI 요소들

		/// <summary>UI 요소들</summary>
		[UnityEngine.Tooltip("UI 요소들")]
		public UIElements uiElements;

		/// <summary>UI 요소들</summary>
		[System.Serializable]
		public struct UIElements
		{
			[UnityEngine.Tooltip("기본 정보")]
			public DefaultInfo defaultInfo;

			[UnityEngine.Tooltip("능력치 정보 : 업그레이드 가능")]
			public PopUpInfoUnitAbility unitAbilityUpgradeYes;

			[UnityEngine.Tooltip("능력치 정보 : 업그레이드 불가능")]
			public PopUpInfoUnitAbility unitAbilityUpgradeNo;

			[UnityEngine.Tooltip("추가 정보 : 보유하지 않음")]
			public ExtraInfoNotOwned extraInfoNotOwned;

			[UnityEngine.Tooltip("추가 정보 : 업그레이드 가능")]
			public ExtraInfoUpgrade extraInfoUpgrade;

			[UnityEngine.Tooltip("추가 정보 : 업그레이드 최대치까지 완료됨")]
			public ExtraInfoUpgradeMax extraInfoUpgradeMax;
		}

		[System.Serializable]
		public struct DefaultInfo
		{
			[UnityEngine.Tooltip("텍스트 : 제목")]
			public UILabel UILabel_Title;

			[UnityEngine.Tooltip("텍스트 : 레벨")]
			public UILabel UILabel_Level;

			[UnityEngine.Tooltip("텍스트 : 이름")]
			public UILabel UILabel_Name;

			[UnityEngine.Tooltip("이미지")]
			public UISprite UISprite_Image;

			[UnityEngine.Tooltip("등급 표시")]
			public UISprite UISprite_Grade;

			[UnityEngine.Tooltip("텍스트 : 미보유")]
			public UILabel UILabel_NotOwned;

			[UnityEngine.Tooltip("수량 표시 : 전체")]
			public UnityEngine.GameObject GameObject_CardCount;

			[UnityEngine.Tooltip("수량 표시 : 업그레이드 가능")]
			public UnityEngine.GameObject GameObject_CountUpgrade;

			[UnityEngine.Tooltip("수량 표시 : 일반")]
			public UnityEngine.GameObject GameObject_CountNormal;

			[UnityEngine.Tooltip("수량 표시 : 일반 막대 바")]
			public UISprite UISprite_CountNormalBar;

			[UnityEngine.Tooltip("텍스트 : 카드 개수")]
			public UILabel UILabel_CardCount;

			[UnityEngine.Tooltip("텍스트 : 보유 스킬 제목")]
			public UILabel UILabel_SkillTitle;

			[UnityEngine.Tooltip("텍스트 : 보유 스킬 값")]
			public UILabel UILabel_SkillValue;
		}

		[System.Serializable]
		public struct ExtraInfoNotOwned
		{
			[UnityEngine.Tooltip("Root")]
			public UnityEngine.GameObject GameObject_Root;

			[UnityEngine.Tooltip("텍스트 : 안내")]
			public UILabel UILabel_Info;

			[UnityEngine.Tooltip("버튼 : 확인")]
			public UIButton UIButton_OK;
		}

		[System.Serializable]
		public struct ExtraInfoUpgrade
		{
			[UnityEngine.Tooltip("Root")]
			public UnityEngine.GameObject GameObject_Root;

			[UnityEngine.Tooltip("게임 머니")]
			public UnityEngine.GameObject GameObject_GameMoney;

			[UnityEngine.Tooltip("텍스트 : 게임 머니")]
			public UILabel UILabel_GameMoney;

			[UnityEngine.Tooltip("캐시")]
			public UnityEngine.GameObject GameObject_Cash;

			[UnityEngine.Tooltip("텍스트 : 캐시")]
			public UILabel UILabel_Cash;

			[UnityEngine.Tooltip("버튼 : 업그레이드 버튼")]
			public UIButton UIButton_Upgrade;

			[UnityEngine.Tooltip("버튼 : 취소")]
			public UIButton UIButton_Cancel;
		}

		[System.Serializable]
		public struct ExtraInfoUpgradeMax
		{
			[UnityEngine.Tooltip("Root")]
			public UnityEngine.GameObject GameObject_Root;

			[UnityEngine.Tooltip("텍스트 : 안내")]
			public UILabel UILabel_Info;

			[UnityEngine.Tooltip("버튼 : 확인")]
			public UIButton UIButton_OK;
		}

		/// <summary>
		/// Chooses which lower part of the popup is visible; None hides every ability and
		/// extra-info panel and is used when the card ID has no table row.
		/// </summary>
		private enum ScreenType
		{
			None,
			NotOwned,
			Upgrade,
			UpgradeMax
		}

		#endregion

		#region MonoBehaviour

		/// <summary>
		/// Set at the end of Start. Until then updateScreen returns at once, so a card chosen
		/// earlier is drawn only when Start calls updateScreen.
		/// </summary>
		private bool startCompleted = false;

		public override void Initialize(bool isAdditiveUI = false)
		{
			EventManager.Add<OAD_OpenInfoUnit>(e =>
			{
				show(e.cardID);
			});

			// Activating and then immediately deactivating leaves the popup hidden. Unity runs
			// Start only once the object is active during a frame, so the button wiring in Start
			// waits until the popup is first shown.
			gameObject.SetActive(true);
			gameObject.SetActive(false);
		}

		protected override void Start()
		{
			base.Start();

			// Every panel is switched on here. The updateScreen call at the end of Start always
			// reaches setScreenType, which turns off the panels the current card does not use.
			uiElements.unitAbilityUpgradeNo.SetActive(true);
			uiElements.unitAbilityUpgradeYes.SetActive(true);
			uiElements.extraInfoNotOwned.GameObject_Root.SetActive(true);
			uiElements.extraInfoUpgrade.GameObject_Root.SetActive(true);
			uiElements.extraInfoUpgradeMax.GameObject_Root.SetActive(true);

			uiElements.defaultInfo.UILabel_Title.localize("UI.OAD.UnitInfo.Title");
			uiElements.defaultInfo.UILabel_SkillTitle.localize("UI.OAD.UnitInfo.Skill");
			uiElements.defaultInfo.UILabel_NotOwned.localize("UI.MasterInfo.NotOwned");
			uiElements.extraInfoNotOwned.UILabel_Info.localize("UI.OAD.UnitInfo.NotOwnInfo");
			uiElements.extraInfoNotOwned.UIButton_OK.localizeButton("UI.Common.Ok");
			EventDelegate.Set(uiElements.extraInfoNotOwned.UIButton_OK.onClick, () => { Close(); });
			uiElements.extraInfoUpgrade.UIButton_Upgrade.localizeButton("UI.OAD.UnitInfo.Button.Upgrade");
			EventDelegate.Set(uiElements.extraInfoUpgrade.UIButton_Upgrade.onClick, () =>
			{
				// canUpgrade becomes true only in the same setUpgradePrice call that sets the
				// confirm key and parameters, so they are always filled when this branch runs. A
				// zero card ID, the initial value, never sends a request.
				if ((cardID > 0) && canUpgrade)
				{
					var message = Localization.Format(upgradeConfirmKey, upgradeConfirmParam1, upgradeConfirmParam2);
					SceneBase.ShowMessage(message, MessageBox.Type.YESNO, result =>
					{
						if (result)
						{
							// The request goes out only after the player answers yes, and the
							// popup closes from the completion callback rather than right away.
							Singleton<NetworkManager>.Instance.oad.Request_AccountOadCardUpgrade(cardID, () =>
							{
								Close();
							});
						}
					});
				}
			});
			uiElements.extraInfoUpgrade.UIButton_Cancel.localizeButton("UI.Common.Cancel");
			EventDelegate.Set(uiElements.extraInfoUpgrade.UIButton_Cancel.onClick, () => { Close(); });
			uiElements.extraInfoUpgradeMax.UILabel_Info.localize("UI.OAD.UnitInfo.MaxLevelInfo");
			uiElements.extraInfoUpgradeMax.UIButton_OK.localizeButton("UI.Common.Ok");
			EventDelegate.Set(uiElements.extraInfoUpgradeMax.UIButton_OK.onClick, () => { Close(); });

			startCompleted = true;

			updateScreen();
		}

		#endregion

		//----------------------------------------------------------------------
		#region INTERNAL

		private void reset()
		{
			// This is the fallback for a card ID with no table row. The header text becomes "-",
			// the image is cleared, the grade sprite is looked up for grade 0, the count area
			// shows the not-owned state and every lower panel is hidden.
			uiElements.defaultInfo.UILabel_Name.setText("-");
			uiElements.defaultInfo.UILabel_Level.setText("-");
			uiElements.defaultInfo.UISprite_Image.spriteName = null;
			uiElements.defaultInfo.UILabel_SkillValue.setText("-");

			setGrade(0);
			setCardCount(false);
			setScreenType(ScreenType.None);
		}

		/// <summary>
		/// This state describes the card on display and is shared by show, updateScreen,
		/// setUpgradePrice and the upgrade button handler. The three upgradeConfirm strings feed
		/// Localization.Format when the player presses Upgrade.
		/// </summary>
		private int cardID = 0;
		private bool canUpgrade = false;
		private string upgradeConfirmKey = null;
		private string upgradeConfirmParam1 = null;
		private string upgradeConfirmParam2 = null;

		private void show(int cardID)
		{
			this.cardID = cardID;
			// Cleared before rendering so the previous card's price cannot be acted on; only
			// setUpgradePrice sets it back to true.
			canUpgrade = false;

			Show();
			updateScreen();
		}

		private void updateScreen()
		{
			if (!startCompleted)
				return;

			var table = OadCardTable.Get(cardID);
			if (table == null)
			{
				reset();
				return;
			}

			uiElements.defaultInfo.UILabel_Name.localize(table.unitCardName);
			uiElements.defaultInfo.UISprite_Image.spriteName = table.cardImage;

			// 보유 스킬 표시
			string[] skillTypeArray = null;
			// skillType holds skill keys separated by ';'. For example, "A;B" becomes the
			// localized texts of OAD.Unit.SkillType.A and OAD.Unit.SkillType.B joined by a comma,
			// while a null or empty value shows UI.Common.None.
			if (!string.IsNullOrEmpty(table.skillType))
			{
				skillTypeArray = table.skillType.Split(';');
			}

			if ((skillTypeArray == null) || (skillTypeArray.Length == 0))
			{
				uiElements.defaultInfo.UILabel_SkillValue.localize("UI.Common.None");
			}
			else
			{
				// The text is given as a function that rebuilds the joined string from the
				// captured array each time it is evaluated.
				uiElements.defaultInfo.UILabel_SkillValue.localizeFunc(() =>
				{
					var sb = new StringBuilder();
					skillTypeArray.ForEach(x =>
					{
						if (sb.Length > 0)
						{
							sb.Append(",");
						}
						sb.Append(Localization.Get(string.Format("OAD.Unit.SkillType.{0}", x)));
					});

					return sb.ToString();
				});
			}

			setGrade(table.starGrade);

			// An owned card shows its stored level. A next-level card count above zero means
			// another level exists and selects the Upgrade layout from level to level+1; zero or
			// less is treated as the maximum level.
			if (Singleton<DataManager>.Instance.oad.myInfo.hasCard(cardID))
			{
				var cardObject = Singleton<DataManager>.Instance.oad.myInfo.getOwnedCard(cardID);
				uiElements.defaultInfo.UILabel_Level.localize("Glossary.Common.Level", cardObject.level);

				var nextLevelCardCount = Singleton<DataManager>.Instance.oad.myInfo.getNextLevelCardCount(cardID);
				if (nextLevelCardCount > 0)
				{
					setCardCount(true, isMax: false, current: cardObject.count, max: nextLevelCardCount);
					setScreenType(ScreenType.Upgrade, table, cardObject.level, cardObject.level + 1);
				}
				else
				{
					setCardCount(true, isMax: true);
					setScreenType(ScreenType.UpgradeMax, table, cardObject.level);
				}
			}
			else
			{
				// A card the player does not own is presented as level 1, with the NotOwned layout
				// showing level-1 abilities and no next level.
				uiElements.defaultInfo.UILabel_Level.localize("Glossary.Common.Level", 1);
				setCardCount(false);
				setScreenType(ScreenType.NotOwned, table, 1);
			}
		}

		private void setGrade(int grade)
		{
			uiElements.defaultInfo.UISprite_Grade.spriteName = OADGlobals.getItemBackgroundSpriteNameByGrade(grade);
		}

		/// <summary>
		/// When the card is not owned, only the not-owned label shows. At maximum level the Max
		/// text shows and the bar is emptied. Otherwise current/max shows, with a progress bar
		/// while current is below max and the upgrade-ready marker once enough cards are held. For
		/// example, 3 and 5 give a 0.6 bar and "3/5", while 5 and 5 give an empty bar, the marker
		/// and "5/5".
		/// </summary>
		private void setCardCount(bool own, bool isMax = false, int current = 0, int max = 0)
		{
			if (own)
			{
				uiElements.defaultInfo.UILabel_NotOwned.gameObject.SetActive(false);
				uiElements.defaultInfo.GameObject_CardCount.SetActive(true);

				if (isMax)
				{
					uiElements.defaultInfo.GameObject_CountUpgrade.SetActive(false);
					uiElements.defaultInfo.GameObject_CountNormal.SetActive(false);
					uiElements.defaultInfo.UISprite_CountNormalBar.fillAmount = 0f;
					uiElements.defaultInfo.UILabel_CardCount.localize("UI.Common.Max");
				}
				else
				{
					if (current < max)
					{
						uiElements.defaultInfo.GameObject_CountUpgrade.SetActive(false);
						uiElements.defaultInfo.GameObject_CountNormal.SetActive(true);
						uiElements.defaultInfo.UISprite_CountNormalBar.fillAmount = (float)current / (float)max;
					}
					else
					{
						uiElements.defaultInfo.GameObject_CountUpgrade.SetActive(true);
						uiElements.defaultInfo.GameObject_CountNormal.SetActive(false);
						uiElements.defaultInfo.UISprite_CountNormalBar.fillAmount = 0f;
					}
					uiElements.defaultInfo.UILabel_CardCount.setText(string.Format("{0}/{1}", current, max));
				}
			}
			else
			{
				uiElements.defaultInfo.UILabel_NotOwned.gameObject.SetActive(true);
				uiElements.defaultInfo.GameObject_CardCount.SetActive(false);
				uiElements.defaultInfo.GameObject_CountUpgrade.SetActive(false);
				uiElements.defaultInfo.GameObject_CountNormal.SetActive(false);
				uiElements.defaultInfo.UISprite_CountNormalBar.fillAmount = 0f;
				// The cast selects the string overload of localize for the null key.
				uiElements.defaultInfo.UILabel_CardCount.localize((string)null);
			}
		}

		/// <summary>
		/// Each layout shows one ability panel and one extra-info panel, and None shows neither.
		/// NotOwned and UpgradeMax use the no-upgrade ability panel, while Upgrade uses the upgrade
		/// panel and also loads the price. None ignores the table and levels, which is why they
		/// default to null and zero.
		/// </summary>
		private void setScreenType(ScreenType type, OadCardTable oadCardTable = null, int levelCurrent = 0, int levelNext = 0)
		{
			switch (type)
			{
				case ScreenType.None:
					{
						uiElements.unitAbilityUpgradeNo.SetActive(false);
						uiElements.unitAbilityUpgradeYes.SetActive(false);
						uiElements.extraInfoNotOwned.GameObject_Root.SetActive(false);
						uiElements.extraInfoUpgrade.GameObject_Root.SetActive(false);
						uiElements.extraInfoUpgradeMax.GameObject_Root.SetActive(false);
					}
					break;
				case ScreenType.NotOwned:
					{
						uiElements.unitAbilityUpgradeNo.SetActive(true);
						uiElements.unitAbilityUpgradeYes.SetActive(false);
						uiElements.extraInfoNotOwned.GameObject_Root.SetActive(true);
						uiElements.extraInfoUpgrade.GameObject_Root.SetActive(false);
						uiElements.extraInfoUpgradeMax.GameObject_Root.SetActive(false);
						uiElements.unitAbilityUpgradeNo.setData(oadCardTable, levelCurrent, levelNext);
					}
					break;
				case ScreenType.Upgrade:
					{
						uiElements.unitAbilityUpgradeNo.SetActive(false);
						uiElements.unitAbilityUpgradeYes.SetActive(true);
						uiElements.extraInfoNotOwned.GameObject_Root.SetActive(false);
						uiElements.extraInfoUpgrade.GameObject_Root.SetActive(true);
						uiElements.extraInfoUpgradeMax.GameObject_Root.SetActive(false);
						uiElements.unitAbilityUpgradeYes.setData(oadCardTable, levelCurrent, levelNext);
						setUpgradePrice(oadCardTable, levelNext);
					}
					break;
				case ScreenType.UpgradeMax:
					{
						uiElements.unitAbilityUpgradeNo.SetActive(true);
						uiElements.unitAbilityUpgradeYes.SetActive(false);
						uiElements.extraInfoNotOwned.GameObject_Root.SetActive(false);
						uiElements.extraInfoUpgrade.GameObject_Root.SetActive(false);
						uiElements.extraInfoUpgradeMax.GameObject_Root.SetActive(true);
						uiElements.unitAbilityUpgradeNo.setData(oadCardTable, levelCurrent, levelNext);
					}
					break;
			}
		}

		/// <summary>
		/// Finds the OadCardUpgrade row whose groupID matches the card's and whose upgradeLevel is
		/// the target level, for example 3 when upgrading from 2. With no row it returns with
		/// canUpgrade false, so the upgrade button does nothing.
		/// </summary>
		private void setUpgradePrice(OadCardTable oadCardTable, int levelNext)
		{
			canUpgrade = false;

			var upgradeTable = OadCardUpgrade.Find(x => (x.groupID == oadCardTable.groupID) && (x.upgradeLevel == levelNext));
			if (upgradeTable == null)
			{
				return;
			}

			// paramType is stored as a number and cast to GameResourceType. paramNum is the price,
			// which currencyFormat formats for both the label and the confirm message's second
			// parameter; the first parameter is the resource's color string.
			var resourceType = (GameResourceType)upgradeTable.paramType;
			var paramNum = upgradeTable.paramNum;
			if (resourceType == GameResourceType.GAME_MONEY)
			{
				upgradeConfirmKey = "UI.OAD.UnitInfo.UpgradeConfirm.GameMoney";
				upgradeConfirmParam1 = UISetting.GetResourceColorString(GameResourceType.GAME_MONEY);
				upgradeConfirmParam2 = ZENMETORTextUtil.currencyFormat(paramNum);

				uiElements.extraInfoUpgrade.GameObject_GameMoney.SetActive(true);
				uiElements.extraInfoUpgrade.UILabel_GameMoney.text = ZENMETORTextUtil.currencyFormat(paramNum);
				uiElements.extraInfoUpgrade.GameObject_Cash.SetActive(false);
				uiElements.extraInfoUpgrade.UILabel_Cash.text = string.Empty;
				canUpgrade = true;
			}
			else if (resourceType == GameResourceType.CASH_MONEY)
			{
				upgradeConfirmKey = "UI.OAD.UnitInfo.UpgradeConfirm.Cash";
				upgradeConfirmParam1 = UISetting.GetResourceColorString(GameResourceType.CASH_MONEY);
				upgradeConfirmParam2 = ZENMETORTextUtil.currencyFormat(paramNum);

				uiElements.extraInfoUpgrade.GameObject_GameMoney.SetActive(false);
				uiElements.extraInfoUpgrade.UILabel_GameMoney.text = string.Empty;
				uiElements.extraInfoUpgrade.GameObject_Cash.SetActive(true);
				uiElements.extraInfoUpgrade.UILabel_Cash.text = ZENMETORTextUtil.currencyFormat(paramNum);
				canUpgrade = true;
			}
			else
			{
				upgradeConfirmKey = null;
				upgradeConfirmParam1 = null;
				upgradeConfirmParam2 = null;

				uiElements.extraInfoUpgrade.GameObject_GameMoney.SetActive(false);
				uiElements.extraInfoUpgrade.UILabel_GameMoney.text = string.Empty;
				uiElements.extraInfoUpgrade.GameObject_Cash.SetActive(false);
				uiElements.extraInfoUpgrade.UILabel_Cash.text = string.Empty;
			}
		}

		#endregion
	}
}
