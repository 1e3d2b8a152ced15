/*
 * Wraps each guild network request so that the server reply is written into
 * DataManager.Instance.guild, and then runs an optional callback. Several requests chain a second
 * request on success: a fresh GuildInfo fetch goes through the two Request_GuildInfo overloads,
 * which first store the reply's "sa" member accounts in FriendGlobals. Requests given
 * processOnFail as their failure handler share one recovery path for some guild errors. That path
 * closes the guild popups and reloads account guild info.
 */
using CommonDataClass;
using System;
using System.Collections.Generic;
using Coma.Data;
using Coma.Network;
using Coma.OutGame.Friend;
using Newtonsoft.Json.Linq;

namespace Coma.OutGame.Guild
{
    using Action = System.Action;
    public class GuildUILogic
    {
        //
        // Static Methods
        //

        //
        // ACCOUNT > GUILD

        public static void Request_AccountGuildInfoForLobby(Action callback = null)
        {
            // Guild state is cleared before the request goes out, so until the reply arrives the
            // guild data is empty.
            DataManager.Instance.guild.reset();
            Action<JObject> onSuccess = delegate(JObject result)
            {
                DataManager.Instance.guild.setAccountGuild(result["accguildinfo"]);
                // Only the guild key is stored here, and no guild details are fetched. A guilduid
                // of 0 or below leaves the state as reset.
                if (DataManager.Instance.guild.accountGuild.guilduid > 0L)
                {
                    DataManager.Instance.guild.setGuildKey(DataManager.Instance.guild.accountGuild.guilduid);
                }

                if (callback != null)
                {
                    callback();
                }
            };
            NetworkManager.Instance.Request(CMMCMsgType.AccountGuildInfo, onSuccess, null);
        }

        public static void Request_AccountGuildInfo(Action callback = null)
        {
            // This is the full load. Guild data stays reset until the reply arrives, or until the
            // follow-up GuildInfo reply arrives for an account that is in a guild.
            DataManager.Instance.guild.reset();
            Action<JObject> onSuccess = delegate(JObject result)
            {
                DataManager.Instance.guild.setAccountGuild(result["accguildinfo"]);
                // With a positive guilduid, the callback waits for the nested GuildInfo fetch by
                // id. Otherwise the account's own join requests are stored and a recommendation
                // request is started.
                if (DataManager.Instance.guild.accountGuild.guilduid > 0L)
                {
                    Request_GuildInfo(DataManager.Instance.guild.accountGuild.guilduid, delegate(JObject jo)
                    {
                        DataManager.Instance.guild.setGuildData(jo);
                        if (callback != null)
                        {
                            callback();
                        }
                    });
                }
                else
                {
                    DataManager.Instance.guild.setMyJoinReqList(result["joinreqlist"]);
                    Request_GuildRecommend();
                    // The callback runs right after Request_GuildRecommend is sent and does not
                    // wait for its reply. The recommended list reaches the UI through an event
                    // instead.
                    if (callback != null)
                    {
                        callback();
                    }
                }
            };
            NetworkManager.Instance.Request(CMMCMsgType.AccountGuildInfo, onSuccess, null);
        }

        private static void _Request_AccountGuildInfo(Action callback = null)
        {
            Action<JObject> onSuccess = delegate(JObject result)
            {
                if (callback != null)
                {
                    callback();
                }
            };
            NetworkManager.Instance.Request(CMMCMsgType.AccountGuildInfo, onSuccess, null);
        }

        public static void Request_GuildCreate(string guildName, string guildIntroduction, Action callback = null)
        {
            Action<JObject> onSuccess = delegate(JObject result)
            {
                // After a successful create, the new guild is looked up by the same name that was
                // sent, because the create reply itself is not read. The callback fires only once
                // that lookup has stored the guild data.
                GuildUILogic.Request_GuildInfo(guildName, delegate(JObject jo)
                {
                    DataManager.Instance.guild.setGuildData(jo);
                    if (callback != null)
                    {
                        callback();
                    }
                });
            };
            // The name and introduction travel base64-encoded. The same encoding is used for names
            // in Request_GuildInfo and Request_GuildNameIsExists.
            NetworkManager.Instance.Request(CMMCMsgType.GuildCreate, onSuccess, new Action(GuildUILogic.processOnFail), new object[]
            {
                Crypto.base64Encode(guildName),
                Crypto.base64Encode(guildIntroduction)
            });
        }

        //
        // GUILD

        public static void Request_GuildInfo(long guildID, Action<JObject> callback = null)
        {
            Action<JObject> onSuccess = delegate(JObject result)
            {
                // The member account summaries are stored before the callback runs. The popups'
                // name and portrait lookups through FriendGlobals depend on that data.
                FriendGlobals.setSimpleAccountList(result["sa"]);
                if (callback != null)
                {
                    callback(result);
                }
            };
            // This overload sends the id with the tag "2". The name overload sends the encoded
            // name with "1".
            NetworkManager.Instance.Request(CMMCMsgType.GuildInfo, onSuccess, null, new object[]
            {
                guildID,
                "2"
            });
        }

