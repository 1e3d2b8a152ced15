/*
 * One row of the transcendence point popup, covering a single stat. It shows the character's base
 * value, the bonus from spent points and the number of points spent. Its plus and minus buttons
 * call modifyAbility with +1 or -1 on the shared transcendence state in DataManager's
 * uiLogicManager. init must run before any click or update, because both read transcendStatType.
 * update reads the current character from that state and falls back to zeros with both buttons
 * disabled when the character or its Master row is missing.
 */
using System;
using UnityEngine;
using Coma.Utility;
using Coma.Data;

namespace Coma.OutGame
{
    public class PopupTranscendenceAbilityItem : ZENMETORContainerBase
    {
        /// <summary>
        /// Member names become localization keys in init, so PhysicalDamage yields
        /// "Ability.PhysicalDamage"; renaming a member changes its key.
        /// </summary>
        public enum AbilityType
        {
            /// <summary>
            /// Result for any stat type the mapping does not know.
            /// </summary>
            None = 0,
            PhysicalDamage,
            PhysicalArmor,
            MagicalDamage,
            MagicalArmor,
            HP,
            HPRegeneration,
        };

        [Serializable]
		public struct UIElements
		{
            public UILabel text_name;

            public UILabel text_ability_orig;
            public UILabel text_ability_add;

		    public UILabel text_point;

		    public UIButton button_plus;
		    public UIButton button_minus;
        }

		public UIElements uiElements;
        
        private CommonDataClass.TranscendStatType transcendStatType;
        private AbilityType abilityType;

        /// <summary>
        /// Translates the shared stat type into the local enum. Any unmatched value gives None,
        /// which localizes as "Ability.None".
        /// </summary>
        public static AbilityType transcendStatTypeToAbilityType(CommonDataClass.TranscendStatType transcendStatType)
        {
            switch (transcendStatType)
            {
                case CommonDataClass.TranscendStatType.Physical_Pwr: return AbilityType.PhysicalDamage;
                case CommonDataClass.TranscendStatType.Physical_Def : return AbilityType.PhysicalArmor;
                case CommonDataClass.TranscendStatType.Magical_Pwr : return AbilityType.MagicalDamage;
                case CommonDataClass.TranscendStatType.Magical_Def  : return AbilityType.MagicalArmor;
                case CommonDataClass.TranscendStatType.Health            : return AbilityType.HP;
                case CommonDataClass.TranscendStatType.Recovery: return AbilityType.HPRegeneration;
                default                                              : return AbilityType.None;
            }
        }        

        void Start ()
		{
			// Set replaces any earlier handler. The lambdas read transcendStatType at click time,
			// so they follow the latest init.
			EventDelegate.Set(uiElements.button_plus.onClick, ()=>
			    {
                    Singleton<Data.DataManager>.Instance.uiLogicManager.masterInfo.transcendence.modifyAbility(transcendStatType, 1);
				});
			
			EventDelegate.Set(uiElements.button_minus.onClick, ()=>
			    {
                    Singleton<Data.DataManager>.Instance.uiLogicManager.masterInfo.transcendence.modifyAbility(transcendStatType, -1);
				});
		}

        public void init(CommonDataClass.TranscendStatType transcendStatType)
        {
            this.transcendStatType = transcendStatType;
            this.abilityType = transcendStatTypeToAbilityType(transcendStatType);

            // Formatting the enum inserts its member name into the key.
            uiElements.text_name.localize(string.Format("Ability.{0}", abilityType));
        }

        /// <summary>
        /// Zeroes every number and disables both buttons when there is no character data to show.
        /// </summary>
        private void reset()
        {
            uiElements.text_ability_orig.text = "0";
            uiElements.text_ability_add.text = "(0)";

            uiElements.text_point.text = "0";

            uiElements.button_plus.isEnabled = false;
            uiElements.button_minus.isEnabled = false;
        }

        public void update()
        {
            CommonDataClass.DC_CHAR dcCHAR = Singleton<Data.DataManager>.Instance.uiLogicManager.masterInfo.transcendence.getDCChar();
            if (dcCHAR == null)
            {
                reset();
                return;
            }
            
            var masterTable = Data.Master.Get(dcCHAR.sid);
            if (masterTable == null)
            {
                reset();
                return;
            }

            // The base value comes from GetBasisAbility(false) and excludes the transcendence
            // bonus shown beside it.
            var masterAbilityOrig = dcCHAR.GetBasisAbility(false);
            
            int abilityOrig = 0;
            
            int point = 0;
            int abilityTranscendence = 0;
            // Each case takes the base stat, this stat's spent points, and a bonus equal to the
            // Master row's per-point value times those points. For example, tCPhysicalPwr 15 with
            // 4 points shows "(60)". An unmatched type leaves all three at 0.
            switch (transcendStatType)
            {
                case CommonDataClass.TranscendStatType.Physical_Pwr:
                    abilityOrig = masterAbilityOrig.physicalDamage;
                    point = dcCHAR.tc_physical_pwr_point;
                    abilityTranscendence = masterTable.tCPhysicalPwr * point;
                    break;
                case CommonDataClass.TranscendStatType.Physical_Def:
                    abilityOrig = masterAbilityOrig.physicalArmor;
                    point = dcCHAR.tc_physical_def_point;
                    abilityTranscendence = masterTable.tCPhysicalDef * point;
                    break;
                case CommonDataClass.TranscendStatType.Magical_Pwr:
                    abilityOrig = masterAbilityOrig.magicalDamage;
                    point = dcCHAR.tc_magical_pwr_point;
                    abilityTranscendence = masterTable.tCMagicalPwr * point;
                    break;
                case CommonDataClass.TranscendStatType.Magical_Def:
                    abilityOrig = masterAbilityOrig.magicalArmor;
                    point = dcCHAR.tc_magical_def_point;
                    abilityTranscendence = masterTable.tCMagicalDef * point;
                    break;
                case CommonDataClass.TranscendStatType.Health:
                    abilityOrig = masterAbilityOrig.hP;
                    point = dcCHAR.tc_health_point;
                    abilityTranscendence = masterTable.tCHealth * point;
                    break;
                case CommonDataClass.TranscendStatType.Recovery:
                    abilityOrig = masterAbilityOrig.hPRegeneration;
                    point = dcCHAR.tc_recovery_point;
                    abilityTranscendence = masterTable.tCRecovery * point;
                    break;
            }

            uiElements.text_ability_orig.text = abilityOrig.currencyFormat();
            uiElements.text_ability_add.text = string.Format("({0})", abilityTranscendence.currencyFormat());

            uiElements.text_point.text = point.currencyFormat();

            // Plus is enabled only while unused points remain overall. Minus is enabled only while
            // this stat has points to take back.
            uiElements.button_plus.isEnabled = Singleton<Data.DataManager>.Instance.uiLogicManager.masterInfo.transcendence.getUnusedPoint() > 0;
            uiElements.button_minus.isEnabled = point > 0;
        }
    }
}
