/*
 * Fills a popup with one master character of a visited account: class icon, combat power, level,
 * name, transcendence, stars, equipped items, skills and abilities. SetMasterInfo is the entry
 * point. It stores the close callback and shows the popup, then hands item slots to SetItemInfo
 * and skill slots to SetSkillInfo. Both of those walk their child buttons in hierarchy order.
 * Equipped item uids are read from the master record and looked up in the visitor's item list.
 * That list, with the visitor's relations, also feeds the combat power figure. afterClose fires
 * the stored callback when the popup closes.
 */
using System;
using System.Text;
using UnityEngine;
using Coma.Data;
using Coma.UI;
using Coma.Utility;
using CommonDataClass;

namespace Coma.OutGame.Visit
{
    using Action = System.Action;
    /// <summary>
    /// MasterInfo 팝업 UI
    /// </summary>
    public class MasterInfo : PopupBase
    {
        /// <summary>
        /// Inspector-assigned references; items and skills are parents whose child buttons are
        /// enumerated, so their child order decides which slot each button shows.
        /// </summary>
        [Serializable]
        public struct MasterAttributes
        {
            public GameObject root;
            public UIButton backButton;
            public UISprite type;
            public UILabel level;
            public UILabel name;
            public UILabel transcendence_level;
            public GradeStars stars;
            public UILabel combatPower;
            public Transform items;
            public Transform skills;
            public AbilityGrid abilities;
            public ItemTooltip itemPopup;
            public UIButton relationButton;
        }

        public MasterAttributes masterAttributes;
        private Action closeCallback = null;

        protected override void Awake()
        {
            base.Awake();

            // 닫기
            EventDelegate.Set(masterAttributes.backButton.onClick, () => { this.Close(); });
        }

        protected override void afterClose()
        {
            // The callback is invoked and then cleared, so a later close without a new
            // SetMasterInfo call does not fire the old callback again.
            if (closeCallback != null)
                closeCallback();

            closeCallback = null;
        }

        /// <summary>
        /// 마스터 정보 세팅
        /// </summary>
        /// <param name="visitInfo">방문 계정 정보</param>
        /// <param name="master">마스터 정보</param>
        /// <param name="closeCallback">닫힐 때 호출</param>
        public void SetMasterInfo(DC_VISIT_ACCOUNT visitInfo, DC_CHAR master, Action closeCallback)
        {
            // A null master leaves the popup unshown and keeps the previously stored callback.
            if (master == null) return;
            this.closeCallback = closeCallback;
            // 기본 설정
            Show(null);
            // Hides any tooltip still open from an item click on a previously shown master.
            masterAttributes.itemPopup.Hide();

            // 계급
            masterAttributes.type.transform.SetSpriteName("UI/Common/MasterType/" + master.GetMaster().type.ToEnum<MasterType>().ToString().ToLower());

            // 전투력
            masterAttributes.combatPower.text = ZENMETORTextUtil.currencyFormat(master.CalcCombatPower(visitInfo.items, visitInfo.relations));

            // 레벨
            ZENMETORTextUtil.localize(masterAttributes.level, "Glossary.Common.Level", master.lv);

            // 이름
            ZENMETORTextUtil.localize(masterAttributes.name, master.GetMaster().name);
            ZENMETORTextUtil.setTranscendenceLevel(masterAttributes.transcendence_level, master.tc_lv);
            masterAttributes.stars.Value = master.star_grade;

            // items & skills
            SetItemInfo(visitInfo, master);
            SetSkillInfo(master);

            // abilities
            var cacheMaster = Singleton<GameManager>.Instance.masters.Find(x => x != null && x.owner.uid == master.owner_uid && x.master_sid == master.sid);
            masterAttributes.abilities.UpdateAbilities(master, cacheMaster);

            // Set replaces the earlier handler rather than adding one, so reopening for another
            // master does not stack handlers; the lambda captures this call's master and
            // visitInfo.
            EventDelegate.Set(masterAttributes.relationButton.onClick, () => {
                scene.additiveSceneLoader.LoadScene("Relationship", () => {
                    var popup = scene.transform.FindComponent<RelationshipPopup>("Relationship");
                    if (popup != null)
                    {
                        popup.gameObject.ChangeLayer(LayerMask.NameToLayer ("SystemUI"));
                        popup.Show(master.sid, visitInfo.relations, null);
                    }
                });
            });
        }

        /// <summary>
        /// 아이템 설정
        /// </summary>
        private void SetItemInfo(DC_VISIT_ACCOUNT visitInfo, DC_CHAR master)
        {
            var itemButtons = masterAttributes.items.GetComponentsInChildren<ItemButton>();

            for (int i = 0; i < itemButtons.Length; i++)
            {
                // Stays -1 when the slot property is null, and is then used as the uid to search
                // for.
                long uid = -1L;
                // Builds the slot property name from the 1-based slot number: button index 0 reads
                // item_slt1, index 5 reads item_slt6.
                var sb = new StringBuilder("item_slt");
                sb.Append((i + 1).ToString());

                var o = master.GetPropertyValue(sb.ToString());
                if (o != null)
                    uid = Convert.ToInt64(o);

                var itemInfo = visitInfo.items.Find(e => e.uid == uid);

                bool isLocked = false;
                // The fifth and sixth slots depend on star grade: at star_grade 4, index 4 is open
                // and index 5 locked; at 5 or above both are open; below 4 both are locked.
                if (i == 4) isLocked = master.star_grade < 4;
                else if (i == 5) isLocked = master.star_grade < 5;

                // 아이템 배경 설정
                itemButtons[i].SetItem(true, isLocked, itemInfo);

                // 이벤트 설정
                if (itemInfo != null)
                {
                    EventDelegate.Set(itemButtons[i].GetComponent<UIEventTrigger>().onClick, () => {
                        masterAttributes.itemPopup.Show(0f, 0f, itemInfo);
                    });
                    EventDelegate.Set(itemButtons[i].GetComponent<UIEventTrigger>().onSelect, () => {
                        masterAttributes.itemPopup.Show(0f, 0f, itemInfo);
                    });
                }
                else
                {
                    // Empty slots drop their handlers so a button that earlier showed another
                    // master's item no longer opens that item's tooltip.
                    itemButtons[i].GetComponent<UIEventTrigger>().onClick.Clear();
                    itemButtons[i].GetComponent<UIEventTrigger>().onSelect.Clear();
                }
            }
        }

        /// <summary>
        /// 스킬 설정
        /// </summary>
        private void SetSkillInfo(DC_CHAR masterInfo)
        {
            if (masterInfo == null)
                return;

            var masterDB = masterInfo.GetMaster();

            if (masterDB == null)
                return;

            var skillButtons = masterAttributes.skills.GetComponentsInChildren<SkillButton>();

            for (int i = 0; i < skillButtons.Length; i++)
            {
                // Each skill button's type name is used as a key into the master record; that
                // value, cast to int, is the SkillTable id.
                var skillTable = SkillTable.Get((int)masterDB[skillButtons[i].type.ToString()]);

                // Buttons whose id has no table entry are not touched and keep whatever they
                // showed before.
                if (skillTable != null)
                {
                    skillButtons[i].SetSkill(skillTable.skillIconName, skillTable.skillName, skillTable.skillDescription, masterInfo.star_grade);
                }
            }
        }
    }
}
