/*
 * Fills one row of the arena ranking list from the user data at a given index. The row shows the
 * grade badge and label, the rank as a sprite or as text, the name, level, combat power and master
 * icons. SetData(-1), or an index with no user data, empties the row through Reset, which also
 * sets the stored user ID and ranking to zero. The battle button reads those two stored values
 * when clicked, so each SetData call changes what a later click sends. A row for the player's own
 * account switches to the own background and shows the formation button instead of the battle
 * button.
 */
using System;
using UnityEngine;
using Coma.Utility;
using Coma.Data;

using System.IO;

namespace Coma.OutGame.ArenaRank {
    public class UserListItem : MonoBehaviour {

        //
        // Inspector variables
        // 
        [Tooltip("등급 이미지")] public UISprite __UI_Sprite_Grade;
        /// <summary>
        /// setGrade picks an entry here with the 1-based grade minus one.
        /// </summary>
        [Tooltip("등급 이미지 스프라이트 이름 (아래 순서 대로)\n1. 브론즈\n2. 실버\n3. 골드\n4. 플래티넘\n5. 다이아몬드")] public string[] __UI_GradeSpriteName;
        /// <summary>
        /// Awake localizes the first five, and setGrade leaves only the matching one active.
        /// </summary>
        [Tooltip("등급 텍스트 (아래 순서 대로)\n1. 브론즈\n2. 실버\n3. 골드\n4. 플래티넘\n5. 다이아몬드")] public UILabel[] __UI_Label_Grade;

        [Tooltip("순위 이미지")] public UISprite __UI_Sprite_Ranking;
        /// <summary>
        /// setRanking picks an entry with ranking minus one for ranks 1 to 3.
        /// </summary>
        [Tooltip("순위 이미지 스프라이트 이름 (아래 순서 대로)\n1. 1위\n2. 2위\n3. 3위")] public string[] __UI_RankingSpriteName;
        [Tooltip("순위 텍스트 (4위부터 10위까지)")] public UILabel __UI_Label_Ranking4_10;
        [Tooltip("순위 텍스트 (11위 이하)")] public UILabel __UI_Label_Ranking11;

        [Tooltip("텍스트 : 이름")] public UILabel __UI_Label_Name;
        [Tooltip("텍스트 : 레벨")] public UILabel __UI_Label_Level;
        [Tooltip("텍스트 : 전투력 제목")] public UILabel __UI_Label_CombatPowerTitle;
        [Tooltip("텍스트 : 전투력 값")] public UILabel __UI_Label_CombatPowerValue;

        [Tooltip("마스터 텍스처")] public UISprite[] __UI_Texture_Master;

        [Tooltip("방문 버튼")] public UIButton __UI_Button_Visit;
        [Tooltip("대전 버튼")] public UIButton __UI_Button_Battle;
        [Tooltip("진형 버튼")] public UIButton __UI_Button_BattleFormation;

        [Tooltip("배경 : 다른 유저")] public GameObject __UI_GameObject_BackgroundOther;
        [Tooltip("배경 : 자기 자신")] public GameObject __UI_GameObject_BackgroundMe;
        

        //
        // Private Variables
        //
        long targetUserID;
        /// <summary>
        /// Sent along with targetUserID to StartArenaRank when the battle button is clicked.
        /// </summary>
        long targetUserRanking;


        //
        // Mono Behaviour
        //
        void Awake() {
            // Reads exactly five grade labels, the same count setGrade uses.
            for (int i = 0; i < 5; ++i) {
                ZENMETORTextUtil.localize(__UI_Label_Grade[i], string.Format("UI.ArenaRank.Grade{0}", i + 1));
            }
            ZENMETORTextUtil.localize(__UI_Label_CombatPowerTitle, "Glossary.CombatPower");


            // 방문 버튼 설정
            __UI_Button_Visit.gameObject.SetActive(false);
            EventDelegate.Set(__UI_Button_Visit.onClick, delegate() {
                SceneBase.ShowMessage("방문!", MessageBox.Type.OK, null);
            });

            ZENMETORTextUtil.localizeButton(__UI_Button_Battle, "UI.ArenaRank.Button.Battle");
            EventDelegate.Set(__UI_Button_Battle.onClick, delegate() {
                // Uses whatever SetData last stored, so a reused row sends the user it shows at
                // the moment of the click.
                ArenaRankGlobals.StartArenaRank(targetUserID, targetUserRanking);
            });

            ZENMETORTextUtil.localizeButton(__UI_Button_BattleFormation, "UI.ArenaRank.Button.Setting");
            EventDelegate.Set(__UI_Button_BattleFormation.onClick, delegate() {
                EventManager.Send(new UILogicEvent.ArenaRank_FormationOpen(), false);   // 딜레이 보낼 필요 없음
            });
        }


        //
        // Functions
        // 
        // 리셋
        void Reset() {
            // Unity also calls a method named Reset in the editor when the component is reset.
            // Rank 0 makes setRanking show the no-ranking text.
            setGlobalRanking(0);
            resetUserInfo();
        }

        // 자기 항목이 뜰 수 도 있으니 이 기능 만들었음.
        void resetUserInfo() {
            // The formation button is not touched here; only SetData sets it.
            targetUserID = 0;
            targetUserRanking = 0;
            __UI_Label_Name.text = string.Empty;
            ZENMETORTextUtil.localize(__UI_Label_Level, null);
            __UI_Label_CombatPowerValue.text = string.Empty;
            for (int i = 0, icnt = __UI_Texture_Master.Length; i < icnt; ++i) {
                __UI_Texture_Master[i].spriteName = string.Empty;
            }

            __UI_GameObject_BackgroundOther.SetActive(true);
            __UI_GameObject_BackgroundMe.SetActive(false);
            __UI_Button_Battle.gameObject.SetActive(false);
        }

