/*
 * Holds the Kakao friend lists and invitation state behind the shared KakaoFriendManager.
 * RegisteredFriendManager pages through Kakao friends who also play the game: it asks the SDK for
 * a page, asks the game server for each friend's game data, and only then appends the page and
 * raises an update event. UnregisteredFriendManager pages through invitable friends, sends
 * invitation messages, and remembers each friend's outcome so a later tap replays the stored
 * result instead of resending. Both show a waiting indicator while an SDK call is pending and
 * reset through clear(). Replies arrive as events subscribed in their constructors.
 */
using System.Collections.Generic;
using Coma.Network;
using Newtonsoft.Json.Linq;
using Coma.OutGame.Event;
using Coma.OutGame.UILogicEvent;

namespace Coma.OutGame.Friend
{
    /// <summary>
    /// Pairs an SDK friend with game server data. gameServerFriendData stays null until the server
    /// reply for its page is applied, and also when that reply has no entry for the friend.
    /// </summary>
    public class KakaoFriendData
    {
        public KakaoFriend kakaoFriend;
        public GameServerFriendData gameServerFriendData;

        public KakaoFriendData(KakaoFriend kakaoFriend)
        {
            this.kakaoFriend = kakaoFriend;
        }
    }

    /// <summary>
    /// The server's per-friend JSON is converted into this class by ToObject, so its field names
    /// are matched to the JSON keys.
    /// </summary>
    public class GameServerFriendData
    {
        public string nickname;
        public int lv;
        public System.DateTime lastlogin;
        public int sgid;
        public string fdpoint;
        public string fdpointdate;
    }

    public class KakaoFriendManager
    {
        private RegisteredFriendManager _registeredFriendManager;
        private UnregisteredFriendManager _unregisteredFriendManager;

        public KakaoFriendManager()
        {
            _registeredFriendManager = new RegisteredFriendManager();
            _unregisteredFriendManager = new UnregisteredFriendManager();
        }
        
        /// <summary>
        /// Kakao features are on only when the app channel is "kakao" and the player logged in with
        /// Kakao; otherwise Friend hides the Kakao tabs.
        /// </summary>
        public bool isEnabled()
        {
            return (AppInfo.GetChannelID().Equals("kakao") && 
                    PublisherSDK.Instance.LoginType == "kakao");
        }

        public RegisteredFriendManager registeredFriendManager
        {
            get { return _registeredFriendManager; }
        }

        public UnregisteredFriendManager unregisteredFriendManager
        {
            get { return _unregisteredFriendManager; }
        }

        #region 친구초대

        /// <summary>
        /// Count of sent invitations; it is set only by setMyInvitationInfo.
        /// </summary>
        public int finvitationcnt { get; private set; }

        /// <summary>
        /// Maps reward ids, stored as string keys, to a value; a key that is present means that
        /// reward was claimed.
        /// </summary>
        private JObject finvitationreward;

        public void setMyInvitationInfo(JToken jt)
        {
            // The count is parsed from text and the reward value is reparsed as a JSON object, so
            // both keys must be present in the token.
            finvitationcnt    = int.Parse(jt["finvitationcnt"      ].ToString());
            finvitationreward = JObject.Parse(jt["finvitationreward"].ToString());

            EventManager.Send(new KakaoFriend_UpdateFriendInvitationRewardList());
        }

