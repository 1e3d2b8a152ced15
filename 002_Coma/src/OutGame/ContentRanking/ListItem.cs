/*
 * Fills one row of the ranking list: rank text, a background sprite picked by rank, nickname,
 * level, a score chosen by ranking type, and up to three character icons. ContentRanking's row
 * callback calls setData with a one-based rank for real rows and reset for index -1.
 */
using CommonDataClass;
using Coma.Data;
using Coma.UI;
using Coma.Utility;
using System.IO;
using UnityEngine;

namespace Coma.OutGame.ContentRanking
{
    /// <summary> 컨텐츠 순위 아이템 </summary>
    public class ListItem : MonoBehaviour
    {
        /// <summary> UI 요소들 </summary>
        [Tooltip("UI 요소들")] public UIElements uiElements;

        #region Classes, Enum

        /// <summary> UI 요소들 </summary>
        [System.Serializable]
        public struct UIElements
        {
            [Tooltip("텍스트 : 순위")] public UILabel Label_Ranking;
            [Tooltip("순위 배경")] public UISprite Sprite_RankingBG;
            /// <summary>
            /// setData indexes this array from 0 to 3, so it needs at least four names.
            /// </summary>
            [Tooltip("순위 배경 스프라이트 이름 (아래 순서 대로 4개)(1. 1위\n2. 2위\n3. 3위\n4. 4위 이하)")] public string[] RankingBGSpriteName;
            [Tooltip("텍스트 : 닉네임")] public UILabel Label_Nickname;
            [Tooltip("텍스트 : 레벨")] public UILabel Label_Level;
            [Tooltip("텍스트 : 점수 제목")] public UILabel Label_ScoreTitle;
            [Tooltip("텍스트 : 점수 값")] public UILabel Label_ScoreValue;
            [Tooltip("텍스처 1")] public UISprite Texture1;
            [Tooltip("텍스처 2")] public UISprite Texture2;
            [Tooltip("텍스처 3")] public UISprite Texture3;
        }
        #endregion


        #region Methods

        /// <summary>
        /// Clears every label and icon so a row with no rank shows nothing left over from earlier
        /// data.
        /// </summary>
        public void reset()
        {
            ZENMETORTextUtil.localize(uiElements.Label_Ranking, null);
            uiElements.Label_Nickname.text = string.Empty;
            ZENMETORTextUtil.localize(uiElements.Label_Level, null);
            ZENMETORTextUtil.localize(uiElements.Label_ScoreTitle, null);
            uiElements.Label_ScoreValue.text = string.Empty;

            uiElements.Sprite_RankingBG.spriteName = null;
            uiElements.Texture1.spriteName = string.Empty;
            uiElements.Texture2.spriteName = string.Empty;
            uiElements.Texture3.spriteName = string.Empty;
        }


        /// <summary> 순위 정보 설정 </summary>
        public void setData(int ranking, DC_SIMPLE_ACCOUNT data, ContentRankingGlobals.ContentRankingType selectedRankingType)
        {
            ZENMETORTextUtil.localize(uiElements.Label_Ranking, "UI.ArenaRank.Ranking", ranking);

            // Ranks 1 to 3 get their own background, and everything else uses the fourth. For
            // example, rank 2 gives index 1, while rank 7, or any rank below 1, gives index 3.
            int rankingBGSIndex = 3;
            if (ranking >= 1 && ranking <= 3)
            {
                rankingBGSIndex = ranking - 1;
            }

            uiElements.Sprite_RankingBG.spriteName = uiElements.RankingBGSpriteName[rankingBGSIndex];
            // The nickname is built from both the owner uid and the name.
            uiElements.Label_Nickname.text = UIURLLabel.MakeVisitAccountText(data.owner_uid, data.name);
            ZENMETORTextUtil.localize(uiElements.Label_Level, "Glossary.Common.Level", SBBUIUtil.getLevelFromSimpleAccount(data));
            ZENMETORTextUtil.localize(uiElements.Label_ScoreTitle, string.Format("UI.ContentRanking.Type.{0}", selectedRankingType.ToString()));

            string scoreText = string.Empty;

            // Each ranking type shows a different account field as the score. With None, none of
            // the branches matches and the score stays empty.
            if (selectedRankingType == ContentRankingGlobals.ContentRankingType.CombatPower)
            {
                scoreText = ZENMETORTextUtil.currencyFormat(data.cbt_pow);
            }
            else if (selectedRankingType == ContentRankingGlobals.ContentRankingType.TotalLevel)
            {
                scoreText = ZENMETORTextUtil.currencyFormat(data.tcl);
            }
            else if (selectedRankingType == ContentRankingGlobals.ContentRankingType.Adventure)
            {
                scoreText = ZENMETORTextUtil.currencyFormat(data.tss);
            }

            uiElements.Label_ScoreValue.text = scoreText;

            // Slots 0 to 2 map to the three icon sprites in order.
            setTexture(0, data, uiElements.Texture1);
            setTexture(1, data, uiElements.Texture2);
            setTexture(2, data, uiElements.Texture3);
        }

        private void setTexture(int index, DC_SIMPLE_ACCOUNT data, UISprite uiTexture)
        {
            SimpleChar simpleChar = new SimpleChar();

            // An icon is shown only when slot parsing succeeds and the character id is nonzero.
            if (SBBUIUtil.tryParseSimpleCharFromSimpleAccount(data, index, ref simpleChar) &&(simpleChar.sid != 0))
            {
                Master master = Master.Get(simpleChar.sid);

                if (master != null)
                {
                    // Only the file name part of the icon path is used, for example
                    // "chars/hero01.png" gives "hero01.png".
                    uiTexture.spriteName = Path.GetFileName(master.icon);
                    return;
                }
            }

            // A failed parse, a zero id or an unknown master all leave the slot blank.
            uiTexture.spriteName = string.Empty;
        }

        #endregion
    }
}
