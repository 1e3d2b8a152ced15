/*
 * Static state and helpers shared by the OAD screens. It holds the colors, prefab, atlas and alpha
 * filled in by the OAD scene's Awake, formatting for count labels and grade sprites, the matching
 * cost lookup for the account level, and a lazily created MapManager that holds the zoom settings.
 */
using Coma.Data;
using Coma.OutGame.UILogicEvent;
using UnityEngine;

namespace Coma.OutGame
{
    namespace OAD
    {
        public class OADGlobals
        {
            public static UIAtlas UIAtlas_OADCard;

            public static Color validTextColor;
            public static Color invalidTextColor;
            public static GameObject mapSpawnPointPrefab;

            /// <summary>
            /// Stays 0.5 until the OAD scene's Awake overwrites it with the inspector value.
            /// </summary>
            public static float notOwnCardAlpha = 0.5f;

            /// <summary>
            /// A tower card's attack kinds by card ID; a tower with no entry shows no attack image.
            /// </summary>
            public static System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<CommonDataClass.AttackType>> towerAttackTypeDictionary = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<CommonDataClass.AttackType>>();

            /// <summary>
            /// Writes current/max and uses the invalid color when current is outside min to max
            /// inclusive. For example, 6 with max 5 shows 6/5 in the invalid color, while 0 with
            /// min 0 is valid.
            /// </summary>
            public static void setCountText(UILabel label, int current, int max, int min = 0)
            {
                label.text = string.Format("{0}/{1}", current, max);
                if (current > max || current < min)
                {
                    label.color = invalidTextColor;
                }
                else
                {
                    label.color = validTextColor;
                }
            }

            /// <summary>
            /// Clamps grade into the Normal to Legend range of ItemGradeType and prefixes the enum
            /// name, so any grade above Legend gives Item_Legend.
            /// </summary>
            public static string getItemBackgroundSpriteNameByGrade(int grade)
            {
                if (grade < (int)CommonDataClass.ItemGradeType.Normal) grade = (int)CommonDataClass.ItemGradeType.Normal;
                if (grade > (int)CommonDataClass.ItemGradeType.Legend) grade = (int)CommonDataClass.ItemGradeType.Legend;

                string STR = string.Format("Item_{0}", ((CommonDataClass.ItemGradeType)grade).ToString());
                return STR;
            }

            /// <summary>
            /// Falls back to CASH_MONEY with a value of 0 when OadMatchingCost has no row for the
            /// account level.
            /// </summary>
            public static void getMatchingCost(out CommonDataClass.GameResourceType costType, out int costValue)
            {
                costType = CommonDataClass.GameResourceType.CASH_MONEY;
                costValue = 0;

                OadMatchingCost oadMatchingCost = OadMatchingCost.Get(Singleton<DataManager>.Instance.accountInfo.lv);
                if (oadMatchingCost != null)
                {
                    costType = (CommonDataClass.GameResourceType)oadMatchingCost.resourceType;
                    costValue = oadMatchingCost.value;
                }
            }

            private static MapManager _mapManager;
            /// <summary>
            /// Created on first access and then reused by every caller. MapContainer fills its
            /// values, and map areas and spawn points read them.
            /// </summary>
            public static MapManager mapManager
            {
                get
                {
                    if (_mapManager == null) _mapManager = new MapManager();
                    return _mapManager;
                }
            }
        }
    }
}
