using System;
using System.Text;

namespace CommonDataClass
{
    /// <summary>
    /// NOTE : 테이블 추가 할 때는 DBModule쪽 코드를 수정하여야 한다. _tableInfos 에 테이블 명 추가
    /// </summary>
    [Serializable]
    public sealed class DC_ACCOUNT_INFO : DataClassRoot
    {
        /// <summary>
        /// One row per account keyed by uid; guid is not used as a key.
        /// </summary>
        public string guid { get; set; }

        public long uid { get; set; }                       // 계정 uid

        public string a_name { get; set; }                  // 계정 이름 -> 가장 처음 이름. Facebook일 경우에는 페북 이름

        public string n_name { get; set; }                  // 닉네임

        public short nnfc { get; set; }                     // 닉네임 변경 가능 횟수

        public string profile { get; set; }                 // 프로필(json) -> 해당 프로필은 ADBHELPER.getProfile()을 이용해 변환

        public int type { get; set; }                       // 계정 타입. 원래 전직을 위해 사용됐어요..그런데..

        public int utc_offset { get; set; }                 // local time computing을 위한 utc offset 값

        public int lv { get; set; }                         // 계정 레벨

        public int exp { get; set; }                        // 경험치

        public int cbt_pow { get; set; }                    // 전투력 = 사지선다에서 제공하는...그 전투력과 같다.

        public int state { get; set; }                      // 로그인 상태. DBLoginCtrl.LOGIN_STATE 참고

        public string max_stage { get; set; }               // 정복한 최대 스테이지. 맵 번호, 맵 안 스테이지별 번호, 클리어 여부 json으로 저장. 컨텐츠 진행 순서반 관리한다.

        public string state_param { get; set; }             // NOTE : 로그인 상태. 별로 필요가 없을지도

        public int acnt_admin_lv { get; set; }              // 계정 권한. 1 : 개발자 / 2 : 일반 유저                

        public int equip_core { get; set; }                 // 원래 아곤의 혈교 획득 플래그.. 그런데 지금까진 뭐하는 친구였는지 당최 기억이안나. 아마 제거해도 될듯.

        public int vip_lv { get; set; }                     // VIP 등급

        //캐릭 정보
        public int team_slot1 { get; set; }           //defaultSlot
        public int team_slot2 { get; set; }           //기본 슬롯 두개 다섯번째 챕터에서 또 추가
        public int team_slot3 { get; set; }

        //룬 정보
        public int rune_slot1 { get; set; }            // 0 번 룬 슬롯
        public int rune_slot2 { get; set; }            // 1 번 룬 슬롯
        public int rune_slot3 { get; set; }            // 2 번 룬 슬롯
        public int rune_slot4 { get; set; }            // 3 번 룬 슬롯
        public int rune_slot5 { get; set; }            // 4 번 룬 슬롯
        public int rune_p_slot { get; set; }           // PVP 유물 장착 슬롯
        public int rune_v_slot { get; set; }           // 보스 자동진행 유물 장착 슬롯

        public long g_money { get; set; }                   // 게임머니
        public long c_money { get; set; }                   // 캐쉬
        public long c_lt_money { get; set; }                // non-consumable캐쉬
        public long c_accm_money { get; set; }              // Total amount charged cash

        public string c_pa_iss_id { get; set; }             // 마지막 결재건
        public string c_or_id { get; set; }                 // OR ID

        public int act_pts { get; set; }                    // 원정대 포인트. 원정대 진행에 사용됨.
        public int act_pts_cg_num { get; set; }             // 원정대 포인트 최대치 변경 횟수
        public DateTime act_pts_cg_time { get; set; }       // 원정대 포인트 최대치 변경 날짜                
        public DateTime act_pts_time { get; set; }          // 원정대 포인트 개간 날짜

        public int pvp_pts { get; set; }                    // PVP 포인트
        public DateTime pvp_pts_time { get; set; }          // PVP 포인트 지급 날짜

        public int raid_tk { get; set; }                    // Raid 티켓

        public int rw_pts { get; set; }                     // 랭킹전 포인트

        public int b_stone { get; set; }                    // 강화석

        public int item_upg_cnt1 { get; set; }              // Item upgrade count
        public int item_upg_cnt2 { get; set; }              // Item upgrade count
        public int item_upg_cnt3 { get; set; }              // Item upgrade count
        public int item_upg_cnt4 { get; set; }              // Item upgrade count

