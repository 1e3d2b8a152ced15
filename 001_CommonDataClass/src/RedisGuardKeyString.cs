/*
 * Holds two string constants, each equal to its own name.
 */
namespace CommonDataClass
{
    public class RedisGuardKeyString
    {
        public const string GuildInfo		= "GuildInfo";
        public const string AccountGuild	= "AccountGuild";
    }
}
