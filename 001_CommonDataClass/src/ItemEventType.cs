namespace CommonDataClass
{
    /// <summary>
    /// Reasons logged for item changes: 4 to 13 and 19 to 24 are gains, 14 to 18 are uses or
    /// losses.
    /// </summary>
    public enum ItemEventType
    {
        NONE = 0,
        LEVEL_UP = 1,               // 아이템 레벨업
        UPGRADE_SUCCESS = 2,        // 아이템 강화 성공
        UPGRADE_FAIL = 3,           // 아이템 강화 실패
        GET_GACHA = 4,              // 획득: 가챠
        GET_STAGE_REWARD = 5,       // 획득: 스테이지 보상
        GET_STAGE_GET_RESULT = 6,   // 획득: 최초 클리어 보상
        GET_ABYSS_NEST_REWARD = 7,  // 획득: 어비스 네스트
        GET_CHAOS_FOREST_REWARD = 8,  // 획득: 카오스 포레스트
        GET_ARENA_REWARD = 9,       // 획득: 아레나 보상
        GET_RAID_REWARD = 10,       // 획득: 레이드 보상
        GET_MAIL_ATTACHMENT = 11,   // 획득: 우편 첨부파일
        GET_EVENT = 12,             // 획득: 이벤트
        GET_RECOVER_SYTHESIS = 13,  // 획득: 보석 재조합


        SELL = 14,                  // 아이템 판매
        USE = 15,                   // 아이템 사용
        SYNTHESIS_SUCCESS = 16,     // 아이템 합성 성공
        CONSUME_SYNTHESIS = 17,     // 아이템 합성 재료사용
        CONSUME_UPGRADE = 18,       // 아이템 강화 재료사용


        GET_SHOP_SINGLE = 19,       // 상점 단건 구매
        GET_SHOP_PACKAGE = 20,      // 상점 패키지 구매
        GET_SHOP_GACHA = 21,        // 상점 뽑기
        GET_SHOP_GACHA_10TIMES = 22,    // 상점 10연차뽑기
        GET_COUPON = 23,                // 쿠폰 보상
        GET_ALREADY_HAVE_CHANGE = 24,   // 획득: 보유아이템 보석 변환 처리시



        /// <summary>
        /// One past the last defined event, usable as a count or loop bound.
        /// </summary>
        MAX_VALUE = 25,

    }
}
