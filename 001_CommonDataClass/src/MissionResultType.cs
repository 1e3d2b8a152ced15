/*
 * Outcome of a mission attempt: try, success or fail, below MAX_VALUE 4.
 */
namespace CommonDataClass
{
    public enum MissionResultType
    {
        NONE = 0,
        TRY = 1,
        SUCCESS = 2,
        FAIL = 3,

        MAX_VALUE = 4
    }
}
