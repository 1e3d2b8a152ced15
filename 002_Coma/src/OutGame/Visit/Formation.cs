/*
 * Shows a team formation in a popup. Three master icons come from the given account's team slots,
 * and six chessman markers are moved onto board slots chosen by the visited player's ranking war
 * formation.
 */
using UnityEngine;

using Coma.Data;
using Coma.OutGame.ArenaRank;

namespace Coma.OutGame.Visit
{
	/// <summary>
	/// 자기 자신의 정보를 보여주는 편성 팝업.
	/// </summary>
	public class Formation : PopupBase
	{
		/// <summary>
		/// UI 요소들
		/// </summary>
		[Tooltip("UI 요소들")]
		public UIElements uiElements;

		#region override

		protected override void Awake()
		{
			base.Awake();

			EventDelegate.Set(uiElements.closeButton.onClick, () => Close());
		}
		#endregion

		#region public method

		/// <summary>
		/// chessman needs at least six entries because the loop places indices 0 to 5, though only
		/// the first three get icons.
		/// </summary>
		public void show(DC_VISIT_ACCOUNT visitInfo, CommonDataClass.DC_ACCOUNT_INFO accountInfo)
		{
			Show();

			setMasterIcon(uiElements.chessman[0], accountInfo.team_slot1);
			setMasterIcon(uiElements.chessman[1], accountInfo.team_slot2);
			setMasterIcon(uiElements.chessman[2], accountInfo.team_slot3);

            // index 0 ~ 5
			var formation = visitInfo.rankingWarInfo.formation;
            for (var i = 0; i < 6; i++)
            {
				// Formation IDs run from 1 to 6, so marker i is placed by ID i + 1.
				var idx = ArenaRankGlobals.getSlotIndexByFormationID(formation, (ArenaRankGlobals.FormationID)(i + 1));
                uiElements.chessman[i].transform.position = uiElements.slots[idx].position;
            }
		}

		#endregion

		#region private method

		/// <summary>
		/// An unknown master ID clears the sprite. Otherwise the sprite name is the file-name part
		/// of the master's icon path.
		/// </summary>
		private void setMasterIcon(Transform t, int masterID)
		{
			Master m = Master.Get(masterID);

			if (m == null)
			{
				t.SetChildSpriteName("texture", string.Empty);
			}
			else
			{
				t.SetChildSpriteName("texture", System.IO.Path.GetFileName(m.icon));
			}
		}
		#endregion

		#region UI_Data_structure

		[System.Serializable]
		public struct UIElements
		{
			/// <summary>
			/// 모험가(캐릭터) 타겟 array
			/// </summary>
            public Transform[] chessman;

            public Transform[] slots;

			/// <summary>
			/// 팝업 닫기 버튼
			/// </summary>
			public UIButton closeButton;
		}
		#endregion
	}
}
