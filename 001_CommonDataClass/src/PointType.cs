/*
 * Point kinds: raid ticket and PvP point, with MAX_VALUE 3 past them.
 */
namespace CommonDataClass
{
    public enum PointType
    {
        NONE = 0,
        RAIDTICKET = 1,
        PVPPOINT = 2,
        MAX_VALUE = 3,
    }
}
