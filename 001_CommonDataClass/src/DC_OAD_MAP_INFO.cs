/*
 * Describes an OAD map as a list of areas. Each area holds position entries with an object id and
 * an integer object type. AccountOadMap gathers the type 1 object ids across all areas, and each
 * area can filter its own type 2 entries. DC_OAD_REWARD is a separate record for a rank range with
 * seven reward strings, and OadReward pairs a day-of-week number with a reward string.
 */
using System ;
using System.Collections.Generic ;

namespace CommonDataClass
{
    public class AccountOadMap
    {
        public int   mapID = 0;
        public List<AccountOadMapArea> areaList = new List<AccountOadMapArea>();

        /// <summary>
        /// Walks the areas in list order and, within each area, the positions in list order, so ids
        /// come out in that order. Duplicates are kept, and a map with no areas yields an empty
        /// list. Example: if area A has (id 10, type 1) and (id 11, type 2), and area B has (id 12,
        /// type 1), the result is [10, 12].
        /// </summary>
        public List<int>    GetMasters()
        {
            List<int> masterList = new List<int>();
            foreach (var data in areaList)
            {
                var results = data.positionInfoList.FindAll(x => x.objectType == 1);

                foreach(var position in results)
                {
                    masterList.Add(position.objectID);                    
                }
            }
            return masterList;
        }
    }

    public class AccountOadMapArea
    {
        public int   areaId = 0;
        public class PositionInfo
        {
            public int positionIndex = 0;
            public int objectID = 0;
            public int objectType = 0;
        }
        public List<PositionInfo> positionInfoList = new List<PositionInfo>();

        public List<PositionInfo>    GetAllMonsterPositionInfo()
        {
            // FindAll returns a new list, but its entries are the same PositionInfo objects, so
            // editing them changes the area. The local variable hides the field of the same name.
            List<PositionInfo> positionInfoList = this.positionInfoList.FindAll(x => x.objectType == 2);
            return positionInfoList;
        }
    }

    [Serializable]
    public sealed class DC_OAD_REWARD : DataClassRoot
    {
        public Int64    id;
        public int      rankFrom;
        public int      rankTo;
        public string      reward0;
        public string      reward1;
        public string      reward2;
        public string      reward3;
        public string      reward4;
        public string      reward5;
        public string      reward6;

        public DC_OAD_REWARD()
        {
            this.id                 = 0;
            this.rankFrom           = 0;
            this.rankTo             = 0;
            this.reward0            = "";
            this.reward1            = "";
            this.reward2            = "";
            this.reward3            = "";
            this.reward4            = "";
            this.reward5            = "";
            this.reward6            = "";
        }

		public override object GetUniqueKey()		{ return id; }
		public override object GetOwnerKey()		{ return ""; }
		public override bool GetIsMultipleData()	{ return true; }
    } ;

    public class OadReward
    {
        public int      dayOfTheWeek            = 0 ;
        public string    reward ;
    }

}
