/*
 * Guild member ranks numbered from Master at 1 to Member at 4.
 */
namespace CommonDataClass
{
    public enum GuildMemberLevel
    {
        Master = 1,
        SubMaster = 2,
        Elder = 3,
        Member = 4
    }


}
