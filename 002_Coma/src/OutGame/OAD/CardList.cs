/*
 * Shows the side panel that lists placeable cards while a map area is being edited, split into
 * master, monster and tower tabs. Initialize records the shown x position and subscribes to
 * editing start and end, so the panel slides in or out to match the map manager's editing mode.
 * Start builds one TabContent per configured tab, wires OK and Cancel to endAreaEditing, and
 * subscribes to placement and account events. Those events rebuild every tab's sorted list, which
 * each scroll view then reads row by row. The rebuilds happen only after Start has run and while
 * the panel is shown.
 */
using Coma.Data;
using Coma.OutGame.UILogicEvent;
using Coma.UI.Component;
using Coma.Utility;
using System.Collections.Generic;
using UnityEngine;

namespace Coma.OutGame.OAD
{
	public class CardList : ZENMETORContainerBase
	{
		[System.Serializable]
		public struct UIElements
		{
			[Tooltip("텍스트 : 제목")]
			public UILabel UILabel_Title;

			[Tooltip("탭 데이터 (3개\n1. 마스터\n2. 몬스터\n3. 타워)")]
			public UITabContent[] Array_UITabContent;

			[Tooltip("버튼 : 확인")]
			public UIButton UIButton_OK;

			[Tooltip("버튼 : 취소")]
			public UIButton UIButton_Cancel;

			/// <summary>
			/// Offset added to origX to get the hidden position. For example, with origX 100 and
			/// hideMoveX 400 the panel slides to local x 500 when hidden.
			/// </summary>
			[Tooltip("UI 숨길때 이동할 x 위치값")]
			public float hideMoveX;
		}

		[System.Serializable]
		public struct UITabContent
		{
			[Tooltip("배치 타입")]
			public PlacementType placementType;

			[Tooltip("탭 버튼")]
			public UIButton TabButton;

			[Tooltip("Content Root")]
			public GameObject GameObject_ContentRoot;

			[Tooltip("ScrollView")]
			public SBBUIScrollView ScrollView;
		}

		[Tooltip("UI 요소들")]
		public UIElements uiElements;

		/// <summary>
		/// Local x captured in Initialize before show moves anything. show uses it both as the
		/// shown position and as the base of the hidden position.
		/// </summary>
		private float origX;

		/// <summary>
		/// Stays null until Start fills it, which is why updateAllContents and updateScreen check
		/// startCompleted before iterating it.
		/// </summary>
		private List<TabContent> tabContentList;
		/// <summary>
		/// Starts at the enum's default value, so the first tab shown is the entry whose
		/// placementType equals that default. Only selectTab changes it.
		/// </summary>
		private PlacementType selectedPlacementType;
		/// <summary>
		/// Set at the end of Start. Until then updateScreen and updateAllContents return early, and
		/// updateByMapEditingMode positions the panel without a tween.
		/// </summary>
		private bool startCompleted;
		/// <summary>
		/// Holds the last value passed to show. While it is false, updateScreen skips rebuilding,
		/// so events received while the panel is hidden cost nothing.
		/// </summary>
		private bool actualVisible;

		/// <summary>
		/// Holds one tab's button, content root and scroll view. Each subclass supplies its own
		/// list source, sort order and item binding through updateScreen and onInitializeItem.
		/// </summary>
		abstract class TabContent
		{
			protected PlacementType placementType;
			protected UIButton tabButton;
			protected GameObject root;
			protected SBBUIScrollView scrollView;

			public void init(PlacementType tabType, UIButton tabButton, GameObject root, SBBUIScrollView scrollView, string labelKey, System.Action<PlacementType> callback)
			{
				placementType = tabType;
				this.tabButton = tabButton;
				this.root = root;
				this.scrollView = scrollView;

				ZENMETORTextUtil.localizeButton(tabButton, labelKey);

				// The click callback receives this tab's own type, which lets CardList route every
				// tab to the same selectTab.
				EventDelegate.Set(tabButton.onClick, () =>
				{
					callback(tabType);
				});

				// The scroll view calls back for each row it needs to show, so row contents always
				// come from the subclass's current dataProvider.
				scrollView.onInitializeItem = onInitializeItem;
			}

