namespace CommonDataClass
{
    /// <summary>
    /// Game modes a mission can target.
    /// </summary>
    public enum MissionStageModeType
    {
        NONE = 0,
        STORY = 1,
        RAID = 2,
        ARENA = 3,
        ABYSS_NEST = 4, // 어비스네스트
        CHAOS_FOREST = 5, // 카오스포레스트
        DAILY_QUEST = 6, // 일일의뢰
        TREASURE_HUNTER = 7, // 보물사냥꾼
        WARRIOR_PERFORM = 8, // 전승무용담
        ARENA_RANK = 9,     // 아레나 랭킹전
        ROAD_OF_TEST = 10,   //시련의도장 
        UNEXPECTED_MISSION = 11, // 돌발 퀘스트
        ARENA_FRIEND = 12, // 아레나 친구대전

        /// <summary>
        /// One past ARENA_FRIEND, usable as a bound.
        /// </summary>
        MAX_VALUE = 13,
    }
}
