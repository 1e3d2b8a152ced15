/*
 * Shows the player's own entry for the selected ranking type. Rank and score come from the MyData
 * cached in ContentRankingGlobals, while the nickname, level and three team icons come from the
 * local account info in DataManager. Awake localizes the title once and clears the panel.
 * ContentRanking calls setData when own data exists and reset otherwise.
 */
using CommonDataClass;
using Coma.Data;
using Coma.UI;
using Coma.Utility;
using System.IO;
using UnityEngine;

namespace Coma.OutGame.ContentRanking
{
    /// <summary> 컨텐츠 내 순위 </summary>
    public class MyRanking : MonoBehaviour
    {
        /// <summary> UI 요소들 </summary>
        [Tooltip("UI 요소들")] public UIElements uiElements;

        #region Classes, Enum

        /// <summary> UI 요소들 </summary>
        [System.Serializable]
        public struct UIElements
        {
            [Tooltip("텍스트 : 순위 제목")] public UILabel Label_RankingTitle;
            [Tooltip("텍스트 : 순위 값")] public UILabel Label_RankingValue;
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

        private void Awake()
        {
            // Localizing
            ZENMETORTextUtil.localize(uiElements.Label_RankingTitle, "UI.ContentRanking.MyRank");

            // Cleared at wake so the panel stays empty until the first reply arrives.
            reset();
        }

        /// <summary>
        /// The title label is not cleared here, because it was set once in Awake.
        /// </summary>
        public void reset()
        {
            ZENMETORTextUtil.localize(uiElements.Label_RankingValue, null);
            uiElements.Label_Nickname.text = string.Empty;
            ZENMETORTextUtil.localize(uiElements.Label_Level, null);
            ZENMETORTextUtil.localize(uiElements.Label_ScoreTitle, null);
            uiElements.Label_ScoreValue.text = string.Empty;

            uiElements.Texture1.spriteName = string.Empty;
            uiElements.Texture2.spriteName = string.Empty;
            uiElements.Texture3.spriteName = string.Empty;
        }


        /// <summary> 나의 순위 정보 설정 </summary>
        public void setData(ContentRankingGlobals.ContentRankingType selectedRankingType)
        {
            //받은 데이터가 없을때(소유한 데이터가 없을때)
            string rankingText = string.Empty;

            if (ContentRankingGlobals.hasMyData(selectedRankingType))
            {
                // The stored rank is zero-based, so 0 is shown as "1". Without own data the text
                // stays empty.
                rankingText = (ContentRankingGlobals.getMyData(selectedRankingType).ranking + 1).ToString();
            }

            //로컬라이징 사용하기위해 서버에서 받아온값 +1
            ZENMETORTextUtil.localize(uiElements.Label_RankingValue, "UI.ArenaRank.Ranking", rankingText);

            // Nickname and level come from the local account, not from the ranking reply.
            uiElements.Label_Nickname.text = Singleton<DataManager>.Instance.accountInfo.n_name;
            ZENMETORTextUtil.localize(uiElements.Label_Level, "Glossary.Common.Level", Singleton<DataManager>.Instance.accountInfo.lv);
            ZENMETORTextUtil.localize(uiElements.Label_ScoreTitle, string.Format("UI.ContentRanking.Type.{0}", selectedRankingType.ToString()));


            //받은 데이터가 없을때(소유한 데이터가 없을때)
            string scoreText = string.Empty;

            // The score uses the same own data as the rank and stays empty without it.
            if (ContentRankingGlobals.hasMyData(selectedRankingType))
            {
                scoreText = ZENMETORTextUtil.currencyFormat(ContentRankingGlobals.getMyData(selectedRankingType).score);
            }

            uiElements.Label_ScoreValue.text = scoreText;

            // Each team slot holds a master id, and 0 means the slot is empty.
            setTexture(0, Singleton<DataManager>.Instance.accountInfo.team_slot1, uiElements.Texture1);
            setTexture(1, Singleton<DataManager>.Instance.accountInfo.team_slot2, uiElements.Texture2);
            setTexture(2, Singleton<DataManager>.Instance.accountInfo.team_slot3, uiElements.Texture3);
        }

        /// <summary>
        /// Takes the master id directly, while ListItem first parses its id from the account data.
        /// </summary>
        private void setTexture(int index, int masterSID, UISprite uiTexture)
        {
            // A zero id, or an id with no master, leaves the icon blank. Otherwise the file name
            // of the master's icon path becomes the sprite name.
            if (masterSID != 0)
            {
                Master master = Master.Get(masterSID);

                if (master != null)
                {
                    uiTexture.spriteName = Path.GetFileName(master.icon);
                    return;
                }
            }

            uiTexture.spriteName = string.Empty;
        }

        #endregion
    }
}