			public abstract void updateScreen();
			protected abstract void onInitializeItem(GameObject go, int index);

			/// <summary>
			/// Only the matching tab has its toggle forced on and its root shown. The other tabs
			/// only have their roots hidden, and their toggles are left as they are.
			/// </summary>
			public void setSelectedPlacementType(PlacementType placementType)
			{
				if (this.placementType == placementType)
				{
					this.tabButton.GetComponent<UIToggle>().value = true;
					this.root.SetActive(true);
				}
				else
				{
					this.root.SetActive(false);
				}
			}
		}

		class TabContentMaster : TabContent
		{
			private List<CommonDataClass.DC_CHAR> dataProvider;

			public override void updateScreen()
			{
				// Info 표시를 하면 실제로 사용중 정보와 다른 정보가 표시될 수 있기 때문에, updateScreen 시에 이미 데이터 provider를 만들고, 이후 onInitializeItem은 provider 기준으로만 사용되도록 한다
				dataProvider = Singleton<DataManager>.Instance.masters.Clone();
				// Order: masters not in use first, then higher level, then higher star grade, then
				// ascending sid. For example, A (sid 5, lv 10, 3 stars, unused), C (sid 7, lv 10,
				// 4 stars, unused) and B (sid 3, lv 20, used) sort as C, A, B.
				dataProvider.Sort((x, y) =>
				{
					bool xUsed = Singleton<DataManager>.Instance.oad.mapManager.isUsedMaster(x.sid);
					bool yUsed = Singleton<DataManager>.Instance.oad.mapManager.isUsedMaster(y.sid);

					// 사용중인 마스터를 오른쪽으로
					if (xUsed && !yUsed)
						return 1;
					if (!xUsed && yUsed)
						return -1;

					// 레벨 오름내림차순
					if (x.lv > y.lv)
						return -1;
					if (x.lv < y.lv)
						return 1;

					// 등급 오름내림차순
					if (x.star_grade > y.star_grade)
						return -1;
					if (x.star_grade < y.star_grade)
						return 1;

					// 나머지는 ID 오름차순
					return x.sid.CompareTo(y.sid);
				});

				// The count is set after sorting, so the row indexes the scroll view passes back
				// map straight onto the sorted list.
				scrollView.SetDataCount(dataProvider.Count);
			}

			protected override void onInitializeItem(GameObject go, int index)
			{
				// Index -1 clears the row. Any other index is read from the snapshot built in
				// updateScreen, never from live data.
				if (-1 == index)
				{
					go.GetComponent<CardListItemMaster>().SetData(-1, null);
				}
				else
				{
					go.GetComponent<CardListItemMaster>().SetData(index, dataProvider[index]);
				}
			}
		}

		class TabContentMonster : TabContent
		{
			private List<OadCardTable> dataProvider;

			public override void updateScreen()
			{
				// Info 표시를 하면 실제로 사용중 정보와 다른 정보가 표시될 수 있기 때문에, updateScreen 시에 이미 데이터 provider를 만들고, 이후 onInitializeItem은 provider 기준으로만 사용되도록 한다
				dataProvider = OadCardTable.FindAll(x => !x.type.ToUpper().Equals("T"));
				// Order: owned cards first, then cards not in use before cards in use, then higher
				// starGrade, then ascending sort. For example, an owned in-use 5-star card comes
				// after an owned unused 3-star card, but before any card that is not owned.
				dataProvider.Sort((x, y) =>
				{
					// 보유 카드를 앞으로
					bool xOwn = Singleton<DataManager>.Instance.oad.myInfo.hasCard(x.ID);
					bool yOwn = Singleton<DataManager>.Instance.oad.myInfo.hasCard(y.ID);
					if (xOwn && !yOwn)
						return -1;
					if (!xOwn && yOwn)
						return 1;

					// 사용중인 카드를 뒤로
					bool xUsed = Singleton<DataManager>.Instance.oad.mapManager.isUsedMonster(x.ID);
					bool yUsed = Singleton<DataManager>.Instance.oad.mapManager.isUsedMonster(y.ID);
					if (xUsed && !yUsed)
						return 1;
					if (!xUsed && yUsed)
						return -1;

					// 등급 오름내림차순
					if (x.starGrade > y.starGrade)
						return -1;
					if (x.starGrade < y.starGrade)
						return 1;

					// sort 오름차순
					return x.sort.CompareTo(y.sort);
				});

				scrollView.SetDataCount(dataProvider.Count);
			}

