/*
 * Popup listing the five arena grades. The open event only shows it; Start fills in the texts
 * once. Each grade's description depends on its data row: an absolute rank threshold, a
 * top-percent threshold, or empty when no row exists for that grade.
 */
using UnityEngine;
using Coma.Utility;

namespace Coma.OutGame.ArenaRank
{
	public class GradeInfo : PopupBase
	{
		[Tooltip("제목")] public UILabel __UI_Label_Title;
		[Tooltip("등급 이름 텍스트 (아래 순서 대로)\n1. 브론즈\n2. 실버\n3. 골드\n4. 플래티넘\n5. 다이아몬드")] public UILabel[] __UI_Label_GradeName;
		[Tooltip("등급 설명 텍스트 (아래 순서 대로)\n1. 브론즈\n2. 실버\n3. 골드\n4. 플래티넘\n5. 다이아몬드")] public UILabel[] __UI_Label_GradeInfo;
		[Tooltip("설명 1")] public UILabel __UI_Label_Info1;
		[Tooltip("설명 2")] public UILabel __UI_Label_Info2;
		[Tooltip("확인 버튼")] public UIButton __UI_Button_OK;
        
		
		public override void Initialize(bool isAdditiveUI = false)
		{
			EventManager.Add<UILogicEvent.ArenaRank_GradeInfoOpen>(OnGradeInfoOpen);

            // Activating once and hiding again prepares the object before the first open event.
            gameObject.SetActive(true);
			gameObject.SetActive(false);
		}

		protected override void Start()
		{
			base.Start();

			ZENMETORTextUtil.localize(__UI_Label_Title, "UI.ArenaRank.GradeInfo.Title");
			ZENMETORTextUtil.localize(__UI_Label_Info1, "UI.ArenaRank.GradeInfo.Info1");
			ZENMETORTextUtil.localize(__UI_Label_Info2, "UI.ArenaRank.GradeInfo.Info2");

			for (int i = 0; i < 5; ++i)
			{
				ZENMETORTextUtil.localize(__UI_Label_GradeName[i], string.Format("UI.ArenaRank.Grade{0}", i + 1));
				
				// Grades are numbered 1 to 5, matching label index i plus one.
				Data.ArenaRankGrade data = Data.ArenaRankGrade.Find(x => x.grade == i + 1);
				if (data == null)
				{
					ZENMETORTextUtil.localize(__UI_Label_GradeInfo[i], null);
				}
				else if (data.rankStandard == 1)
				{
					// A rankStandard of 1 means the grade is described by the lowest rank that
					// still reaches it.
					ZENMETORTextUtil.localize(__UI_Label_GradeInfo[i], "UI.ArenaRank.GradeInfoAbsolute", ArenaRankGlobals.getLowestRankByGrade(i + 1));
				}
				else
				{
					// Otherwise the fraction is shown as a whole percent, e.g. 0.15 becomes "15".
					ZENMETORTextUtil.localize(__UI_Label_GradeInfo[i], "UI.ArenaRank.GradeInfoPercent", (data.highRankPerMax * 100).ToString("0"));
				}
			}

			EventDelegate.Add(__UI_Button_OK.onClick, () => { Close(); });
		}

		private void OnGradeInfoOpen(UILogicEvent.ArenaRank_GradeInfoOpen e)
		{
			Show();
		}
	}
}
