/*
 * Runs one round of opponent matching with the server. startMatching clears earlier targets and
 * opponent info, then sends the first request; tryMatchingAgain sends another with a higher try
 * count. setMatchingTargetList takes the result and caches each target's simple account. It then
 * either stops matching and requests details for the first target, or reports that there was no
 * target. The _isInMatching flag gates each step, so results that arrive after stopMatching are
 * ignored.
 */
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using CommonDataClass;
using Coma.Network;
using Coma.OutGame.UILogicEvent;

namespace Coma.Data.OAD
{
    public class MatchingManager
    {
        /// <summary>
        /// Reset to 0 by startMatching and pre-incremented on each request, so the first request
        /// sends 1.
        /// </summary>
        private int matchingTryCount;
        private bool _isInMatching;
        private bool useCash;

        public bool isInMatching
        {
            get { return _isInMatching; }
        }

        List<RequestMatchingInfo> _matchingTargetList;

        public int matchingTargetCount
        {
            get
            {
                if (_matchingTargetList == null)
                    return 0;

                return _matchingTargetList.Count;
            }
        }

        public RequestMatchingInfo getMatchingTargetInfo(int index)
        {
            if (index < 0 || index >= matchingTargetCount)
                return null;

            return _matchingTargetList[index];
        }

        /// <summary>
        /// Returns the first target whose owner_uid equals auid, or null.
        /// </summary>
        public RequestMatchingInfo findMatchingTargetInfo(long auid)
        {
            if (matchingTargetCount == 0)
                return null;

            return _matchingTargetList.Find((x) => { return x.dc_simple_account.owner_uid == auid; });
        }
        
        public void setMatchingTargetList(JObject result)
        {
            // Results that arrive while not matching are ignored.
            if (!_isInMatching)
                return;

            if (result["RequestMatchingInfo"] != null)
            {
                // The list is replaced only when the key is present; startMatching has already
                // cleared it to null.
                _matchingTargetList = result["RequestMatchingInfo"].ToObject<List<RequestMatchingInfo>>();

                if (_matchingTargetList != null && _matchingTargetList.Count > 0)
                {
                    _matchingTargetList.ForEach(
                        (x) => {
                            Coma.OutGame.Friend.FriendGlobals.setSimpleAccount(x.dc_simple_account);
                        });
                }
            }

            // Only the first target is used. Matching stops before the detail request, so later
            // results are ignored.
            if (matchingTargetCount > 0)
            {
                stopMatching();

                var target = getMatchingTargetInfo(0);
                if (target == null)
                {
                    EventManager.Send(new OAD_MatchingResultError()); // 리스트는 받았지만 매칭상태에서 리셋되기 위해...
                    return;
                }

                long uid = target.dc_simple_account.owner_uid;
                
                NetworkManager.Instance.oad.Request_OadRequestMatchingDetail(uid, () =>
                {
                    // 상대정보를 성공적으로 받았으므로 상대정보화면까지 진입하라고 이벤트를 날림
                    EventManager.Send(new OAD_MatchingResultReceived());
                });
            }
            else // 매칭에 실패함
            {
                // 대체할 타겟이 없다고 알림 -> 다시 시도하거나 무료매칭권이 있을 경우 그거사용 문구 출력
                EventManager.Send(new OAD_MatchingResultReceivedNoTarget());
            }
        }

        public void startMatching(bool useCash)
        {
            if (_isInMatching)
                return;

            _isInMatching = true;
            this.useCash = useCash;
            _matchingTargetList = null;

            matchingTryCount = 0;

            DataManager.Instance.oad.opponentInfo.clear();

            _tryMatching();
        }

        public void tryMatchingAgain()
        {
            if (!_isInMatching)
                return;

            _tryMatching();
        }
        
        private void _tryMatching()
        {
            int mode = 1; // 1:일반매치기본값, 8:타겟선택매치
            // No completion callback is passed; the result comes back through
            // setMatchingTargetList.
            NetworkManager.Instance.oad.Request_OadMatchingRequest(
                DataManager.Instance.oad.myInfo.getCurrentBattleKey(), 
                mode, 
                ++matchingTryCount, 
                useCash, 
                null);
        }

        public void stopMatching()
        {
            if (!_isInMatching)
                return;
            
            _isInMatching = false;
            useCash = false;
        }

        /// <summary>
        /// Acts only after matching has stopped, and only on the first target.
        /// </summary>
        public void unlockMatchingTargetUser()
        {
            if (_isInMatching)
                return;

            var target = getMatchingTargetInfo(0);
            if (target == null)
                return;

            NetworkManager.Instance.oad.Request_OadUnLocked(target.dc_simple_account.owner_uid, null);
        }
    }
}
