/*
 * Holds one client's access record: token, device, client and SDK versions, key, account identity,
 * OS, channel and login details. A new instance starts with empty strings and zero numbers, and
 * Initialize then overwrites every field in one call. The access token is returned as both the
 * unique key and the owner key, and the multiple-data flag is false.
 */
using System;

namespace CommonDataClass
{
    [Serializable]
    public sealed class DC_ACCESS_INFO : DataClassRoot
    {
        public string	atoken		            { get; set; }
        public string	d_id		            { get; set; }
        public string	ch_id		            { get; set; }
        public string   cli_ver                 { get; set; }
        public string   cli_sdk_ver             { get; set; }
        public string   e_key                   { get; set; }

		public Int64	a_uid		            { get; set; }
		public string   a_name		            { get; set; }
		public string   pwd			            { get; set; }
        public string   os			            { get; set; }
        public string   cmbi_id                 { get; set; }
        public string   l_type                  { get; set; }
        public int      vcode                   { get; set; }

        /// <summary>
        /// Every string starts empty rather than null, so readers see empty text until Initialize
        /// runs.
        /// </summary>
        public DC_ACCESS_INFO()
        {
            this.atoken         = "";
            this.d_id			= "";
            this.ch_id			= "";
            this.cli_ver		= "";
            this.cli_sdk_ver	= "";
            this.e_key			= "";

			this.a_name			= "";
            this.pwd			= "";
			this.a_uid			= 0;
			this.os				= "";
            this.cmbi_id        = "";
            this.l_type         = string.Empty;
            this.vcode          = 0;
        }

        /// <summary>
        /// The parameter order differs from the property order: channelid_ comes after auid_, not
        /// after deviceID_, so positional callers must follow this signature. Values are stored as
        /// passed, with no null check, and vcode defaults to 0.
        /// </summary>
        public void Initialize( string accessToken_, string deviceID_, string cli_ver_, string cli_sdk_ver_, string eKey_, string accountName_, string password_, Int64 auid_, string channelid_
            , string os_, string cmbiid_, string logintype_,int vcode = 0
            )
        {
            this.atoken             = accessToken_;
            this.d_id			    = deviceID_;
            this.cli_ver		    = cli_ver_;
            this.cli_sdk_ver	    = cli_sdk_ver_;
            this.e_key			    = eKey_;

            this.a_name			    = accountName_;
            this.pwd			    = password_;
            this.a_uid			    = auid_;
            this.ch_id			    = channelid_;
            this.os				    = os_;
            this.cmbi_id            = cmbiid_;
            this.l_type             = logintype_;
            this.vcode              = vcode;
        }

        public override object GetUniqueKey()       { return this.atoken; }
        public override object GetOwnerKey()        { return this.atoken; }
        public override bool GetIsMultipleData()    { return false; }
    }
}
