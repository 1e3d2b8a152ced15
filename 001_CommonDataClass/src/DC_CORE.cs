/*
 * Stores the grade of one core, keyed by sid under its owner_uid, with the multiple-data flag set.
 */
using System ;

namespace CommonDataClass
{
    [Serializable]
    public sealed class DC_CORE : DataClassRoot
    {
		public Int64 owner_uid      { get; set; }
		public Int32 sid            { get; set; }
		public Int32 grade          { get; set; }

		public DC_CORE() : this ( uid_: 0 ) { }
		public DC_CORE( Int64 uid_, Int32 sid_ = 0 )
		{
			this.owner_uid      = uid_;
			this.sid            = sid_;
			this.grade          = 0;
		}

		/// <summary>
		/// Overwrites owner, sid and grade together. The constructors start grade at 0.
		/// </summary>
		public void Initialize( Int64 ownerAuid_, Int32 sid_, Int32 grade_ )
		{
			this.owner_uid	= ownerAuid_;
			this.sid		= sid_;
			this.grade		= grade_;
		}

		public override object GetUniqueKey()		{ return sid; }
		public override object GetOwnerKey()		{ return owner_uid; }
		public override bool GetIsMultipleData()	{ return true; }
    }
}
