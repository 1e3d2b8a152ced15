namespace CommonDataClass
{
    /// <summary>
    /// OAD map kinds.
    /// </summary>
    public enum OadMapType
    {
        Basic = 0,
        Sell = 1,

        /// <summary>
        /// Dungeon 을 Stage로 변경합니다
        /// </summary>
        StageClear = 2, //Dungeon
    }
}
