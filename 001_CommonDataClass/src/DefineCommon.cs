using System;

using System.Security.Cryptography;


namespace CommonDataClass
{
    /// <summary>
    /// Reason codes for gaining or spending game resources. PAY_ entries are spends and GET_
    /// entries are gains. The numbers are stored, so existing entries must not be reordered.
    /// </summary>
    public enum GameResourceEventType
    {
        NONE 				= 0,
		PAY_ATTENDANCE_GET_ADVANCE_REWARD,		    // 출첵선수령
		PAY_ATTENDANCE_GET_REWARD,				    // 출첵선금후출첵
		PAY_CHAOS_FOREST_RESET,					    // 혼돈의숲리셋
		PAY_CHAOS_FOREST_BUY_PAY_BUFF,		        // 혼돈의숲유료버프
		PAY_CHAOS_FOREST_CONTINUE,				    // 혼돈의숲계속하기
		PAY_BUY_CHAR_SKIN,						    // 캐릭터스킨
		PAY_DAILY_QUEST_REFRESH,				    // 일일퀘스트리프레시
		PAY_PROPERTY_UNLOCK_SLOT, 				    // 업적언락
		PAY_RUNE_UNLOCK_SLOT,					    // 룬언락
		PAY_SHOP_BUY_GACHA,						    // 가차
		PAY_WARRIOR_PERFORM_UNLOCK_SLOT, 		    // 전사의미덕언락
		PAY_RUNE_DECOMPOSE,						    // 룬분해
		PAY_RUNE_UPGRADE,						    // 룬업글
		PAY_ITEM_SYNTHESIS,						    // 아이템합성	
		PAY_ITEM_UPGRADE,
		PAY_ITEM_LEVEL_UP,
        PAY_STAGE_RESET_PLAY_COUNT,				    // 스테이지 횟수 초기화
		PAY_ACCOUNT_NICKNAME_CHANGE,			    // 닉네임 변경
        PAY_ACTION_POINT_CHARGE, 				    // 스태미너(행동력)충전
		PAY_ARENA_RANK_DAILY_PLAY_COUNT_RESET,	    // 랭킹전 일일시도횟수 초기화

		PAY_MINEJEWEL_QUICK_COMPLETE,			    // 보석채굴 슬롯 당일 완료
		PAY_RECOVER_ITEM_SYNTHESIS,				    // 아이템복구합성

		PAY_MINEJEWEL_RESET_JEWEL,				    // 보석채굴 보석 새로고침
		PAY_MINEJEWEL_ENCHANT_JEWEL,			    // 보석채굴 보석 연마
		PAY_MINEJEWEL_RECOVER_JEWEL,			    // 보석채굴 보석 복구
		PAY_EVENT_SERVEROPENFUND_BUY,             // 서버 오픈펀드 구매
		PAY_EVENT_HOT_SALE_BUY,                   // 핫 세일 구매
		PAY_EVENT_VIP_DISPOSABLE_BUY,             // Vip패키지 일회용 
		PAY_EVENT_VIP_REPEAT_BUY,                 // Vip 패키지 반복 
		PAY_SHOP_BUY_SINGLE,                      // 아이템 단품 구매 상점
		PAY_SHOP_BUY_PACKAGE,                     // 아이템 패키지 구매 상점
	    PAY_SHOP_BUY_GACHA_10TIMES,               // 가챠 10회 소진 (소탕 및 채굴 연속 채굴) 
		PAY_CHAR_UPGRADE,                         // 캐릭터 레벨업			
        PAY_TRANSCEND_STAT_INITIALIZE,            // 초월 스탯 초기화 

		/// <summary>
		/// GET_ events start at 101 so they never overlap the PAY_ range, which starts at 1. The
		/// PAY_ list must stay below 101 or the two kinds of event would share codes.
		/// </summary>
		GET_STAGE_GET_RESULT		= 101,		    // 스테이지 전투종료 보상획득
		GET_ATTENDANCE_GET_ADVANCE_REWARD,		    // 출첵선수령
		GET_ATTENDANCE_GET_REWARD,				    // 출첵선금후출첵
		GET_ATTENDANCE_GET_CASH_CHARGE_REWARD,	    // 정액제 일일 보상	
		GET_TUTORIAL_REWARD,					    // 튜토리얼완료
		GET_ABYSS_NEST_REWARD,					    // 보스레이드 보상획득
		GET_ARENA_REWARD,						    // 투기장 보상획득
		GET_CHAOS_FOREST_REWARD,				    // 혼돈의숲 보상획득
		GET_ADMIN_COMMAND,						    // 운영툴 지급
		GET_MAIL_ATTACHMENT,					    // 우편첨부 획득
		GET_MISSION_REWARD,						    // 미션 보상 획득
		GET_RAID_REWARD,						    // 레이드 보상획득
		GET_STAGE_REWARD,						    // 스테이지 보상획득
		GET_ITEM_SELL,							    // 아이템 판매
		GET_MASTER_TRAIN_REWARD,				    // 마스터 수련 보상
		GET_CASH_MONEY_BY_CHARGE,				    // 레드문충전
		GET_CHAPTER_COMPLETE_REWARD,			    // 챕터완료 보상
		GET_BOOK_COMPLETE_REWARD,				    // 도감완료 보상
		GET_EVENT_ATTACHMENT,					    // 이벤트 보상 획득
		GET_VIP_REWARD,							    // VIP 레벨업 보상
		GET_ARENA_RANK_REWARD,					    // 투기장랭킹 보상획득
		GET_WARRIOR_PERFORM_REWARD,				    // 전사의미덕 보상획득
		GET_BUY_FIXED_CHARGE,					    // 정액제 구매 보상
		GET_DAILY_FIXED_CHARGE,					    // 정액제 일일 보상	
		GET_MINE_CHAR_COMPLETE_REWARD,			    // 캐릭터 채굴 완료
		GET_MINE_CHAR_QUICK_COMPLETE_REWARD,	    // 캐릭터 채굴 완료
		GET_ENCHANT_JEWEL_SELL_REWARD,			    // 보석채굴 보석 연마 보상
		GET_COUPON,								    // 쿠폰 보상		
        GET_ITEM_SYNTHESIS,                         // 아이템 합성
		GET_ROAD_OF_TEST_REWARD,					// 시련의 길
		GET_SHOP_BUY_GACHA,							// 랜덤상자
		GET_CHAR_UPGRADE,							// 캐릭터 성장
		GET_ITEM_UPGRADE,							// 아이템 강화
		GET_KAKAO_FRIEND_INVITE_REWARD,             // 카카오 친구 초대 보상
		GET_ITEM_RECOVER_SYNTHESIS,                 // 아이템 복구 합성
        GET_FRIEND_SENT,                            // 친구요청

