namespace CommonDataClass
{
    /// <summary>
    /// Stage activities that get logged, with start and end pairs for each mode.
    /// </summary>
    public enum StageActivityType
    {
        NONE = 0,
        GET_RESULT_STAGE = 1,                // 최초 스테이지 클리어로 보상받기
        START_STAGE = 2,                    // 스테이지 시작
        START_ABYSS_NEST = 3,               // 어비스네스트 시작
        START_CHAOS_FOREST = 4,             // 카오스포레스트
        CONTINUE_CHAOS_FOREST = 5,          // 카오스포레스트 계속하기
        START_TREASURE_HUNTER = 6,          // 보물사냥꾼 시작
        START_RAID_NORMAL = 7,              // 특이점분쇄전 시작
        START_RAID_WIFI = 8,                // 특이점분쇄전 친구대전 시작
        START_ARENA_NORMAL = 9,             // 아레나전 기존대전상대 시작
        START_ARENA_FRIEND = 10,            // 아레나전 친구대전 시작
        START_ARENA_WIFI = 11,              // 아레나전 위치기반 시작
        START_ARENA_RANKING = 12,           // 아레나전 순위전 시작
        /// <summary>
        /// End values for each mode follow the start values in the same order, so end equals start
        /// plus 11 for 2 to 11.
        /// </summary>
        END_STAGE = 13,                     // 스테이지 종료
        END_ABYSS_NEST = 14,                // 어비스네스트 종료
        END_CHAOS_FOREST = 15,              // 카오스포레스트 종료
        END_TREASURE_HUNTER = 16,           // 보물사냥꾼 종료
        END_RAID_NORMAL = 17,               // 특이점분쇄전 종료
        END_RAID_WIFI = 18,                 // 특이점분쇄전 친구대전 종료
        END_ARENA_NORMAL = 19,              // 아레나전 기존대전상대 종료
        END_ARENA_FRIEND = 20,              // 아레나전 친구대전 종료
        END_ARENA_WIFI = 21,                // 아레나전 위치기반 종료
        END_ARENA_RANKING = 22,             // 아레나전 순위전 종료
        GET_CHAPTER_COMPLETE_REWARD = 23,   // 챕터 클리어 보상받기(노말별)(ChallengeComplete)
        GET_BOOK_COMPLETE_REWARD = 24,      // 도감 클리어 보상받기(HardStar)
        /// <summary>
        /// Added after the reward values, so it does not follow the start plus 11 rule.
        /// </summary>
        START_ROAD_OF_TEST = 25,            // 시련의도장
        END_ROAD_OF_TEST = 26,              // 시련의도장

        /// <summary>
        /// One past END_ROAD_OF_TEST, usable as a bound.
        /// </summary>
        MAX_VALUE = 27,
    }
}
