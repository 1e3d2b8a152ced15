namespace CommonDataClass
{
    /// <summary>
    /// The kind of target a mission upgrades.
    /// </summary>
    public enum MissionUpType
    {
        NONE = 0,
        MASTER = 1, // 영웅 목표
        CORE = 2,   // 핵 목표
        ITEM = 3,   // 아이템 목표

        MAX_VALUE = 4
    }
}