        /// <summary>
        /// Jumps to 137. The entries just before it count up from 101 and end at GET_FRIEND_SENT =
        /// 136, so this follows on without a gap. Adding an entry above this line would make it
        /// clash with 137.
        /// </summary>
        GET_OAD = 137,								// 통합던전 보상
        GET_SHOP_BUY_SINGLE,                        // 상점 구매 단품
	    GET_SHOP_BUY_PACKAGE,                       // 상점 구매 패키지
		GET_SHOP_BUY_GACHA_10TIMES,                 // 가챠 10회 소진 (소탕 및 채굴 연속 채굴)
		GET_ALREADY_HAVE_CHANGE,					// 보유한 보상이 패키지로 변환

		/// <summary>
		/// MAX_VALUE follows the last GET_ entry, so it bounds the GET_ range and not the count of
		/// entries.
		/// </summary>
		MAX_VALUE
    };

	/// <summary>
	/// Game content kinds. The numbers are persisted and sent between client and server, so entries
	/// keep their place.
	/// </summary>
	public enum GameModeType 
	{
		NONE				= 0,
		STORY,				// 스토리
		RAID,				// 레이드
		ARENA,				// 아레나
		ABYSS_NEST,			// 보스레이드
		CHAOS_FOREST,		// 혼돈의 숲
		DAILY_QUEST,		// 전투기갑
		TREASURE_HUNTER,    // 보물사냥꾼
		WARRIOR_PERFORM,	// 전사의 미덕
		/// <summary>
		/// ROAD_OF_TEST is pinned at 10. WARRIOR_PERFORM, counting up from NONE, is 8, so 9 is left
		/// unused. Later entries count up from 10.
		/// </summary>
		ROAD_OF_TEST = 10,	// 시련의 길	
		UNEXPECTED_MISSION, //돌발 미션
		OAD,				// 통합차원서고 
		
		MAX_VALUE,
		exchange,
		chronos,
		clearMission,
	};

	public enum GameModeSubType
	{
		NONE = 0,
		NORMAL,
		FRIEND,
		WIFI,
		RANKING,
		MAX_VALUE,
		StageCampaign,
		StageCampaignEntrance,
		StageCampaignSub,
	};

	/// <summary>
	/// Arena sub-modes use fixed codes 31 to 34. They are separate from GameModeSubType, where
	/// NORMAL through RANKING are 1 to 4.
	/// </summary>
	public enum ArenaModeType : int
	{
		NORMAL = 31,
		FRIEND = 32,
		WIFI = 33,
		RANK = 34
	}

    /// <summary>
    /// Friend actions. Values follow on from NONE = 0 and bound at MAX_VALUE.
    /// </summary>
    public enum FriendEventType
    {
        NONE = 0,
        SEND_REQUEST,    // 친구 요청
        ACCEPT_REQUEST,  // 친구 요청 수락
        REJECT_REQUEST,  // 친구 요청 거절
        DELETE_FRIEND,   // 친구 삭제
        SEND_POINT,      // 포인트 선물하기
        MAX_VALUE
    };

    /// <summary>
    /// Red-dot notice categories. NONE is -1 so that ITEM starts at 0, which lets the values serve
    /// as zero-based indexes up to MAX_VALUE.
    /// </summary>
    public enum AckNewCntInfoType : int
	{
		NONE	= -1,		
		ITEM	= 0, 		
		CORE, 				
		RUNE, 				
		CHAR, 				
		ARENA_RANK,			
		FRIEND,				//	친구 레드 닷 : 친구 관리-친구요청(보낸 요청), 이벤트 탭-친구초대(자신 초대 코드 입력안됨 )
		FRIEND_REQ,			//	친구 요청 받음 레드 닷 : 친구 관리-친구요청(받은 요청)
		MAIL,				//	우편함 메일	레드 닷 : 우편함
		MINE,				//	보석 채굴 완료 시()
		ROAD_OF_TEST,		//	시련의 길
		
		MAX_VALUE
    };

	/// <summary>
	/// How a battle request is run: normal, auto, or a result submission.
	/// </summary>
	public enum CombatType
	{
		NONE = 0,
		NORMAL,			// 일반 전투
		AUTO,			// 오토 전투
		GET_RESULT,		// 결과
		
		MAX_VALUE
	}

	public enum CoreEventType
	{
		NONE = 0,
		CREATE_CORE,
		UPGRADE_CORE,
		CONSUME_CORE_PARTS,
		EQUIP_CORE,
		MAX_VALUE
	}

	/// <summary>
	/// This enum has no MAX_VALUE, so code that loops over event kinds by a MAX_VALUE bound cannot
	/// use it.
	/// </summary>
	public enum EventFirstChargType
	{
		NONE = 0,
		FIRST_CHARGE,			//첫과금
		FIRST_CHARGE_REWARD,	//첫과금 보상
	};

	/// <summary>
	/// What the account is doing right now. Each START_ state names the mode and sub-mode in play,
	/// and IDLE means no content is running.
	/// </summary>
	public enum AccountState
	{
		NONE = 0,
		IDLE,
		START_STAGE,
		START_ARENA_NORMAL,
		START_ARENA_FRIEND,
		START_ARENA_WIFI,
		START_ARENA_RANKING,
		START_RAID_NORMAL,
		START_RAID_WIFI,
		START_TREASURE_HUNTER,
		START_ROAD_OF_TEST,


