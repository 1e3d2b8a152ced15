using System;

namespace CommonDataClass
{
    /// <summary>
    /// NOTE : 테이블 추가 할 때는 DBModule쪽 코드를 수정하여야 한다. _tableInfos 에 테이블 명 추가
    /// </summary>
    [Serializable]
    public sealed class DC_CHAR : DataClassRoot
    {
        /// <summary>
        /// One row per character: unique key sid, grouped under owner_uid.
        /// </summary>
        public long owner_uid { get; set; }                // 계정 uid
        public int sid { get; set; }                       // 캐릭터 sid

        public int lv { get; set; }                        // 캐릭터 레벨
        public int max_lv { get; set; }                    // 캐릭터 레벨
        public int exp { get; set; }                       // 캐릭터 경험치

        public int star_grade { get; set; }                // 캐릭터 진급단계
       
        public long item_slt1 { get; set; }                // 무기 장착 아이템
        public long item_slt2 { get; set; }                // 투구 장착 아이템
        public long item_slt3 { get; set; }                // 가슴 보호구 장착 아이템
        public long item_slt4 { get; set; }                // 장갑 장착 아이템
        public long item_slt5 { get; set; }                // 멍우 장착 아이템
        public long item_slt6 { get; set; }                // 장화 장착 아이템
        
        /// <summary>
        /// Four '0' characters by default; the value is text, not a number.
        /// </summary>
        public string abyss_state { get; set; }            // 심연의둥지 폭풍모드여부

        public int c_skin { get; set; }                    // 일러스트 스킨                
        public string h_skin_sids { get; set; }            // 사용 가능한 일러스트 스킨 리스트. ex)22001,22002,22003,22004

        public DateTime utime { get; set; }                // ADBHELPER.UpdateCharLev로 갱신. 서버가 오프라인에 있었던 카운팅을 갱신하고 싶을 때 사용하는 변수.

        public string skillSequence { get; set; }

        public int tc_lv { get; set; }                                 // 트랜센드 포인트 lv
        public short tc_physical_pwr_point { get; set; }               // 트랜센드 物 공격력
        public short tc_physical_def_point { get; set; }               // 트랜센드 物 방어력
        public short tc_magical_pwr_point { get; set; }                // 트랜센드 자력공격력
        public short tc_magical_def_point { get; set; }                // 트랜센드 자력방어력 
        public short tc_health_point { get; set; }                     // 트랜센드 체력
        public short tc_recovery_point { get; set; }                   // 트랜센드 패치월, 상아월, 라네코 골목 콘텐츠 체력 복구량
        
        public DC_CHAR() : this(0, 0) { }
        public DC_CHAR(long uid_, int sid_ = 0)
        {
            owner_uid = uid_;
            sid = sid_;

            lv = 1;
            max_lv = 1;
            exp = 0;
            star_grade = 0;

            item_slt1 = 0;
            item_slt2 = 0;
            item_slt3 = 0;
            item_slt4 = 0;
            item_slt5 = 0;
            item_slt6 = 0;

            // Four characters, set to '0' by default.
            abyss_state = "0000";
            
            c_skin = 0;
            h_skin_sids = "";

            skillSequence = "{}";

            tc_lv = 0;
            // tc_lv and all stat points start at 0, so the usable points start at 0 too.
            TranscendStatInitialize();
            utime = DateTime.UtcNow;
        }

        /// <summary>
        /// Zeroes the spent points only; tc_lv is kept, so after this the usable points equal the
        /// maximum.
        /// </summary>
        public void TranscendStatInitialize()
        {
            tc_physical_pwr_point = 0;
            tc_physical_def_point = 0;
            tc_magical_pwr_point = 0;
            tc_magical_def_point = 0;
            tc_health_point = 0;
            tc_recovery_point = 0;
        }

        /// <summary>
        /// 캐릭터가 장비 중인 아이템 착용 해제
        /// </summary>
        public void ClearItemSlots()
        {
            item_slt1 = 0;
            item_slt2 = 0;
            item_slt3 = 0;
            item_slt4 = 0;
            item_slt5 = 0;
            item_slt6 = 0;
        }

        /// <summary>
        /// The cap grows linearly with level. Example: tc_lv 3 and delta 5 gives 15.
        /// </summary>
        public int MaxTranscend_Point(int delta)
        {
            return tc_lv * delta;
        }

        /// <summary>
        /// Can go negative if points were spent under a larger delta or a higher tc_lv. Example: a
        /// cap of 15 with 18 spent gives -3.
        /// </summary>
        public int UseableTranscend_Point(int delta)
        {
            return MaxTranscend_Point(delta) - TotAmountTranscend_Point();
        }
        /// <summary>
        /// The six short values are summed as int, so the total does not wrap at the short limit.
        /// </summary>
        public int TotAmountTranscend_Point()
        {
            return tc_physical_pwr_point + tc_physical_def_point + tc_magical_pwr_point + tc_magical_def_point + tc_health_point + tc_recovery_point;
        }


        public override object GetUniqueKey() { return sid; }      
        public override object GetOwnerKey() { return owner_uid; }
        public override bool GetIsMultipleData() { return true; }
        /// <summary>
        /// sid 0 comes from the parameterless constructor and marks a record that does not refer to
        /// a character.
        /// </summary>
        public override bool GetValidData()
        {
            if (sid == 0)
                return false;

            return true;
        }
    }

    /// <summary>
    /// Plain holder with public fields and a parameterless constructor.
    /// </summary>
    public class CharSkillSequence
    {
        public int sequence1;
        public int sequence2;
        public int sequence3;

        public CharSkillSequence() { }
    }
}
