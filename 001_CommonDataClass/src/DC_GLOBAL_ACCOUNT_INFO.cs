/*
 * Holds a record keyed by name, which serves as both unique and owner key. The constructor stamps
 * utime with the current UTC time. Initialize overwrites all three fields, so utime then holds the
 * caller's value rather than the time of the call.
 */
using System;

namespace CommonDataClass
{
    public sealed class DC_GLOBAL_ACCOUNT_INFO : DataClassRoot
    {
        public string name { get; set; }
        public string info { get; set; }
        public DateTime utime { get; set; }

        public DC_GLOBAL_ACCOUNT_INFO()
        {
            name = "";
            info = "";
            utime = DateTime.UtcNow;
        }

        public void Initialize(string accountName_, string accountInfo_, DateTime updateTime_)
        {
            name = accountName_;
            info = accountInfo_;
            utime = updateTime_;
        }

        public override object GetUniqueKey()
        {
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