		MAX_VALUE
	};

	/// <summary>
	/// Account rights are ordered by number. Values below 10 are player states and 10 to 12 are
	/// operator levels. LowAdminLevel compares these numbers, so a higher value outranks a lower
	/// one.
	/// </summary>
	public enum AccountAdminLevel
	{
		BLOCKED_USER = 0,			// 정지된 고객
		SILENCED_USER = 1,			// 채팅만 금지된 고객
		NORMAL_USER = 2,			// 일반
		DISABLED_USER = 3,			// 삭제된 고객

		ADMIN_READ_ONLY = 10,		// 운영자, 볼수만 있음
		ADMIN_READ_WRITE = 11,		// 운영자, 제어할 수 있음
		ADMIN_SUPER = 12			// 최고 운영자
	};

	/// <summary>
	/// Error codes returned to clients, grouped by service into number bands. Codes are fixed on
	/// the wire and must never be renumbered or reused.
	/// </summary>
	public enum ErrorType
	{

		/// <summary>
		/// 0 means success. All real errors are 1001 or above.
		/// </summary>
		NONE = 0,
		//---------------------------[ Common (1000 ~ 1999) ] 获取缺陷，请求不正确等服务器共通使用的错误信息/代码。
		UnknownRequest			= 1001, // 指定给服务器。无法理解该请求。
		InvalidRequestParameter = 1002, // 请求不正确。
		InvalidRequest			= 1003, // 无效的请求。 ー 无效的 REST 请求时发生
		Exception				= 1004, // 服务器发生未知错误。
		ProgramStopped			= 1005, // 程序已终止。
		TooManyRequest			= 1006, // 同时请求的人数太多，请稍候再重试。 ー 设置的同时要求数目被超过则用习。
		ServerMaintenanceTime	= 1007, // 服务器正进行维修。请查看公布栏或公告等等。
		ServerIsRunning			= 1008, // 請再試一次
		ServerBackupTime		= 1009, // 服务器处与快照备份 Block时间 -> 미사용코드

		//---------------------------[ 1st-MasterService (2000 ~ 2999) ] 登陆/帐户登录相关等登录中使用的错误信息/代码。		
		CreatePublisherInfoFail = 2001, // PublisherUID生成失败。服务器错误
		CreateLoginInfoFail		= 2002, // LoginUID生成失败。服务器错误
		PasswordNotMatch		= 2003, // 密码不正确。
		AccountTooShort			= 2004, // ID请输入4个字

		NicknameTooShort		= 2005, // 닉네임을 2글자 이상 입력해주세요
		PasswordTooShort		= 2006, // Password请输入2个字
		RetryLogin				= 2007, // 发生登陆相关未知错误。
		UserFull				= 2008, // 初期账户登录时，由于数量多而登陆注销，碍事时，如果更多的负荷可能会导致服务器瘫痪，优先存储处理部分账户数量。
		VersionLow				= 2009, // 应用程序版本过低。 -> 미사용코드
		ServerBusy				= 2010, // 服务器负荷过大。 -> 미사용코드
		MultipleRequest			= 2011, // 请求多次请求。 -> 미사용코드
		NicknameTooLong			= 2012, // 닉네임 글자가 너무 길어요
		UnproperNickname		= 2013, // 부적절한 닉네임입니다 (금칙어 포함)
		UnproperGuildName		= 2014, // 부적절한 길드명입니다(금칙어 포함)
		//---------------------------[ 2nd-AccountService (3000 ~ 3999) ] (관련 없음)		
		DBReadFail				= 3001, // Db读取失败
		DBWriteFail				= 3002, // Db写入失败
		DBDeleteFail			= 3003, // Db清除失败
		MaxDataSizeLimit		= 3004, // 最大数据大小的限制。 -> 미사용코드
		//---------------------------[ 3rd-BattleService (4000 ~ 4999) ] (関連なし)		
		AuthFail				= 4001, // 认证失败。
		InternalDataError		= 4002, // 内部数据错误。 -> 미사용코드
		InternalLogicError		= 4003, // 内部逻辑错误。 -> 미사용코드

		//---------------------------[ 4th-FriendService (5000 ~ 5999) ] (関連なし)		
		AlreadyExistAccountNickname = 5001, // 닉넴이 존재함
		AlreadyFriend               = 5002, // 이미 친구가 되어 있습니다. -> 미사용코드
		BlockedUser					= 5003, // 차단된 유저
		DisabledUser				= 5004, // 탈회된 유저
		LowAdminLevel				= 5005, // 블락 대상이 자신보다 admin level이 높음
		ServerGroupNotFound			= 5006, // 서버그룹 정보 못찾음
		TryLater                    = 5007, // 다시 시도

		//---------------------------[ 5th-GameService (6000 ~ 6999) ] (関連なし)		
		//----Insufficient amount errors.----─
		Insufficient_RaidTicket         = 6001, // 不足一人门票。
		Insufficient_PvpPoint           = 6002, // Pvp点不足。
		Insufficient_HaveMasterCount    = 6003, // 不够英雄得到的钥匙。
		Insufficient_MasterParts        = 6004, // Master元件不足。 -> 미사용코드
		Insufficient_AccountExp         = 6005, // 帐户经验不足。
		Insufficient_GameMoney          = 6006, // 不足的游戏货币。
		Insufficient_CashMoney          = 6007, // 不足的现金。
		Insufficient_ActionPoint        = 6008, // 体力不足。
		Insufficient_BloodStone         = 6009, // 血石不够。
		Insufficient_ItemUpgradePoint1  = 6010, // 强化点数1 -> 미사용코드
		Insufficient_ItemUpgradePoint2  = 6011, // 强化点数2 -> 미사용코드
		Insufficient_ItemUpgradePoint3  = 6012, // 不足的加强点3 -> 미사용코드
		Insufficient_ItemUpgradePoint4  = 6013, // 不足的加强点4 -> 미사용코드
		Insufficient_RankingWarPoint    = 6014, // 准备战不足。
		Insufficient_CoreParts          = 6015, // 核心不足。 -> 미사용코드
		Insufficient_ElementItemAmount  = 6016, // 元素物品不足。 -> 미사용코드
		Insufficient_RunePowder         = 6017, // 符号粉末不足。
		Insufficient_RuneAmount         = 6018, // 부족한 룬수량。
		Insufficient_FriendPoint        = 6019, // 友情点数不足。
		Insufficient_CommonCharParts    = 6020, // 通用角色部件不足。 -> 미사용코드
		Insufficient_Enchant            = 6021, // 不足附魔。
		Insufficient_JewelRecoverScroll = 6022, // 不足宝石恢复滚动。
		Insufficient_GuildCoin			= 6023, // 길드코인 부족

