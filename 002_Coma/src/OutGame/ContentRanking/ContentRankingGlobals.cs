using CommonDataClass;
using Coma.Data;
using System.Collections.Generic;

namespace Coma.OutGame.ContentRanking
{
    /// <summary> 컨텐츠 순위 관련 전역 데이터 관리 클래스 </summary>
    public class ContentRankingGlobals
    {
        /// <summary> 컨텐츠 순위 타입 </summary>
        public enum ContentRankingType
        {
            None = -1,
            CombatPower,
            TotalLevel,
            Adventure,
        }

        /// <summary> 컨텐츠 별 나의 순위 데이터 딕셔너리 (캐시사용) </summary>
        private static Dictionary<ContentRankingType, MyData> myDataDic = new Dictionary<ContentRankingType, MyData>();

        /// <summary> 컨텐츠 별 순위 데이터 딕셔너리(캐시사용) </summary>
        private static Dictionary<ContentRankingType, List<DC_SIMPLE_ACCOUNT>> dataDic = new Dictionary<ContentRankingType, List<DC_SIMPLE_ACCOUNT>>();

        /// <summary> 특정 랭킹 타입의 나의 순위 데이터 보유여부 </summary>
        public static bool hasMyData(ContentRankingType type)
        {
            // A key that maps to null counts as no data, since removeMyData stores null instead of
            // removing the key.
            return myDataDic.ContainsKey(type) && (myDataDic[type] != null);
        }

        /// <summary> 특정 랭킹 타입의 나의 순위 데이터 반환 </summary>
        public static MyData getMyData(ContentRankingType type)
        {
            if (hasMyData(type))
            {
                return myDataDic[type];
            }

            return null;
        }

        /// <summary> 나의 순위 데이터 설정 </summary>
        public static void setMyData(ContentRankingType type, int ranking, int score)
        {
            if (!hasMyData(type))
            {
                // An existing entry is updated in place, so references previously returned by
                // getMyData see the new values.
                myDataDic[type] = new MyData();
            }

            myDataDic[type].ranking = ranking;
            myDataDic[type].score = score;
        }

        /// <summary> 특정 랭킹 타입의 나의 순위 데이터 삭제 </summary>
        public static void removeMyData(ContentRankingType type)
        {
            // Storing null keeps the key, but hasMyData still reports false afterwards.
            myDataDic[type] = null;
        }

        /// <summary> 특정 랭킹 타입의 순위 데이터 보유여부 </summary>
        public static bool hasData(ContentRankingType type)
        {
            return dataDic.ContainsKey(type) && (dataDic[type] != null);
        }

        /// <summary> 특정 랭킹 탭의 순위 데이터 반환 </summary>
        public static List<DC_SIMPLE_ACCOUNT> getData(ContentRankingType type)
        {
            if (hasData(type))
            {
                return dataDic[type];
            }

            return null;
        }

        /// <summary> 순위 데이터 설정 </summary>
        public static void setData(ContentRankingType type, List<long> auidList, List<DC_SIMPLE_ACCOUNT> simpleAccountList)
        {
            List<DC_SIMPLE_ACCOUNT> list = new List<DC_SIMPLE_ACCOUNT>();

            // auidList 순서대로 simpleAccountList을 넣어, list에 저장
            auidList.ForEach(x =>
            {
                // Accounts are matched by owner_uid; with duplicate uids Find returns the first
                // match.
                DC_SIMPLE_ACCOUNT account = simpleAccountList.Find(y => y.owner_uid == x);

                // Ranked uids with no matching account are skipped, so list positions can shift:
                // if the second uid has no account, the third account is shown as rank 2.
                if (account != null)
                {
                    list.Add(account);
                }
            });

            // The list is rebuilt and replaced on every call, never merged with the previous one.
            dataDic[type] = list;
        }

        /// <summary> 특정 랭킹 타입의 순위 데이터 삭제 </summary>
        public static void removeData(ContentRankingType type)
        {
            // Storing null makes hasData false, so the screen shows an empty list rather than a
            // stale one.
            dataDic[type] = null;
        }

        /// <summary> 모든 데이터 삭제 </summary>
        public static void clearAllData()
        {
            // Clears both caches together so my rank and the list never come from different
            // fetches.
            dataDic.Clear();
            myDataDic.Clear();
        }
    }
}
