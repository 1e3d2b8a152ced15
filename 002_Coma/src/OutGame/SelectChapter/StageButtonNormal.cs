/*
 * Normal stage button that adds exp-up and gold-up markers. After the base setup, it picks
 * background and highlight sprites from the stage's icon type and lock state.
 */
using UnityEngine;
using Coma.Utility;
using Coma.Data;
using Coma.OutGame.UILogicEvent;

namespace Coma.OutGame.SelectChapter
{
	public class StageButtonNormal : StageButton
	{
		[System.Serializable]
		public struct UIElements2
		{
			[Tooltip("스프라이트 이름.\n1. 일반 : 배경.\n2. 일반 : 강조 배경.\n3. 경험치 UP : 배경.\n4. 경험치 UP : 강조 배경.\n5. 골드 UP : 배경\n6. 골드 UP : 강조 배경\n7. 잠김")]
			public string[] spriteNames;

			[Tooltip("강조 표시")]
			public UISprite Sprite_highlight;

			[Tooltip("경험치 UP 표시")]
			public GameObject GameObject_UpExp;

			[Tooltip("텍스트 : 경험치 UP")]
			public UILabel Label_UpExp;

			[Tooltip("골드 UP 표시")]
			public GameObject GameObject_UpGold;

			[Tooltip("텍스트 : 골드 UP")]
			public UILabel Label_UpGold;
		}
		

		[Tooltip("UI 요소들")]
		public UIElements2 uiElements2;

		protected override void Awake()
		{
			base.Awake();
			// Label keys are built from the enum values, so they end in .2 for exp-up and .3 for
			// gold-up.
			ZENMETORTextUtil.localize(uiElements2.Label_UpExp, string.Format("UI.SelectChapter.StageIconType.{0}", (int)SelectChapterGlobals.StageIconModeType.ExpUp));
			ZENMETORTextUtil.localize(uiElements2.Label_UpGold, string.Format("UI.SelectChapter.StageIconType.{0}", (int)SelectChapterGlobals.StageIconModeType.GoldUp));
		}

		public override void setData(StageTable stageTable, bool canPlay, bool cleared)
		{
			base.setData(stageTable, canPlay, cleared);

			// At most one marker is shown, and any icon type other than exp-up or gold-up hides
			// both.
			if (stageTable.iconType == (int)SelectChapterGlobals.StageIconModeType.ExpUp) {
				uiElements2.GameObject_UpExp.SetActive(true);
				uiElements2.GameObject_UpGold.SetActive(false);
			}
			else if (stageTable.iconType == (int)SelectChapterGlobals.StageIconModeType.GoldUp) {
				uiElements2.GameObject_UpExp.SetActive(false);
				uiElements2.GameObject_UpGold.SetActive(true);
			}
			else {
				uiElements2.GameObject_UpExp.SetActive(false);
				uiElements2.GameObject_UpGold.SetActive(false);
			}
			// Playable stages take a sprite pair by icon type: entries 2 and 3 for exp-up, 4 and 5
			// for gold-up, 0 and 1 otherwise; the highlight stays only until the stage is cleared.
			if (canPlay) {
				if (stageTable.iconType == (int)SelectChapterGlobals.StageIconModeType.ExpUp) {
					uiElements.Sprite_BG.spriteName = uiElements2.spriteNames[2];
					uiElements2.Sprite_highlight.spriteName = uiElements2.spriteNames[3];
				}
				else if (stageTable.iconType == (int)SelectChapterGlobals.StageIconModeType.GoldUp) {
					uiElements.Sprite_BG.spriteName = uiElements2.spriteNames[4];
					uiElements2.Sprite_highlight.spriteName = uiElements2.spriteNames[5];
				}
				else {
					uiElements.Sprite_BG.spriteName = uiElements2.spriteNames[0];
					uiElements2.Sprite_highlight.spriteName = uiElements2.spriteNames[1];
				}
				uiElements2.Sprite_highlight.gameObject.SetActive(!cleared);
			}
			else {
				// Locked stages use entry 6 and hide the highlight, so spriteNames needs at least
				// seven entries.
				uiElements.Sprite_BG.spriteName = uiElements2.spriteNames[6];
				uiElements2.Sprite_highlight.gameObject.SetActive(false);
			}
		}
	}
}
