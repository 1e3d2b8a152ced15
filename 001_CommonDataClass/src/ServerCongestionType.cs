/*
 * Server load levels, with NONE at -1 so GOOD starts at zero.
 */
namespace CommonDataClass
{
    public enum ServerCongestionType
    {
        NONE = -1,
        GOOD = 0,
        HEAVY = 1,
        FULL = 2,
        MAX_VALUE = 3,
    }
}
