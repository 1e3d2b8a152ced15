/*
 * Holds the static state shared by the friend screens. It keeps a cache of simple account records
 * keyed by owner uid, a batched loader that fills that cache, and the one KakaoFriendManager
 * instance. When a uid is already cached, a new record is merged into the existing one in place,
 * so objects handed out earlier see the new values. FETCH_SIZE is the page size the Kakao managers
 * pass to the SDK.
 */
using System.Collections.Generic;
using CommonDataClass;
using Newtonsoft.Json.Linq;

namespace Coma.OutGame.Friend
{
    using Action = System.Action;
    public class FriendGlobals
    {
        public const float THUMBNAIL_LOAD_START_DELAY = 1f;
        public const int FETCH_SIZE = 10;

        public const int KAKAO_DATA_REFRESH_TIME_MIN = 20;

        // dataDic //

        private static Dictionary<long, DC_SIMPLE_ACCOUNT> dataDic = new Dictionary<long, DC_SIMPLE_ACCOUNT>();
        public static DC_SIMPLE_ACCOUNT getSimpleAccount(long auid)
        {
            // Returns null rather than throwing for a uid that is not in the cache.
            if (isExist(auid))
            {
                return dataDic[auid];
            }

            return null;
        }

        public static string getUserName(long auid)
        {
            // Returns an empty string for unknown uids, so labels can use the result directly.
            DC_SIMPLE_ACCOUNT simpleAccount = getSimpleAccount(auid);
            return simpleAccount == null ? string.Empty : simpleAccount.name;
        }

        /// <summary>
        /// Dictionary order is not guaranteed. The enumerator is advanced index + 1 times, so
        /// index n returns the nth entry.
        /// </summary>
        public static DC_SIMPLE_ACCOUNT getSimpleAccountByIndex(int index)
        {
            // Example: with three entries, index 2 needs three MoveNext calls and returns the
            // third value, while index 3 fails on the fourth call and returns null.
            Dictionary<long, DC_SIMPLE_ACCOUNT>.Enumerator enumerator = dataDic.GetEnumerator();
            for (int i = 0; i <= index; ++i)
            {
                if (enumerator.MoveNext() == false)
                {
                    return null;
                }
            }
            return enumerator.Current.Value;
        }

        public static void setSimpleAccountList(JToken jt)
        {
            if (jt == null)
            {
                return;
            }

            // The whole token is converted to a list first, then each item goes through the
            // single-record merge.
            List<DC_SIMPLE_ACCOUNT> list = jt.ToObject<List<DC_SIMPLE_ACCOUNT>>();
            list.ForEach(x => setSimpleAccount(x));
        }

        public static void setSimpleAccount(JToken jt)
        {
            if (jt == null)
            {
                return;
            }

            // A null token is ignored; anything else is converted and merged like a record object.
            setSimpleAccount(jt.ToObject<DC_SIMPLE_ACCOUNT>());
        }

        public static void setSimpleAccount(DC_SIMPLE_ACCOUNT simpleAccount)
        {
            if (simpleAccount == null)
            {
                return;
            }

            // The owner_uid lookup decides between storing the new object and copying its fields
            // into the cached one.
            DC_SIMPLE_ACCOUNT item = getSimpleAccount(simpleAccount.owner_uid);

            if (item == null)
            {
                dataDic[simpleAccount.owner_uid] = simpleAccount;
            }
            else
            {
                // Copying fields keeps the cached instance, so references already held elsewhere
                // stay valid and see the update.
                item.name = simpleAccount.name;
                item.profile = simpleAccount.profile;
                item.info = simpleAccount.info;
                item.score = simpleAccount.score;
                item.tcl = simpleAccount.tcl;
                item.tss = simpleAccount.tss;
                item.info = simpleAccount.info;
                item.cbt_pow = simpleAccount.cbt_pow;
                item.utime = simpleAccount.utime;
            }
        }

        public static bool isExist(long auid)
        {
            return dataDic.ContainsKey(auid);
        }

        // SimpleAccount Load Manager //

        private static SimpleAccountLoadManager simpleAccountLoadManager = new SimpleAccountLoadManager();
        /// <summary>
        /// The callback runs once every missing uid in the list has been loaded, or at once when
        /// none are missing.
        /// </summary>
        public static void requestSimpleAccountInfoIfNeeded(List<long> auidList, System.Action callback = null)
        {
            simpleAccountLoadManager.requestSimpleAccountInfoIfNeeded(auidList, callback);
        }

        // KakaoFriendManager //

        private static KakaoFriendManager _kakaoFriendManager = new KakaoFriendManager();
        /// <summary>
        /// This is the single shared instance. Its sub-managers subscribe to events in their
        /// constructors, so each further instance would add another set of handlers.
        /// </summary>
        public static KakaoFriendManager kakaoFriendManager
        {
            get { return _kakaoFriendManager; }
        }
    }
}