        public int rune_upg_cnt { get; set; }               // Rune upgrade count

        public int inv_cur_cnt { get; set; }                // 인벤토리 현재 들어있는 수
        public int mail_cur_cnt { get; set; }               // 우편함 현재 들어있는 수
        public int inv_max_size { get; set; }               // 인벤토리 최대 사이즈

        public string property { get; set; }                // e.g. 20119000000000000000 : 02-11 퀘스트 완료, 05-09 전직 메뉴 오픈 마법 보상 수령, 등등

        public DateTime th_time { get; set; }               // Tavern horizontal admission ticket 구매 시간
        public int th_cnt { get; set; }                     // Tavern horizontal admission ticket 가지 수. 쉬게되면 나간다.

        public int day_qst_cnt { get; set; }                // 오늘 수락한 dquest 개수
        public string day_qst_sids { get; set; }            // 오늘 수락한 dquest 개수
        public DateTime day_qst_time1 { get; set; }         // 오늘 dquest를 수락한 시간
        public DateTime day_qst_time2 { get; set; }         // 오늘 dquest list를 리셋한 시간 (반환한 시간)

        public DateTime free_gtc_m_time { get; set; }       // 무료로 보물상자 수령한 시간
        public DateTime free_gtc_i_time { get; set; }       // 무료로 아이템 박스 수령한 시간

        public int last_recv_mail_uid { get; set; }         // 마지막으로 받은 우편 uid
        public string gtc_state { get; set; }               // 보물상자 진행도

        public int tut_step { get; set; }                   // 튜토리얼 진행 단계
        public short tut_gc_cnt { get; set; }               // 튜토리얼 진행 단계에서 가챠 횟수

        public short uf { get; set; }                       // unlock flag : 콘텐츠 잠금해제(unlock) 상태. 비트마스크 형태로 사용됨.

        public int ccup { get; set; }                       // 캡슐 캠페인(상점쪽 이벤트)중 구매한 횟수 체크
        public int ccul { get; set; }

        public int lobby_background { get; set; }            // 사용 중인 로비 배경
        public string owned_lobby_bkg { get; set; }          // 보유중인 로비 배경 리스트. (ex : 12, 2, 237)

        public int tot_chr_lv { get; set; }                 // 캐릭터 레벨 합
        public int tot_sg_str { get; set; }                 // 캐릭터 룬(?) 수치 합

        public DateTime ccut { get; set; }                  // 캡슐 캠페인 갱신 시간

        public DateTime utime { get; set; }                 // 업데이트 타임. 시간이 흐를수록 경험치 차는거 갱신
        public DateTime ltime { get; set; }
        public DateTime ctime { get; set; }
        public DateTime lvuptime { get; set; }
        public DateTime rmtime { get; set; }
        public int lvtime { get; set; }
        public int totoltime { get; set; }

        public string p_token { get; set; }                 // Push token

        public int mj_enchant { get; set; }                 // Magic conch 사용 가능 횟수 업데이트 확인용
        public int mj_rcv_scroll { get; set; }             // Magic conch 이벤트에서 충전가능한 enchant count

        public int fc_type { get; set; }                    // 우정포인트 교환  type
        public int fc_lt { get; set; }                      // 우정포인트 교환 누적 카운트
        public DateTime fc_time { get; set; }               // 우정포인트 교환 시간
        public DateTime fc_rw_time { get; set; }            // 우정포인트 일일보상 주고 시간

        public int cur_friend_point { get; set; }           // 현재 보유중인 우정포인트
        public string cur_coupon { get; set; }              // 사용한 친구초대 코드

        public string buff { get; set; }                    // Class Talent

        public int guildCoin { get; set; }                  // Guild coin

        public int tempCashAddDelta { get; set; }           // Temp cash add delta
        public int tempCashDelDelta { get; set; }           // Temp cash del delta

        public string oadInitYN { get; set; }               // OAD INIT YN