		//----State error.----─
		AlreadyStarted              = 7001, // 已经开始了（预约）的。 -> 미사용코드
		AlreadyProcessed            = 7002, // 已处理请求。
		AlreadyBuy                  = 7003, // 已经购买在商店里的地方。
		AlreadyUse                  = 7004, // 이미 장착되어 있는 경우 -> 미사용코드，AlreadyStarted으로 대체됨
		NotOngoingState             = 7005, // 没有进行（标签用户已经完成活动）。
		NotHave                     = 7006, // 没有问题。
		NotExist                    = 7007, // 试图玩一关的时候，如果没有成功的客户游戏，拿到文物。
		SlotNotUnlocked             = 7008, // 未解锁的插槽。
		YouDontHaveToDoThis         = 7009, // 안 해도되는 경우
		FriendRequestAlreadyRecv    = 7010, // 友邦请求
		CannotDeleteFriend_WarriorPerform = 7011, // 전사 미덕 존재
		CannotStartArenaRank_RankChanged = 7012, // 순위 변동중이라 전투가 안됨
		CannotStartArenaRank_OngoingM = 7013, // M1, M2 나 행동중
		CannotStartArenaRank_OngoingT = 7014, // S3 나 행동중
		CannotStartArenaRank_ResetTimeNear = 7015, // 아레나 초기화 시간 임박
		CannotGetArenaRankInfo_ResetOngoing = 7016, // 랭킹정보 초기화 중
		InvalidCouponCode			= 7017, // 쿠폰코드 존재 안함
		AlreadyUsedCouponCode		= 7018, // 이미 사용된 쿠폰코드
		ExpiredCouponCode			= 7019, // 사용기간 만료
		CouponRewardNotDefined		= 7020, // 쿠폰보상 데이터 없음(GM툴 로그아웃/프로세스 재실행하여 CDN 캐시 갱신 시도바람)
		
		
		//----Value Limitation.----─
		Limit_MaxValue              = 8001, // 最大值错误。
		Limit_AccountLevel          = 8002, // 账户レベル限制。
		Limit_RankingGrade          = 8003, // 经输掉战略等级更高的玩家报酬用。
		Limit_VipLevel              = 8004, // Vip等级限制
		Limit_Time                  = 8005, // 시간 제한오류．
		Limit_Count                 = 8006, // 횟수 제한오류．
		InventoryFull               = 8007, // 전리품 가득차근형량 증가．
		Not_Today                   = 8008, // 특정날짜 제한 
		Limit_Count_DailyShopBuy    = 8009, // 상점 일일 구매 횟수 제한
		Limit_Count_AccountShopBuy  = 8010, // 상점 계정 구매 횟수 제한
		Limit_Count_Mine_QuickComplete_DailyCashMoneyUse = 8011, // 보석마이닝 슬롯당일완료 하루 사용횟수 제한 
		Gmtool_LevelupEvent_LevelDuplicate = 8012, // 운영툴 레벨업 이벤트 레벨 중복체크
		Gmtool_ServerOpenEvent_Setting_Already_Exist = 8013, // 운영툴 이벤트 셋팅 카테고리 이미 등록되어 있음
		Gmtool_ServerOpenEvent_CategoryFull			= 8014, // 운영툴 이벤트 셋팅 카테고리 null
		Gmtool_Event_ServerOpenFund_Setting_NotFound= 8015,	// 서버 오픈 펀드 설정이  존재 하지 않음
		Gmtool_Event_ServerOpenFund_Property_Already_Exist = 8016, // 운영툴 서버 오픈 펀드 셋팅 등록 이미 등록되어 있음
		GmTool_Event_ServerOpenFund_BuyCount_Property_Already_Exist = 8017, // 운영퉁 서버 오픈 펀드 구매횟수 등록 이미 등록되어 있음
		Gmtool_Event_ServerOpenFund_DeleteFail = 8018, // 운영툴 서버 오픈 펀드 삭제 실패
		Gmtool_Event_ServerNconnect_Setting_NotFound = 8019,	// 서버 N 접속 이벤트 설정 확인 수 없음
		GmTool_Event_ServerNConnect_Property_Already_Exist = 8020, // 운영툴 서버 N접속 셋팅 프로퍼티 이미 존재함
		Gmtool_Event_ServerKeepconnect_Setting_NotFound = 8021, // 운영툴 서버 연속접속 이벤트 설정 확인 수 없음
		GmTool_Event_ServerKeepConnect_Property_Already_Exist = 8022,	// 운영툴 서버 연속접속 추가 할려는 설정 키 이미 존재함
		GmTool_Event_ServerKeepConnect_Minute_Zero_Not_Support = 8023,   // 서버 연속 접속에 0분은 설정할 수 없다.
		/// <summary>
		/// The name says "Under_1440" while the note speaks of values over 1440 minutes. Read the
		/// code that raises it to see which bound it checks.
		/// </summary>
		GmTool_Event_ServerKeepConnect_Minute_Under_1440 = 8024, // 서버 연속접속 설정시 1440분을 넘어서는 값을 지원하지 않음
		GmTool_Event_Server_Date_Overlapped				= 8025, // 운영툴 서버 도메인 이벤트 날짜 오버랩됨
		GmTool_Event_ServerFirstCharge_Setting_NotFound = 8026,	// 서버 첫과금 이벤트 설정 확인 수 없음
		Gmtool_Event_ServerVipdisposablePackage_Setting_NotFound = 8027,// vip 일회성 패키지 설정 정보 찾지 못함
		GmTool_Event_ServerVipDisposablePackage_Property_Already_Exist = 8028,// vip 일회성 패키지 등록하려는 vip레벨 정보가 이미 존재함
		GmTool_Event_ServerVipRepeatPackage_CoolTime_Zero_Not_Support = 8029,		// vip 반복성 패키지 쿨타임 설정시 0으로 설정 불가능
		Gmtool_Event_ServerVipRepeatPackage_Setting_NotFound = 8030,// vip 반복성 패키지 설정 정보 찾지 못함
		GmTool_Event_ServerVipRepeatPackage_Property_Already_Exist = 8031,//  이미 VIP 반복성 패키지 등록 되어 있음	
		Gmtool_Event_HotSale_Setting_NotFound = 8032, // 운영툴 핫세일 설정 확인 수 없음
		GmTool_Event_HotSale_Property_Key_Already_Exist = 8033, // 운영툴 핫세일 등록하려는 설정 키 이미 존재함
		GmTool_Event_HotSale_Property_No_Exist = 8034, // 운영툴 핫세일 기존 키중 해당 설정 키 존재 하지 않음
		GmTool_Event_HotSale_DateTime_InValidate = 8035, // 운영툴 핫세일 설정 시간 이전 시간으로 입력
		GmTool_Event_PeriChargeConsume_Setting_NotFound = 8036, // 운영툴 충전소비 기간 이벤트 설정 확인 수 없음
		GmTool_Event_PeriChargeConsume_Property_Key_Already_Exist = 8037, // 운영툴 충전소비 기간 이벤트 등록하려는 설정 키 이미 존재함
		GmTool_Event_PeriChargeConsume_Property_ConditionPeri_Already_Exist = 8038, // 운영툴 충전소비 기간 이벤트 등록하려는 설정 범위 이미 존재함
		GmTool_Event_PeriChargeConsume_Property_No_Exist = 8039, // 운영툴 충전소비 기간 이벤트 기존 키중 해당 설정 범위 존재 하지 않음
		GmTool_Event_PeriChargeConsume_DateTime_InValidate = 8040, // 운영툴 충전소비 기간 이벤트 설정 시간 이전 시간으로 입력
		GmTool_Guild_MemberNotFound = 8041, // 운영툴에서 길드 정보를 못찾음
		GmTool_NoticeBoard_Key_Already_Exist = 8042, // 운영툴 공지사항 이미 키가 존재함
		GmTool_ImagePopup_Key_Already_Exist = 8043, // 운영툴 이미지팝업 이미 키가 존재함
		Event_NotEnoughMoney = 8044, // 이벤트 퍼리 부족
		Event_LowLevel = 8045, // 이벤트 레벨 낮음
		Event_Levelup_AlreadyItemGet = 8046, // 이벤트 레벨업 이미 보상을 획득함
		Event_Levelup_NotRegister = 8047, // 이벤트 레벨 찾지 못함
		Event_Levelup_LowLevel = 8048, // 이벤트 레벨 낮음
		Event_Lottery_NotAffected = 8049, // 이벤트 복권 기준에 해당되지 않음
		Event_Lottery_TodayPlayOver = 8050, // 이벤트 복권 오늘 게임 횟수 초과
		Event_Lottery_Cooltime = 8051, // 이벤트 복권 쿨타임 오버
		Event_Gunshoot_NotAffected = 8052, // 이벤트 권총 기준에 해당되지 않음
		Event_Gunshoot_TodayPlayOver = 8053, // 이벤트 권총 오늘 게임 횟수 초과
		Event_Gunshoot_Cooltime = 8054, // 이벤트 권총 쿨타임 오버
		Event_ServerOpenFund_NotFound = 8055,	// 이벤트 서버오픈 펀드를 찾지 못함
		Event_ServerOpenFund_BuySameEventID = 8056, // 이벤트 서버오픈 펀드 이미 구매한 경우 구매 할수 없음
		Event_ServerOpenFund_NotEnoughGameMoney = 8057, // 이벤트 펀드 구매를 위한 게임 퍼리 부족
		Event_ServerOpenFund_VipLevelLow = 8058, // 이벤트 펀드 구매를 위한 vip 레벨 부족
		Event_ServerOpenFund_NotBuy = 8059, // 펀드 구매 경험 없음
		Event_ServerOpenFund_DetailItemGetLowLevel = 8060, // 펀드 자세한 보상에 대한 레벨 부족으로 인한 보상 획득 실패
		Event_ServerOpenFund_DetailNotFound = 8061, // 펀드 자세한 내역 찾지 못함
		Event_ServerOpenFund_DetailAlreadyGetItem = 8062, // 펀드 자세한 내역 아이템을 이미 획득함
		Event_ServerOpenFund_Detail_BuyCountNotFound = 8063, // 펀드 구매 횟수 보상 내역 찾지 못함
		Event_ServerOpenFund_Detail_BuyCountAlreadyGetItem = 8064,	// 펀드 구매 횟수 보상 이미 획득함
		Event_ServerOpenFund_Detail_BuyCountNotYet = 8065,	// 펀드 구매 횟수 보상 아직 구매 횟수를 못넘음
		Event_Server_NConnect_TimeOver = 8066, // 서버 N접속 보상 시간 오버
		Event_Server_NConnect_AlreadyItemGet = 8067, // 서버 N접속 보상 이미 아이템 획득함
		Event_Server_NConnect_Detail_DayNotFound = 8068, // 서버 N접속 해당 DAY 없음
		Event_Server_NConnect_NotAffected = 8069, // 서버 N접속 조건에 만족되지 않음
		Event_Server_NConnect_DayCountLow = 8070, // 서버 N접속 조건 부족
		Event_Server_KeepConnect_NotAffected = 8071, // 서버 연속접속 조건에 만족되지 않음
		Event_Server_KeepConnect_TimeOver = 8072, // 서버 연속접속 시간 초과
		Event_Server_KeepConnect_AlreadyItemGet = 8073, // 서버 연속접속 이미 보상을 획득함
		Event_Server_KeepConnect_Detail_DayNotFound = 8074, // 서버연속접속 상세보기 찾을 수 없음
		Event_Server_KeepConnect_TimeNotPass = 8075, // 서버 연속접속 지난 시간 부족
		Event_Server_FirstCharge_NotAffected = 8076, // 서버 첫과금 조건에 만족되지 않음
		Event_Server_FirstCharge_TimeOver = 8077, // 서버 첫과금 시간 초과
		Event_Server_FirstCharge_AlreadyItemGet = 8078, // 서버 첫과금 이미 보상을 받았음
		Event_Server_VipDisposable_NotAffected = 8079, // 서버 VIP일회성 패키지 조건에 만족되지 않음
		Event_Server_VipDisposable_TimeOver = 8080, // 서버 VIP일회성 패키지 시간 초과
		Event_Server_VipDisposable_AlreadyItemGet = 8081, // 서버 Vip 일회성 패키지 이미 보상을 받았음
		Event_Server_VipDisposable_VipLevelNotEnough = 8082, // 서버 VIP일회성 패키지 VIP레벨이 낮음
		Event_Server_VipDisposable_Not_Exist_Property = 8083, // 서버 VIP일회성 패키지 해당 VIP레벨 프로퍼티가 없음
		Event_Server_VipRepeat_NotAffected				= 8084, // 서버 VIP반복성 패키지 조건에 만족되지 않음
		Event_Server_VipRepeat_TimeOver                 = 8085, // 서버 VIP반복성 패키지 시간 초과
		Event_Server_VipRepeat_AlreadyItemGet			= 8086, // 서버 Vip 반복성 패키지 이미 보상을 받았음
		Event_Server_VipRepeat_TimeSettingInValid		= 8087, // 서버 VIP반복성 패키지 시간 설정 쿨타임이 오버디어 아직 쿨타임이 지나지 않음
		Event_Server_VipRepeat_VipLevelNotEnough		= 8088, // 서버 VIP반복성 패키지 VIP레벨이 낮음
		Event_Server_VipRepeat_Not_Exist_Property		= 8089, // 서버 VIP반복성 패키지 해당 VIP레벨 프로퍼티가 없음		
		Event_ServerOpenFund_TimeOver = 8090, // 서버 오픈 펀드 이벤트 기간 종료
		Event_ServerOpenNday_TimeOver = 8091, // 서버 오픈 이벤트 기간 종료
		Event_HotSale_NotExists = 8092, // 핫세일 이벤트 없음
		Event_HotSale_NotAffected = 8093, // 핫세일 조건 안됨
		Event_HotSale_Property_NotExists = 8094, // 핫세일 상품 없음
		Event_HotSale_Property_PerServer_SoldOut = 8095, // 핫세일 상품 서버 전체 판매수 초과
		Event_HotSale_Property_PerUser_SoldOut = 8096, // 핫세일 상품 유저 전체 판매수 초과
		Event_PeriChargeConsume_NotExists = 8097, // 충전 소비 기간 이벤트 없음
		Event_PeriChargeConsume_NotAffected = 8098, // 충전 소비 기간 이벤트 조건 안됨
		Event_PeriChargeConsume_Property_NotExists = 8099, // 충전 소비 기간 이벤트 상품 없음
		Event_PeriChargeConsume_Mode_NotSuppert = 8100, // 충전 소비 기간 이벤트 지원 되지 않는 type
		Event_PeriChargeConsume_AcquireInfoNotSameCurrentEvent = 8101, // 충전 소비 기간 이벤트 현재 이벤트와 정보가 일치하지 않음
		Event_PeriChargeConsume_AlreadyRewardGet = 8102, // 충전 소비 기간 이벤트 이미 보상을 받음
		Event_PeriChargeConsume_NotEnoughPeri = 8103, // 충전 소비 기간 이벤트 충전 퍼리 부족

