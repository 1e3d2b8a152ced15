/*
 * Reward id kinds: standard or round, with MAX_VALUE 3 as the bound.
 */
namespace CommonDataClass
{
    public enum RewardIdType
    {
        NONE = 0,
        STANDARD_REWARD = 1,
        ROUND_REWARD = 2,
        MAX_VALUE = 3
    }
}
