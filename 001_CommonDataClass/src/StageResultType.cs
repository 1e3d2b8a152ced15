/*
 * Stage outcomes from LOSE to three-star WIN; PERFECT, unnumbered, follows MAX_VALUE as 8.
 */
namespace CommonDataClass
{
    public enum StageResultType
    {
        NONE = 0,
        LOSE = 1,
        DRAW = 2,
        WIN = 3,
        WIN_1STAR = 4,
        WIN_2STAR = 5,
        WIN_3STAR = 6,
        MAX_VALUE = 7,
        PERFECT,
    }
}
