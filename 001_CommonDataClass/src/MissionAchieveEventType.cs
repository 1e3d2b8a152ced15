/*
 * Event codes counted toward missions, from stage, wifi, friend and rank challenges through gacha,
 * level and grade ups, item upgrade, synthesis and gain, to cash charge; MAX_VALUE 18 is one past
 * the last.
 */
namespace CommonDataClass
{
    public enum MissionAchieveEventType
    {
        NONE = 0,
        STAGE_MODE_CHALLENGE = 1,
        STAGE_CHALLENGE = 2,
        WIFI_CHALLENGE = 3,
        VIEW_STAGE_RESULT = 4,
        GACHA = 5,
        LEVEL_UP = 6,
        GRADE_UP = 7,
        GRADE_UP_TARGET = 8,    // 승급 하기 위한 필요조건(carry수량)
        ITEM_UPGRADE = 9,
        ITEM_SYNTHESIS = 10,
        ITEM_GET = 11,
        RUNE_DECOMPOSE = 12,
        FRIEND_CHALLENGE = 13,
        AP_GET = 14,
        COMPLETE_MISSION = 15,
        CASH_MONEY_CHARGE = 16,
        RANK_CHALLENGE = 17,



        MAX_VALUE = 18,

    }
}
