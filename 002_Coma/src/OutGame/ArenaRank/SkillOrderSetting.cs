using System;
using UnityEngine;
using System.Collections.Generic;
using Coma.Utility;
using Coma.Data;

namespace Coma.OutGame.ArenaRank {
    public class SkillOrderSetting : ZENMETORContainerBase {
        [Serializable] public struct UIElements {
            [Tooltip("제목")] public UILabel Label_Title;
            [Tooltip("스킬 슬롯 (3개)")] public SkillSlot[] Array_SkillSlot;
            [Tooltip("저장 버튼")] public UIButton Button_Save;
            [Tooltip("초기화 버튼")] public UIButton Button_Reset;
            [Tooltip("툴팁 루트")] public GameObject ToolTip_Root;
            [Tooltip("툴팁 스킬 이름")] public UILabel ToolTip_Name;
            [Tooltip("툴팁 잠김 설명")] public UILabel ToolTip_Lock;
            [Tooltip("툴팁 스킬 설명")] public UILabel ToolTip_Description;
        }

        //
        // Inspector Variables
        //
        [Tooltip("UI 요소들")] public UIElements uiElements;

        //
        // Private Variables
        // 
        List<Vector3> positionList;
        /// <summary>
        /// -1 means no slot selected; otherwise it holds a slot's display index (0..2), matched
        /// against SkillSlot.index rather than the array position.
        /// </summary>
        int selectedSlotIndex = -1;


        //
        // Mono Behaviour
        //
        public override void Initialize(bool isAdditiveUI = false) {
            // 마스터 변경 처리
            EventManager.Add<UILogicEvent.ArenaRank_SkillOrder_SelectedMasterChanged>((e) => {
                // 표시될 마스터가 바뀌었으므로, 화면 대갈아엎기
                updateScreen();
            });

            // 스킬 순서 바뀜 처리
            EventManager.Add<UILogicEvent.ArenaRank_SkillOrder_SkillSlotOrderChanged>((e) => {
                // 숨겨져 있을 수도 있으니까, 바로 처리 (스킬 슬롯 원래 위치로 돌려놔 -_-;;)
                if (ArenaRankGlobals.arenaRankUIManager.uiSettingMode == ArenaRankGlobals.UISettingMode.SkillOrder) {
                    // Tween이 눈에 띄도록, Tween 설정 (-_-;)
                    updateSkillSlotPosition(true);
                }
            });

            // 한 번도 실행되지 않았다면 Awake가 실행되지 않았음. 넣어줌.
            gameObject.SetActive(true);
            // Toggling active on then off forces Awake to run once, so positionList and slot
            // handlers exist before any event handler calls updateScreen or
            // updateSkillSlotPosition.
            gameObject.SetActive(false);
        }

        void Awake() {
            // 각 스킬 슬롯 초기화하고, 원래 위치 정보 저장
            positionList = new List<Vector3>();
            // Positions are captured once in Awake, so positionList[k] is the layout spot for
            // display order k no matter how slots are later swapped.
            for (var i = 0; i < 3; ++i) {
                positionList.Add(uiElements.Array_SkillSlot[i].transform.localPosition);
                uiElements.Array_SkillSlot[i].init(skillSlot_clickHandler);
            }

            // 단어 설정
            ZENMETORTextUtil.localize(uiElements.Label_Title, "UI.ArenaRank.SkillOrderSetting.Title");
            // 저장 버튼 처리
            ZENMETORTextUtil.localizeButton(uiElements.Button_Save, "UI.ArenaRank.SkillOrderSetting.Button.Save");
            EventDelegate.Set(uiElements.Button_Save.onClick, delegate() {
                doSaveOrReset(true);
            });

            // 초기화 버튼 처리
            ZENMETORTextUtil.localizeButton(uiElements.Button_Reset, "UI.ArenaRank.SkillOrderSetting.Button.Reset");
            EventDelegate.Set(uiElements.Button_Reset.onClick, delegate() {
                doSaveOrReset(false);
            });
        }

        void Start() {
            updateScreen();
        }


