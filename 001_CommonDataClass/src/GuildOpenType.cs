/*
 * Guild entry mode: zero means Open, one means Close.
 */
namespace CommonDataClass
{
    public enum GuildOpenType
    {
        Open = 0, //즉시가입
        Close = 1 //가입신청
    }


}
