using System;

namespace CommonDataClass
{
    /// <summary>
    /// NOTE : 테이블 추가 할 때는 DBModule쪽 코드를 수정하여야 한다. _tableInfos 에 테이블 명 추가
    /// </summary>
    [Serializable]
    public sealed class DC_STAGE_MASTER_SLOT_INFO : DataClassRoot
    {
        /// <summary>
        /// One row per account, keyed by owner_uid.
        /// </summary>
        public long owner_uid { get; set; }                // 계정 uid
        public int slot1 { get; set; }
        public int slot2 { get; set; }
        public int slot3 { get; set; }

        public DC_STAGE_MASTER_SLOT_INFO( ) : this(0L)
        {
        }

        public DC_STAGE_MASTER_SLOT_INFO(long uid_)
        {
            owner_uid = uid_;
            slot1 = 0;
            slot2 = 0;
            slot3 = 0;
        }

        /// <summary>
        /// Replaces the owner as well as the three slots, so it can retarget an existing instance.
        /// </summary>
        public void Initialize(long uid_, int sid1_, int sid2_, int sid3_)
        {
            owner_uid = uid_;
            slot1 = sid1_;
            slot2 = sid2_;
            slot3 = sid3_;
        }

        public override object GetUniqueKey() { return owner_uid; }        // NOTE : key가 없을 경우에는 빈 스트링
        public override object GetOwnerKey() { return owner_uid; }
        public override bool GetIsMultipleData() { return false; }
    }
}
