/*
 * Displays one stage row of the Road of Test stage list. setData fills the row's texts, stage
 * image and lock marker, and keeps the stage ID and the param01 difficulty for later checks. A
 * null row resets it to a blank item. Clicking the row stores its stage in
 * RoadOfTestGlobals.uiData, which sends RoadOfTest_SelectStage. Every item listens for that event
 * and shows its selection marker only while its stage ID equals the selected one.
 */
using UnityEngine;
using Coma.UI.Component;
using Coma.Utility;
using Coma.Data;
using Coma.OutGame.UILogicEvent;

namespace Coma.OutGame.RoadOfTest
{
	public class ListItem : MonoBehaviour
	{
		[Tooltip("UI 요소들")]
		public UIElements uiElements;

		private int stageID = 0;
		private int difficulty = 0;

		/// <summary>
		/// Write-only: it toggles the marker object directly, so it holds no state of its own.
		/// </summary>
		public bool selected 
		{ 
			set
			{
				uiElements.GameObject_Selection.SetActive(value);
			}
		}

		[System.Serializable]
		public struct UIElements
		{
			[Tooltip("텍스트 : 이름")]
			public UILabel Label_Name;
			[Tooltip("텍스트 : 난이도 표시(아래 순서대로)\n1. 쉬움\n2. 보통\n3. 어려움\n4. 지옥")]
			public UILabel[] Label_Difficulty;
			[Tooltip("텍스트 : 추천 레벨")]
			public UILabel Label_RecommendedLevel;
			[Tooltip("스테이지 이미지")]
			public UITexture Texture_Stage;
			[Tooltip("선택 표시")]
			public GameObject GameObject_Selection;
			[Tooltip("잠김 표시")]
			public GameObject GameObject_Locked;
			[Tooltip("선택 버튼")]
			public UIButton Button_Select;
		}

		private void Awake()
		{
			// EventDelegate.Set replaces the onClick list instead of appending, so the row has
			// exactly one click handler.
			EventDelegate.Set(uiElements.Button_Select.onClick, delegate()
			{
				// A stageID of 0 marks a blank row, whether reset or given null data, so clicking
				// it does nothing; clicks on a locked difficulty are ignored too.
				if (this.stageID > 0 && false == RoadOfTestGlobals.uiData.isLockedDifficulty(this.difficulty))
				{
					RoadOfTestGlobals.uiData.setSelectedStageID(this.stageID);
				}
			});

			// The row starts blank; its real data arrives later through setData from the scroll
			// view.
			reset();
			updateScreen();

			EventManager.Add<RoadOfTest_SelectStage>(OnSelectStage);
		}

		private void OnDestroy()
		{
			EventManager.Remove(this);
		}

		private void updateScreen()
		{
			// Only the row whose stageID equals uiData.selectedStageID shows the marker.
			selected = (stageID == RoadOfTestGlobals.uiData.selectedStageID);
		}

		private void reset()
		{
			stageID = 0;

			ZENMETORTextUtil.localize(uiElements.Label_Name, null);
			foreach(var v in uiElements.Label_Difficulty)
			{
				ZENMETORTextUtil.localize(v, null);
			}
			ZENMETORTextUtil.localize(uiElements.Label_RecommendedLevel, null);
			uiElements.Texture_Stage.mainTexture = null;
			uiElements.GameObject_Locked.SetActive(false);

			selected = false;
		}

		public void setData(ExtraGameModeStage data)
		{
			if(data == null)
			{
				reset();
				return;
			}

			stageID = data.ID;
			// param01 drives the lock checks, while param02 picks which difficulty label is shown
			// below.
			difficulty = data.param01;

			// UILabel_Name
			ZENMETORTextUtil.localize(uiElements.Label_Name, data.modeStageTitle);

			// Label_Difficulty
			for(int i = 0; i < uiElements.Label_Difficulty.Length; ++i)
			{
				// Labels are matched 1-based: with param02 = 3 only Label_Difficulty[2] gets
				// "UI.RoadOfTest.Stage.Difficulty.3" and the rest are cleared; a param02 outside
				// 1..Length leaves all of them blank.
				if(i + 1 == data.param02)
				{
					ZENMETORTextUtil.localize(uiElements.Label_Difficulty[i], string.Format("UI.RoadOfTest.Stage.Difficulty.{0}", data.param02));
				}
				else
				{
					ZENMETORTextUtil.localize(uiElements.Label_Difficulty[i], null);
				}
			}

			// Label_RecommendedLevel
			ZENMETORTextUtil.localize(uiElements.Label_RecommendedLevel, "UI.AbyssNest.RecommendedLevel", data.recommendLevel);
			// Texture_Stage
			uiElements.Texture_Stage.mainTexture = ResourceManager.LoadPNG(data.selectStageImage);
			// GameObject_Locked
			uiElements.GameObject_Locked.SetActive(RoadOfTestGlobals.uiData.isLockedDifficulty(data.param01));
			
			// Needed because the stage ID just changed, so a reused row must re-check its marker.
			updateScreen();
		}

		private void OnSelectStage(RoadOfTest_SelectStage e)
		{
			updateScreen();
		}
	}
}
