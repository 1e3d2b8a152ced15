/*
 * Links a guild name to its key. The name is the unique key, and every record returns an empty
 * owner key.
 */
using System ;

namespace CommonDataClass
{
    [Serializable]
    public sealed class DC_GUILD_NAME : DataClassRoot
    {
        public string name { get; set; }
        public Int64 key { get; set; }       
        public DC_GUILD_NAME()
        {
            this.name = "";
            this.key = 0;
        }
        public override object GetUniqueKey() { return name; }
        public override object GetOwnerKey() { return ""; }
        public override bool GetIsMultipleData() { return true; }
    }
}
