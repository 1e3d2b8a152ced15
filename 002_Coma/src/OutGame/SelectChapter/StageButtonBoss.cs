/*
 * Boss variant of the stage button that, after the base setup, also loads the stage's first boss
 * image.
 */
using UnityEngine;
using Coma.Utility;
using Coma.Data;
using Coma.OutGame.UILogicEvent;

namespace Coma.OutGame.SelectChapter
{
	public class StageButtonBoss : StageButton
	{
		[System.Serializable]
		public struct UIElements2
		{
			[Tooltip("보스 이미지")]
			public UITexture Texture_BossImage;
		}
		

		[Tooltip("UI 요소들")]
		public UIElements2 uiElements2;

		public override void setData(StageTable stageTable, bool canPlay, bool cleared)
		{
			base.setData(stageTable, canPlay, cleared);
			uiElements2.Texture_BossImage.mainTexture = ResourceManager.LoadPNG(stageTable.bossImage1);
			// Sets the shader parameter _EffectAmount on the boss texture's material: 0 for a
			// playable stage, 1 for a locked one.
			if (canPlay) {
				uiElements2.Texture_BossImage.material.SetFloat("_EffectAmount", 0);
			}
			else {
				uiElements2.Texture_BossImage.material.SetFloat("_EffectAmount", 1);
			}
		}
	}
}
