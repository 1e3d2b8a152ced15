/*
 * Stores one row per account, keyed and owned by a_uid, for the content marked 시련의 길. A new row
 * starts at difficulty 1 with an empty JSON object in info, zero plays and round 0.
 */
using System;

namespace CommonDataClass
{
    // 시련의 길
    public sealed class DC_ROAD_OF_TEST_INFO : DataClassRoot
    {
        public long a_uid { get; set; }                     // 계정 uid.
        public int unlocked_difficulty { get; set; }        // 오픈한 난이도
        public string info { get; set; }                    // 정보(json)
        public int play_cnt { get; set; }                   // 플레이 횟수
        public int cur_round { get; set; }                  // 진행 중인 라운드

        public DateTime ptime { get; set; }                 // 컨텐츠 플레이한 날짜. 일일제한용. 
        public DateTime gtime { get; set; }

        public DC_ROAD_OF_TEST_INFO(long uid_ = 0)
        {
            a_uid = uid_;
            unlocked_difficulty = 1;
            info = "{}";
            play_cnt = 0;
            cur_round = 0;

            // ptime is set one day back while gtime is set to now, so a fresh row's play date
            // falls on an earlier day than creation.
            ptime = DateTime.UtcNow.AddDays(-1);
            gtime = DateTime.UtcNow;
        }

        public override object GetUniqueKey() { return a_uid; }
        public override object GetOwnerKey() { return a_uid; }
        public override bool GetIsMultipleData() { return false; }
    }
}
