
/*
 * Holds one owner's adventure chapter record: a star text and six id-list strings. The record is
 * keyed only by owner_uid, so each owner has a single record.
 */
namespace CommonDataClass
{
	/// <summary>
	/// 모험 챕터 정보.
	/// </summary>
	public sealed class DC_CHAPTER_INFO : DataClassRoot
	{
		public long owner_uid
		{
			get; set;
		}

		public string book_stars
		{
			get; set;
		}

		public string cp_b1_ids
		{
			get; set;
		}

		public string cp_b2_ids
		{
			get; set;
		}

		public string cp_b3_ids
		{
			get; set;
		}

		public string cp_c1_ids
		{
			get; set;
		}

		public string cp_c2_ids
		{
			get; set;
		}

		public string cp_c3_ids
		{
			get; set;
		}

		public DC_CHAPTER_INFO()
			: this(0)
		{
		}

		public DC_CHAPTER_INFO(long auid_)
		{
			owner_uid = auid_;
			// book_stars starts as "{}" while the six id lists start as empty strings, so a fresh
			// record holds two different empty forms.
			book_stars = "{}";
			cp_b1_ids = "";
			cp_b2_ids = "";
			cp_b3_ids = "";
			cp_c1_ids = "";
			cp_c2_ids = "";
			cp_c3_ids = "";
		}

		public override object GetUniqueKey()
		{
			// The unique key and the owner key are the same owner_uid.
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
