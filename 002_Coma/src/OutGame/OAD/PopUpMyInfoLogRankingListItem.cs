/*
 * Renders one ranking row. It shows the player's rank with one of four rank backgrounds, plus
 * level, name and combat power looked up by auid, and the score. A null record resets the row and
 * hides every background.
 */
using UnityEngine;

using System;

using Coma.Data;
using Coma.Game.GUI;
using Coma.UI.Component;
using Coma.OutGame.Friend;
using Coma.Utility;

using CommonDataClass;

namespace Coma.OutGame.OAD
{
    public class PopUpMyInfoLogRankingListItem : MonoBehaviour
    {
        [Serializable]
        public struct UIElements 
        {
            [Tooltip("텍스트 : 순위")]
            public UILabel UILabel_Ranking;
            /// <summary>
            /// The array order must match the rank: entries 0–2 for ranks 1–3, and entry 3 for
            /// every other rank.
            /// </summary>
            [Tooltip("텍스트 : 순위에 따른 배경. (1, 2, 3, 기타 총 4개)")]
            public GameObject[] GameObject_RankingBackground;
            [Tooltip("텍스트 : 레벨")]
            public UILabel UILabel_Level;
            [Tooltip("텍스트 : 이름")]
            public UILabel UILabel_Name;
            [Tooltip("텍스트 : 공격력 제목")]
            public UILabel UILabel_PowerTitle;
            [Tooltip("텍스트 : 공격력 값")]
            public UILabel UILabel_PowerValue;
            [Tooltip("텍스트 : 점수 값")]
            public UILabel UILabel_ScoreValue;
        }

        [Tooltip("UI 요소들")]
        public UIElements uiElements;

        void Awake()
        {
            // The combat power caption is fixed, so it is localized once here and not on every
            // SetData.
            uiElements.UILabel_PowerTitle.localize("Glossary.CombatPower");
        }

        void Reset() 
        {
            uiElements.UILabel_Ranking.text = "-";
            
            uiElements.UILabel_Level.setText("-");
            uiElements.UILabel_Name.text = "-";
            uiElements.UILabel_PowerValue.text = "-";

            uiElements.UILabel_ScoreValue.setText("-");

            // Passing -1 matches no array index, so every background is hidden.
            setVisibleRankingBG(-1);
        }

        public void SetData(OadRakingInfo data) 
        {
            if (data == null)
            {
                Reset();
                return;
            }

            DC_SIMPLE_ACCOUNT target = FriendGlobals.getSimpleAccount(data.auid);
            // If the account can't be found, level, name and power show "-". The score and rank
            // still come from the ranking record.
            if (target == null) 
            {
                uiElements.UILabel_Level.setText("-");
                uiElements.UILabel_Name.text = "-";
                uiElements.UILabel_PowerValue.text = "-";
            }
            else 
            {
                uiElements.UILabel_Level.localize("Glossary.Common.Level", SBBUIUtil.getLevelFromSimpleAccount(target));
                uiElements.UILabel_Name.text = target.name;
                uiElements.UILabel_PowerValue.text = target.cbt_pow.currencyFormat();
            }
            uiElements.UILabel_ScoreValue.localize("UI.OAD.Common.Score", data.elo.currencyFormat());

            // The rank shown is looked up again from the history by auid, not read from the record
            // passed in.
            int actualRanking = Singleton<DataManager>.Instance.oad.history.getActualRanking(data.auid);
            uiElements.UILabel_Ranking.text = actualRanking.ToString();

            // rank -1 -> 배경index 0. visibleIndex range : 0~3
            int visibleIndex = actualRanking - 1;
            // Any rank outside 1–4 uses the shared background 3. Rank 1 → 0, rank 3 → 2, rank 4 →
            // 3, rank 9 → 3, rank 0 → 3.
            if (visibleIndex < 0 || visibleIndex > 3) 
                visibleIndex = 3;
            setVisibleRankingBG(visibleIndex);
        }

        private void setVisibleRankingBG(int visibleIndex) 
        {
            // Turns on at most one background, the one at visibleIndex, and turns off all the
            // others.
            for (int i = 0, count = uiElements.GameObject_RankingBackground.Length; i < count; i++) 
            {
                uiElements.GameObject_RankingBackground[i].SetActive(i == visibleIndex);
            }
        }
    }
}
