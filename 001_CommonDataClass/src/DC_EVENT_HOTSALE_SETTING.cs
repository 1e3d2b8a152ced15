using System;

namespace CommonDataClass
{
    /// <summary>
    /// 글로벌 구매 이벤트 설정
    /// serializable
    /// </summary>
    [Serializable]
    public sealed class DC_EVENT_HOTSALE_SETTING : DataClassRoot
    {
        /// <summary>
        /// event_id is not stored in the DB and is the unique key. The owner key is a shared empty
        /// string.
        /// </summary>
        public long event_id { get; set; } //DB에 들어가지 않는다.
        public DateTime startDate { get; set; }
        public DateTime endDate { get; set; }
        public string detail { get; set; }

        // 생성자
        public DC_EVENT_HOTSALE_SETTING()
        {
            event_id = 0;
            startDate = DateTime.UtcNow;
            endDate = DateTime.UtcNow;
            // detail defaults to an empty JSON-style array, presumably of HotSaleEventProperty
            // entries.
            detail = "[]";
        }


        /// <summary>
        /// Single Data인 경우에는 Unique한 Key를 가져오도록 되어 있으니 override 하지마세요.
        /// Multi Data인 경우에는 uid를 리턴해주세요.
        /// </summary>
        /// <returns></returns>
        public override object GetUniqueKey() { return event_id; }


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
