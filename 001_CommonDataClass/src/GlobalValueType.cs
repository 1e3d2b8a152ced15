namespace CommonDataClass
{
    /// <summary>
    /// Keys for tunable game settings, grouped in numeric bands per feature; gaps such as 1, 28 and
    /// 61 to 69 have no entry.
    /// </summary>
    public enum GlobalValueType
    {
        NONE = 0,

        // 계정 정보
        MAX_ACTION_POINT_TIME_CHARGE = 2, // 행동력 자동으로 채울 수 있는 최대값
        ACTION_POINT_CHARGE_INTERVAL_MINUTE = 3, // 행동력 채워지는 간격
        CHAOS_FOREST_CONTINUE_PRICE_ID = 4, // 카오스 포레스트 계속 진행때 갯수 추가할 때 적용되는 가격 아이디
        CHAOS_FOREST_CONTINUE_MUL = 5,      // 카오스 포레스트 계속 진행때 갯수 추가할 때 곱할 값
        MAX_FRIEND_NUM = 6, // 최대 친구 수
        MAX_DEL_FRIEND_PER_DAY = 7, // 친구 초대 취소 가능한 하루 최대 횟수
        MAX_FREQ_NUM = 8, // 최대 요청 수
        MAX_DEL_FREQ_PER_DAY = 9, // 요청 친구 초대 취소 가능한 하루 최대 횟수
        SEND_FRIEND_POINT_UNIT = 10, // 친구 포인트 보낼때 단위
        MAX_INVEN_SIZE = 11, // 최대 인벤토리 갯수
        /// <summary>
        /// Unlike TYPE1 and TYPE2 at 90 and 91, this interval sits in the account block.
        /// </summary>
        WARRIOR_PERFORM_TYPE3_INTERVAL_HOUR = 12, // 전승무용담 최대 진행될 수 있는 최대 시간
        ARENA_RANK_START_DELAY = 13, // 아레나 쪽지 보낸 뒤 시작까지 지연시간 초단위
        WARRIOR_PERFORM_CONFIRM_POINT = 14, // 전승무용담 증표 구매시 필요한 비용
        RUNE_UNLOCK_PRICEID = 15, // 룬 슬롯 해금에 필요한 가격
        DAILYQUEST_PLAY_NUM = 16, // 던전 오늘의 의뢰 하루 최대 실행 갯수
        DAILYQUEST_REFRESH_INTERVAL_SEC = 17, // 던전 오늘의 의뢰 하루 리프레시 간격
        DAILYQUEST_REFRESH_PRICEID = 18, // 던전 오늘의 의뢰 하루 리프레시 기본 가격
        SHOP_FREE_GACHA_INTERVAL_HOUR = 19, // 무료 뽑기의 간격 (시간단위)
        SHOP_FREE_GACHA_MASTER_SHOPID = 20, // 무료 영웅 뽑기권
        SHOP_FREE_GACHA_ITEM_SHOPID = 21,   // 무료 소근
        WARRIOR_PERFORM_SLOT_UNLOCK_PRICEID = 22, // 전승무용담 슬롯 해금에 필요한 가격
        WARRIOR_PERFORM_COMPLETE_REWARDID = 23, // 전승무용담 최대 레벨 보상
        CHAOS_FOREST_PAY_BUFF_PRICEID = 24,     // 카오스포레스트 유료 버프 가격
        CHAOS_FOREST_PLAY_NUM_PER_DAY = 25,     // 카오스포레스트 최대 일 실행 횟수
        ATTENDANCE_ADVANCE_PRICEID = 26,        // 출석부 사전보상 가격
        ATTENDANCE_CONTINUE_PRICEID = 27,       // 출석부 연속출석 가격
        /// <summary>
        /// Value 28 is unused between the attendance and conversion keys.
        /// </summary>
        MASTER_TO_PARTS_CONVERT_NUM = 29,       // 전수변환 주화로 변환시 획득량
        CORE_TO_PARTS_CONVERT_NUM = 30,         // 핵변환 주화로 변환시 획득량
        SHOP_GACHA_MASTER_10_SHOPID = 31,       // 캐릭 10연차 아이디
        SHOP_GACHA_ITEM_10_SHOPID = 32,         // 소근 10연차 아이디
        SHOP_GACHA_MASTER_10_DROPID = 33,       // 캐릭 코스튬 10연차 아이디
        SHOP_GACHA_ITEM_10_DROPID = 34,         // 소근 코스튬 10연차 아이디
        TREASURE_HUNTER_MAX_ACT_PTS = 35,       // 트샵 최대 행동력 스테이지별로 적용
        STAGE_GET_RESULT_RATIO = 36,            // 획득 결과 베이스
        CHAOS_FOREST_RESET_PRICEID = 37,        // 카오스포레스트 초기화 시 가격 ID
        RANKWAR_DAILY_PLAY_COUNT_RESET_MAX_NUM = 38, // 순위전 하루 최대 초기화 횟수
        RANKWAR_MAX_MATCH_NUM = 39,             // 하루 최대 대전 횟수
        RANKWAR_SHOPID = 40,                    // 순위전 상점 아이템
        ARENA_RANK_RESET_DAY = 41,              // 아레나 리셋 시간 (요일) 
        STAGE_PLAY_COUNT_RESET_LIMIT = 42,      // 스테이지 일일 리셋 최대값
        STAGE_PLAY_COUNT_RESET_PRICEID = 43,    // 스테이지 일일 리셋 주기적으로 오르는 가격
        MAX_PVP_POINT_TIME_CHARGE = 44,             // pvp 포인트 자동으로 채울 수 있는 최대값
        PVP_POINT_CHARGE_INTERVAL_MINUTE = 45,      // pvp 포인트 채워지는 간격
        TOTAL_COMBAT_POWER_SKILL1 = 46,             // 전투력계산1
        TOTAL_COMBAT_POWER_SKILL2 = 47,             // 전투력계산2
        TOTAL_COMBAT_POWER_SKILL3 = 48,             // 전투력계산3
        ACCOUNT_NICKNAME_CHANGE_PRICEID = 49,       // 닉네임 변경 시 가격 ID
        ACTION_POINT_CHARGE_PRICEID = 50,           // 행동력 충전 한 번의 가격
        ACTION_POINT_CHARGE_MAX_NUM = 51,           // 행동력 충전 최대 횟수
        CHAR_PARTS_PER_GAME_MONEY = 52,             // 골드당 전수 획득 갯수
        CORE_PARTS_PER_GAME_MONEY = 53,             // 골드당 핵 획득 갯수
        ACTION_POINT_CHARGE_AMOUNT = 54,            // 행동력 충전시 계정 행동력 회복 갯수
        MAIL_EXPIRE_DELETE_DAYS = 55,               // 메일 만료되면 며칠 지나면 지우는지.
        MAIL_MAX_DISPLAY_COUNT = 56,                // 메일 최대 표시 개수.
        DAILY_QUEST_MAX_STAR_GRADE_FREE = 57,       // 일일퀘스트 추가 도장 최대 단계 (무과금유저) -> 선행조건 위에 있어야함 ACCOUNT_SCHEDULE
        DAILY_QUEST_MAX_STAR_PROB_FREE = 58,        // 일일퀘스트 추가 도장 확률 (무과금유저) -> 선행조건 위에 있어야함 ACCOUNT_SCHEDULE
        DAILY_QUEST_MAX_STAR_GRADE_CASH = 59,       // 일일퀘스트 추가 도장 최대 단계 (과금유저) -> 선행조건 위에 있어야함 ACCOUNT_SCHEDULE
        DAILY_QUEST_MAX_STAR_PROB_CASH = 60,        // 일일퀘스트 추가 도장 확률 (과금유저) -> 선행조건 위에 있어야함 ACCOUNT_SCHEDULE

        /// <summary>
        /// Kept apart from SEND_FRIEND_POINT_UNIT at 10 so each friend source has its own unit.
        /// </summary>
        SEND_KAKAO_FRIEND_POINT_UNIT = 70, // 카카오톡 친구 포인트 보낼때 단위

        // 전승무용담 보상 간격
        WARRIOR_PERFORM_TYPE1_INTERVAL_HOUR = 90,
        WARRIOR_PERFORM_TYPE2_INTERVAL_HOUR = 91,
        // 채굴
        MINE_SENT_CHAR_COMPLETE_MINUTE = 92,    // 채굴 완료시간(분) 
        MINE_FIXED_REWARDID = 93,               // 채굴 확정보상 대상(우라늄)
        MINE_EXTRA_REWARD_PROB = 94,            // 채굴 추가보상 대상 확률
        MINE_EXTRA_REWARD_AMOUNT = 95,          // 채굴 추가보상 획득량
        MINE_QUICK_COMPLETE_CASH_MONEY_PER_MINUTE = 96, // 채굴 즉시 완료 시 분당 소비 보석
        FREE_GACHA_LIMIT_LEVEL = 97,            // 무료뽑기 가능 레벨
        /// <summary>
        /// Caps the per-minute cost of MINE_QUICK_COMPLETE_CASH_MONEY_PER_MINUTE, e.g. 30 minutes
        /// at 2 per minute gives 60, cut down to this maximum if lower.
        /// </summary>
        MINE_MAX_QUICK_COMPLE_CASH_MONEY_COST = 98, // 채굴 즉시 완료 시 최대 소비 보석
        
   

        // 기타
        HEALTH_RECOVER_INTERVAL = 100,                  // 보상표시 제목에 표시하는 회복부터 등록일시까지의 기간 (초)
        /// <summary>
        /// Values around 100 are listed as miscellaneous, separate from the later 99999
        /// miscellaneous key.
        /// </summary>
        ITEM_SELL_PRICE_COEFFICIENT = 101,              // 아이템 판매 가격(골드) 보정계수..<일반등급의 최대치로 만랩 강화까지의 비용>

        // 주화 관련
        COMMON_CHAR_PARTS_DAILY_USE_AMOUNT_LIMIT = 200, // 주화 사용 일일 제한량
        TRANSCEND_COMMON_CHAR_PARTS_USE = 201,     // 영웅초월 주화 사용량
        TRANSCEND_STAT_POINT_PER_LEVEL = 202,      // 영웅초월 초월레벨당 분배하는 스텟 포인트 양
        TRANSCEND_ENABLE = 203,                    // 초월기능 on off flag
        TRANSCEND_COMBATPOWER_PER_STAT_POINT = 204,    // 스텟포인트 1당 전투력
        TRANSCEND_MAX_LEVEL = 205,                 // 초월레벨 최대값

        // 순위전
        RANKWAR_DAILY_PLAY_COUNT_RESET_PRICEID = 300,    // 순위전 하루 최대 초기화 횟수 가격

        // 아레나 보상
        ARENA_NORMAL_REWARDID1 = 400,
        ARENA_NORMAL_REWARDID2 = 401,
        ARENA_NORMAL_REWARDID3 = 402,
        ARENA_NORMAL_REWARDID4 = 403,

        //시련도장
        ROAD_OF_TEST_PLAY_CNT_PER_DAY = 500,        //시련도장 하루 실행수

        // 서버 오픈 이벤트
        SERVER_OPEN_EVENT_REWARD_GET_LIMIT_DAYS = 1000, // 서버 오픈 이벤트 보상 수령 기간(대기일수)

        // 주화 교환에 필요한 갯수
        COMMON_CHAR_PARTS_EXCHAGE_AMOUNT_STAR1 = 1501,      // 별 1개 만드는데 필요한 주화 갯수
        COMMON_CHAR_PARTS_EXCHAGE_AMOUNT_STAR2 = 1502,      // 별 2개 만드는데 필요한 주화 갯수
        COMMON_CHAR_PARTS_EXCHAGE_AMOUNT_STAR3 = 1503,      // 별 3개 만드는데 필요한 주화 갯수
        COMMON_CHAR_PARTS_EXCHAGE_AMOUNT_STAR4 = 1504,      // 별 4개 만드는데 필요한 주화 갯수
        COMMON_CHAR_PARTS_EXCHAGE_AMOUNT_STAR5 = 1505,      // 별 5개 만드는데 필요한 주화 갯수

        // 마을 화면 일괄판매
        BATCH_SELL_MAX_AMOUNT = 3001,                   // 아이템 일괄판매 최대갯수
                                                        // 길드
        GUILD_CREATE_MINLEVEL = 2001,
        GUILD_CREATE_MINGAMEMONEY = 2002,
        GUILD_CREATE_MINCASH = 2003,
        GUILD_NAME_MIN_LENGTH = 2004,
        GUILD_NAME_MAX_LENGTH = 2005,
        GUILD_INTRODUCTION_MAX_LENGTH = 2006,
        GUILD_NOTICE_MAX_LENGTH = 2007,
        GUILD_MAX_JOIN_REQ_SEND_LIMIT = 2008,
        GUILD_MAX_JOIN_REQ_RECEIVE_LIMIT = 2009,
        GUILD_BUFF_MAX = 2010,

        // 오버로드
        OAD_BREAK_TIME_START = 4000,
        OAD_BREAK_TIME_END = 4001,
        OAD_BATTLE_TIME_START = 4002,
        OAD_BATTLE_TIME_END = 4003,
        OAD_REWARD_DAY = 4004,
        OAD_REMATCHING_TIME = 4005,
        OAD_REMATCHING_EXTEND_RANK = 4006,
        OAD_MATCHING_PRICE = 4007,
        OAD_FREE_ATTACK_COUNT_PER_DAY = 4008,
        OAD_WIN_REWARD_ID = 4009,
        OAD_LOSE_REWARD_ID = 4010,
        OAD_CONTENTS_OPEN_LEVEL = 4011,

        // 언엑스펙티드
        UNEXPECTED_MISSION_ONOFF = 5001,
        UNEXPECTED_MISSION_INTERVAL = 5002,

        // 카카오톡 관련
        KAKAO_ONE_INVITE_REWARD = 8000,   // 1:1초대 주체에게 지급할 보상


        // 자원통제
        MAX_COMBAT_POWER = 9000,
        MAX_ACTION_POINT = 9001,
        MAX_PVP_POINT = 9002,
        MAX_FRIEND_POINT = 9003,
        MAX_GAME_MONEY = 9004,
        MAX_CASH_MONEY = 9005,
        MAX_BLOOD_STONE = 9006,
        MAX_RANKWAR_POINT = 9007,
        MAX_RAID_TICKET = 9008,
        MAX_ITEM_UPGRADE1 = 9009,
        MAX_ITEM_UPGRADE2 = 9010,
        MAX_ITEM_UPGRADE3 = 9011,
        MAX_ITEM_UPGRADE4 = 9012,
        MAX_RUNE_POWDER = 9013,
        MAX_RUNE_COUNT = 9014,
        MAX_ENCHANT = 9016,
        KAKAO_INVITE_TEMPLATE_ID = 9998,
        MAX_ACCOUNT_NAME_LENGTH = 9999,

        // 계공값
        BALANCE_FORMULA_VALUE1 = 10000,
        CORE_SYSTEM_OPEN_LEVEL = 10001,
        PROPERTY_SYSTEM_OPEN_LEVEL = 10002,
        RUNE_SYSTEM_OPEN_LEVEL = 10003,

        // 튜토리얼용
        TUTORIAL_FIXED_CHAR_DROP_STEP = 20000, // 스탭 0부터 시작
        TUTORIAL_FIXED_CHAR_DROP_SHOPID = 20001,
        TUTORIAL_FIXED_ITEM_DROP_STEP = 20002,
        TUTORIAL_FIXED_ITEM_DROP_SHOPID = 20003,
        TUTORIAL_CHAR_SELECT_STEP = 20004,

        // 계정 생성시 기본값
        INITIAL_COMMON_ACTION_POINT = 20010,
        INITIAL_COMMON_CASH_MONEY = 20011,
        INITIAL_COMMON_GAME_MONEY = 20012,
        INITIAL_COMMON_CHAR_PARTS_NUM = 20013,
        INITIAL_COMMON_ENCHANT_GEMSTONE = 20014,
        INITIAL_COMMON_ENCHANT_COIN = 20015,
        INITIAL_COMMON_BLOOD_STONE = 20016,
        INITIAL_COMMON_RANK_WAR_POINT = 20017,
        INITIAL_COMMON_WEAPON = 20018,
        INITIAL_COMMON_HELMET = 20019,
        INITIAL_COMMON_ACCESSORY = 20020,

        // 클라
        CLIENT_NEW_CNT_REQUEST_INTERVAL_SEC = 99998,

        // 기타
        DAY_RESET_HOUR = 99999,


        /// <summary>
        /// Upper bound sentinel above every setting key.
        /// </summary>
        MAX_VALUE = 100000,
        TREASURE_MAX,
    }
}
