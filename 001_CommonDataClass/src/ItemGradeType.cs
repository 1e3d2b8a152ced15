namespace CommonDataClass
{
    /// <summary>
    /// Item grades from lowest to highest.
    /// </summary>
    public enum ItemGradeType
    {
        /// <summary>
        /// None is not a grade; Normal at 1 is the lowest real grade.
        /// </summary>
        None = 0,               // 노말이 최하위등급. 없는것과 다름. none은 잘못된 값입니다.
        Normal = 1,
        Magic = 2,
        Rare = 3,
        Epic = 4,
        Unique = 5,
        Legend = 6,
        /// <summary>
        /// One past Legend, usable as a loop bound.
        /// </summary>
        MAX_VALUE = 7,

    }
}