			protected override void onInitializeItem(GameObject go, int index)
			{
				if (-1 == index)
				{
					go.GetComponent<CardListItemMonster>().SetData(-1, null);
				}
				else
				{
					go.GetComponent<CardListItemMonster>().SetData(index, dataProvider[index]);
				}
			}
		}

		class TabContentTower : TabContent
		{
			private List<OadCardTable> dataProvider;

			public override void updateScreen()
			{
				// Info 표시를 하면 실제로 사용중 정보와 다른 정보가 표시될 수 있기 때문에, updateScreen 시에 이미 데이터 provider를 만들고, 이후 onInitializeItem은 provider 기준으로만 사용되도록 한다
				dataProvider = OadCardTable.FindAll(x => x.type.ToUpper().Equals("T"));
				// This sort works like the monster sort without the in-use key: owned first, then
				// higher starGrade, then ascending sort.
				dataProvider.Sort((x, y) =>
				{
					// 보유 카드를 앞으로
					bool xOwn = Singleton<DataManager>.Instance.oad.myInfo.hasCard(x.ID);
					bool yOwn = Singleton<DataManager>.Instance.oad.myInfo.hasCard(y.ID);
					if (xOwn && !yOwn)
						return -1;
					if (!xOwn && yOwn)
						return 1;

					// 등급 오름내림차순
					if (x.starGrade > y.starGrade)
						return -1;
					if (x.starGrade < y.starGrade)
						return 1;

					// sort 오름차순
					return x.sort.CompareTo(y.sort);
				});

				scrollView.SetDataCount(dataProvider.Count);
			}

			protected override void onInitializeItem(GameObject go, int index)
			{
				if (-1 == index)
				{
					go.GetComponent<CardListItemTower>().SetData(-1, null);
				}
				else
				{
					go.GetComponent<CardListItemTower>().SetData(index, dataProvider[index]);
				}
			}
		}

		public override void Initialize(bool isAdditiveUI = false)
		{
			// This is captured before updateByMapEditingMode can move the panel, so it records the
			// shown position.
			origX = this.transform.localPosition.x;

            // Both start and end re-read areaEditingMode rather than assuming it, so either event
            // leaves the panel matching the map manager's state.
            EventManager.Add<OAD_MapAreaEditingStart>(e => updateByMapEditingMode());
            EventManager.Add<OAD_MapAreaEditingEnd>(e => updateByMapEditingMode());

			gameObject.SetActive(true);
			// If Start has not run yet, startCompleted is false, so the panel snaps to its
			// position instead of tweening.
			updateByMapEditingMode();
		}

