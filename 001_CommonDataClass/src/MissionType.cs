namespace CommonDataClass
{
    /// <summary>
    /// How often a mission resets, or an achievement.
    /// </summary>
    public enum MissionType
    {
        NONE = 0,
        DAILY_MISSION = 1,          // 데일리 미션
        WEEKLY_MISSION = 2,         // 위클리 미션
        MONTHLY_MISSION = 3,        // 월별 미션
        ACHIEVEMENT = 4,            // 업적 

        MAX_VALUE = 5,
    }
}