        /// <summary>
        /// Returns false before any invitation info has arrived and for ids with no entry; the
        /// value stored under the id is not inspected.
        /// </summary>
        public bool isRewardReceived(int id)
        {
            if (finvitationreward == null)
            {
                return false;
            }

            if (finvitationreward[id.ToString()] == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Records a claim locally with the server's current UTC time, so isRewardReceived turns
        /// true without waiting for new info. An id that is already present keeps its original
        /// value. setMyInvitationInfo has to run first.
        /// </summary>
        public void rewardReceived(int id)
        {
            if (finvitationreward[id.ToString()] == null)
            {
                finvitationreward[id.ToString()] = NetworkManager.Instance.ServerUtcNow;
            }
        }
        #endregion 친구초대
    }

    public class RegisteredFriendManager
    {
        /// <summary>
        /// dataList holds pages already merged with server data; tempDataList holds the page that
        /// is waiting for the server reply.
        /// </summary>
        private List<KakaoFriendData> dataList;
        private List<KakaoFriendData> tempDataList;

        public RegisteredFriendManager()
        {
            dataList = new List<KakaoFriendData>();
            tempDataList = new List<KakaoFriendData>();

            EventManager.Add<KakaoFriend_ResponseRegisteredFriends>(OnResponseRegisteredFriends);
        }

        private int _totalCount;
        public int totalCount
        {
            get { return _totalCount; }
        }

        #region 포인트
        
        /// <summary>
        /// Friend points taken from the last server reply; hasAccumulatedPoint is true only when
        /// this value is positive.
        /// </summary>
        private int _totfpoint;
        
        public bool hasAccumulatedPoint
        {
            get { return _totfpoint > 0; }
        }

        #endregion
        
        public int dataCount
        {
            get { return dataList.Count; }
        }

        public KakaoFriendData getDataAt(int index)
        {
            // Out-of-range indexes, including any index on an empty list, return null instead of
            // throwing.
            if (index < 0 || index > dataList.Count - 1)
            {
                return null;
            }

            return dataList[index];
        }

        /// <summary>
        /// Resets paging so the next requestNextData asks the SDK for the first page, because
        /// dataList is then empty. It also announces the empty list.
        /// </summary>
        public void clear()
        {
            dataList.Clear();
            tempDataList.Clear();

            hasNext = true;
            _totalCount = 0;

            dataChanged();
        }

        bool hasNext = true;
        /// <summary>
        /// Does nothing once a reply has reported no more pages. The SDK's first-page argument is
        /// true exactly when nothing has been loaded yet.
        /// </summary>
        public void requestNextData()
        {
            if (hasNext)
            {
                EventManager.Send(new SetWaiting(true));
                tempDataList.Clear();

                PublisherSDK.Instance.RequestRegisteredFriends(dataList.Count == 0, FriendGlobals.FETCH_SIZE);
            }
        }

        /// <summary>
        /// Replaces the server data of an entry already loaded; an invalid index or a null token is
        /// ignored.
        /// </summary>
        public void updateDataAt(int index, JToken jt)
        {
            setGameServerFriendData(getDataAt(index), jt);
        }

        private void setGameServerFriendData(KakaoFriendData data, JToken jt)
        {
            if (data == null)
            {
                return;
            }

            if (jt == null)
            {
                return;
            }

            data.gameServerFriendData = jt.ToObject<GameServerFriendData>();
        }

        void dataChanged()
        {
            EventManager.Send(new KakaoFriend_UpdateRegisteredFriends());
        }

        #region 포인트
        
        public void setTotfpoint(int value)
        {
            _totfpoint = value;
        }
        
        #endregion

        // Event Handler //

        void OnResponseRegisteredFriends(KakaoFriend_ResponseRegisteredFriends e)
        {
            EventManager.Send(new SetWaiting(false));

            // Paging state is copied from the reply before the empty check, and an empty page
            // forces hasNext off so requestNextData stops.
            this.hasNext = e.hasNext;
            _totalCount = e.totalCount;

            tempDataList.Clear();

            if (e.friends == null || e.friends.Count == 0)
            {
                hasNext = false;
                return;
            }

            List<long> auidList = new List<long>();
            foreach (KakaoFriend item in e.friends)
            {
                tempDataList.Add(new KakaoFriendData(item));
                auidList.Add(item.userId);
            }

            // The page stays in tempDataList until the server replies. Each friend's data is
            // looked up in the result under the decimal text of its userId, and totfpoint is read
            // from the same reply.
            FriendUILogic.Request_Kakaofriendinfo(auidList, (result) =>
            {
                setTotfpoint(int.Parse(result["totfpoint"].ToString()));
                foreach (KakaoFriendData item in tempDataList)
                {
                    setGameServerFriendData(item, result[item.kakaoFriend.userId.ToString()]);
                }

                // The page is appended only after its server data has been applied, so getDataAt
                // never returns an entry whose lookup has not yet been tried.
                dataList.AddRange(tempDataList);
                tempDataList.Clear();
                
                dataChanged();
            });
        }
    }

    public class UnregisteredFriendManager
    {
        private List<KakaoFriend> dataList;
        /// <summary>
        /// Holds the outcome of the last invitation per friend uuid: the SDK error code, or
        /// InvitationComplete on success.
        /// </summary>
        private Dictionary<string, int> invitedFriendDic;

        public UnregisteredFriendManager()
        {
            dataList = new List<KakaoFriend>();
            invitedFriendDic = new Dictionary<string, int>();

            EventManager.Add<KakaoFriend_ResponseInvitableFriends>(OnResponseInvitableFriends);
            EventManager.Add<KakaoFriend_ResponseSendInviteMessage>(OnResponseSendInviteMessage);
        }

        public int dataCount
        {
            get { return dataList.Count; }
        }

        public KakaoFriend getDataAt(int index)
        {
            if (index < 0 || index > dataList.Count - 1)
            {
                return null;
            }

            return dataList[index];
        }

        bool hasNext = true;

        /// <summary>
        /// Also forgets stored invitation outcomes and the daily limit flag, so after a clear,
        /// inviteFriend sends to any friend again.
        /// </summary>
        public void clear()
        {
            dataList.Clear();
            invitedFriendDic.Clear();

            hasNext = true;
            tempFriendUUID = null;
            _isOverInvitationCountAtDay = false;

            dataChanged();
        }

        /// <summary>
        /// Pages through invitable friends the same way as the registered list, but applies each
        /// reply directly without a server lookup.
        /// </summary>
        public void requestNextData()
        {
            if (hasNext)
            {
                EventManager.Send(new SetWaiting(true));
                PublisherSDK.Instance.RequestInvitableFriends(dataList.Count == 0, FriendGlobals.FETCH_SIZE);
            }
        }

        void dataChanged()
        {
            EventManager.Send(new KakaoFriend_UpdateUnregisteredFriends());
        }

        private bool _isOverInvitationCountAtDay;
        public bool isOverInvitationCountAtDay()
        {
            return _isOverInvitationCountAtDay;
        }

        /// <summary>
        /// Returns true for any recorded outcome, failures included, not only for successful
        /// invitations.
        /// </summary>
        public bool isInvitedFriend(string uuid)
        {
            return invitedFriendDic.ContainsKey(uuid);
        }

        private string tempFriendUUID;
        /// <summary>
        /// The checks run in order. A reached daily limit blocks every invitation, then a known
        /// uuid replays its stored outcome as a message, and only a new uuid reaches the SDK.
        /// </summary>
        public void inviteFriend(string friendUUID)
        {
            if (_isOverInvitationCountAtDay)
            {
                showKakaoError((int)KakaoErrorCode.OverDailyInvitationLimit);
                return;
            }
            else if (invitedFriendDic.ContainsKey(friendUUID))
            {
                showKakaoError(invitedFriendDic[friendUUID]);
                return;
            }
            EventManager.Send(new SetWaiting(true));

            // The reply handler files its outcome under this uuid, since it reads no uuid from the
            // reply event itself.
            tempFriendUUID = friendUUID;

            // The message text is the FINVITATION_POINT global value, truncated to an int and
            // turned into a string.
            string invitationMsg = ((int)Data.GlobalValueTable.Get((int)GlobalID.FINVITATION_POINT).valueNum).ToString();

            PublisherSDK.Instance.SendInviteMessage(friendUUID, invitationMsg);
        }

        void showKakaoError(int kakaoErrorCode)
        {
            // Codes defined in KakaoErrorCode get their own localized text under a key built from
            // the numeric code; any other code falls back to the Unknown text with the code
            // formatted in.
            if (System.Enum.IsDefined(typeof(KakaoErrorCode), kakaoErrorCode))
            {
                SceneBase.ShowMessage(Localization.Get(string.Format("Error.Kakao.{0}", kakaoErrorCode)), MessageBox.Type.OK, null);
            }
            else
            {
                SceneBase.ShowMessage(Localization.Format("Error.Kakao.Unknown", kakaoErrorCode), MessageBox.Type.OK, null);
            }
        }

        // Event Handler //

        void OnResponseInvitableFriends(KakaoFriend_ResponseInvitableFriends e)
        {
            EventManager.Send(new SetWaiting(false));

            this.hasNext = e.hasNext;

            // An empty page forces hasNext off so requestNextData stops; otherwise the page is
            // appended and announced.
            if (e.friends == null || e.friends.Count == 0)
            {
                hasNext = false;
                return;
            }

            dataList.AddRange(e.friends);

            dataChanged();
        }

        void OnResponseSendInviteMessage(KakaoFriend_ResponseSendInviteMessage e)
        {
            EventManager.Send(new SetWaiting(false));

            // A daily limit failure sets the flag and shows the message, then returns before
            // recording an outcome or raising an update.
            if (e.result == false && e.errorCode == (int)KakaoErrorCode.OverDailyInvitationLimit)
            {
                _isOverInvitationCountAtDay = true;

                showKakaoError((int)KakaoErrorCode.OverDailyInvitationLimit);
                return;
            }

            // The outcome is stored under the pending uuid, so later taps on that friend replay it
            // instead of sending again.
            if (string.IsNullOrEmpty(tempFriendUUID) == false)
            {
                int errorCode;
                if (e.result)   // 성공이면 -531 [ 완료 버튼 ]
                {
                    errorCode = (int)KakaoErrorCode.InvitationComplete;
                }
                else            // 실패면 에러 코드 [ 초대 버튼 ]
                {
                    errorCode = e.errorCode;
                }
                invitedFriendDic[tempFriendUUID] = errorCode;
            }

            tempFriendUUID = null;

            dataChanged();

            // Success refreshes the invitation info from the server; failure shows the message
            // that matches the error code.
            if (e.result)   // 친구 초대 정보 업데이트
            {
                FriendUILogic.Request_KakaofriendInvitation();
            }
            else            // 상황 별도움말 보여주기
            {
                showKakaoError(e.errorCode);
            }
        }
    }
}
