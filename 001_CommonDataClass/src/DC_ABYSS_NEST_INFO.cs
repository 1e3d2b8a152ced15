using System;

namespace CommonDataClass
{
    /// <summary>
    /// NOTE : 테이블 추가 할 때는 DBModule쪽 코드를 수정하여야 한다. _tableInfos 에 테이블 명 추가
    /// </summary>
    [Serializable]
    public sealed class DC_ABYSS_NEST_INFO : DataClassRoot
    {
        /// <summary>
        /// One row per account; the four dN_info fields hold separate JSON per difficulty and start
        /// as empty objects.
        /// </summary>
        public long a_uid { get; set; }                 // 계정 uid
        public string clr_ids { get; set; }             // 클리어한 Stage.xml index들. comma(,)으로 구분 ex) 1,2,3,4,5
        public string d1_info { get; set; }             // 심연의 둥지uid, 파갑주기, difficulty별 정보를 묶은 json string
        public string d2_info { get; set; }             // 난이도 2 심연의 둥지
        public string d3_info { get; set; }             // 난이도 3 심연의 둥지
        public string d4_info { get; set; }             // 난이도 4 심연의 둥지

        public DC_ABYSS_NEST_INFO(long uid_ = 0)
        {            
            a_uid = uid_;
            // Empty string means no stage cleared yet; entries are comma-separated indices.
            clr_ids = "";
            d1_info = "{}";
            d2_info = "{}";
            d3_info = "{}";
            d4_info = "{}";
        }

        public override object GetUniqueKey() { return a_uid; }
        public override object GetOwnerKey() { return a_uid; }
        public override bool GetIsMultipleData() { return false; }
    }
}
