using System;
using System.Collections.Generic;
using System.IO;
using CommonDataClass;
using Coma.Data;
using Coma.UI.Component;
using Coma.Utility;
using UnityEngine;

namespace Coma.OutGame
{
	/// <summary>
	/// Lists the account's masters to put one in a slot. The slot's current master is marked, a
	/// master placed in another slot can't be picked, and picking one closes the popup and hands it
	/// to the caller.
	/// </summary>
	public class SelectMasterPopup : PopupBase
	{
		public enum MasterSelectType
		{
			Default,
			MultiPlay,
			WarriorPerform,
		}

		public SBBUIScrollView scrollView;

		private List<DC_CHAR> masters;
		private IList<int> placedMasters;
		private int currentMaster;
		private Action<SelectMasterItemData> onSelect;

		public void Open(MasterSelectType type, IList<int> placedMasters, Action<SelectMasterItemData> onSelect, int currentMaster)
		{
			this.masters = DataManager.Instance.masters;
			this.placedMasters = placedMasters;
			this.currentMaster = currentMaster;
			this.onSelect = onSelect;

			Show();
			scrollView.onInitializeItem = OnInitializeItem;
			scrollView.SetDataCount(masters.Count);
		}

		private void OnInitializeItem(GameObject go, int index)
		{
			DC_CHAR dcChar = masters[index];
			Master master = Master.Get(dcChar.sid);
			bool placed = dcChar.sid != currentMaster && placedMasters != null && placedMasters.Contains(dcChar.sid);

			setMasterProps(go.transform, dcChar, master);
			go.transform.SetChildActive("selected", dcChar.sid == currentMaster, false);
			go.transform.SetChildActive("placed", placed, false);

			UIButton button = go.GetComponent<UIButton>();
			button.isEnabled = !placed;
			EventDelegate.Set(button.onClick, () =>
			{
				Close();
				onSelect(new SelectMasterItemData(dcChar, master));
			});
		}

		/// <summary>
		/// The master's portrait, name, level, grade and transcendence on the root's children.
		/// </summary>
		public static void setMasterProps(Transform root, DC_CHAR dcMaster, Master master)
		{
			root.SetChildSpriteName("portrait", Path.GetFileName(master.icon), false);
			ZENMETORTextUtil.localizeChildNoError(root, "name", master.name);
			ZENMETORTextUtil.localizeChildNoError(root, "level", "Glossary.Common.Level", dcMaster.lv);
			ZENMETORTextUtil.setTranscendenceLevel(root.FindComponent<UILabel>("transcendence", false), dcMaster.tc_lv);
			GradeStars grade = root.FindComponent<GradeStars>("grade", false);
			if (grade != null)
			{
				grade.Value = dcMaster.star_grade;
			}
		}
	}
}
