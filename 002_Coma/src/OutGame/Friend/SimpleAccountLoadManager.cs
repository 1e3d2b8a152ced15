/*
 * Loads missing simple account records into FriendGlobals in batches of at most 100 uids, with
 * only one server request in flight at a time. Each caller's list becomes a queue entry, entries
 * are served in order, and each caller's callback runs after all of its batches have completed.
 * The loading flag, together with the self-call made when each request completes, moves the work
 * through the queue.
 */
using System;
using System.Collections.Generic;

namespace Coma.OutGame.Friend
{
    using Action = System.Action;
    class SimpleAccountLoadManager
    {
        /// <summary>
        /// Owns the remaining uids of one request and its callback. fetchNextList removes what it
        /// returns, so the list only shrinks.
        /// </summary>
        private class FriendInvitationData
        {
            private const int MAX_REQUEST_COUNT = 100;
            private List<long> auidList;

            public Action callback;

            public FriendInvitationData(List<long> auidList, Action callback = null)
            {
                this.auidList = auidList;
                this.callback = callback;
            }

            public bool hasNext()
            {
                return auidList.Count > 0;
            }

            public List<long> fetchNextList()
            {
                if (hasNext() == false)
                {
                    return null;
                }

                // Example: 250 uids give batches of 100, 100 and 50; the next call then finds the
                // list empty and returns null.
                int count = Math.Min(MAX_REQUEST_COUNT, auidList.Count);
                List<long> result = auidList.GetRange(0, count);
                auidList.RemoveRange(0, count);
                return result;
            }
        }

        List<FriendInvitationData> friendInvitationDataList;
        bool loading;

        public SimpleAccountLoadManager()
        {
            friendInvitationDataList = new List<FriendInvitationData>();
        }

        public void requestSimpleAccountInfoIfNeeded(List<long> auidList, Action callback = null)
        {
            List<long> list = null;
            if (auidList != null && auidList.Count > 0)
            {
                // Keeps uids that are non-zero and not yet cached; duplicates are kept. FindAll
                // builds a new list, so batching never shrinks the caller's list.
                list = auidList.FindAll(
                    delegate(long x) { return x != 0 && !FriendGlobals.isExist(x); }
                );
            }

            // When nothing is missing, the callback runs synchronously and no request is sent.
            if (list == null || list.Count == 0)
            {
                if (callback != null)
                {
                    callback();
                }
                return;
            }

            friendInvitationDataList.Add(new FriendInvitationData(list, callback));
            _requestSimpleAccountInfoIfNeeded();
        }

        void _requestSimpleAccountInfoIfNeeded()
        {
            // A call made while a request is in flight leaves the new entry queued, and the
            // completion of the current request picks it up.
            if (loading)
            {
                return;
            }

            if (friendInvitationDataList.Count == 0)
            {
                return;
            }

            FriendInvitationData item = friendInvitationDataList[0];
            List<long> auidList = item.fetchNextList();
            if (auidList != null && auidList.Count > 0)
            {
                loading = true;
                // The completion clears loading and pumps again, which fetches the next batch of
                // the same entry or finishes that entry.
                FriendUILogic.Request_GetSimpleAccountInfo(
                    auidList.ToArray(),
                    () =>
                    {
                        loading = false;
                        _requestSimpleAccountInfoIfNeeded();
                    }
                );
            }
            else
            {
                // An exhausted entry is removed from the queue before its callback runs, then the
                // pump moves on to the next entry.
                friendInvitationDataList.RemoveAt(0);
                if (item.callback != null) item.callback();
                _requestSimpleAccountInfoIfNeeded();
            }
        }
    }
}
