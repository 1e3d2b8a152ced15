/*
 * Actions on runes: upgrade, decompose, equip, unequip and slot unlock, bounded by MAX_VALUE 6.
 */
namespace CommonDataClass
{
    public enum RuneEventType
    {
        NONE = 0,
        UPGRADE_RUNE = 1,
        DECOMPOSE_RUNE = 2,
        EQUIP_RUNE = 3,
        UNEQUIP_RUNE = 4,
        UNLOCK_SLOT = 5,
        MAX_VALUE = 6
    }

}