        // 원래 상태대로 바뀌어 있는지 검사하고, 바뀌었으면 UISettingMode를 SkillOrder로 변경한 뒤, true, 아니면 false 
        bool changeToSkillOrderMode() {
            // In Formation mode the click puts the mode back to None and is dropped; any other mode
            // is switched to SkillOrder and the action goes ahead.
            if (ArenaRankGlobals.arenaRankUIManager.uiSettingMode == ArenaRankGlobals.UISettingMode.Formation) {
                ArenaRankGlobals.arenaRankUIManager.setUISettingMode(ArenaRankGlobals.UISettingMode.None);
                return false;
            }
            ArenaRankGlobals.arenaRankUIManager.setUISettingMode(ArenaRankGlobals.UISettingMode.SkillOrder);
            return true;
        }

        // '저장'과 '초기화'의 공통 처리
        void doSaveOrReset(bool save) {
            // 모드 일단 바꿈 -_-
            if (!changeToSkillOrderMode()) {
                // Without this return, save or reset could run while the formation view is the
                // active setting mode.
                return;
            }

            // 선택 초기화 (화면에 반영됨)
            setSelectedSlotIndex(-1);

            // 저장 or 초기화
            if (save) {
                // Selection is cleared before saving so no focus or tooltip stays pointing at a
                // slot whose order may change.
                ArenaRankGlobals.skillSequenceManager.saveSkill();
            } else {
                ArenaRankGlobals.skillSequenceManager.resetSkill();
            }
        }


        // 현재 선택된 마스터로 화면 업데이트
        void updateScreen() {
            // 선택 초기화
            setSelectedSlotIndex(-1);

            // 화면 업데이트
            if (_updateScreen()) {
                // 성공!
                gameObject.SetActive(true);
            } else {
                // 마스터 선택되지 않음 ㅡㅡ;
                gameObject.SetActive(false);
            }
        }

        // 초기화
        void reset() {
            for (var i = 0; i < 3; ++i) {
                uiElements.Array_SkillSlot[i].reset();
            }
            setToolTip(-1);
        }

        // 화면 업데이트 실행
        bool _updateScreen() {
            // Clearing first means every early false return leaves slots and tooltip blank rather
            // than showing the previous master.
            reset();

            // 마스터 가져오기
            var masterID = ArenaRankGlobals.skillSequenceManager.masterID;
            // A masterID of 0 means no master is selected; updateScreen then hides the whole
            // panel.
            if (masterID == 0)
                return false;

            // 마스터 테이블 자료 가져오기
            var masterTable = Master.Get(masterID);
            if (masterTable == null) {
                return false;
            }

            // 마스터 자료 가져오기
            var masterData = DataManager.Instance.FindMaster(masterID);
            if (masterData == null) {
                return false;
            }

            // 스킬 슬롯에 정보 설정
            uiElements.Array_SkillSlot[0].setData(masterTable.activeSkill01, masterData.star_grade >= 1, 1);
            uiElements.Array_SkillSlot[1].setData(masterTable.activeSkill02, masterData.star_grade >= 2, 2);
            uiElements.Array_SkillSlot[2].setData(masterTable.activeSkill03, masterData.star_grade >= 3, 3);

            // 스킬 슬롯 순서 변경 
            updateSkillSlotPosition(false);

            return true;
        }

        // 스킬슬롯 위치 갱신
        void updateSkillSlotPosition(bool bTween) {
            for (var i = 0; i < 3; ++i) {
                // getSkillOrder(i) gives the display position of array slot i, which becomes that
                // slot's index and picks its stored layout position.
                var pos = ArenaRankGlobals.skillSequenceManager.getSkillOrder(i);
                uiElements.Array_SkillSlot[i].setPosition(pos, positionList[pos], bTween);
            }
        }

        // 스킬 상태 갱신
        void updateSkillSlotStatus() {
            if (selectedSlotIndex == -1) {
                for (var i = 0; i < 3; ++i) {
                    uiElements.Array_SkillSlot[i].setStatus(false, false);
                }

                // 툴팁 제거
                setToolTip(-1);
            } else {
                for (var i = 0; i < 3; ++i) {
                    // The chosen slot shows selection and every other slot shows the target
                    // marker, hinting where a swap can go.
                    var foc = uiElements.Array_SkillSlot[i].index == selectedSlotIndex;
                    uiElements.Array_SkillSlot[i].setStatus(foc, !foc);
                }

                // 툴팁 설정
                setToolTip(selectedSlotIndex);
            }
        }


