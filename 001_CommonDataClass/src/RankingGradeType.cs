/*
 * Ranking tiers ascending from BRONZE at 1 to DIAMOND at 5.
 */
namespace CommonDataClass
{
    public enum RankingGradeType
    {
        NONE = 0,
        BRONZE = 1,
        SILVER = 2,
        GOLD = 3,
        PLATINUM = 4,
        DIAMOND = 5,

        MAX_VALUE = 6
    }
}
