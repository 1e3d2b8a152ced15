using System;

namespace CommonDataClass
{
    /// <summary>
    /// One record per owner holding daily counters and the f_uids handled today.
    /// </summary>
    [Serializable]
    public sealed class DC_FRIEND_INFO : DataClassRoot
    {
        public long owner_uid { get; set; }
        public int recv_freq_del_day { get; set; }
        public int sent_freq_del_day { get; set; }
        public int friend_del_day { get; set; }
        public string del_day_f_uids { get; set; }
        public DateTime utime { get; set; }

        // 생성자
        public DC_FRIEND_INFO(long uid_ = 0)
        {
            owner_uid			= uid_;
            recv_freq_del_day	= 0;
            sent_freq_del_day	= 0;
            friend_del_day		= 0;
            del_day_f_uids		= "";
            utime				= DateTime.UtcNow;
        }

        /// <summary>
        /// Daily Reset함수
        /// </summary>
        /// <param name="utcNow"></param>
        public void ResetDailyValue(DateTime utcNow)
        {
            // utime becomes the reset moment, so the next reset check counts from utcNow.
            utime				= utcNow;
            sent_freq_del_day	= 0;
            recv_freq_del_day	= 0;
            friend_del_day		= 0;
            // The f_uid list is cleared together with the counters.
            del_day_f_uids		= "";
        }

        /// <summary>
        /// Single Data인 경우에는 Unique한 Key를 가져오도록 되어 있으니 override 하지마세요.
        /// Multi Data인 경우에는 uid를 리턴해주세요.
        /// </summary>
        /// <returns></returns>
        public override object GetUniqueKey() { return owner_uid; }


        /// <summary>
        /// 각 Data의 Owner Uid를 넘겨주세요.
        /// 각 Data Set의 인덱스로 사용됩니다.
        /// </summary>
        public override object GetOwnerKey() { return owner_uid; }

        /// <summary>
        /// Data가 Multi Data인 경우 return true로 override해줍니다.
        /// </summary>
        /// <returns></returns>
        public override bool GetIsMultipleData() { return false; }
    }
}
