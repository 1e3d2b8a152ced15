/*
 * Holds multiple-data records keyed by the sg_num string, with an empty owner key. The
 * parameterless constructor chains to the one-argument form with an empty sg_num. That form zeroes
 * the numeric fields, empties the other strings and stamps utime with the current UTC time.
 */
using System;

namespace CommonDataClass
{
	public sealed class DC_SERVER_GROUP_INFO : DataClassRoot
    {
		public string sg_num { get; set; }
		public string sg_ip { get; set; }
		public int status { get; set; }
		public int congestion { get; set; }
		public int allow_new_account { get; set; }
		public string related_sgn { get; set; }
		public DateTime utime { get; set; }
		public DC_SERVER_GROUP_INFO()
			: this("")
		{
		}

		public DC_SERVER_GROUP_INFO(string sg_num_)
        {
            this.sg_num = sg_num_;
            this.sg_ip = "";
            this.status = 0;
            this.congestion = 0;
            this.allow_new_account = 0;
            this.related_sgn = "";
            this.utime = DateTime.UtcNow;
        }

        /// <summary>
        /// Overwrites six fields in one call but leaves utime untouched, so the record keeps the
        /// constructor's timestamp unless utime is assigned directly.
        /// </summary>
        public void Initialize(
            string serverGroupNumber_
            , string serverIp_
            , int status_
            , int congestion_
            , int allowNewAccout_
            , string relatedSgn_)
        {
            this.sg_num = serverGroupNumber_;
            this.sg_ip = serverIp_;
            this.status = status_;
            this.congestion = congestion_;
            this.allow_new_account = allowNewAccout_;
            this.related_sgn = relatedSgn_;
        }

        public override object GetUniqueKey()
        {
            return this.sg_num;
        }

        public override object GetOwnerKey()
        {
            return "";
        }

        public override bool GetIsMultipleData()
        {
            return true;
        }
    }
}
