using System;

namespace CommonDataClass
{
    /// <summary>
    /// NOTE : 테이블 추가 할 때는 DBModule쪽 코드를 수정하여야 한다. _tableInfos 에 테이블 명 추가
    /// </summary>
    public sealed class DC_RANKING_WAR_INFO : DataClassRoot
    {
        public long owner_uid { get; set; }                   // 계정 uid
        public long rank { get; set; }                          // 순위. 시즌마다 순위 리셋
        public int rank_grade { get; set; }                     // 순위 등급. 7 enum 형태로 들어감

        public string rank_reward { get; set; }               // ShareConstants.RANKING_REWARD[0] ,  ShareConstants.RANKING_REWARD[1]

        public int rw_day_cnt { get; set; }                     // 일일 플레이 횟수.
        public int rw_day_reset_cnt { get; set; }               // 캐쉬 횟수 리셋 횟수

        public long last_opp_uid { get; set; }                  // 방어전을 할 경우, 가장 최근 상대의 uid
        public string formation { get; set; }                   // 공격조건 / 방어조건 ,구분자로 구분. ShareConstants array 0은 공격조건, 1은 방어조건

        public int rw_refresh_cnt { get; set; }                 // 타겟을 바꾼 횟수
        public int rw_sw_cnt { get; set; }                      // 일일 상대에게 승리했는지 결과. 상대들 구분자로 구분. 0 33 44  이런식
        public int rw_sl_cnt { get; set; }                      // 일일 상대에게 패배했는지 결과. 상대들 구분자로 구분. 0 33 44  이런식
        // NOTE : rw_sw_cnt, rw_sl_cnt de 타겟이 다른 거리질을 했을때, win count, lose count가 늘어난다.
        //        win count -> rw_sw_cnt값 증가(악용 방지)
        //        lose count -> rw_sl_cnt값 증가
        //        기존 rw_sw_cnt에서 lose count증가를 처리했음
        // 보상 지급시 win count, lose count 산정 방식은 rw_sw_cnt값이 0% 이상인 경우 -> win count, rw_sl_cnt값이 0% 이상인 경우 -> lose count

        public int rw_w_cnt { get; set; }                       // win count
        public int rw_l_cnt { get; set; }                       // lose count
        public int rw_d_cnt { get; set; }                       // redraw count

        public string rw_list { get; set; }                     // json list : character, skill, item 개수

        /// <summary>
        /// Both season times start at creation time, while the client time starts at
        /// DateTime.MinValue.
        /// </summary>
        public DateTime rw_time { get; set; }                   // 시즌 초기화에 필요
        public DateTime rw_play_time { get; set; }              // 시즌 초기화에 필요. rw_time, FubuTime 과 연관. 더 큰 시간을 활용한다.
        public DateTime rw_client_play_time { get; set; }       // 클라이언트용 시간 NOTE : 시간에 0값이 들어가서 UTC Min값으로 적용

        public DC_RANKING_WAR_INFO(long uid_ = 0)
        {
            owner_uid = uid_;

            last_opp_uid = 0;
            formation = "";
            // Called from the constructor so new records and season resets share the same unranked
            // state.
            ResetRank();
            
            rank_reward = "";

            rw_day_cnt = 0;
            rw_day_reset_cnt = 0;

            rw_refresh_cnt = 0;
            rw_sw_cnt = 0;
            rw_sl_cnt = 0;
            rw_w_cnt = 0;
            rw_l_cnt = 0;
            rw_d_cnt = 0;
            rw_list = "";

            rw_play_time = rw_time = DateTime.UtcNow;
            rw_client_play_time = DateTime.MinValue;
        }

        /// <summary>
        /// -1 in both fields means not ranked; 0 is not used for this.
        /// </summary>
        public void ResetRank()
        {
            rank = -1;
            rank_grade = -1;
        }

        public override object GetUniqueKey() { return owner_uid; }
        public override object GetOwnerKey() { return owner_uid; }
        public override bool GetIsMultipleData() { return false; }
    }
}
