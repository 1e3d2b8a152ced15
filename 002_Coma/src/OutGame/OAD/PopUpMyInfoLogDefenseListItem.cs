/*
 * Shows one entry of the defense log: the opponent's level, name and combat power from the friend
 * cache, the end time converted to account-local time, a win or lose marker, and the score change
 * with an explicit sign. A null entry resets the row to placeholders.
 */
using Coma.Data;
using Coma.Network;
using Coma.OutGame.Friend;
using Coma.Utility;
using CommonDataClass;
using System;
using UnityEngine;

namespace Coma.OutGame.OAD
{
    /// <summary>
    /// <see cref="PopUpMyInfoLogDefense.UIElements.ScrollView"/> 의 Prefab.
    /// </summary>
    public class PopUpMyInfoLogDefenseListItem : MonoBehaviour
    {
        /// <summary>
        /// Widgets of one defense log row, assigned in the Inspector; the win and lose objects are
        /// toggled so that only one of them is active.
        /// </summary>
        [Serializable]
        public struct UIElements
        {
            [Tooltip("승리 표시")]
            public GameObject GameObject_Win;

            [Tooltip("승리 텍스트")]
            public UILabel UILabel_Win;

            [Tooltip("패배 표시")]
            public GameObject GameObject_Lose;

            [Tooltip("패배 텍스트")]
            public UILabel UILabel_Lose;

            [Tooltip("텍스트 : 레벨")]
            public UILabel UILabel_Level;

            [Tooltip("텍스트 : 이름")]
            public UILabel UILabel_Name;

            [Tooltip("텍스트 : 공격력 제목")]
            public UILabel UILabel_PowerTitle;

            [Tooltip("텍스트 : 공격력 값")]
            public UILabel UILabel_PowerValue;

            [Tooltip("텍스트 : 종료 시각")]
            public UILabel UILabel_Time;

            [Tooltip("텍스트 : 획득 점수")]
            public UILabel UILabel_Score;
        }

        // ------------------------------------------------------------
        #region Inspector

        #region Struct

        #endregion

        #region Variable

        [Tooltip("UI 요소들")]
        public UIElements uiElements;

        #endregion

        #endregion
        // ------------------------------------------------------------

        // ------------------------------------------------------------
        #region Implement Unity

        private void Awake()
        {
            // The fixed labels are localized once in Awake, which runs before any SetData call on
            // an active row.
            ZENMETORTextUtil.localize(this.uiElements.UILabel_PowerTitle, "Glossary.CombatPower");
            ZENMETORTextUtil.localize(this.uiElements.UILabel_Win, "UI.ArenaRank.MyInfo.Win");
            ZENMETORTextUtil.localize(this.uiElements.UILabel_Lose, "UI.ArenaRank.MyInfo.Lose");
        }

        /// <summary>
        /// Unity also calls a MonoBehaviour method named Reset in the editor when the component is
        /// added or reset. Here it is also called by SetData to show placeholders and hide both
        /// result markers.
        /// </summary>
        private void Reset()
        {
            this.uiElements.GameObject_Win.SetActive(false);
            this.uiElements.GameObject_Lose.SetActive(false);
            ZENMETORTextUtil.setText(this.uiElements.UILabel_Level, "-");
            this.uiElements.UILabel_Name.text = "-";
            this.uiElements.UILabel_PowerValue.text = "-";
            ZENMETORTextUtil.setText(this.uiElements.UILabel_Time, "-");
            this.uiElements.UILabel_Score.text = "-";
        }

        #endregion
        // ------------------------------------------------------------

        // ------------------------------------------------------------
        #region Receive Events

        public void SetData(DC_ACCOUNT_OAD_LOG data)
        {
            if (data == null)
            {
                this.Reset();
                return;
            }

            // The opponent is looked up by the log's auid. When the friend cache has no entry, the
            // level, name and power show "-" while the rest of the row is still filled.
            DC_SIMPLE_ACCOUNT simpleAccount = FriendGlobals.getSimpleAccount(data.auid);
            if (simpleAccount == null)
            {
                ZENMETORTextUtil.setText(this.uiElements.UILabel_Level, "-");
                this.uiElements.UILabel_Name.text = "-";
                this.uiElements.UILabel_PowerValue.text = "-";
            }
            else
            {
                ZENMETORTextUtil.localize(this.uiElements.UILabel_Level,
                    "Glossary.Common.Level",
                    SBBUIUtil.getLevelFromSimpleAccount(simpleAccount));
                this.uiElements.UILabel_Name.text = simpleAccount.name;
                // Combat power is formatted as currency.
                this.uiElements.UILabel_PowerValue.text = ZENMETORTextUtil.currencyFormat(simpleAccount.cbt_pow);
            }

            // regDate is stored in UTC and shown in the account's local time.
            ZENMETORTextUtil.setDateTimeFormat(this.uiElements.UILabel_Time,
                Singleton<NetworkManager>.Instance.ConvertUTCTimeToAccountLocalTime(data.regDate));

            // resultCode 3 shows the win marker; every other code shows the lose marker.
            if (data.resultCode == 3)
            {
                this.uiElements.GameObject_Win.SetActive(true);
                this.uiElements.GameObject_Lose.SetActive(false);
            }
            else
            {
                this.uiElements.GameObject_Win.SetActive(false);
                this.uiElements.GameObject_Lose.SetActive(true);
            }

            // A negative change already carries its minus sign; zero and positive get "+", so -12
            // shows "-12", 0 shows "+0" and 15 shows "+15".
            if (data.eloDelta < 0)
            {
                this.uiElements.UILabel_Score.text = data.eloDelta.ToString();
            }
            else
            {
                this.uiElements.UILabel_Score.text = string.Format("+{0}", data.eloDelta);
            }
        }

        #endregion
        // ------------------------------------------------------------
    }
}
