/*
 * Sends two character transcend requests through the shared NetworkManager singleton, and holds
 * one server entry that can pick a host at random. Each request object is turned into a JObject,
 * written as compact JSON, base64-encoded and passed as the only argument to Request, along with a
 * message type. The reply handler ignores the returned data and only invokes the optional
 * callback.
 */
using Coma.Data;
using Coma.Utility;
using CommonDataClass;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Coma.Network
{
    public class MasterInfo
    {
        // Methods
        public MasterInfo()
        {
        }

        public void Request_ReqTranscend(int masterID, int commonPartsCount, System.Action callback = null)
        {
            // NetworkManager stores the reply's master rows; callback runs only if one was given and takes no data.
            Action<JObject> onResult = delegate (JObject result) {
                if (callback != null)
                {
                    callback();
                }
            };
            TranscendReq transcendReq = new TranscendReq();
            transcendReq.sid = masterID;
            transcendReq.amount = commonPartsCount;
            Singleton<NetworkManager>.Instance.Request(CMMCMsgType.ReqTranscend, onResult, null, new object[] { Crypto.base64Encode(JsonUtil.ToJsonString(JsonUtil.ToJObject(transcendReq), Formatting.None)) });
        }

        /// <summary>
        /// Sends one entry for each of stat types 1 through 6, each carrying the matching transcend
        /// point count read from dcChar. The whole distribution goes in one request, so dcChar must
        /// not be null and its six point fields should hold the amounts to send.
        /// </summary>
        public void Request_TranscendStatDistribute(DC_CHAR dcChar, System.Action callback = null)
        {
            Action<JObject> onResult = delegate (JObject result) {
                if (callback != null)
                {
                    callback();
                }
            };
            TranscendStatUp transcendStatUp = new TranscendStatUp();
            transcendStatUp.sid = dcChar.sid;
            // The list is read from statInfoList right after construction, so TranscendStatUp must
            // create it. Otherwise this Add throws NullReferenceException.
            transcendStatUp.statInfoList.Add(new TranscendStatUp.StatInfo
            {
                stattype = 1,
                count = dcChar.tc_physical_pwr_point
            });
            transcendStatUp.statInfoList.Add(new TranscendStatUp.StatInfo
            {
                stattype = 2,
                count = dcChar.tc_physical_def_point
            });
            transcendStatUp.statInfoList.Add(new TranscendStatUp.StatInfo
            {
                stattype = 3,
                count = dcChar.tc_magical_pwr_point
            });
            transcendStatUp.statInfoList.Add(new TranscendStatUp.StatInfo
            {
                stattype = 4,
                count = dcChar.tc_magical_def_point
            });
            transcendStatUp.statInfoList.Add(new TranscendStatUp.StatInfo
            {
                stattype = 5,
                count = dcChar.tc_health_point
            });
            transcendStatUp.statInfoList.Add(new TranscendStatUp.StatInfo
            {
                stattype = 6,
                count = dcChar.tc_recovery_point
            });
            Singleton<NetworkManager>.Instance.Request(CMMCMsgType.TranscendStatDistribute, onResult, null, new object[] { Crypto.base64Encode(JsonUtil.ToJsonString(JsonUtil.ToJObject(transcendStatUp), Formatting.None)) });
        }
    }

    public class ServerInfo
    {
        // Methods
        public ServerInfo()
        {
        }

        public void Select()
        {
            // The integer overload of Random.Range excludes its upper bound, so with three
            // addresses the index is 0, 1 or 2. With an empty array the index is 0 and indexing
            // throws.
            this.selectedHost = this.addresses[UnityEngine.Random.Range(0, this.addresses.Length)];
        }

        // Fields
        public int group;
        public string name;
        public string[] addresses;
        public int status;
        public int congestion;
        public bool full;
        /// <summary>
        /// Stays null until Select has run.
        /// </summary>
        public string selectedHost;
    }
}
