using System;

namespace CommonDataClass
{
    /// <summary>
    /// NOTE : 테이블 추가 할 때는 DBModule쪽 코드를 수정하여야 한다. _tableInfos 에 테이블 명 추가
    /// </summary>
    [Serializable]
    public sealed class DC_PUBLISHER_INFO : DataClassRoot
    {
        /// <summary>
        /// Keyed by uid only, so name is not part of the key and one account holds a single
        /// publisher row.
        /// </summary>
        public string name { get; set; }
        public long uid { get; set; }                       // 계정 uid
        public string data { get; set; }

        public DC_PUBLISHER_INFO()
        {
            name = string.Empty;
            uid = 0;
            data = string.Empty;
        }

        /// <summary>
        /// Overwrites all three fields at once; nothing is checked or merged.
        /// </summary>
        public void Initialize(string publishername_, long uid_, string data_)
        {
            name = publishername_;
            uid = uid_;
            data = data_;
        }

        public override object GetUniqueKey() { return uid; }            // NOTE : key가 없을 경우에는 빈 스트링
        public override object GetOwnerKey() { return uid; }
        public override bool GetIsMultipleData() { return false; }
    }
}
