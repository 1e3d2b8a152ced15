using System;

namespace CommonDataClass
{
    /// <summary>
    /// Mail is keyed by its own uid within the owner's set and sorted by that uid, not by utime.
    /// </summary>
    [Serializable]
    public sealed class DC_MAIL : DataClassRoot
    {
        public long uid { get; set; }
        /// <summary>
        /// Holds an eMailType value as a plain int, so an unknown value is stored without any
        /// check.
        /// </summary>
        public int type { get; set; }		// eMailType
        public long owner_uid { get; set; }		// 우편을 받는 사람
        public long from_uid { get; set; }		// 보낸사람정보
        public string from_name { get; set; }
        public string title { get; set; }
        public string content { get; set; }
        public string attach { get; set; }
        public int refundable_shopID { get; set; }
        public short read { get; set; }
        public string param { get; set; }
        public DateTime utime { get; set; }

        // 생성자
        public DC_MAIL(long auid_ = 0, long muid_ = 0)
        {
            uid				= muid_;
            type			= 0;
            owner_uid		= auid_;
            from_uid		= 0;
            from_name		= "";
            title			= "";
            content			= "";
            attach			= "";
            read			= 0;
            // param defaults to an empty JSON-style object, while the other text fields default to
            // empty strings.
            param			= "{}";
            refundable_shopID = 0;
            utime			= DateTime.UtcNow;
        }
        /// <summary>
        /// read is not set here, so a reused instance keeps its earlier read value. param and
        /// refundable_shopID use defaults when left out.
        /// </summary>
        public void Initialize(long muid_, int type_, long ownerAuid_, long fromAuid_, string fromName_, string title_, string content_, string attachment_, DateTime updateTime_, string param_ = "{}", int refundable_shopID_ = 0)
        {
            uid			= muid_;
            type		= type_;
            owner_uid	= ownerAuid_;
            from_uid	= fromAuid_;
            from_name	= fromName_;
            title		= title_;
            content		= content_;
            attach		= attachment_;

            param = param_;
            refundable_shopID = refundable_shopID_;
            utime		= updateTime_;
        }





        /// <summary>
        /// Single Data인 경우에는 Unique한 Key를 가져오도록 되어 있으니 override 하지마세요.
        /// Multi Data인 경우에는 uid를 리턴해주세요.
        /// </summary>
        /// <returns></returns>
        public override object GetUniqueKey() { return uid; }


        /// <summary>
        /// 각 Data의 Owner Uid를 넘겨주세요.
        /// 각 Data Set의 인덱스로 사용됩니다.
        /// </summary>
        public override object GetOwnerKey() { return owner_uid; }

        /// <summary>
        /// Data가 Multi Data인 경우 return true로 override해줍니다.
        /// </summary>
        /// <returns></returns>
        public override bool GetIsMultipleData() { return true; }

        /// <summary>
        /// Data를 Unique Key로 정렬할지 그렇지 않을지 정하는 flag
        /// 보통 시간순으로 정렬하는 경우엔 false로
        /// unique key가 정수형일 경우 대부분 true로 세팅
        /// </summary>
        /// <returns></returns>
        public override bool SortByUniqueKey() { return true; }
    }
}
