/*
 * Pairs a device id with its key string. The device id is both the unique key and the owner key,
 * and the multiple-data flag is false. Both fields start empty, and Initialize replaces them
 * together.
 */
using System ;

namespace CommonDataClass
{
    [Serializable]
    public sealed class DC_ENCRYPTION_KEY : DataClassRoot
    {
		public string	d_id	{ get; set; }
		public string   e_key    { get; set; }

		public DC_ENCRYPTION_KEY()
		{
            this.d_id		= "";
            this.e_key	    = "";
		}

        public void Initialize( string deviceID_, string eKey_ )
        {
            this.d_id		= deviceID_;
            this.e_key		= eKey_;
        }

		public override object GetUniqueKey()		{ return d_id; }
		public override object GetOwnerKey()		{ return d_id; }
		public override bool GetIsMultipleData()	{ return false; }
    }
}