		// 길드
		Guild_Not_Join			= 8104, // 길드에 가입 하지 않음
		Guild_Not_Exists		= 8105, // 자신이 가입한 길드가 존재 하지 않음
		Guild_Level_Low			= 8106, // 길드 생성 조건이 낮음
		Guild_GameMoney_NotEnough = 8107, // 골드 부족 길드 생성 불가
		Guild_Peri_NotEnough	= 8108, // 퍼리 부족 길드 생성 불가
		Guild_NameAlreadyExists = 8109, // 길드명이 이미 존재함
		Guild_YouAlreadyJoined	= 8110, // 이미 가입된 길드가 있음
		Guild_GuildName2To8		= 8111, // 길드명은 2~8글자 이어야 함
		Guild_GuildIntroTooLong = 8112, // 길드 소개 글자가 너무 길음
		Guild_NoticeTooLong		= 8113, // 길드 공지사항 글자가 너무 길음
		Guild_Join_Already		= 8114, // 이미 길드 가입했음
		Guild_Join_MemberFull	= 8115, // 길드 멤버 인원 다참
		Guild_Quit_NotJoin		= 8116, // 길드탈퇴: 길드에 속하지 않음
		Guild_Quit_MasterOnlyQuitMember1 = 8117, // 길드탈퇴: 길드장은 길원 1명일 때만 탈퇴 가능 함. 위임 해야 함
		Guild_Waiting_Already		= 8118, // 이미 가입 신청 했음
		Guild_JoinPermit			= 8119, // 길드 가입 승인 가능함
		Guild_JoinPermit_None		= 8120, // 길드 가입 승인 처리(None) 임
		Guild_JoinPermit_NotExistsUser = 8121, // 길드 가입 승인 처리 유저 UID 없음
		Guild_JoinPermit_Mode		= 8122, // 길드 가입 승인 모드 타입 오류 임
		Guild_You_Not_Master		= 8123,	// 길드장 아님
		Guild_Not_ForceQuitSelf		= 8124,	// 길드장 자신은 강퇴 불가 임
		Guild_Not_Member			= 8125, // 해당 멤벅가 없음
		Guild_ForceQuit_CountOver	= 8126, // 길드장 하루 강퇴 횟수 오버
		Guild_Not_Same				= 8127, // 요청한 UserUID 와 실제 UID가 틀림
		Guild_Not_Power				= 8128, // 파워(권한) 없음
		Guild_Delegation_Not_MySelf	= 8129, // AuthUID가 나 자신 임
		Guild_Join_Req_Limit		= 8130, // 가입신청 제한
		Guild_Join_Req_Receive_Limit	= 8131, // 가입 신청 받을수 있는 횟수 초과
		Guild_Member_Over			= 8132, // 길드 인원 오버
		Guild_Shop_Buff_Low_Level	= 8133, // 길드 상점 버프 구매 길드 레벨 낮음.

