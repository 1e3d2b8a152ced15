/*
 * Guild log entry kinds; Summon through Contribute take implicit values 7 to 10 after CREATE.
 */
namespace CommonDataClass
{
    public enum GuildActivationLogType
    { 
        NONE = 0,
        JOIN = 1,
        QUIT = 2,
        FORCEQUIT = 3,
        GUILDLEVELUP = 4,
        DELEGATION = 5,
        CREATE = 6,
        Summon,
        Boss,
        Quest,
        Contribute,
    }   

}
