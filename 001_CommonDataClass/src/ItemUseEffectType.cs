/*
 * Effects of using an item; CHAR_EXP_ADD is the only defined effect.
 */
namespace CommonDataClass
{
    public enum ItemUseEffectType
    {
        NONE = 0,
        CHAR_EXP_ADD = 1,
        MAX_VALUE = 2,

    }
}
