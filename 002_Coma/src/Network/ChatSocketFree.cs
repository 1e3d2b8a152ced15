/*
 * Implements IChatSocket with no behaviour: every call does nothing, and ReceiveChatData yields
 * once and then ends, so callers can run without any chat connection.
 */
using UnityEngine;
using System.Collections;

namespace Coma.Network {
    public class ChatSocketFree : IChatSocket {
        #region interface methods
        public void Initialize() { }
        public void Destroy() { }
        public void Connect(string ip, int port) { }
        public void JoinChatChannel(string channel) { }
        public void LeaveChannel(string channel) { }
        public void SendChat(string channel, string from, string chat) { }
        public IEnumerator ReceiveChatData() { yield return 0; }
        public void KeepAlive() { }
        #endregion
    }
}
