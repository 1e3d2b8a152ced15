/*
 * Renders one row of the player's offense log: win or lose marker, opponent level and name, finish
 * time, and score change. A null record puts every field back to the "-" placeholder. An opponent
 * who can't be found by auid still gets the time, result and score filled in.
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
    public class PopUpMyInfoLogOffenseListItem : MonoBehaviour
    {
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
            [Tooltip("텍스트 : 종료 시각")]
            public UILabel UILabel_Time;
            [Tooltip("텍스트 : 획득 점수")]
            public UILabel UILabel_Score;
        }

        [Tooltip("UI 요소들")]
        public UIElements uiElements;

        void Awake()
        {
            // The win and lose captions are localized once here, so SetData only has to switch
            // which marker object is shown.
            uiElements.UILabel_Win.localize("UI.ArenaRank.MyInfo.Win");
            uiElements.UILabel_Lose.localize("UI.ArenaRank.MyInfo.Lose");
        }

        /// <summary>
        /// Placeholder state used when the row has no record: both markers hidden and every text
        /// set to "-".
        /// </summary>
        void Reset() 
        {
            uiElements.GameObject_Win.SetActive(false);
            uiElements.GameObject_Lose.SetActive(false);
            uiElements.UILabel_Level.setText("-");
            uiElements.UILabel_Name.text = "-";
            uiElements.UILabel_Time.setText("-");
            uiElements.UILabel_Score.text = "-";
        }

        public void SetData(DC_ACCOUNT_OAD_LOG data) 
        {
            if (data == null)
            {
                Reset();
                return;
            }

            DC_SIMPLE_ACCOUNT target = FriendGlobals.getSimpleAccount(data.auid);
            // If no simple account comes back for the auid, level and name fall back to "-", but
            // the rest of the row is still filled from the log record.
            if (target == null) 
            {
                uiElements.UILabel_Level.setText("-");
                uiElements.UILabel_Name.text = "-";
            }
            else 
            {
                uiElements.UILabel_Level.localize("Glossary.Common.Level", SBBUIUtil.getLevelFromSimpleAccount(target));
                uiElements.UILabel_Name.text = target.name;
            }
            // regDate is converted from UTC to the account's local time before the label formats
            // it.
            uiElements.UILabel_Time.setDateTimeFormat(Singleton<Coma.Network.NetworkManager>.Instance.ConvertUTCTimeToAccountLocalTime(data.regDate));

            // Only a resultCode of exactly 1 shows the win marker. Every other value, 0 or any
            // other code, shows the lose marker.
            if (data.resultCode == 1) 
            {
                uiElements.GameObject_Win.SetActive(true);
                uiElements.GameObject_Lose.SetActive(false);
            }
            else 
            {
                uiElements.GameObject_Win.SetActive(false);
                uiElements.GameObject_Lose.SetActive(true);
            }

            // A negative delta already carries its own minus sign, so it is printed as is. Zero
            // and positive deltas get a "+" added: -12 shows "-12", 0 shows "+0", 15 shows "+15".
            if (data.eloDelta < 0) 
            {
                uiElements.UILabel_Score.text = ( data.eloDelta ).ToString();
            }
            else 
            {
                uiElements.UILabel_Score.text = string.Format("+{0}", data.eloDelta );
            }
        }
    }
}
