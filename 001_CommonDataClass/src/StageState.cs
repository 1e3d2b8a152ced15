/*
 * Stage progress states: idle, ongoing and continue, bounded by MAX_VALUE 4.
 */
namespace CommonDataClass
{
    public enum StageState
    {
        NONE = 0,
        IDLE = 1,
        ONGOING = 2,
        CONTINUE = 3,
        MAX_VALUE = 4
    }
}
