/*
 * Static helpers that read master tables for map area limits and monster space cost, turn strings
 * into MD5 hex and test the current tutorial step. The monster space lookup keeps a type-to-cost
 * cache, built from OadUnitCostTable on the first call and reused by every later call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Coma.Utility;
using System.Text;
using System.Security.Cryptography;

namespace Coma.Data.OAD
{

    
    
	public class OADUtil
	{
        public static void getMapRestrictionValues(int mapID, int areaIndex, out int spawnPointCount, out int maxMasterCount, out int maxMonsterSpace, out int maxTowerCount, out int minTowerCount)
        {
            // Every output starts at zero, so an unknown mapID or an areaIndex other than 0, 1 or
            // 2 returns all limits as 0.
            spawnPointCount = 0;
            maxMasterCount = 0;
            maxMonsterSpace = 0;
            maxTowerCount = 0;
            minTowerCount = 0;

            var mapData = OadMapTable.Get(mapID);
            if (mapData == null)
            {
                return;
            }

            // areaIndex is zero-based: 0 reads the area1 columns, 1 the area2 columns and 2 the
            // area3 columns.
            if (areaIndex == 0)
            {
                spawnPointCount = mapData.area1PositionPoint;
                maxMasterCount = mapData.area1MasterMaxCount;
                maxMonsterSpace = mapData.area1MonsterMaxCost;
                maxTowerCount = mapData.area1TowerMaxCount;
                minTowerCount = mapData.area1TowerMinCount;
            }
            else if (areaIndex == 1)
            {
                spawnPointCount = mapData.area2PositionPoint;
                maxMasterCount = mapData.area2MasterMaxCount;
                maxMonsterSpace = mapData.area2MonsterMaxCost;
                maxTowerCount = mapData.area2TowerMaxCount;
                minTowerCount = mapData.area2TowerMinCount;
            }
            else if (areaIndex == 2)
            {
                spawnPointCount = mapData.area3PositionPoint;
                maxMasterCount = mapData.area3MasterMaxCount;
                maxMonsterSpace = mapData.area3MonsterMaxCost;
                maxTowerCount = mapData.area3TowerMaxCount;
                minTowerCount = mapData.area3TowerMinCount;
            }
        }

        /// <summary>
        /// Keyed by upper-cased type; not refreshed if OadUnitCostTable changes later.
        /// </summary>
        static Dictionary<string, int> unitSpaceDic;

        public static int getMonsterSpace(int monsterID)
        {
            if (unitSpaceDic == null)
            {
                unitSpaceDic = new Dictionary<string, int>();
                // Indexer assignment means a repeated type keeps the last cost instead of
                // throwing.
                OadUnitCostTable.table.ForEach(x => unitSpaceDic[x.type.ToUpper()] = x.cost);
            }

            var data = OadCardTable.Get(monsterID);
            // Both sides are upper-cased, so a card type "abc" matches a cost row typed "ABC"; an
            // unknown card or an unlisted type falls through to 0.
            if (data != null && unitSpaceDic.ContainsKey(data.type.ToUpper()))
            {
                return unitSpaceDic[data.type.ToUpper()];
            }

            return 0;
        }

        public static string getMD5Hash(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return string.Empty;
            }

            // Encoding.ASCII turns each non-ASCII character into '?' before hashing; the 16 hash
            // bytes become 32 lowercase hex characters, two per byte.
            byte[] hash = MD5.Create().ComputeHash(Encoding.ASCII.GetBytes(input));
            StringBuilder sb = new StringBuilder();
            hash.ForEach(x => sb.Append(x.ToString("x2")));
            return sb.ToString();
        }

        public static bool isInTutorial()
        {
            // True only when the step equals Tutorial30 exactly; any other step gives false.
            return Singleton<DataManager>.Instance.currentTutorialToggle == TutorialStep.Tutorial30;
        }
    }
} // Coma.Data.OAD
