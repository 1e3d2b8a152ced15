/*
 * Holds one account's counters of new and pending items as a serializable record under
 * DataClassRoot. The constructor sets every counter to zero and stamps utime with the current UTC
 * time. AddRefundableMuid grows refundable_muids as a comma-separated list of IDs. The overrides
 * return a_uid as both the unique key and the owner key and report that the data is not multiple,
 * so each account maps to one record of this type.
 */
using System;


namespace CommonDataClass
{
    /// <summary>
    /// Marks the type for .NET runtime serialization, so the properties below can be serialized
    /// with the object.
    /// </summary>
    [System.SerializableAttribute()]
    public sealed class DC_NEWCNT_INFO : DataClassRoot
    {


        #region プロパティ：アカウント情報


        /// <summary>
        /// アカウントUID
        /// </summary>
        public long a_uid { get; set; }


        #endregion


        #region プロパティ：項目毎の新着カウント

        /// <summary>
        /// 新着メール件数
        /// </summary>
        public uint new_mail { get; set; }

        /// <summary>
        /// 未読メール件数
        /// </summary>
        public uint unread_mail_cnt { get; set; }

        /// <summary>
        /// 返却可能添付item
        /// </summary>
        public string refundable_muids { get; set; }
  
        /// <summary>
        /// 新着アイテム件数
        /// </summary>
        public uint new_item { get; set; }

        /// <summary>
        /// 新着コア件数
        /// </summary>
        public uint new_core { get; set; }

        /// <summary>
        /// コアポップ
        /// </summary>
        public uint new_core_p { get; set; }

        /// <summary>
        /// 新着ルーン件数
        /// </summary>
        public uint new_rune { get; set; }

        /// <summary>
        /// ルーンポップ
        /// </summary>
        public uint new_rune_p { get; set; }


        /// <summary>
        /// 新着キャラ件数
        /// </summary>
        public uint new_char { get; set; }

        /// <summary>
        /// キャラポップ
        /// </summary>
        public uint new_char_p { get; set; }
        
        /// <summary>
        /// 新着フレンド件数
        /// </summary>
        public uint new_frd { get; set; }

        /// <summary>
        /// ゆるっとマッチ件数
        /// </summary>
        public uint new_frd_req { get; set; }

        /// <summary>
        /// 新着ランキング達成通知件数
        /// </summary>
        public uint new_arank_rwd { get; set; }

        /// <summary>
        /// 新着魂の塔通知件数
        /// </summary>
        public uint new_wp_cnt { get; set; }
        
        /// <summary>
        /// 新着アカウント経験値　レベル上がり待ち件数
        /// </summary>
        public uint acci_lvup_cnt { get; set; }

        /// <summary>
        /// 新着魔塔上昇待ち件数
        /// </summary>
        public uint mt_lvup_cnt { get; set; }


        /// <summary>
        /// 新着イベント件数
        /// </summary>
        public uint new_ev_cnt { get; set; }

        /// <summary>
        /// 新着イベント追加コンテンツ件数
        /// </summary>
        public uint new_ev_sond_cnt { get; set; }

        /// <summary>
        /// 新規採掘バー
        /// </summary>
        public uint new_mine { get; set; }

        /// <summary>
        /// 新規試練のバー
        /// </summary>
        public uint new_roadoftest { get; set; }


        /// <summary>
        /// カウントデータを更新した日時
        /// </summary>
        public DateTime utime { get; set; }


        #endregion


        #region コンストラクタ・デストラクタ

        // ====================================================================================================
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DC_NEWCNT_INFO() : this(0)
        {
        }

        // ====================================================================================================
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="auid_"></param>
        public DC_NEWCNT_INFO(long auid_)
        {
            // The parameterless constructor chains here with 0, so a default instance has a_uid 0
            // until a caller sets it.
            a_uid = auid_;
            new_mail = 0;
            unread_mail_cnt = 0;
            // Starts empty rather than null because AddRefundableMuid reads Length. A null value
            // assigned from outside would make that read throw NullReferenceException.
            refundable_muids = "";
            new_frd = 0;
            new_frd_req = 0;
            new_wp_cnt = 0;
            new_item = 0;
            new_rune = 0;
            new_rune_p = 0;
            new_core = 0;
            new_core_p = 0;
            new_char = 0;
            new_char_p = 0;
            new_arank_rwd = 0;
            acci_lvup_cnt = 0;
            mt_lvup_cnt = 0;
            new_ev_cnt = 0;
            new_ev_sond_cnt = 0;
            new_mine = 0;
            new_roadoftest = 0;
            // The time is UTC, not local. Nothing in this class changes utime after construction,
            // so callers must set it when the counts change.
            utime = DateTime.UtcNow;
        }
        
        #endregion


        #region 機能：返却可能添付MUID追加

        // ====================================================================================================
        /// <summary>
        /// 返却可能添付MUID追加
        /// </summary>
        /// <param name="muid"></param>
        public void AddRefundableMuid(long muid)
        {
            // An empty string means no IDs are stored yet, so the first ID is written without a
            // leading comma. Trace: "" plus 5 gives "5", then plus 12 gives "5,12". Duplicates are
            // not checked, so adding 5 again gives "5,12,5".
            if (refundable_muids.Length > 0)
            {
                refundable_muids += string.Format(",{0}", muid);
            }
            else
            {
                refundable_muids = muid.ToString();
            }
        }
        #endregion


        #region 仮想関数のオーバーライド


        // ====================================================================================================
        /// <summary>
        /// DB登録用ユニークキーの作成
        /// もし、命令結果仕様を使用するなら、ユニークキーは一つなものにすること
        /// </summary>
        /// <returns></returns>
        public override object GetUniqueKey()
        {
            // Using only a_uid as the key allows one stored row per account.
            return a_uid;
        }

        // ====================================================================================================
        /// <summary>
        /// 所有者が誰か？の印になる値を取得する（通常は、アカウントID、パーティーID、クランIDなど）
        /// </summary>
        /// <returns></returns>
        public override object GetOwnerKey()
        {
            return this.a_uid;
        }

        // ====================================================================================================
        /// <summary>
        /// マルチデータかどうか
        /// </summary>
        /// <returns></returns>
        public override bool GetIsMultipleData()
        {
            // Returns false because the record is single per owner, which matches a_uid serving as
            // both the unique and owner key.
            return false;
        }


        #endregion
    }
}