		private void Start()
		{
			ZENMETORTextUtil.localizeButton(uiElements.UIButton_OK, "UI.Common.Ok");
			EventDelegate.Set(uiElements.UIButton_OK.onClick, () =>
			{
				// OK passes true and Cancel passes false to endAreaEditing.
				Singleton<DataManager>.Instance.oad.mapManager.endAreaEditing(true);
			});

			ZENMETORTextUtil.localizeButton(uiElements.UIButton_Cancel, "UI.Common.Cancel");
			EventDelegate.Set(uiElements.UIButton_Cancel.onClick, () =>
			{
				Singleton<DataManager>.Instance.oad.mapManager.endAreaEditing(false);
			});

			tabContentList = new List<TabContent>();
			// Expects Array_UITabContent to hold at least three entries. An entry whose
			// placementType matches none of the three cases gets no TabContent and is left out of
			// the list.
			for (int i = 0; i < 3; ++i)
			{
				TabContent tabContent = null;
				CommonDataClass.OadMapObjectType type = CommonDataClass.OadMapObjectType.Master;
				switch (uiElements.Array_UITabContent[i].placementType)
				{
					case PlacementType.Master:
						tabContent = new TabContentMaster();
						type = CommonDataClass.OadMapObjectType.Master;
						break;
					case PlacementType.Monster:
						tabContent = new TabContentMonster();
						type = CommonDataClass.OadMapObjectType.Monster;
						break;
					case PlacementType.Tower:
						tabContent = new TabContentTower();
						type = CommonDataClass.OadMapObjectType.Tower;
						break;
				}

				if (null != tabContent)
				{
					// The label key uses the integer value of the map object type, giving
					// "UI.OAD.MapObject." followed by that number.
					tabContent.init(uiElements.Array_UITabContent[i].placementType, uiElements.Array_UITabContent[i].TabButton, uiElements.Array_UITabContent[i].GameObject_ContentRoot, uiElements.Array_UITabContent[i].ScrollView, string.Format("UI.OAD.MapObject.{0}", (int)type), tabType =>
					{
						selectTab(tabType);
					});
					tabContentList.Add(tabContent);
				}
			}

			// These events rebuild every tab, but updateScreen skips the rebuild while the panel
			// is hidden or before Start finishes.
			EventManager.Add<OAD_CardPlacementChanged>(e => updateScreen());
			EventManager.Add<OAD_CardPlacementStart>(e => updateScreen());
			EventManager.Add<OAD_CardPlacementEnd>(e => updateScreen());
			EventManager.Add<OAD_MyInfoUpdated>(e => updateScreen());

			// This must be set before updateAllContents, which returns early while startCompleted
			// is false.
			startCompleted = true;

			updateTab();
			updateAllContents();
		}

		private void selectTab(PlacementType placementType)
		{
			// Clicking the tab that is already selected changes nothing.
			if (placementType == selectedPlacementType)
				return;

			selectedPlacementType = placementType;
			this.updateTab();
		}

		private void updateTab()
		{
			for (int i = 0, iend = tabContentList.Count; i < iend; ++i)
				tabContentList[i].setSelectedPlacementType(selectedPlacementType);
		}

		private void updateScreen()
		{
			if (!startCompleted || !actualVisible)
				return;

			// 상단 라벨
			ZENMETORTextUtil.localize(uiElements.UILabel_Title, "UI.OAD.Placement.Title", Singleton<DataManager>.Instance.oad.mapManager.editAreaIndex + 1);

			updateAllContents();
		}

		private void updateAllContents()
		{
			if (!startCompleted)
				return;

			tabContentList.ForEach(x => x.updateScreen());
		}

		private void updateByMapEditingMode()
		{
			bool areaEditingMode = Singleton<DataManager>.Instance.oad.mapManager.areaEditingMode;
			show(areaEditingMode, startCompleted);

			// The contents are refreshed only on entering editing mode. show has already set
			// actualVisible to true, so updateScreen does not return early here.
			if (areaEditingMode)
				updateScreen();
		}

		private void show(bool visible, bool useTween = true)
		{
			actualVisible = visible;

			float moveX = 0;
			float time = 0;
			iTween.EaseType easeType = iTween.EaseType.linear;
			// Showing uses the map manager's zoom-in time and ease, and hiding uses its zoom-out
			// ones, so the panel moves in step with the map zoom.
			if (visible)
			{
				moveX = origX;
				time = OADGlobals.mapManager.zoomInTime;
				easeType = OADGlobals.mapManager.zoomInEaseType;
			}
			else
			{
				moveX = origX + uiElements.hideMoveX;
				time = OADGlobals.mapManager.zoomOutTime;
				easeType = OADGlobals.mapManager.zoomOutEaseType;
			}

			// Either way only local x changes: the tween eases to moveX, while the else branch
			// sets it at once and keeps y and z.
			if (useTween)
			{
				iTween.MoveTo(gameObject, iTween.Hash(
					"x", moveX,

					"islocal", true,
					"time", time,
					"easetype", easeType
				));
			}
			else
			{
				var pos = this.transform.localPosition;
				pos.x = moveX;
				this.transform.localPosition = pos;
			}
		}
	}
}
