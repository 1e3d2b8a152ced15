/*
 * Plain data holders for OAD battles: owned cards and items, an account's battle state, a battle
 * end report, purchase history, an elo ranking entry and a matching request. None of them derives
 * from DataClassRoot. Only AccountOadBattleInfo adds behaviour, a member-by-member Clone.
 */
using System ;

namespace CommonDataClass
{
    public class AccountOadCard
    {
        public int      id          = 0 ;
        public int      level       = 0 ;
        public int      count       = 0 ;
        public DateTime regDate     = DateTime.MinValue;
    }

    public class AccountOadItem
    {
        public int      id          = 0 ;
        /// <summary>
        /// Not initialized, so it starts at default(DateTime), which equals DateTime.MinValue.
        /// </summary>
        public DateTime expireDate  ;
    }
    
    public class AccountOadBattleInfo : ICloneable
    {
        public int	    elo                 = 0;
        public int	    defenceTotalCount   = 0;
        public int	    defenceWinCount     = 0;
	    /// <summary>
	    /// Not initialized, so it is null until assigned.
	    /// </summary>
	    public string	currentBattleKey;
        public DateTime regDate;
        public bool     isRewardGet         = false;
        public int      freeBattleCount     = 0;
        public bool     isAttack            = false;

        /// <summary>
        /// Copies each of the eight fields. All of them are value types or immutable strings, so
        /// the copy and the source can change independently.
        /// </summary>
        public object Clone()
        {
            AccountOadBattleInfo obj = new AccountOadBattleInfo();
            obj.elo                     = elo;
            obj.defenceTotalCount       = defenceTotalCount;
            obj.defenceWinCount         = defenceWinCount;
            obj.currentBattleKey        = currentBattleKey;
            obj.regDate                 = regDate;
            obj.isRewardGet             = isRewardGet;
            obj.freeBattleCount         = freeBattleCount;
            obj.isAttack                = isAttack;
            return obj;
        }
    }

    public class OadBattleEnd
    {
        public string   battleKey ;
        public Int64    targetAuid  = 0 ;
        public bool     isWin       = false ;
        public int      playTime    = 0 ;
    }

    public class OadBuyHistory
    {
        public int      id          = 0 ;
        public int      count       = 0 ;
        public DateTime buyDate;
    }

    public class OadRakingInfo
    {
        public Int64 auid = 0;
        public int elo = 0;

    }

    /// <summary>
    /// Both references start null and are not filled in by this class.
    /// </summary>
    public class RequestMatchingInfo
    {
        public AccountOadBattleInfo accountOadBattleInfo = null;
        public DC_SIMPLE_ACCOUNT dc_simple_account = null;
        public int currentMapID = 0;
        public bool locked = false;
    }
}
