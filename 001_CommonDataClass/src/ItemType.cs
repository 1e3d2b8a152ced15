/*
 * Numbered kinds of item: equipment slots, characters and their parts, cores, currencies, points,
 * runes, consumables, tickets and jewels, with NONE as zero and explicit values 1 to 25 below
 * MAX_VALUE at 26.
 */
namespace CommonDataClass
{
    public enum ItemType
    {
        NONE = 0,
        WEAPON = 1,
        HELMET = 2,
        ARMOR = 3,
        JEWELRY = 4,
        SPECIAL_WEAPON = 5,
        RELIC = 6,
        MASTER = 7,
        MASTER_PARTS = 8,      // 주화
        CORE = 9,              // 핵
        CORE_PARTS = 10,       // 핵 파츠
        GAME_MONEY = 11,
        CASH_MONEY = 12,
        ACTION_POINT = 13,     // 로비의 행동력
        ITEM_UPGRADE_POINT = 14,// 강화석
        BUFF = 15,              // 버프
        ELEMENT = 16,           // 속성 8개
        RUNE = 17,              // 룬
        RUNE_POWDER = 18,       // 룬분말
        USE = 19,               // 소모성 아이템 소근.
        RAID_TICKET = 20,       // 레이드 티켓
        COMMON_CHAR_PARTS = 21, // 캐릭터 조각
        BLOOD_STONE = 22,       // 피의 비석
        RANKINGWAR_POINT = 23,  // 순위전 포인트, 명예(Honor)
        JEWEL_ENCHANT = 24, // 보석
        JEWEL_RECOVER_SCROLL = 25, // 보석 원장
        MAX_VALUE = 26,
        /// <summary>
        /// From here on members take implicit values counting up from MAX_VALUE: Mp is 27, Hp 28
        /// and Propety_Sub_2 51, so every value below 26 is one of the explicitly numbered kinds,
        /// and inserting a member here shifts all later numbers.
        /// </summary>
        Mp,
        Hp,
        ActionPoneUsable,
        ActionPointUsable,
        DevilEssenceUsable,
        ArenaPointUsable,
        PROPERTY,
        POINT_ACCUMULATE,
        POINT_CONSUMPTION,
        POINT_UMANITY,
        POINT_EXP,
        POINT_UMANITY_QP,
        MASTER_WARE,
        EVENT_MASTER_WARE,
        STONE_POW,
        STONE_ELE,
        WARE_SUIT_FROG,
        QUICK_SLOT,
        FRIEND_POINT,
        GUILD_COIN,
        DIAMOND_PAID,
        DIAMOND_FREE,
        Feed,
        Propety_Sub_1,
        Propety_Sub_2,
    }
}
