/*
 * Holds one owner's mission record: a state text and three DateTime stamps, keyed by owner_uid
 * with one record per owner.
 */
using System;

namespace CommonDataClass
{
	/// <summary>
	/// 미션 정보.
	/// </summary>
	public sealed class DC_MISSION_INFO : DataClassRoot
	{
		public long owner_uid
		{
			get; set;
		}

		public string state
		{
			get; set;
		}

		public DateTime d_time
		{
			get; set;
		}

		public DateTime w_time
		{
			get; set;
		}

		public DateTime m_time
		{
			get; set;
		}

		public DC_MISSION_INFO()
			: this(0)
		{
		}

		public DC_MISSION_INFO(long auid_)
		{
			owner_uid = auid_;
			state = "{}";
			// All three stamps start 32 days before the current UTC time, so a record built now
			// reads 32 days in the past.
			d_time = w_time = m_time = DateTime.UtcNow.AddDays(-32);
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
