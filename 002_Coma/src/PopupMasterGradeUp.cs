/*
 * Shows the result of a grade-up: the master at star_grade - 1 next to star_grade, their base
 * stats side by side, and the unlock panel for the new grade. Show calls base.Show first, then
 * stops early for a null master or grade 1, which has no previous grade to compare. The three Set
 * methods each read the same master and only fill UI, so their order does not matter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CommonDataClass;
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json.Linq;
using Coma.Data;
using Coma.Utility;

namespace Coma
{
    namespace OutGame
    {
        public class PopupMasterGradeUp : PopupBase
        {
            /// <summary>
            /// Panel used for the new grades 2 and 3, the grades that reach the else branch.
            /// </summary>
            public Transform unlock123;
            public Transform unlock4;
            public Transform unlock5;

            public void Show(DC_CHAR master, Callback callback = null)
            {
                base.Show(callback);

                if (master == null || master.star_grade == 1)
                {
                    return;
                }

                this.gameObject.SetActive(true);

                SetPortrait(master);
                SetAbility(master);
                SetUnlock(master);
            }

            void SetPortrait(DC_CHAR master)
            {
                transform.SetChildSpriteName("Portrait/PrevSlot/Texture", Path.GetFileName(master.GetMaster().icon));
                // The previous slot shows one star less than the current grade.
                transform.FindComponent<GradeStars>("Portrait/PrevSlot/GradeStars").Value = master.star_grade - 1;
                transform.SetChildSpriteName("Portrait/NextSlot/Texture", Path.GetFileName(master.GetMaster().icon));
                transform.FindComponent<GradeStars>("Portrait/NextSlot/GradeStars").Value = master.star_grade;
            }

            void SetAbility(DC_CHAR master)
            {
                // Base stats at the same level, one grade apart.
                AbilityValues stat1 = DataExtensions.GetBasisAbility(master.sid, master.lv, master.star_grade - 1);
                AbilityValues stat2 = DataExtensions.GetBasisAbility(master.sid, master.lv, master.star_grade);

                UIGrid grid = transform.FindComponent<UIGrid>("Stat/Grid");
                List<Transform> widgets = grid.GetChildList();
                for (int i = 0; i < widgets.Count; i++)
                {
                    Transform widget = widgets[i];
                    UILabel prevValue = widget.FindComponent<UILabel>("Prev");
                    UILabel nextValue = widget.FindComponent<UILabel>("Next");

                    // The widget name with its first letter lowered is the key into the stat
                    // values. For example, a widget named Hp reads key hp.
                    string type = char.ToLower(widget.name[0]) + widget.name.Substring(1);
                    prevValue.text = AbilityGrid.GetAbilityString(stat1[type]);
                    nextValue.text = AbilityGrid.GetAbilityString(stat2[type]);
                }
            }

            void SetUnlock(DC_CHAR master)
            {
                // Grade 5 only switches panels. No skill data is filled in.
                if (master.star_grade == 5)
                {
                    unlock123.SetActive(false);
                    unlock4.SetActive(false);
                    unlock5.SetActive(true);
                }
                else if (master.star_grade == 4)
                {
                    unlock123.SetActive(false);
                    unlock4.SetActive(true);
                    unlock5.SetActive(false);

                    // The grade, cast to SkillButton.Type, gives a name that is used as the field
                    // key on the master row to get the skill sid.
                    string skillType = ((SkillButton.Type)master.star_grade).ToString();
                    int skillSID = (int)master.GetMaster()[skillType];
                    SkillTable skillTable = SkillTable.Get(skillSID);

                    unlock4.SetChildNGUITexture("Icon/Texture", skillTable.skillIconName);
                    ZENMETORTextUtil.localize(unlock4, "Name", skillTable.skillName);
                    ZENMETORTextUtil.localize(unlock4, "Description", skillTable.skillDescription);
                }
                else
                {
                    unlock123.SetActive(true);
                    unlock4.SetActive(false);
                    unlock5.SetActive(false);

                    string skillType = ((SkillButton.Type)master.star_grade).ToString();
                    int skillSID = (int)master.GetMaster()[skillType];
                    
                    SkillTable skillTable = SkillTable.Get(skillSID);
                    
                    unlock123.SetChildNGUITexture("Icon/Texture", skillTable.skillIconName);
                    ZENMETORTextUtil.localize(unlock123, "Name", skillTable.skillName);
                    ZENMETORTextUtil.localize(unlock123, "Description", skillTable.skillDescription);
                }
            }
        }
    }
}
