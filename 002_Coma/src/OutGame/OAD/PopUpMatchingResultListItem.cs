/*
 * Shows one row of the matching result's placed-card list. setData chooses between the OAD card
 * sprite and the generic image sprite, then fills the grade background, level label and star
 * display; a null row resets it to placeholders.
 */
using CommonDataClass;
using Coma.Network;
using Coma.Utility;
using System;
using UnityEngine;

namespace Coma.OutGame.OAD
{
    /// <summary>
    /// <see cref="PopUpMatchingResult.UIElements.ScrollView_CardList"/> 의 Prefab.
    /// </summary>
    public class PopUpMatchingResultListItem : ZENMETORContainerBase
    {
        /// <summary>
        /// Widgets of one list row, assigned in the Inspector.
        /// </summary>
        [Serializable]
        public struct UIElements
        {
            [Tooltip("UISprite : OAD 카드")]
            public UISprite UISprite_OADCard;

            [Tooltip("UISprite : 그 외")]
            public UISprite UISprite_Image;

            [Tooltip("등급 표시")]
            public UISprite UISprite_Grade;

            [Tooltip("텍스트 : 레벨")]
            public UILabel UILabel_Level;
            
            [Tooltip("별 등급 표시")]
            public GradeStars gradeStars;
        }

        [Tooltip("UI 요소들")]
        public UIElements uiElements;

        private void Start()
        {
            // Card sprite names from ListData refer to the shared OAD card atlas, which is bound
            // to the sprite here.
            this.uiElements.UISprite_OADCard.atlas = OADGlobals.UIAtlas_OADCard;
        }

        private void reset()
        {
            // Clears both sprites and the grade background and shows "-" for the level; the star
            // display is left as it was.
            this.uiElements.UISprite_OADCard.spriteName = null;
            this.uiElements.UISprite_Image.spriteName = null;
            this.uiElements.UISprite_Grade.spriteName = null;
            ZENMETORTextUtil.setText(this.uiElements.UILabel_Level, "-");
        }

        public void setData(PopUpMatchingResult.ListData data)
        {
            if (data == null)
            {
                this.reset();
                return;
            }

            // The OAD card sprite takes precedence. Otherwise the generic image is used, and with
            // neither name both sprites are cleared, so at most one of them shows.
            if (!string.IsNullOrEmpty(data.oadCardSpriteName))
            {
                this.uiElements.UISprite_OADCard.spriteName = data.oadCardSpriteName;
                this.uiElements.UISprite_Image.spriteName = null;
            }
            else if (!string.IsNullOrEmpty(data.spriteName))
            {
                this.uiElements.UISprite_OADCard.spriteName = null;
                this.uiElements.UISprite_Image.spriteName = data.spriteName;
            }
            else
            {
                this.uiElements.UISprite_OADCard.spriteName = null;
                this.uiElements.UISprite_Image.spriteName = null;
            }

            // The grade background always comes from data.grade, which is 0 for master rows.
            this.uiElements.UISprite_Grade.spriteName
                = OADGlobals.getItemBackgroundSpriteNameByGrade(data.grade);
            ZENMETORTextUtil.localize(this.uiElements.UILabel_Level, "Glossary.Common.Level", data.level);
            // Stars are driven by starCurrent and starMax, which stay 0 for monster and tower
            // rows.
            this.uiElements.gradeStars.Value = data.starCurrent;
            this.uiElements.gradeStars.MaxValue = data.starMax;
        }
    }
}