		Shop_ShopID_Invalid = 8134, // ShopType 오류.
		Shop_Not_GuildBuff = 8135, // 길드 버프 아님.
		Shop_Not_Enough_GuildCoin = 8136, // 길드 코인 부족.
		Shop_Not_Enough_Cash = 8137, // 캐시 부족
		Shop_Not_Enough_Gold = 8138, // 게임 머니(골드) 부족
		Shop_You_Buff_Count_Max = 8139, // 큰버프 최대 구매 초과 / 작은 버프 보유 한도 초과.
		Shop_PriceID_Not_Exist = 8140, // PriceID가 없음.
		Shop_BuffID_Not_Exist = 8141, // BuffID가 없음.
		Shop_Buff_PurchaseCount_Over = 8142, // 버프 구매 한도 초과
		Shop_Buff_Already_Have = 8143, // 다음 레벨 버프는 이미 보유 함.
		Shop_Oad_CardInfoNotFound = 8144, // 보유 하지 않은 스킬 오드 카드 구매 불가
		Shop_Oad_ItemNotFound = 8145, // 짝이 맞지 않은 통합차원서고 아이템 구매 시도
		Shop_Oad_RandomCardRegDateExpire = 8146, // 통합차원서고 랜덤스킬 카드 기간이 만료되었음

