/*
 * Holds the rune screen's shared constants, the current rune selection as static fields, and the
 * builder for a rune item's ability text. SelectRune overwrites all selection fields together and
 * then broadcasts Rune_SelectRune, so handlers read the new values from these statics.
 */
using System;
using System.Text;
using Coma.Data;
using Coma.OutGame.UILogicEvent;

namespace Coma.OutGame.Rune
{
    public class RuneGlobals
    {
        public const int MIN_RUNE_GRADE = 1;
        public const int MAX_RUNE_GRADE = 6;
        
        public const int RUNE_SLOT_INDEX_NORMAL_FIRST = 0;
        public const int RUNE_SLOT_INDEX_NORMAL_LAST = 4;
        public const int RUNE_SLOT_INDEX_CASH = 5;
        public const int RUNE_SLOT_INDEX_VIP = 6;
        public const int RUNE_SLOT_COUNT = 7;
        
        public enum SelectSource
        {
            FROM_EQUIPPED,
            FROM_LARGE,
            FROM_DETAIL
        }
        
        /// <summary>
        /// Each selection field is -1 when unset, and which fields a caller fills depends on the
        /// source; a selection from the group list, for example, sets only the group ID.
        /// </summary>
        public static SelectSource selectSource = SelectSource.FROM_DETAIL;

        public static int selectedRuneGroupID = -1;
        public static int selectedRuneID = -1;
        public static int selectedSlotIndex = -1;

        public static void SelectRune(SelectSource selectSource, int selectedRuneGroupID = -1, int runeID = -1, int slotIndex = -1)
        {
            RuneGlobals.selectSource = selectSource;
            RuneGlobals.selectedRuneGroupID = selectedRuneGroupID;
            selectedRuneID = runeID;
            selectedSlotIndex = slotIndex;
            EventManager.Send(new Rune_SelectRune(), false);
        }

        public static string GetAbilityText(ItemTable item)
        {
            StringBuilder ability = new StringBuilder();

            ItemAbility itemAbility = ItemAbility.Get(item.abilityID);
            // Reads columns ability1 to ability5 and skips entries equal to "0". Each kept column
            // adds its localized "Ability.<id>" name and its value as a two-decimal percentage, so
            // 0.05 becomes about "+5.00%", with entries joined by ", ".
            for (int i = 0; i < 5; ++i)
            {
                string ab = itemAbility[$"ability{i + 1}"].ToString();
                if (ab != null && ab != "0")
                {
                    if (ability.Length > 0) ability.Append(", ");
                    ability.Append(Localization.Get($"Ability.{ab}"));
                    float value = Convert.ToSingle(itemAbility[$"ability{i + 1}Value"]);
                    ability.Append($" +{value.ToString("P2")}");
                }
            }

            return ability.ToString();
        }
    }
}
