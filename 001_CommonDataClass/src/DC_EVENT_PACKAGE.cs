/*
 * Defines plain data holders for timed events: one bundle of event setting objects with derived
 * lottery and gunshoot values, per-user play records for lottery and gunshoot, reward tier rows
 * for each event kind, and acquire records that keep, per event_id, which rewards a user has
 * claimed. No class here has logic beyond constructors. Most constructors pre-fill strings with
 * empty text and lists with new instances so reads do not meet null; the exceptions are noted
 * where they occur.
 */
using System;
using System.Collections.Generic;

namespace CommonDataClass
{
    /// <summary>
    /// Bundle of event settings; only levelup, lotteryinfo and gunshootinfo are created up front,
    /// and every other reference stays null until assigned.
    /// </summary>
    public class EventList
    {
        public List<DC_EVENT_LEVELUP_SETTING> levelup = new List<DC_EVENT_LEVELUP_SETTING>();
        public DC_EVENT_LOTTERY_SETTING lottery;
        public DC_EVENT_GUNSHOOT_SETTING gunshoot;
        public DC_SERVER_OPEN_FUND_EVENT_SETTING serveropeneventfund;
        public DC_SERVER_EVENT_NCONNECT_SETTING servernconnect;
        public DC_SERVER_EVENT_KEEPCONNECT_SETTING serverkeepconnect;
        public DC_SERVER_EVENT_FIRST_CHARGE_SETTING serverfirstcharge;
        public DC_SERVER_EVENT_VIPDISPOSABLE_PACKAGE_SETTING servervipdisposable;
        public DC_SERVER_EVENT_VIPREPEAT_PACKAGE_SETTING serverviprepeat;
        public DC_EVENT_HOTSALE_SETTING hotsale;
        public DC_EVENT_RECORD myrecord;

        /// <summary>
        /// Created eagerly so callers can set cooltime and slot values without first creating the
        /// object.
        /// </summary>
        public LotteryInfo lotteryinfo = new LotteryInfo();
        public GunshootInfo gunshootinfo = new GunshootInfo();


        public class LotteryInfo
        {
            public int cooltime;
        }

        public class GunshootInfo
        {
            public int shootprice;
            public int cooltime;
            /// <summary>
            /// Fixed length of six, zero-filled; code indexing it must stay within 0 to 5.
            /// </summary>
            public int[] slotvalues = new int[6];
        }
    }

    public class EventInfoLevelup
    {
		public int level;
		public DateTime itemGetDate;		
	}

    public class EventLottery
    {
        public long key;
        public int todayplay;
        public int totalperi;
        public int peri;
        public DateTime lastplaytime;


        public EventLottery()
        {
            key = 0;
            todayplay = 0;
            totalperi = 0;
            peri = 0;
            // DateTime.MinValue is earlier than any real timestamp, so a fresh record compares as
            // older than any actual play time.
            lastplaytime = DateTime.MinValue;
        }
    }

    public class EventGunshoot
    {
        public long key;
        public int todayplay;
        public int totalplay;
        public int totalperi;
        public int peri;
        public DateTime lastplaytime;


        public EventGunshoot()
        {
            key = 0;
            todayplay = 0;
            totalplay = 0;
            totalperi = 0;
            peri = 0;
            // Same MinValue start as EventLottery, so a fresh record compares before any real
            // time.
            lastplaytime = DateTime.MinValue;
        }
    }

    public class ThisEventGunshootValues
    {
        public int shootprice;
        /// <summary>
        /// Six zero-filled entries, the same length as GunshootInfo.slotvalues.
        /// </summary>
        public int[] slotvalues = new int[6];
    }

	public class ServerOpenFundEventProperty
	{
		public int accountlv;					//오픈레벨
		public string reward;					//보상 문자열

		/// <summary>
		/// With this constructor present there is no parameterless one, so every instance needs a
		/// level and a reward string.
		/// </summary>
		public ServerOpenFundEventProperty(int lv, string r)
		{
			accountlv = lv;
			reward = r;
		}
	}

	public class ServerOpenFundEventBuyCountProperty
	{		
		public int buycount;					//구매횟수
		public string reward;					//보상 문자열
		public ServerOpenFundEventBuyCountProperty()
		{
			reward = "";
		}
	}

	public class ServerOpenFundEventAccquireInfo
	{
		public long event_id;
		public bool isrealbuy;										//실제 결재했는지 패치구매에 의해 구맨됬는지 구분
		/// <summary>
		/// accquire_lv and buycount have no initializer and stay null until assigned, unlike the
		/// lists in the other acquire classes.
		/// </summary>
		public List<int> accquire_lv;								//레벨 지급 리스트
		public List<int> buycount;									//지급 받은 구매 횟수 리스트
	}

	public class NConnectEventAccquireInfo
	{
		public long event_id;
		public List<int> getdaylist;								//지급받음 리스트
		public int daycount;										//카운트
		/// <summary>
		/// checkdate is not set by the constructor, so it holds default(DateTime), which equals
		/// DateTime.MinValue.
		/// </summary>
		public DateTime checkdate;
		public NConnectEventAccquireInfo()
		{
			event_id = 0;
			daycount = 0;
			getdaylist = new List<int>();
		}
	}