		Shop_Oad_PurchaseCount_Over = 8147, // 통합차원서고 구매 횟수 초과

		Oad_Card_NotFound = 8148,
		Oad_CardInfo_NotFound = 8149,
		Oad_CardUpgrade_MaxLevel = 8150,
		Oad_CardUpgradeInfo_NotFound = 8151,
		Oad_CardUpgrade_NotEnough_Card = 8152,
		Oad_CardUpgrade_NotEnough_Cash = 8153,
		Oad_CardUpgrade_NotEnough_Gold = 8154,
		Oad_SetPlacement_Map_NotFound = 8155,
		Oad_SetPlacement_Not_SetTime = 8156,
		Oad_SetPlacement_Not_HaveMaster = 8157,
		Oad_SetPlacement_Not_Table = 8158,
		Oad_SetPlacement_MonsterCostOver = 8159,
		Oad_SetPlacement_MasterMaxCountOver = 8160,
		Oad_SetPlacement_TowerMaxCountOver = 8161,
		Oad_SetPlacement_TowerMinCountLow = 8162,
		Oad_SetPlacement_MonsterOnlyOne = 8163,
		Oad_Already_SetInit = 8164,
		Oad_BattleKey_NotSame = 8165,
		Oad_Matching_Error = 8166,
		Oad_Matching_Error_DataMisMatch = 8167,
		Oad_Matching_Error_RankListEmpty = 8168,
		Oad_Matching_Error_MatchingInfoCountMisMatch = 8169,
		Oad_Matching_Error_Not_Enough_Cash = 8170,
		Oad_Matching_Error_Not_MatchingTime = 8171,
		Oad_BattleStart_BattleKeyNotSame = 8172,
		Oad_BattleStart_TargetAuid_NotZero = 8173,
		Oad_BattleStart_FreeCountFull = 8174,
		Oad_BattleStart_NotBattleTime = 8175,
		Oad_BattleStart_AccountOadMapNotCurrentMap = 8176,
		Oad_BattleEnd_TimeUp = 8177,
		Oad_CurrentMapSetting_NotFoundMap = 8178,
		Oad_RankList_BattleKey_NotFound = 8179,
		Oad_Reward_RewardList_NotSetting = 8180,
		Oad_Reward_Not_Join_Battle = 8181,
		Oad_Reward_Already_Get = 8182,
		Oad_Reward_Empty_RewardText = 8183,
		Oad_Reward_OverRewardDay = 8184,
		Oad_Reward_BattleCount_Zero = 8185,
		Oad_Reward_Not_Service_BreakTime = 8186,
		Oad_Matching_Detail_NotFoundMap = 8187,
		Oad_Contents_Not_Service = 8188, // 서비스 되지 않는 컨텐츠입니다. 서버 설정 확인 바람


