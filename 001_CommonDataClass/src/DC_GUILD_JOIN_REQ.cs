/*
 * Keeps a guild join request from two sides. DC_GUILD_JOIN_REQ groups requests under a guild key,
 * with the requester as the unique key. DC_ACCOUNT_GUILD_JOIN_REQ groups them under an account,
 * with the guild as the unique key. Both set the multiple-data flag and stamp regdate with the
 * current UTC time.
 */
using System ;

namespace CommonDataClass
{
    [Serializable]
    public sealed class DC_GUILD_JOIN_REQ : DataClassRoot
    {
        public Int64 request_uid { get; set; }
        public string request_n_name { get; set; }
        public Int64 key { get; set; }
        public DateTime regdate { get; set; }
        /// <summary>
        /// The first argument goes to key and the second goes to request_uid, which is the reverse
        /// of the property order.
        /// </summary>
        public DC_GUILD_JOIN_REQ( Int64 guilduid = 0, Int64 requestuid = 0 ) 
        {
            this.request_uid = requestuid;
            this.request_n_name = "";
            this.key = guilduid;
            this.regdate = DateTime.UtcNow;
        }
        public override object GetUniqueKey() { return request_uid; }
        public override object GetOwnerKey() { return key; }
        public override bool GetIsMultipleData() { return true; }
    }

    [Serializable]
    public sealed class DC_ACCOUNT_GUILD_JOIN_REQ : DataClassRoot
    {
        public Int64 key { get; set; }
        public Int64 guilduid { get; set; }
        public string guildname { get; set; }
        public DateTime regdate { get; set; }
        /// <summary>
        /// Only the account key comes from the argument. guilduid starts at 0 and guildname starts
        /// empty.
        /// </summary>
        public DC_ACCOUNT_GUILD_JOIN_REQ( Int64 auid = 0 )
        {
            this.key = auid;
            this.guilduid = 0;
            this.guildname = "";
            this.regdate = DateTime.UtcNow;
        }
        public override object GetUniqueKey() { return guilduid; }
        public override object GetOwnerKey() { return key; }
        public override bool GetIsMultipleData() { return true; }
    }
}
