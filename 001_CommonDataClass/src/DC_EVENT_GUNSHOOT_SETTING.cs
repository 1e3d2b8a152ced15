using System;

namespace CommonDataClass
{
    /// <summary>
    /// 글로벌 총쏘기 이벤트 설정
    /// serializable
    /// </summary>
    [Serializable]
    public sealed class DC_EVENT_GUNSHOOT_SETTING : DataClassRoot
    {
        /// <summary>
        /// A global setting keyed by key, which is not stored in the DB, under the shared
        /// empty-string owner key.
        /// </summary>
        public long key { get; set; } //DB에 들어가지 않는다.
        public int minlevel { get; set; }
        public DateTime startDate { get; set; }
        public DateTime endDate { get; set; }
        public int todayplay { get; set; }
        public int firstshootcost { get; set; }
        public int increaseshootcost { get; set; }
        public int rewardpercent { get; set; }
        public int cooltime { get; set; }


        // 생성자
        public DC_EVENT_GUNSHOOT_SETTING()
        {
            key = 0;
            minlevel = 0;
            // Start and end default to the same moment, so the window is empty until it is set.
            startDate = DateTime.UtcNow;
            endDate = DateTime.UtcNow;
            todayplay = 0;
            firstshootcost = 0;
            increaseshootcost = 0;
            rewardpercent = 0;
            cooltime = 0;
        }

        /// <summary>
        /// Single Data인 경우에는 Unique한 Key를 가져오도록 되어 있으니 override 하지마세요.
        /// Multi Data인 경우에는 uid를 리턴해주세요.
        /// </summary>
        /// <returns></returns>
        public override object GetUniqueKey() { return key; }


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