		//---------------------------[ 6th-PaymentService (100,000 ~ 120,000) ] (関連なし)		
		Cash_PayMent_PayLoad_Duplication = 100000, // 페이로드 값이 중복 되었습니다.
		Cash_PayMent_Cancel = 100001, // 결제가 취소 되었습니다.
		Cash_PayMent_Different_User = 100002, // 다른 유저
		Cash_PayMent_Different_Market = 100003, // 다른 스토어에서 결제
		Cash_PayMent_Different_Server = 100004, // 다른 서버
		Cash_PayMent_ConsumptionState_Consumed = 100005, // 이미 결제되었습니다. Consumed
		Cash_PayMent_PurchaseState_Cancelled = 100006, // 결제가 취소 되었습니다. Cancelled
		Cash_PayMent_Not_Productid = 100007, // 잘못된 상품 정보입니다
		Cash_PayMent_MissMatch_PayLoad = 100008,	// 잘못된 거래 정보
		Cash_PayMent_MailProvide_Fail = 100009, // 우편으로 상품 지급 실패
		Cash_PayMent_MailProvide_market = 100010, // 우편으로 상품 지급 
		Cash_PayMent_Limit_Count_AccountShopBuy = 100011, // 상점 계정 구매 횟수 제한
		/// <summary>
		/// 49000 comes from the note and is not checked in this file.
		/// </summary>
		Cash_PayMent_Limit_Fixed_Charge		    = 100012, // 정량 충전(pri 49000 제안프로모션) 한계 도달
		Cash_PayMent_History_Not_Found			= 100013, // payload가 조회 되지 않음
		Cash_PayMent_Receipt_Auth_Fail          = 100014,
		Cash_PayMent_Not_Use_Product            = 100015, // 사용중지 상품인 경우
		Cash_PayMent_Apple_Status_Error			= 100016, // 애플 서버에 영수증 인증 후, 상태 값이 잘못된 경우 
		Cash_PayMent_Apple_Recipt_Error			= 100017, // 애플 서버에 영수증 인증 후, 영수증이 잘못된 경우 



		//---------------------------[ 7th-FriendKakaoService (110,000) ] (関連なし)		
		Kakao_Friend_OneDay_Invitiation_limit_Over = 110000, // 일일 초대 횟수 제한 초과
		Kakao_Friend_Invite_Reward_AlreadyItemGet = 110001,  // 카카오이벤트 친구초대 보상 이미 획득함
		Kakao_Friend_Invite_Count_NotEnough = 110002,  // 카카오 친구초대 이벤트 최소 친구수 부족
		//---------------------------[ 8th-AdminToolService (120,000) ] (関連なし)		

		Account_Max_Count_Over	= 120000, // 서버 최대 가능 계정을 초과함
		Update_Global_AccountInfo_Error = 120001,
		CharacterSkillSquence_Not_Have_Char = 120002, // 캐릭터의 스킬 시퀀스가없음
		Stage_Master_Not_Setting = 120003, // 마스터 스테이지 세팅상태 오류

		//---------------------------[ 9thth-TranscendService (130,000) ]		
		Transcend_Not_Master_StarGrade_5 = 130000, // 초월 대상이 별5 마스터가 아님 
		Transcend_Use_Point_Over = 130001, // 사용 할 수 있는 포인트 초과
		Transcend_Already_Initialize = 130002, // 이미 초기화한 데이터임
		Transcend_Max_level = 130003, // 초기화이벤트로 연결되는 레벨 확인 필요
		COMA_CLIENT_COUPON_ERRCODE_DB_PENDING,
		COMA_CLIENT_COUPON_ERRCODE_OUT_OF_USABLE_COOLTIME,
	};

	/// <summary>
	/// Event reward kinds. Values follow on from NONE = 0, so new entries go just before MAX_VALUE.
	/// </summary>
	public enum EventType
	{
		NONE = 0,
		EVENT_OPEN_NDAY_REWARD, // 출석 이벤트에 해당함
		EVENT_LEVELUP_REWARD, // 레벨업 이벤트
		EVENT_LOTTERY_SCRATCH_REWARD, // 로또 이벤트
		EVENT_GUNSHOOT_REWARD, // 권총게임 (현재는 라스트 듀얼 이벤트로 사용중, 서버에서만 사용되던 이벤트)
		EVENT_SERVEROPENFUND_BUY, // 서버 오픈 펀드 
		EVENT_SERVEROPENFUND_DETAIL_REWARD, // 서버오픈펀드 자세히보기 보상 
		EVENT_SERVEROPENFUND_DETAIL_BUYCOUNT_REWARD, // 서버오픈펀드 자세히보기 보상 (구매횟수)
		EVENT_SERVER_NCONNECT_REWARD, // Day N 접속 이벤트
		EVENT_KEEP_CONNECT_REWARD, // 금일 게임 접속 시간 이벤트
		EVENT_FIRST_CASH_PAYMENT_REWARD, // 첫 캐쉬 결제 이벤트
		EVENT_VIP_DISPOSABLE, // vip 일회성 패키지 이벤트
		EVENT_VIP_REPEAT, // vip 반복성 패키지 이벤트
		EVENT_HOT_SALE,      // 핫 세일 패키지 이벤트
		EVENT_PERI_CHARGE_REWARD, // 충전퍼리 기간 이벤트
		EVENT_PERI_CONSUME_REWARD, // 소비퍼리 기간 이벤트

		MAX_VALUE
	};

	/// <summary>
	/// Account-level event kinds. Values follow on from NONE = 0, so new entries belong just before
	/// MAX_VALUE to keep stored numbers stable.
	/// </summary>
	public enum AccountEventType
	{
		NONE = 0,
		CREATE,
		GET_MY_INFO,
		LEVEL_UP,
		VIP_LEVEL_UP,
		TUTORIAL_STEP_UPDATE,
		TUTORIAL_FLAG_UPDATE,
		CASH_CHARGE,			// 캐시 충전
		WITHDRAWAL,				// 캐시 사용
		VISIT,					// 접속
		NICKNAME_CHANGE,		// 닉네임 변경
		SELECT_MASTER_PROLOG,	// 선택된 프롤로그 마스터
		MAX_VALUE
	}

	/// <summary>
	/// Conditions that gate content. Only the owned-master count is defined.
	/// </summary>
	public enum ConstraintType
	{
		NONE = 0,
		HAVEMASTERCOUNT,	//소유한 마스터수
		MAX_VALUE
	}

	/// <summary>
	/// Coupon events only record successful use. Failures are reported through the coupon error
	/// codes 7017 to 7020.
	/// </summary>
	public enum CouponEventType
	{
		NONE = 0,
		USE_SUCCESS,		//사용성공
		MAX_VALUE
	}

}
