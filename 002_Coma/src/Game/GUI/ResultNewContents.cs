/*
 * A popup that lists the extra game modes a stage clear unlocks. CheckNewContents keeps the
 * ExtraGameMode rows whose clearStageID matches and whose minLevel the account meets, activates
 * the popup only when at least one matches, and fills the grid slots in order. While active it
 * closes itself on a back navigation.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Coma.Data;
using Coma.OutGame;
using Coma.OutGame.Event;
using Coma.Utility;

namespace Coma.Game.GUI {

	public class ResultNewContents : PopupBase {

		public UIGrid grid;

		protected override void Awake() {
			base.Awake();
			EventManager.Add<UIHistoryManagerBeforeGoBack>(OnUIHistoryManagerBeforeGoBack);
		}

		public void CheckNewContents(int stageID) {
			int lv = DataManager.Instance.accountInfo.lv;
			List<ExtraGameMode> llist = new List<ExtraGameMode>();
			for (int i=0; i < ExtraGameMode.table.Count; i++) {
				ExtraGameMode content = ExtraGameMode.table[i];
				if (content.clearStageID == stageID && lv >= content.minLevel) {
					llist.Add(content);
				}
			}

			if (llist.Count > 0) {
				gameObject.SetActive(true);
				// Matches beyond the slot count are not shown, and unused slots are hidden.
				List<Transform> tlist = grid.GetChildList();
				for (int i=0; i < tlist.Count; i++) {
					if (i < llist.Count) {
						tlist[i].gameObject.SetActive(true);
						tlist[i].localize("Label",                  llist[i].modeTitle);
						tlist[i].SetChildNGUITexture("Icon", string.Format("UI/Common/GameMode/{0}", llist[i].modeAtlas));
					} else {
						tlist[i].gameObject.SetActive(false);
					}
				}
			}
		}

		private void OnUIHistoryManagerBeforeGoBack(UIHistoryManagerBeforeGoBack e) {
			if (gameObject.activeInHierarchy) {
				// Setting the flag keeps the history manager from doing its default back step, so
				// only this popup closes.
				DataManager.Instance.uiHistoryManager.preventDefaultGoBackBehavior = true;
				Close();
			}
		}
	}
}
