using System;

namespace CommonDataClass
{
    [Serializable]
    public sealed class DC_ANTI_HACK : DataClassRoot
    {
        /// <summary>
        /// Multiple rows per owner, keyed by device_id, so one account can have an entry for each
        /// device.
        /// </summary>
        public string device_id { get; set; }       // 디바이스 id
        public string stage_key { get; set; }       // 스테이지별 time key. ex) 1-1-1-HARD-HARD
        public long owner_uid { get; set; }         // account uid
        public DateTime utime { get; set; }         // update 시간

        public DC_ANTI_HACK()
        {
            device_id = "";
            stage_key = "";
            owner_uid = 0;
            utime = DateTime.UtcNow;
        }

        public override object GetUniqueKey() { return device_id; }        // NOTE : key가 없을 경우에는 빈 스트링
        public override object GetOwnerKey() { return owner_uid; }
        public override bool GetIsMultipleData() { return true; }
    }
}
