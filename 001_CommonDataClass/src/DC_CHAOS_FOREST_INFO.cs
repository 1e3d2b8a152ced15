using System;

namespace CommonDataClass
{
    [Serializable]
    public sealed class DC_CHAOS_FOREST_INFO : DataClassRoot
    {        
        public long a_uid { get; set; }                                 // 계정 uid                
        public int max_forest_id { get; set; }                          // 정복한 최대 Forest ID
        public int cur_forest_id { get; set; }                          // 진행중인 Forest ID
        public int state { get; set; }                                  // 진행 상태. 0 : 진행 중(중간에 나갔다 들어온 상태) / 1 : 플레이 완료(재진입 불가. unlock 될 때까지 기다려야 함)

        public int cont_cnt { get; set; }                               // 연승 횟수
        public string clr_rwd { get; set; }                             // 획득한 보상 정보 문자열. 1,2,3,3,3,4 이런식.

        public int play_cnt { get; set; }                               // 무료 플레이 횟수                      
        public string free_buff { get; set; }                           // 이번 Forest에서 얻은 무료 버프
        public string pay_buff { get; set; }                            // 이번 Forest에서 얻은 유료 버프

        public DateTime stime { get; set; }                             // forest 입장 시작 시간. 마지막으로 진행 중인 forest가 자동으로 완료 처리 되기 전까지의 남은 시간 계산에 활용 
        public DateTime utime { get; set; }                             // 최근 forest 이용  날짜. 일일제한용

        /// <summary>
        /// utime starts a day back so the first visit is not treated as already used today.
        /// </summary>
        public DC_CHAOS_FOREST_INFO(long uid_ = 0)
        {
            a_uid = uid_;
            max_forest_id = 0;
            cur_forest_id = 0;
            state = 0;
            clr_rwd = "";
            cont_cnt = 0;
            play_cnt = 0;
            free_buff = "{}";
            pay_buff = "{}";
            stime = DateTime.UtcNow;
            utime = DateTime.UtcNow.AddDays(-1);
        }

        /// <summary>
        /// Only the free play count and free buff reset daily; pay_buff, win streak, rewards and
        /// forest progress are kept.
        /// </summary>
        public void ResetDailyValue(DateTime curUtcTime)
        {
            utime = curUtcTime;
            play_cnt = 0;
            free_buff = "{}";
        }

        public override object GetUniqueKey() { return a_uid; }            // NOTE : key가 없을 경우에는 빈 스트링
        public override object GetOwnerKey() { return a_uid; }
        public override bool GetIsMultipleData() { return false; }
    }
}
