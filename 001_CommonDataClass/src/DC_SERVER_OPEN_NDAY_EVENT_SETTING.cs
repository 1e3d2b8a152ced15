namespace CommonDataClass
{
    /// <summary>
    /// open N day event setting
    /// </summary>
    public sealed class DC_SERVER_OPEN_NDAY_EVENT_SETTING : DataClassRoot
    {
        /// <summary>
        /// event id
        /// </summary>
        public long event_id { get; set; }
        /// <summary>
        /// open server day limit that this event is available
        /// </summary>
        public int day { get; set; }
        /// <summary>
        /// condition type
        /// </summary>
        public int conditionType { get; set; }
        /// <summary>
        /// condition parameter.
        /// item_id of met if type is 3
        /// </summary>
        public int conditionParam { get; set; }
        /// <summary>
        /// Formmat = 'item_id1,item_num1;item_id2,item_num2;item_id3,item_num3
        /// </summary>
        public string reward { get; set; }

        public DC_SERVER_OPEN_NDAY_EVENT_SETTING()
            : this(0)
        {
        }

        public DC_SERVER_OPEN_NDAY_EVENT_SETTING(long event_id_)
        {
            this.event_id = event_id_;
            this.day = 0;
            this.conditionType = 0;
            this.conditionParam = 0;
            // Reward starts empty, not null. In its format, "5,10;7,1" names ten of item 5 and one
            // of item 7.
            this.reward = "";
        }
        /// <summary>
        /// This leaves event_id unchanged, so the unique key stays the same when the record is
        /// initialized again.
        /// </summary>
        public void Initialize(int dy, int ctype, int cp, string rwd)
        {
            day = dy;
            conditionType = ctype;
            conditionParam = cp;
            reward = rwd;
        }
        public override object GetUniqueKey()
        {
            // The key is a boxed long, so a boxed int holding the same number does not equal it.
            return this.event_id;
        }

        public override object GetOwnerKey()
        {
            return "";
        }

        public override bool GetIsMultipleData()
        {
            return true;
        }
    }
}
