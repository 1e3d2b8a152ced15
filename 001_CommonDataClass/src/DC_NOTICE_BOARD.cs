/*
 * Holds one notice with a country code, title and contents. It is keyed by noticeID, and the owner
 * key is empty.
 */
using System ;

namespace CommonDataClass
{
    [Serializable]
    public sealed class DC_NOTICE_BOARD : DataClassRoot
    {
        public Int64	noticeID		{ get; set; }
        /// <summary>
        /// key is stored and defaults to 0, but it plays no part in GetUniqueKey or GetOwnerKey.
        /// </summary>
        public Int64	key             { get; set; }
        public string	countryCode     { get; set; }
        public string   title           { get; set; }
        public string   contents        { get; set; }

        public DC_NOTICE_BOARD()
        {
			this.noticeID		= 0;
            this.key            = 0 ;
            this.countryCode    = "";
            this.title          = "";
            this.contents       = "";
        }

		public override object GetUniqueKey()		{ return noticeID; }
		public override object GetOwnerKey()		{ return ""; }
		public override bool GetIsMultipleData()	{ return true; }
    }
}
