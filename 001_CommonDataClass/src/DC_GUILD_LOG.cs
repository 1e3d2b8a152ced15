/*
 * Holds one guild log line with a type, text and account, grouped under the guild key.
 * GetUniqueKey returns an empty string for every instance, so entries are not told apart by it.
 */
using System ;

namespace CommonDataClass
{
    [Serializable]
    public sealed class DC_GUILD_LOG : DataClassRoot
    {
        public Int64	key	{ get; set; }
        public string	text	{ get; set; }
        public Int32	type	{ get; set; }
        public Int64	auid	{ get; set; }
        public DateTime	regdate	{ get; set; }
        public DC_GUILD_LOG()
        {
            this.key = 0;
            this.type = 0;
            this.text = "";
            this.auid = 0;
            this.regdate = DateTime.UtcNow;
        }
        public override object GetUniqueKey() { return ""; }
        public override object GetOwnerKey() { return key; }
        public override bool GetIsMultipleData() { return true; }
    }
}
