namespace CommonDataClass
{
    /// <summary>
    /// stage의 경우, 서버가 바로 결과를 알려줌. 클라이언트가 알림 처리를 하고 다음 처리를 하고 싶을 경우를 대비해 결과 데이터를 저장해 두는 테이블
    /// </summary>
    public sealed class DC_PAST_PROCESS_INFO : DataClassRoot
    {
        /// <summary>
        /// One row per account, so each Update overwrites the previous stored result.
        /// </summary>
        public long owner_uid { get; set; }                // 계정 uid

        public string timestamp { get; set; }              // 타임 스탬프
        public string saved_result_string { get; set; }    // 서버가 처리한 결과.

        public string cc_result_string { get; set; }       // 클라이언트가 다시 계산한 결과
        public int cmn_slot1 { get; set; }
        public int cmn_slot2 { get; set; }
        public int cmn_slot3 { get; set; }

        public DC_PAST_PROCESS_INFO(long uid_ = 0)
        {
            owner_uid = uid_;
            timestamp = "";
            saved_result_string = "";
            cc_result_string = "";
            cmn_slot1 = 0;
            cmn_slot2 = 0;
            cmn_slot3 = 0;
        }

        /// <summary>
        /// Sets only the server-side result; cc_result_string and the common slots are left as they
        /// are.
        /// </summary>
        public void Update(string timestamp_, string resultString)
        {
            timestamp = timestamp_;
            saved_result_string = resultString;
        }

        public override object GetUniqueKey() { return owner_uid; }        // NOTE : key가 없을 경우에는 빈 스트링
        public override object GetOwnerKey() { return owner_uid; }
        public override bool GetIsMultipleData() { return false; }

        /// <summary>
        /// 자유롭게 사용할 수 있는 공용 슬롯.
        /// </summary>
        public void AssignCommonSlots(int slot1, int slot2, int slot3)
        {
            cmn_slot1 = slot1;
            cmn_slot2 = slot2;
            cmn_slot3 = slot3;
        }

        /// <summary>
        /// Zero is the empty value, matching the constructor defaults.
        /// </summary>
        public void ClearCommonSlots()
        {
            cmn_slot1 = 0;
            cmn_slot2 = 0;
            cmn_slot3 = 0;
        }
    }
}