        // 현재 슬롯 설정. -1이면, 초기화 상태.
        void setSelectedSlotIndex(int value) {
            // Repeating the same value is skipped, so the tween replays and tooltip relayout only
            // happen on a real change.
            if (value == selectedSlotIndex) {
                // no-op
                return;
            }

            // 새 값으로 설정
            selectedSlotIndex = value;

            // 표시할 내용 갱신
            updateSkillSlotStatus();
        }

        // 툴팁 표시
        void setToolTip(int skillSlotIndex) {
            if (updateToolTip(skillSlotIndex)) {
                // 대성공. Do nothing.
            } else {
                // Fail. 일단 숨김.
                uiElements.ToolTip_Root.SetActive(false);
            }
        }

        // 툴팁 표시 실행
        bool updateToolTip(int skillSlotIndex) {
            // 스킬 슬롯을 찾습니다.
            if (skillSlotIndex < 0 || skillSlotIndex >= 3) {
                // Index -1 lands here, which is how setToolTip(-1) hides the tooltip.
                return false;
            }
            SkillSlot skillSlot = null;
            for (var i = 0; i < 3; ++i) {
                if (uiElements.Array_SkillSlot[i].index == skillSlotIndex) {
                    skillSlot = uiElements.Array_SkillSlot[i];
                    break;
                }
            }
            if (skillSlot == null) {
                return false;
            }

            // '노드'마다 스킬이 다를 수 있으므로, skillSlot의 스킬ID 참조하여 표시
            var skillID = skillSlot.skillID;
            // 잠김 표시용 정보
            var lockNeedSkillGrade = skillSlot.skillGrade;
            var locked = !skillSlot.unlocked;

            // 단어 연결. 자료 테이블에서 가져온다.
            var result = SkillTable.Get(skillID);
            if (result == null) {
                return false;
            }

            // 단어 설정
            uiElements.ToolTip_Root.SetActive(true);      // 먼저 열어주고, UILabel 높이 계산 이용함. 뒤틀릴 수 있음. 
            ZENMETORTextUtil.localize(uiElements.ToolTip_Name, result.skillName);
            ZENMETORTextUtil.localize(uiElements.ToolTip_Description, result.skillDescription);
            if (locked) {
                ZENMETORTextUtil.localize(uiElements.ToolTip_Lock, "UI.Common.Skill.Lock", lockNeedSkillGrade);
            } else {
                ZENMETORTextUtil.localize(uiElements.ToolTip_Lock, string.Empty);
            }

            // 설명 위치 조정
            var currentBottomY = uiElements.ToolTip_Description.transform.localPosition.y + uiElements.ToolTip_Description.printedSize.y;
            currentBottomY += uiElements.ToolTip_Description.spacingY * 4;

            // 잠김 위치 수정
            if (locked) {
                // The anchor is cleared so NGUI does not override the position set by hand below.
                uiElements.ToolTip_Lock.bottomAnchor.target = null;
                uiElements.ToolTip_Lock.transform.localPosition = new Vector3(uiElements.ToolTip_Lock.transform.localPosition.x, currentBottomY);
                currentBottomY += uiElements.ToolTip_Lock.printedSize.y;
                currentBottomY += uiElements.ToolTip_Description.spacingY * 4;
            }

            // 이름 위치 조정
            uiElements.ToolTip_Name.bottomAnchor.target = null;
            uiElements.ToolTip_Name.transform.localPosition = new Vector3(uiElements.ToolTip_Name.transform.localPosition.x, currentBottomY);
            return true;
        }


        // 스킬슬롯 클릭시, 처리
        void skillSlot_clickHandler(int index) {
            // 원래 상태대로 돌아와있는 지 검사하고, 아니면 원래대로 돌려놓음 (그리고 나감). True면 그냥 계속 ㅡㅡ;
            if (!changeToSkillOrderMode()) {
                return;
            }

            // The first click selects; a second click swaps the two display positions, so clicking
            // the selected slot again swaps it with itself and just deselects.
            if (selectedSlotIndex == -1) {
                setSelectedSlotIndex(index);
            } else {
                // 스왑
                ArenaRankGlobals.skillSequenceManager.swapSkill(selectedSlotIndex, index);
                // Tween이 눈에 띄도록, Tween 설정 (-_-;)
                updateSkillSlotPosition(true);
                // 선택 초기화
                setSelectedSlotIndex(-1);
            }
        }
    }
}
