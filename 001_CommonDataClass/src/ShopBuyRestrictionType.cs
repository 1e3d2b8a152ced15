/*
 * Shop purchase restriction kinds: by rank grade or by guild level.
 */
namespace CommonDataClass
{
    public enum ShopBuyRestrictionType
    {
        NONE = 0,
        RANKGRADE = 1,
        GUILDLEVEL = 2,
        MAX_VALUE = 3
    }
}