        /// <summary>
        /// New-account defaults. Several "last done" times are set a day back so daily rewards and
        /// quests are open on the first day.
        /// </summary>
        public DC_ACCOUNT_INFO(long uid_ = 0)
        {
            guid = "";
            uid = uid_;
            a_name = "";
            n_name = "";
            // A new account may change its nickname once.
            nnfc = 1;
            profile = "";
            type = 0;
            lv = 1;
            exp = 0;
            cbt_pow = 0;
            state = 0;
            max_stage = "{}";
            utc_offset = 0;
            state_param = "{}";
            // 2 is a normal user, per the field note; 1 is developer.
            acnt_admin_lv = 2; // 일반 유저
            equip_core = 0;
            vip_lv = 0;

            // Expedition points start at 99999999.
            act_pts = 99999999;
            act_pts_cg_num = 0;
            act_pts_cg_time = DateTime.UtcNow;
            act_pts_time = DateTime.UtcNow;

            pvp_pts = 0;
            pvp_pts_time = DateTime.UtcNow;

            raid_tk = 0;

            rw_pts = 0;

            c_money = 0;
            c_lt_money = 0;
            c_accm_money = 0;
            c_pa_iss_id = "";
            c_or_id = "";

            g_money = 0;

            b_stone = 0;

            team_slot1 = 0;
            team_slot2 = 0;
            team_slot3 = 0;

            rune_slot1 = 0;
            rune_slot2 = 0;
            rune_slot3 = 0;
            rune_slot4 = 0;
            rune_slot5 = 0;
            // -1 here, while the other rune slots start at 0.
            rune_p_slot = -1;
            rune_v_slot = 0;
            rune_upg_cnt = 0;

            inv_cur_cnt = 0;
            mail_cur_cnt = 0;
            // Inventory capacity starts at 150.
            inv_max_size = 150;

            // Twenty '0' characters; the field note shows positions marking progress flags, so the
            // length should be kept.
            property = "00000000000000000000";

            th_time = DateTime.UtcNow.AddDays(-1);
            th_cnt = 0;

            day_qst_cnt = 0;
            day_qst_sids = "";
            day_qst_time1 = DateTime.UtcNow.AddDays(-1);
            day_qst_time2 = DateTime.UtcNow.AddDays(-1);

            free_gtc_m_time = DateTime.UtcNow.AddDays(-1);
            free_gtc_i_time = DateTime.UtcNow.AddDays(-1);

            last_recv_mail_uid = 0;
            gtc_state = "";

            tut_step = 0;
            tut_gc_cnt = 0;

            uf = 0;

            ccup = 0;
            ccul = 0;
            // Background 1 is both selected and owned, so the selection is always in the owned
            // list.
            lobby_background = 1;
            owned_lobby_bkg = "1";

            tot_chr_lv = 0;
            tot_sg_str = 0;

            ccut = DateTime.UtcNow;

            utime = DateTime.UtcNow;
            ltime = DateTime.UtcNow;
            ctime = DateTime.UtcNow;
            lvuptime = DateTime.UtcNow;
            rmtime = DateTime.UtcNow;

            lvtime = 0;
            totoltime = 0;

            // Starts as "default", not empty.
            p_token = "default";

            mj_enchant = 0;
            mj_rcv_scroll = 0;

            fc_type = 0;
            fc_lt = 0;
            // MinValue means no exchange and no daily reward have happened yet.
            fc_time = DateTime.MinValue;
            fc_rw_time = DateTime.MinValue;

            // New accounts start with 50 friend points.
            cur_friend_point = 50;
            cur_coupon = "";

            buff = "{}";

            guildCoin = 0;

            tempCashAddDelta = 0;
            tempCashDelDelta = 0;

            // The field holds "Y" or "N" text, not a bool.
            oadInitYN = "N";
        }

        /// <summary>
        /// utc_offset is in hours. Example: offset 9 turns 15:00 UTC into 00:00 the next day. A
        /// negative offset moves the time back.
        /// </summary>
        public DateTime GetLocalTime(DateTime utcTime)
        {
            return utcTime.AddHours(utc_offset);
        }

        /// <summary>
        /// A negative argument leaves that slot unchanged, so callers can update only some slots by
        /// passing -1 for the rest.
        /// </summary>
        public void SetTeamSlot(int s1, int s2, int s3)
        {
            if (s1 >= 0)
                team_slot1 = s1;
            if (s2 >= 0)
                team_slot2 = s2;
            if (s3 >= 0)
                team_slot3 = s3;
        }

        public override object GetUniqueKey() { return uid; }      
        public override object GetOwnerKey() { return uid; }
        public override bool GetIsMultipleData() { return false; }
        /// <summary>
        /// An empty nickname marks the record invalid; this throws if n_name is null. The
        /// constructor sets it to "".
        /// </summary>
        public override bool GetValidData()
        {
            if (n_name.Length == 0)
                return false;

            return true;
        }
    }
}