        public static void Request_GuildInfo(string guildName, Action<JObject> callback = null)
        {
            Action<JObject> onSuccess = delegate(JObject result)
            {
                FriendGlobals.setSimpleAccountList(result["sa"]);
                if (callback != null)
                {
                    callback(result);
                }
            };
            NetworkManager.Instance.Request(CMMCMsgType.GuildInfo, onSuccess, null, new object[]
            {
                Crypto.base64Encode(guildName),
                "1"
            });
        }

        public static void Request_GuildQuit(long guildKey, Action callback = null)
        {
            Action<JObject> onSuccess = delegate(JObject result)
            {
                // On a successful quit, local guild state is dropped and recommendations are
                // requested again. The callback does not wait for the recommendation reply.
                DataManager.Instance.guild.reset();
                Request_GuildRecommend();
                if (callback != null)
                {
                    callback();
                }
            };
            NetworkManager.Instance.Request(CMMCMsgType.GuildQuit, onSuccess, new Action(GuildUILogic.processOnFail), new object[]
            {
                guildKey
            });
        }

        public static void Request_GuildJoin(long guildKey, Action callback = null)
        {
            Action<JObject> onSuccess = delegate(JObject result)
            {
                // When msg_type equals "ResultGuildJoinWaiting", only the account's join request
                // list from "accountjoinreqlist" is replaced. Any other msg_type leads to a
                // GuildInfo fetch by the same key, and that reply replaces the guild data.
                if (string.Equals(result["msg_type"].ToString(), "ResultGuildJoinWaiting"))
                {
                    DataManager.Instance.guild.setMyJoinReqList(result["accountjoinreqlist"]);
                    if (callback != null)
                    {
                        callback();
                    }
                }
                else
                {
                    GuildUILogic.Request_GuildInfo(guildKey, delegate(JObject jo)
                    {
                        DataManager.Instance.guild.setGuildData(jo);
                        if (callback != null)
                        {
                            callback();
                        }
                    });
                }
            };
            NetworkManager.Instance.Request(CMMCMsgType.GuildJoin, onSuccess, new Action(GuildUILogic.processOnFail), new object[]
            {
                guildKey
            });
        }

        public static void Request_GuildPropertyChange(string guildName, string guildIntroduction, GuildJoinPermit guildJoinPermit, string guildComment, Action callback = null)
        {
            Action<JObject> onSuccess = delegate(JObject result)
            {
                // Only the guildinfo part of the reply is applied, so the member list is left as
                // it is.
                DataManager.Instance.guild.setGuildInfo(result["guildinfo"]);
                if (callback != null)
                {
                    callback();
                }
            };
            // Text fields are base64-encoded, and the permit enum is sent as its int value.
            NetworkManager.Instance.Request(CMMCMsgType.GuildPropertyChange, onSuccess, null, new object[]
            {
                Crypto.base64Encode(guildName),
                Crypto.base64Encode(guildIntroduction),
                0,
                (int)guildJoinPermit,
                Crypto.base64Encode(guildComment)
            });
        }

        public static void Request_GuildJoinWaitingCancel(long guildKey, Action callback = null)
        {
            Action<JObject> onSuccess = delegate(JObject result)
            {
                // The request is removed locally only after the server confirms the cancel.
                DataManager.Instance.guild.removeMyJoinReqList(guildKey);
                if (callback != null)
                {
                    callback();
                }
            };
            NetworkManager.Instance.Request(CMMCMsgType.GuildJoinWaitingCancel, onSuccess, new Action(GuildUILogic.processOnFail), new object[]
            {
                guildKey
            });
        }

        public static void Request_GuildJoinPermit(long userAUID, bool accept, Action callback = null)
        {
            Action<JObject> onSuccess = delegate(JObject result)
            {
                if (accept)
                {
                    // Accepting reloads the whole guild by the current guild key so the new member
                    // shows up. Rejecting only removes the applicant from the local request list.
                    GuildUILogic.Request_GuildInfo(DataManager.Instance.guild.guild.key, delegate(JObject jo)
                    {
                        DataManager.Instance.guild.setGuildData(jo);
                        if (callback != null)
                        {
                            callback();
                        }
                    });
                }
                else
                {
                    DataManager.Instance.guild.removeJoinReqList(userAUID);
                    if (callback != null)
                    {
                        callback();
                    }
                }
            };
            // accept is sent as 1 and reject as 2.
            NetworkManager.Instance.Request(CMMCMsgType.GuildJoinPermit, onSuccess, null, new object[]
            {
                userAUID,
                (!accept) ? 2 : 1
            });
        }

