using System;

namespace CommonDataClass
{
    /// <summary>
    /// 글로벌 우편 설정
    /// serializable
    /// </summary>
    [Serializable]
    public sealed class DC_MAIL_SETTING : DataClassRoot
    {
        /// <summary>
        /// Global mail has no owner. GetOwnerKey returns an empty string, so all settings share one
        /// owner key and are told apart by uid.
        /// </summary>
        public long uid { get; set; } //DB에 들어가지 않는다.
        public string name { get; set; }
        public string title { get; set; }
        public string content { get; set; }
        public string attach { get; set; }
        public DateTime start_time { get; set; }
        public DateTime validity_time { get; set; }

        // 생성자
        public DC_MAIL_SETTING()
        {
            uid = 0;
            name = "";
            title = "";
            content = "";
            attach = "";
            // Start and validity both default to now, so a default setting has an empty window
            // until it is initialized.
            start_time = DateTime.UtcNow;
            validity_time = DateTime.UtcNow;
        }
        /// <summary>
        /// 초기화
        /// </summary>
        /// <param name="uid_"></param>
        public void Initialize(long uid_, string name_, string title_, string content_, string attachment_, DateTime st_, DateTime vt_)
        {
            uid			= uid_;
            name		= name_;
            title		= title_;
            content		= content_;
            attach		= attachment_;
            start_time	= st_;
            validity_time = vt_;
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
        public override object GetOwnerKey() { return ""; }

        /// <summary>
        /// Data가 Multi Data인 경우 return true로 override해줍니다.
        /// </summary>
        /// <returns></returns>
        public override bool GetIsMultipleData() { return true; }
    }
}
