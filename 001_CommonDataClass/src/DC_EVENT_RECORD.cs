/*
 * Holds one owner's event record: a general record text, two numeric counters and a set of server
 * event texts. It is keyed by owner_uid with one record per owner, and the default constructor
 * passes 0 as that owner uid.
 */
using System;

namespace CommonDataClass
{
	/// <summary>
	/// 이벤트 관련 일반적인 데이터베이스.
	/// </summary>
	[Serializable]
	public sealed class DC_EVENT_RECORD : DataClassRoot
	{
		public long key
		{
			get; set;
		}

		public long owner_uid
		{
			get; set;
		}

		public string record
		{
			get; set;
		}

		public long neweventgunshoot
		{
			get; set;
		}

		public long neweventlottery
		{
			get; set;
		}

		public string serverOpenEventCompleteIDS
		{
			get; set;
		}

		public string serverOpenEventFund
		{
			get; set;
		}

		public string serverNConnect
		{
			get; set;
		}

		public string serverKeepConnect
		{
			get; set;
		}

		public string serverFirstCharge
		{
			get; set;
		}

		public string serverVipDisposable
		{
			get; set;
		}

		public string serverVipRepeat
		{
			get; set;
		}

		public string serverHotSale
		{
			get; set;
		}

		public string serverPeriChargeConsume
		{
			get; set;
		}

		public DC_EVENT_RECORD()
			: this(0)
		{
		}

		public DC_EVENT_RECORD(long auid)
		{
			// key is set to 0 here, but GetUniqueKey returns owner_uid, so key plays no part in
			// the keys this class reports.
			key = 0;
			owner_uid = auid;
			record = "{}";
			neweventgunshoot = 0;
			neweventlottery = 0;
			// serverOpenEventCompleteIDS is the only text field that starts empty; every other
			// text starts as "{}".
			serverOpenEventCompleteIDS = "";
			serverOpenEventFund = "{}";
			serverNConnect = "{}";
			serverKeepConnect = "{}";
			serverFirstCharge = "{}";
			serverVipDisposable = "{}";
			serverVipRepeat = "{}";
			serverHotSale = "{}";
			serverPeriChargeConsume = "{}";
		}

		public override object GetUniqueKey()
		{
			return owner_uid;
		}

		public override object GetOwnerKey()
		{
			return owner_uid;
		}

		// 여러개의 데이터가 나올수 있으면 true,
		// 유일한 데이터가 나오는 경우라면 false
		public override bool GetIsMultipleData()
		{
			return false;
		}
	}
}
