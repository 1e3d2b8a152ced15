/*
 * Shows a core's effect before and after a grade change side by side, with the previous grade in
 * slot 0 and the current grade in slot 1. Show looks up the core's static data, fills both slots
 * through SetCoreInfo, and sets the title and help text. The help panel is hidden on Start and on
 * every disable, and ShowHelp toggles it. Effect tweens replay each time the popup is enabled.
 */
using CommonDataClass;
using Coma.Data;
using Coma.Game;
using Core = Coma.Data.Core;
using Coma.UI;
using Coma.Utility;
using System;
using UnityEngine;

namespace Coma.OutGame
{
    public class CoreEnhancePopup : PopupBase
    {
        [Serializable]
        public struct Attributes
        {
            public GameObject slot;

            public UILabel description;

            public GameObject effect;

            public UIScrollView scrollView;
        }

        public GameObject helpPopup;

        /// <summary>
        /// Show writes index 0 and index 1, so the array needs at least two entries.
        /// </summary>
        public CoreEnhancePopup.Attributes[] attributes = new CoreEnhancePopup.Attributes[2];

        protected override void Start()
        {
            base.Start();
            this.reset();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            for (int i = 0; i < this.attributes.Length; i++)
            {
                if (this.attributes[i].effect != null)
                {
                    this.attributes[i].effect.transform.ReplayTweeners();
                }
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            this.reset();
        }

        private void reset()
        {
            this.helpPopup.SetActive(false);
        }

        public void Show(DC_CORE coreInfo, int previousGrade, int currentGrade)
        {
            // Returns without opening if the core data or its Core row is missing.
            if (coreInfo == null)
            {
                return;
            }
            Core core = Core.Get(coreInfo.sid);
            if (core == null)
            {
                return;
            }
            base.Show(null);
            this.SetCoreInfo(0, core, previousGrade);
            this.SetCoreInfo(1, core, currentGrade);
            MasterType coreType = (MasterType)core.type;
            base.transform.localize("UnlockSkill/Title/CoreType", string.Format("Master.Type.{0}", coreType), new object[0]);
            base.transform.localize("UnlockSkill/Title/Corename", core.name, new object[0]);
            this.helpPopup.transform.localize("Label", core.conditions, new object[0]);
        }

        private void SetCoreInfo(int index, Core core, int grade)
        {
            GameObject slot = this.attributes[index].slot;
            UILabel description = this.attributes[index].description;
            UIScrollView scrollView = this.attributes[index].scrollView;
            slot.transform.SetChildSpriteName("Texture", core.icon, true);
            // Stars past endGrade are hidden, and star i is lit when grade is above i. For
            // example, grade 3 with endGrade 5 lights stars 0 to 2 and dims stars 3 and 4.
            Transform transform = slot.transform.FindChild("GradeStars");
            for (int i = 0; i < transform.childCount; i++)
            {
                if (i < core.endGrade)
                {
                    transform.GetChild(i).SetActive(true);
                    transform.GetChild(i).SetSpriteName((grade <= i) ? "star_off" : "star_on");
                }
                else
                {
                    transform.GetChild(i).SetActive(false);
                }
            }
            ItemAbility itemAbility = ItemAbility.Get(core.itemAbilityID);
            GameObject gameObject = ResourceManager.LoadPrefab(string.Format("Game/Core/{0}", core.actorprefab));
            // If the prefab fails to load, the description and scroll position keep whatever they
            // held before.
            if (gameObject != null)
            {
                CoreSkill component = gameObject.GetComponent<CoreSkill>();
                float num = 0f;
                if (component != null)
                {
                    num = component.chargeAttributes.chargeTime;
                }
                // This temporary core holds only the sid and the requested grade, so the
                // coefficient reflects that grade rather than the player's own core.
                DC_CORE dc_CORE = new DC_CORE();
                dc_CORE.sid = core.ID;
                dc_CORE.grade = grade;
                float num2 = itemAbility.ability1Value * dc_CORE.GetCoefficient(null);
                // The second value is the same ability scaled by abilityPenalty. When
                // ability1NumType is 2, both values are shown as percentages, so 0.15 becomes 15.
                float num3 = itemAbility.ability1Value * dc_CORE.GetCoefficient(null) * core.abilityPenalty;
                if (itemAbility.ability1NumType == 2)
                {
                    num2 *= 100f;
                    num3 *= 100f;
                }
                // The format arguments are the two ability values, the charge time (0 when the
                // prefab has no CoreSkill) and the four active params; the params are multiplied
                // by 100 when activeParam1Type is 2.
                if (core.activeParam1Type == 2)
                {
                    description.localize(core.description, new object[]
                    {
                        num2,
                        num3,
                        num,
                        core.activeParam1 * 100f,
                        core.activeParam2 * 100f,
                        core.activeParam3 * 100f,
                        core.activeParam4 * 100f
                    });
                }
                else
                {
                    description.localize(core.description, new object[]
                    {
                        num2,
                        num3,
                        num,
                        core.activeParam1,
                        core.activeParam2,
                        core.activeParam3,
                        core.activeParam4
                    });
                }
                scrollView.ResetPosition();
            }
        }

        public void ShowHelp()
        {
            this.helpPopup.SetActive(!this.helpPopup.activeSelf);
        }
    }
}