	public class NConnectEventProperty
	{
		public int day;												//날짜
		public int important;										//중요 날짜 유무
		public string reward;										//보상 문자열
		public NConnectEventProperty()
		{
			reward = "";
		}
	}

	//KeepConnectEvent
	public class KeepConnectEventProperty
	{
		public int minute;											//몇분
		public string reward;										//보상 문자열
		public KeepConnectEventProperty()
		{
			reward = "";
		}
	}

	public class KeepConnectEventAcquireInfo
	{
		public long event_id;
		public List<int> getminutelist;								//지급받음 리스트
		public int cumulativetime;									//카운트
		/// <summary>
		/// Like NConnectEventAccquireInfo, checkdate starts at default(DateTime).
		/// </summary>
		public DateTime checkdate;
		public KeepConnectEventAcquireInfo()
		{
			event_id = 0;
			cumulativetime = 0;
			getminutelist = new List<int>();
		}
	}

	/// <summary>
	/// VipDisposablePackageEventProperty and VipRepeatPackageEventProperty have identical fields
	/// and defaults, but they are separate types, so code taking one does not accept the other.
	/// </summary>
	public class VipDisposablePackageEventProperty
	{
		public string packagename;									//패키지 명
		public int align;											//정렬
		public int vipcondition;									//VIP 레벨
		public string reward;										//보상 문자열
		public int originalprice;									//원가
		public int saleprice;										//실구매가
		public VipDisposablePackageEventProperty()
		{
			packagename = "";
			reward = "";
		}
	}

	public class VipRepeatPackageEventProperty
	{
		public string packagename;									//패키지 명
		public int align;											//정렬
		public int vipcondition;									//VIP 레벨
		public string reward;										//보상 문자열
		public int originalprice;									//원가
		public int saleprice;										//실구매가
		public VipRepeatPackageEventProperty()
		{
			packagename = "";
			reward = "";
		}
	}

	public class FirstChargeEventAcquireInfo
	{
		public long event_id;
		public EventFirstChargType type;
		public FirstChargeEventAcquireInfo()
		{
			event_id = 0;
			type = EventFirstChargType.NONE;
		}
	}

	public class VipDisposableEventAcquireInfo
	{
		public long event_id;
		public List<string> packagenames;								//구매한 패키지 리스트
		public VipDisposableEventAcquireInfo()
		{
			event_id = 0;
			packagenames = new List<string>();
		}
	}

    /// <summary>
    /// Differs from VipDisposableEventAcquireInfo only by acdatetime.
    /// </summary>
    public class VipRepeatEventAcquireInfo
    {
        public long event_id;
        public List<string> packagenames;
        public DateTime acdatetime;                                 //해당 패키지를 구매한 시간

        public VipRepeatEventAcquireInfo()
        {
            event_id = 0;
            packagenames = new List<string>();
            // Stamped with the UTC time of construction until overwritten.
            acdatetime = DateTime.UtcNow;
        }
    }

    // 핫세일 packageInfo
    public class HotSaleEventProperty
    {
        public int key; // 패키지의 키값
        public int align;
        public string reward;
        public int price;
        public int salePrice;
        public int buyCountPerServer; // 핫세일 한 서버에서 몇개가 판매될지
        public int buyCountPerUser; // 핫세일 유저당 몇개를 구매가능한지

        public HotSaleEventProperty()
        {
            key = 0;
            align = 0;
            reward = "";
            price = 0;
            salePrice = 0;
            // buyCountPerServer and buyCountPerUser start at -1 rather than 0, so an instance
            // never set from data is distinguishable from one with a zero count.
            buyCountPerServer = -1;
            buyCountPerUser = -1;
        }
    }

    // 리워드 정보
    // 한이벤트당 하나의 정보를 가진다.
    public class HotSaleAcquireInfo
    {
        /// <summary>
        /// One record per event_id; each RewardInfo entry tracks a package key, how many were
        /// bought and the last buy time.
        /// </summary>
        public long event_id;
        public List<RewardInfo> buyrewardinfolist = new List<RewardInfo>();
        
        // 실제로 핫세일 구매한 정보
        public class RewardInfo
        {
            public int key;
            public int count;
            public DateTime lastBuyDateTime;
        }
    }

    // 기간제 충전/소비 전용 이벤트를 위한 클래스
    public class PeriChargeConsumeEventProperty
    {
        public int key;
        public string reward;
        public int conditionPeri; // 보상을 받기 위한 조건

        public PeriChargeConsumeEventProperty()
        {
            key = 0;
            reward = "";
            conditionPeri = 0;
        }
    }

    // 보상획득
    public class PeriChargeConsumeAcquireInfo
    {
        public long event_id;
        public int chargePeri;
        public int consumePeri;
        /// <summary>
        /// Charge and consume rewards are kept in separate lists; this RewardInfo is a distinct
        /// nested type from HotSaleAcquireInfo.RewardInfo despite the shared name.
        /// </summary>
        public List<RewardInfo> rewardListCharge = new List<RewardInfo>();
        public List<RewardInfo> rewardListConsume = new List<RewardInfo>();

        // 실제로 충전/소비 보상을 받은 정보
        // 여기선 '획득날짜' 정보가 중요하다.
        public class RewardInfo
        {
            public int key;
            public DateTime regDate;
        }
    }
}
