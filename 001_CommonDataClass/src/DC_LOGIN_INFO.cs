using System;

namespace CommonDataClass
{
    /// <summary>
    /// Marked Serializable, unlike the other records shown.
    /// </summary>
    [Serializable]
    public sealed class DC_LOGIN_INFO : DataClassRoot
    {
        public string name { get; set; }            //계정명
        public string pwd { get; set; }             //암호 anonymous SSO를 이용하기 위해 pwd를 이용하지 않는다
		public long a_uid { get; set; }             //계정 고유 식별자(auid)
		public string l_type { get; set; }         //SSO 통합 로그인 타입
        public int state { get; set; }              //로그인 상태값
        public DateTime utime { get; set; }           //데이터 갱신 시간
             
 
        /// <summary>
        /// 서버 이동시 redis 서버에 접속후 계정의 보조 정보들을 직접적으로 읽는것을 줄이기 위해서 dataclass 변환 처리
        /// </summary>
		public DC_LOGIN_INFO()
			: this("")
		{
		}

		/// <summary>
		/// state starts at 1, not 0; Initialize does not change state, so it keeps this value.
		/// </summary>
		public DC_LOGIN_INFO(string name_)
        {
            name = name_;
            pwd = ""; 
            a_uid = 0;
            l_type = string.Empty;
            state = 1;
            utime = DateTime.UtcNow;
        }

        /// <summary>
        /// Sets every field except state, which stays at the constructor value.
        /// </summary>
        public void Initialize(string accountName_, string password_, long accountUid_, string logintype_, DateTime updateTime_)
        {
            name = accountName_;
            pwd = password_;
            a_uid = accountUid_;
            l_type = logintype_;
            utime = updateTime_;
        }

        public override object GetUniqueKey()
        {
            // The account name is the unique key, so one login record exists per name.
            return name;
        }

        public override object GetOwnerKey()
        {
            return name;
        }

        public override bool GetIsMultipleData()
        {
            return false;
        }


    }
}
