/*
 * Declares, with no behaviour of its own, the properties and calls that an implementation must
 * supply. Results reach the game through the read-only properties or through the delegates passed
 * in: RequestServerList hands a JObject to its callback, and CheckUnconsumed gets an action to run
 * next.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Coma
{
    /// <summary>
    /// What the game asks of a publisher SDK (login, store, server address, event log, friends);
    /// PublisherSDK.Instance is the one chosen for the build's publisher.
    /// </summary>
    public interface IPublisherSDK
    {
        string SDKVersion { get; }
        string StoreName { get; }
        string LoginType { get; }
        string ChannelID { get; }
        string UserID { get; }
        bool Initialized { get; }
        /// <summary>
        /// Only this property and PatchDataRootURL can be set from outside; every other property is
        /// read-only.
        /// </summary>
        bool PushEnabled { get; set; }
        bool IsAvailableStoreDeveloperPage { get; }
        string GameServerAddress { get; }
        string PatchDataRootURL { get; set; }
        string DefaultLanguage { get; }
        string DefaultVoiceLanguage { get; }
        bool SkipStory { get; }

        void Init();
        void RequestServerList(Action<JObject> callback);
        void Login(bool autoLogin);
        void Logout(bool closeSession);
        void DeleteAccount();
        /// <summary>
        /// The continuation is a plain System.Action, so unlike RequestServerList's callback it
        /// receives no data.
        /// </summary>
        void CheckUnconsumed(System.Action next);
        void RequestGoodsList();
        void CashierDesk(string goodsID, string payID);
        void GameEventLog(string eventID);
        void UserSupport();
        void Community();
        void Quit();
        void SetLoginExInfo(JObject loginInfo);
        void OnFinishLogin();
        void RequestUserProfile();
        void RequestInvitableFriends(bool first, int limit);
        void RequestRegisteredFriends(bool first, int limit);
        void SendInviteMessage(string friendUuid, string templateId);
    }
}
