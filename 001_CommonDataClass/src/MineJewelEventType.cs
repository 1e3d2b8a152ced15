namespace CommonDataClass
{
    /// <summary>
    /// Mining and jewel events; the notes mark which are logged as character events and which as
    /// jewel events.
    /// </summary>
    public enum MineJewelEventType
    {
        // 보석일 경우
        NONE = 0,
        RESET_JEWEL = 1,            // 주사위리셋
        SEND_CHAR_TO_MINE = 2,      // 채굴                     <- 캐릭터이벤트(주체).. 보석이벤트(우라늄획득)
        GET_MINE_COMPLETE_REWARD = 3, // 채굴완료               <- 캐릭터이벤트(주체).. 보석이벤트(우라늄획득)
        GIVEUP_MINE_CHAR = 4,         // 채굴포기하기            <- 캐릭터이벤트(주체).. 보석이벤트(우라늄획득)
        QUICK_COMPLETE_MINE_CHAR = 5, // 채굴즉시완료하기        <- 캐릭터이벤트(주체).. 보석이벤트(우라늄획득)
        ENCHANT_JEWEL = 6,          // 강화                     <- 주사위는 캐릭터이벤트(주체), 강화비용지출은 보석이벤트, 
        RECOVER_JEWEL = 7,          // 변환
        SELL_JEWEL = 8,             // 판매
            
        /// <summary>
        /// One past SELL_JEWEL, usable as a bound.
        /// </summary>
        MAX_VALUE = 9

    }
}