        /// <summary>
        /// An index of -1 asks for an empty row.
        /// </summary>
        public void SetData(int index) {
            // 비우기
            if (index == -1) {
                Reset();
                return;
            }

            // 전역에 완벽히 가져오면, VScrollViewer에서 호출하는 이 부분 코드의 외모가 더욱 날씬할텐데 말이지예.
            ArenaRankUser userData = ArenaRankGlobals.getUserDataAt(index);

            // 비우기
            if (userData == null) {
                Reset();
                return;
            }

            var simpleAccount = userData.simpleAccount;
            
            // 유저 정보 설정
            targetUserID = simpleAccount.owner_uid;
            // The ranking is both kept for the battle button and drawn by setGlobalRanking.
            targetUserRanking = userData.ranking;
            setGlobalRanking(userData.ranking);
            __UI_Label_Name.text = UIURLLabel.MakeVisitAccountText(simpleAccount.owner_uid, simpleAccount.name);
            ZENMETORTextUtil.localize(__UI_Label_Level, "Glossary.Common.Level", SBBUIUtil.getLevelFromSimpleAccount(simpleAccount));
            __UI_Label_CombatPowerValue.text = ZENMETORTextUtil.currencyFormat(simpleAccount.cbt_pow);

            // 마스터는, 공통 유틸리티 함수 이용
            for (int i = 0, icnt = __UI_Texture_Master.Length; i < icnt; ++i) {
                __UI_Texture_Master[i].spriteName = string.Empty;
                // Each slot gets a new SimpleChar, and its sprite is cleared first, so a failed
                // parse or unknown master leaves the icon blank instead of showing an earlier
                // user's master.
                SimpleChar sc;
		        sc = new SimpleChar();
                if (SBBUIUtil.tryParseSimpleCharFromSimpleAccount(simpleAccount, i, ref sc)) {
                    // Only the file name part of the icon path becomes the sprite name, so
                    // "a/b/icon" gives "icon".
                    var masterData = Master.Get(sc.sid);
                    if (masterData != null) {
                        // 아틀라스 추가 이후부터는 한번에 처리 불가능!
                        __UI_Texture_Master[i].spriteName = Path.GetFileName(masterData.icon);
                    }
                }
            }

            // 자기 자신인지 확인
            if (simpleAccount.owner_uid == DataManager.Instance.accountInfo.uid) {
                // 배경 끄고, 켜고
                __UI_GameObject_BackgroundOther.SetActive(false);
                // The player's own row never shows the battle button.
                __UI_GameObject_BackgroundMe.SetActive(true);
                // 버튼 끄고, 켜고
                __UI_Button_BattleFormation.gameObject.SetActive(true);
                __UI_Button_Battle.gameObject.SetActive(false);
            } else {
                // 배경 끄고, 켜고
                __UI_GameObject_BackgroundOther.SetActive(true);
                __UI_GameObject_BackgroundMe.SetActive(false);
                // 버튼 켜고, 끄고
                __UI_Button_BattleFormation.gameObject.SetActive(false);
                // For other users the battle button follows possibleToBattle.
                __UI_Button_Battle.gameObject.SetActive(userData.possibleToBattle);
            }
        }

        // 계급, 순위 설정
        void setGlobalRanking(long rank) {
            // The grade comes from the rank through ArenaRankGlobals, and the rank display is then
            // set from the same value.
            setGrade(ArenaRankGlobals.getGradeByRank(rank));
            setRanking(rank);
        }

        // 등급 설정 
        void setGrade(int grade) {
            // Turns the 1-based grade into an array index: grade 3 uses the third sprite name and
            // label. Grades such as 0 or 6 fall outside, clear the sprite and hide every label.
            grade--;

            if (grade < 0 || grade >= 5) {
                __UI_Sprite_Grade.spriteName = null;
            } else {
                __UI_Sprite_Grade.spriteName = __UI_GradeSpriteName[grade];
            }

            for (int i = 0; i < 5; ++i) {
                __UI_Label_Grade[i].gameObject.SetActive(i == grade);
            }
        }

        // 글로벌 순위 설정
        void setRanking(long ranking) {
            // All three rank displays are cleared and hidden first, so only the branch below makes
            // one visible.
            __UI_Sprite_Ranking.spriteName = null;
            __UI_Sprite_Ranking.gameObject.SetActive(false);
            ZENMETORTextUtil.localize(__UI_Label_Ranking4_10, null);
            __UI_Label_Ranking4_10.gameObject.SetActive(false);
            ZENMETORTextUtil.localize(__UI_Label_Ranking11, null);
            __UI_Label_Ranking11.gameObject.SetActive(false);

            // Rank 2 uses sprite name index 1, rank 7 the 4-10 label, and rank 25 the 11+ label
            // with its number. Zero or a negative rank puts the no-ranking text in the 11+ label.
            if (ranking <= 0) {
                ZENMETORTextUtil.localize(__UI_Label_Ranking11, "UI.ArenaRank.NoRanking");
                __UI_Label_Ranking11.gameObject.SetActive(true);
            } else if (ranking <= 3) {
                __UI_Sprite_Ranking.spriteName = __UI_RankingSpriteName[ranking - 1];
                __UI_Sprite_Ranking.gameObject.SetActive(true);
            } else if (ranking <= 10) {
                ZENMETORTextUtil.localize(__UI_Label_Ranking4_10, "UI.ArenaRank.Ranking", ranking);
                __UI_Label_Ranking4_10.gameObject.SetActive(true);
            } else {
                ZENMETORTextUtil.localize(__UI_Label_Ranking11, "UI.ArenaRank.Ranking", ranking);
                __UI_Label_Ranking11.gameObject.SetActive(true);
            }
        }
    }
}
