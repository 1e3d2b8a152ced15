/*
 * Extra shop parameter kinds; RANKING_GRADE_LIMIT is the only defined one.
 */
namespace CommonDataClass
{
    public enum ShopSubParamType
    {
        NONE = 0,
        RANKING_GRADE_LIMIT = 1,
        MAX_VALUE = 2
    }
}
