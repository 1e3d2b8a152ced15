/*
 * Shop product kinds: single, package or gacha, then MAX_VALUE 4.
 */
namespace CommonDataClass
{
    public enum ProductType
    {
        NONE = 0,
        SINGLE = 1,     // 단건
        PACKAGE = 2,    // 패키지
        GACHA = 3,      // 가챠

        MAX_VALUE = 4
    }
}
