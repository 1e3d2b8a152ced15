using System;
using System.Text;
using System.Collections.Generic;

namespace CommonDataClass
{
    /// <summary>
    /// One record per owner. The owner uid is both the unique key and the owner key.
    /// </summary>
    public sealed class DC_ITEM_INFO : DataClassRoot
    {
        public long owner_uid { get; set; }
        public string eq_item_uids { get; set; }
        public int synth_cnt { get; set; }
        public DateTime synth_time { get; set; }
        public int lvup_cnt { get; set; }
        public DateTime lvup_time { get; set; }
        public string purchase_cnt { get; set; }
        public DateTime purchase_time { get; set; }
        public string synthesis_info { get; set; }

        // 생성자
        public DC_ITEM_INFO(long uid_ = 0)
        {
            owner_uid	= uid_;
            eq_item_uids    = "";
            synth_cnt   = 0;
            synth_time  = DateTime.UtcNow;
            lvup_cnt    = 0;
            lvup_time   = DateTime.UtcNow;
            // Starts as an empty JSON-style object, not an empty string like the other text
            // fields.
            purchase_cnt = "{}";
            purchase_time = DateTime.UtcNow;
            synthesis_info = "";
        }

        /// <summary>
        /// 아이템착용
        /// </summary>
        /// <param name="iuid"> 착용할아이템의 유저uid</param>
        public void EquipItem(long iuid)
        {
            // A single uid string is stored without a separator; later ones get a leading comma,
            // so the list reads "5" and then "5,9". Duplicates are not checked here.
            if (eq_item_uids.Length > 0)
                eq_item_uids += string.Format(",{0}", iuid);
            else
                eq_item_uids = string.Format("{0}", iuid);
        }

        /// <summary>
        /// 아이템착용해제
        /// </summary>
        /// <param name="iuid"> 착용해제할아이템의 유저uid</param>
        public void UnequipItem(long iuid)
        {
            // Nothing is parsed when the list is empty, so unequipping from an empty list does
            // nothing.
            if(eq_item_uids.Length > 0)
            {
                // The HashSet drops duplicate uids, so removing one uid clears every copy of it.
                // The rebuilt string may come out in a different order.
                HashSet<long> uids = new HashSet<long>();
                string[] aa = eq_item_uids.Split(',');
                foreach(string a in aa)
                {
                    // Empty pieces from a leading, trailing or doubled comma are skipped. Any
                    // other text that is not a number makes Convert.ToInt64 throw.
                    if(a.Length > 0)
                        uids.Add(Convert.ToInt64(a));
                }
                uids.Remove(iuid);
                SetEquippedItemUids(uids);
            }
        }
        /// <summary>
        /// Rewrites eq_item_uids as a comma-separated list in the set's enumeration order; an empty
        /// set gives an empty string.
        /// </summary>
        public void SetEquippedItemUids(HashSet<long> uids)
        {
            if(uids.Count == 0)
            {
                eq_item_uids = "";
                return;
            }

            StringBuilder aa = new StringBuilder();
            foreach(long a in uids)
            {
                aa.AppendFormat("{0},", a);
            }
            // Trims the trailing comma left by the loop, so {5, 9} becomes "5,9".
            aa.Length -= 1;
            eq_item_uids = aa.ToString();
        }

        /// <summary>
        /// Single Data인 경우에는 Unique한 Key를 가져오도록 되어 있으니 override 하지마세요.
        /// Multi Data인 경우에는 uid를 리턴해주세요.
        /// </summary>
        /// <returns></returns>
        public override object GetUniqueKey() { return owner_uid; }

        /// <summary>
        /// 각 Data의 Owner Uid를 넘겨주세요.
        /// 각 Data Set의 인덱스로 사용됩니다.
        /// </summary>
        public override object GetOwnerKey() { return owner_uid; }

        /// <summary>
        /// Data가 Multi Data인 경우 return true로 override해줍니다.
        /// </summary>
        /// <returns></returns>
        public override bool GetIsMultipleData() { return false; }
    }
}
