namespace CommonDataClass
{
    /// <summary>
    /// Conditions for server open event rewards; 9 to 12 are daily counters.
    /// </summary>
    public enum ServerOpenEventConditionType
    {
        NONE = 0,
        ACCOUNT_LEVEL = 1,                          // 계정레벨이 대상레벨 이상일 때
        TEAM_CHAR_LEVEL = 2,                        // 팀 최소 캐릭터레벨이 대상레벨 이상일 때
        ACCM_CASH_MONEY = 3,                        // 누적 결제액이 대상금액 이상일 때
        ITEM_LEVEL = 4,                             // (특정아이템ID가 타겟조건수만큼 존재하고,)무기 또는 투구 또는 장갑 또는 신발 레벨이 공통값조건 이상일 때
        RANK = 5,                                   // RankInfo 참조
        COMBAT_POWER = 6,                           // 전투력이 공통값조건 이상
        STAGE_CLEAR = 7,                            // 스테이지 클리어 레벨이 타겟조건을 만족할 때
        DAILY_ITEM_SYNTHESIS_CNT = 8,


        /// <summary>
        /// DAILY_CONDITION_TYPE
        /// </summary>



        DAILY_QUEST_PLAY_CNT = 9,                   // 오늘의의뢰 하루 플레이횟수가 타겟조건이상
        DAILY_ITEM_LEVELUP_CNT = 10,                // 아이템레벨업 하루횟수가 타겟조건이상
        /// <summary>
        /// Counted since midnight rather than over the whole account.
        /// </summary>
        DAILY_CHAOS_FOREST_PLAY_CNT = 11,           // 카오스포레스트 자정이후 플레이횟수가 타겟조건 이상
        DAILY_TREASURE_HUNTER_PLAY_CNT = 12,        // 보물사냥꾼 자정이후 플레이횟수(행동력 사용횟수)가 타겟조건 이상

        /// <summary>
        /// One past the last condition, usable as a bound.
        /// </summary>
        MAX_VALUE = 13,
    }

}
