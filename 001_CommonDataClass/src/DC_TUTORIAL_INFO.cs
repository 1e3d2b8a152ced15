/*
 * Stores up to 192 tutorial flags for an account in three decimal strings, each holding a 64-bit
 * mask. GetTutorialFlag and SetTutorialFlag split an id into the string index (id / 64) and the
 * bit index (id % 64). Each parses all three strings with Convert.ToUInt64, then tests or changes
 * one bit. SetTutorialFlag writes all three back as decimal strings, and the key overrides tie the
 * record to a_uid.
 */
using System;


namespace CommonDataClass
{
    [System.SerializableAttribute()]
    public sealed class DC_TUTORIAL_INFO : DataClassRoot
    {
        /// <summary>
        /// アカウントUID
        /// </summary>
        public long a_uid { get; set; }

        /// <summary>
        /// フラグ値１
        /// </summary>
        public string flag0 { get; set; }

        /// <summary>
        /// フラグ値２
        /// </summary>
        public string flag1 { get; set; }

        /// <summary>
        /// フラグ値３
        /// </summary>
        public string flag2 { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DC_TUTORIAL_INFO():this(0)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="auid_"></param>
        public DC_TUTORIAL_INFO(long auid_)
        {
            a_uid = auid_;
            // Each flag starts as "0", which parses to an all-clear mask. A non-numeric string in
            // any flag makes Convert.ToUInt64 throw in both flag methods, even when a different
            // flag string is the one addressed.
            flag0 = "0";
            flag1 = "0";
            flag2 = "0";
        }

        /// <summary>
        /// チュートリアルフラグを取得する
        /// </summary>
        /// <param name="id">フラグ指定para</param>
        /// <returns></returns>
        public bool GetTutorialFlag(int id)
        {
            // どのフラグ値か（3要素なので192フラグに収まる、64フラグに１つフラグ値を割く）
            int flag_pos = id / (sizeof(ulong) * 8);

            // どの対象フラグ値要素か
            int target = id % (sizeof(ulong) * 8);

            // Stays 0 when flag_pos matches no case, so any id of 192 or more returns false.
            ulong ulFlag = 0;

            // 指定フラグ値
            ulong ulTarget = 1;
            // Shifts 1 left target times, giving the same result as 1UL << target. Trace: id 70
            // gives flag_pos 1 and target 6, so ulTarget is 64 and bit 6 of flag1 is tested.
            for (int i = 0; i < target; i++)
            {
                ulTarget <<= 1;
            }

            // フラグ値DB項目を取得
            ulong ulFlag0 = System.Convert.ToUInt64(this.flag0);
            ulong ulFlag1 = System.Convert.ToUInt64(this.flag1);
            ulong ulFlag2 = System.Convert.ToUInt64(this.flag2);

            // All three strings are parsed before this switch even though only the selected one is
            // used.
            switch( flag_pos )
            {
            case 0:		ulFlag = ulFlag0 & ulTarget;	break;
            case 1:		ulFlag = ulFlag1 & ulTarget;	break;
            case 2:		ulFlag = ulFlag2 & ulTarget;	break;
            }


            // A nonzero AND means the target bit is set. The result is 0 only when that bit is
            // clear or the id is out of range.
            if (ulFlag == 0)
            {
                return false;
            }
            else
            {
                return true;
            }

        }

        /// <summary>
        /// チュートリアルフラグを設定する
        /// </summary>
        /// <param name="id">フラグ指定para</param>
        public void SetTutorialFlag(int id , bool flag)
        {
            // どのフラグ値か（3要素なので192フラグに収まる、64フラグに１つフラグ値を割く）
            int flag_pos = id / (sizeof(ulong) * 8);

            // どの対象フラグ値要素か
            int target = id % (sizeof(ulong) * 8);

            // 指定フラグ値
            ulong ulTarget = 1;
            // Builds the same single-bit mask as GetTutorialFlag for the same id.
            for (int i = 0; i < target; i++)
            {
                ulTarget <<= 1;
            }

            // フラグ値DB項目を取得
            ulong ulFlag0 = System.Convert.ToUInt64(this.flag0);
            ulong ulFlag1 = System.Convert.ToUInt64(this.flag1);
            ulong ulFlag2 = System.Convert.ToUInt64(this.flag2);

            if (flag)
            {
                // trueの場合はそのフラグを立てたいので、既存値とOR
				switch( flag_pos )
				{
				// For an id of 192 or more no case matches, so no mask changes, though all three
				// strings are still rewritten below.
				case 0:		ulFlag0 |= ulTarget;	break;
				case 1:		ulFlag1 |= ulTarget;	break;
				case 2:		ulFlag2 |= ulTarget;	break;
				}
            }
            else
            {
                // falseの場合はそのフラグを折りたいので、NOTして既存値とAND
                ulTarget ^= ulong.MaxValue;
				// After the XOR, ulTarget has every bit set except the target bit, so the AND
				// clears only that bit. Trace: target 6 gives a mask of 0xFFFFFFFFFFFFFFBF.
				switch( flag_pos )
				{
				case 0:		ulFlag0 &= ulTarget;	break;
				case 1:		ulFlag1 &= ulTarget;	break;
				case 2:		ulFlag2 &= ulTarget;	break;
				}
            }

            // 元に戻す
            this.flag0 = ulFlag0.ToString();
            // All three strings are rewritten in canonical decimal form, so a stored "007" comes
            // back as "7".
            this.flag1 = ulFlag1.ToString();
            this.flag2 = ulFlag2.ToString();
        }

        // ====================================================================================================
        /// <summary>
        /// DB登録用ユニークキーの作成
        /// もし、命令結果仕様を使用するなら、ユニークキーは一つなものにすること
        /// </summary>
        /// <returns></returns>
        public override object GetUniqueKey()
        {
            // Keys the record on a_uid alone, allowing one tutorial row per account.
            return this.a_uid;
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
            // Returns false, so the tutorial record is single per owner.
            return false;
        }


    }
}
