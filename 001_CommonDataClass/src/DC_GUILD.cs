/*
 * Describes one guild: its name, texts, master, visibility and join settings, level, experience
 * and forced-leave history. Records are told apart by key, every record returns an empty owner
 * key, and the multiple-data flag is set.
 */
using System ;

namespace CommonDataClass
{
    [Serializable]
    public sealed class DC_GUILD : DataClassRoot
    {
        public Int64	key		{ get; set; }
        public string	name	{ get; set; }
        public string	introduce	{ get; set; } // 소개
        public string	notice	{ get; set; }
        public string	masternickname	{ get; set; }
        public Int64	masterauid	{ get; set; }
        public Int16    isopen { get; set; } // 0 공개 1 비공개
        public Int16    joinpermit { get; set; } // 0 자동 1 수동
        public Int16    level { get; set; } // 레벨
        public Int32	exp	{ get; set; } // 경험치       
        public DateTime	regdate	{ get; set; } // 등록날짜
        public DateTime	lastforcequitdate	{ get; set; } // 마지막으로 강제탈퇴한 날짜
        public Int32	forcequitcount	{ get; set; } // 강제탈퇴한 횟수

        /// <summary>
        /// key is not assigned here, so it stays 0 until set. Level starts at 1, and both dates are
        /// stamped with the current UTC time at construction.
        /// </summary>
        public DC_GUILD()
        {
            this.name = "";
            this.introduce = "";
            this.notice = "";
            this.masternickname = "";
            this.masterauid = 0;
            this.level = 1;
            this.isopen = 0;
            this.joinpermit = 0;
            this.exp = 0;
            this.regdate = DateTime.UtcNow;
            this.lastforcequitdate = DateTime.UtcNow;
            this.forcequitcount = 0;
        }
        public override object GetUniqueKey() { return key; }
        public override object GetOwnerKey() { return ""; }
        public override bool GetIsMultipleData() { return true; }
    }
}
