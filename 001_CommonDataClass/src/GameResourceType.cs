/*
 * Numeric codes for each kind of game resource, spaced in bands by hundreds: account currencies 1
 * to 8, character points in the 30s, items in the 100s, gacha and extra currencies 200 to 304,
 * buff 400 and OAD resources in the 500s.
 */
namespace CommonDataClass
{
    public enum GameResourceType
    {
        NONE = 0,


        // 계정 재화
        ACCOUNT_EXP = 1,
        CHAR_EXP = 2,
        GAME_MONEY = 3,
        CASH_MONEY = 4,
        FIXED_CHARGE_LIMIT_TIME = 5,
        JEWEL_ENCHANT = 6,
        GUILDCOIN = 7,
        FIXED_CHARGE_LIFE_TIME = 8,




        // 캐릭터
        ACTION_POINT = 30,
        PVP_POINT = 31,
        ITEM_UPGRADE1 = 32,
        ITEM_UPGRADE2 = 33,
        ITEM_UPGRADE3 = 34,
        ITEM_UPGRADE4 = 35,



        // 아이템
        ITEM_DROPID = 100,
        ITEM = 101,
        CASH_ITEM = 102,



        // 뽑기
        MASTER_GACHA_POINT = 200,
        ITEM_GACHA_POINT = 201,



        // 추가 재화
        FRIEND_POINT = 202,
        BLOOD_STONE = 300,
        RAID_TICKET = 301,
        RANKINGWAR_POINT = 302,
        COMMON_CHAR_PARTS = 303,
        JEWEL_RECOVER_SCROLL = 304,


        // 버프
        BUFF = 400,


        // OAD 재화
        OAD_MONSTERTOWER = 500,
        OAD_ITEM = 501,
        OAD_MAPSKIN = 502,




        // 멤버변수 바인딩 방식에 필요
        MASTER = 9999999,

        /// <summary>
        /// Members after MAX_VALUE have no explicit value, so each takes the previous plus one:
        /// CURRENCY is 10000001 and TREASURE_COIN 10000009, and inserting a member among them
        /// shifts every later number.
        /// </summary>
        MAX_VALUE = 10000000,
        CURRENCY,
        GAME_RESOURCE_TYPE_SKILL_PASSIVE_TOOL,
        GAME_RESOURCE_TYPE_SKILL_ACTIVE_TOOL,
        BlockPoint,
        Candy,
        Soul,
        WholeSoul,
        Costume,
        TREASURE_COIN,
    }
}