        public static void Request_GuildForceQuit(long userAUID, Action callback = null)
        {
            Action<JObject> onSuccess = delegate(JObject result)
            {
                // The member is removed locally only after the server reply.
                DataManager.Instance.guild.removeMember(userAUID);
                if (callback != null)
                {
                    callback();
                }
            };

            NetworkManager.Instance.Request(CMMCMsgType.GuildForceQuit, onSuccess, null, new object[]
            {
                userAUID
            });
        }

        public static void Request_GuildNameIsExists(string guildName, Action callback = null)
        {
            Action<JObject> onSuccess = delegate(JObject result)
            {
                // The success path always shows the "can use this name" message. No other outcome
                // is handled here.
                SceneBase.ShowMessage(Localization.Get("UI.Guild.Create.CanToUseGuildName"), MessageBox.Type.OK, null);
                if (callback != null)
                {
                    callback();
                }
            };
            NetworkManager.Instance.Request(CMMCMsgType.GuildNameIsExists, onSuccess, null, new object[]
            {
                Crypto.base64Encode(guildName)
            });
        }

        public static void Request_GuildLogInfo(Action<JObject> callback = null)
        {
            Action<JObject> onSuccess = delegate(JObject result)
            {
                if (callback != null)
                {
                    // The raw reply is handed to the caller, and no guild state is stored.
                    callback(result);
                }
            };
            NetworkManager.Instance.Request(CMMCMsgType.GuildLogInfo, onSuccess, null);
        }

        public static void Request_GuildRecommend(Action callback = null)
        {
            Action<JObject> onSuccess = delegate(JObject result)
            {
                // The recommendation list is not stored in DataManager. It is converted to
                // DC_GUILD objects and broadcast as an event.
                EventManager.Send(new UILogicEvent.Guild_SetRecommendedGuild(result["guildrecommend"].ToObject<List<DC_GUILD>>()), false);
                if (callback != null)
                {
                    callback();
                }
            };
            NetworkManager.Instance.Request(CMMCMsgType.GuildRecommend, onSuccess, null);
        }

        public static void Request_GuildDelegation(long memberAUID, GuildMemberLevel guildMemberLevel, Action callback = null)
        {
            Action<JObject> onSuccess = delegate(JObject result)
            {
                // For a Master delegation, the new master's auid is read from the reply's
                // delegation_auid. For other levels, both the auid and the new level come from the
                // reply, not from the arguments. long.Parse and int.Parse throw if those fields
                // are missing or not numeric.
                if (guildMemberLevel == GuildMemberLevel.Master)
                {
                    DataManager.Instance.guild.changeGuildMaster(long.Parse(result["delegation_auid"].ToString()));
                }
                else
                {
                    DataManager.Instance.guild.setMemberGuildLevel(long.Parse(result["delegation_auid"].ToString()), (GuildMemberLevel)int.Parse(result["delegation_power"].ToString()));
                }

                if (callback != null)
                {
                    callback();
                }
            };
            NetworkManager.Instance.Request(CMMCMsgType.GuildDelegation, onSuccess, null, new object[]
            {
                memberAUID,
                (int)guildMemberLevel
            });
        }

        //
        // CONTRIBUTE

        public static void Request_GuildContribute(List<long> itemUIDList, Action callback = null)
        {
            Action<JObject> onSuccess = delegate(JObject result)
            {
                // Both the guild summary and the contributing member's record are refreshed from
                // the one reply.
                DataManager.Instance.guild.setGuildInfo(result["dc_guild"]);
                DataManager.Instance.guild.setMember(result["dc_guild_member"]);
                if (callback != null)
                {
                    callback();
                }
            };
            // The item UID list is serialized as JSON array text and then base64-encoded. For
            // example, the UIDs 5 and 9 become an array holding 5 and 9.
            NetworkManager.Instance.Request(CMMCMsgType.GuildContribute, onSuccess, new Action(GuildUILogic.processOnFail), new object[]
            {
                Crypto.base64Encode(JArray.FromObject(itemUIDList).ToString())
            });
        }


        //
        // FAIL

        private static void processOnFail()
        {
            // The error code is read from NetworkManager's last error text and converted to
            // ErrorType.
            ErrorType errorType = NetworkManager.Instance.lastError["err_type"].ToString().ToEnum<ErrorType>();
            switch (errorType)
            {
                // For these three errors, every listener of Guild_CloseAllPopUp closes, which
                // includes PopUpGuildInfo and PopUpGuildTextEdit. Guild state is then reloaded
                // from scratch. Any other error type does nothing here.
                case ErrorType.Guild_Not_Exists:
                case ErrorType.Guild_YouAlreadyJoined:
                case ErrorType.Guild_JoinPermit_NotExistsUser:
                    EventManager.Send(default(UILogicEvent.Guild_CloseAllPopUp), false);
                    GuildUILogic.Request_AccountGuildInfo();
                    break;
            }
        }
    }
}
