/*
 * Whether joining a guild needs confirmation: None (0) or AfterConfirm (1).
 */
namespace CommonDataClass
{
    public enum GuildJoinPermit
    {
        None = 0,
        AfterConfirm = 1
    }       


}
