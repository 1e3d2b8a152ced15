/*
 * Declares the chat socket contract and the numeric message types that chat traffic is tagged
 * with.
 */
namespace Coma.Network
{
    using System.Collections;

    interface IChatSocket
    {
        void Initialize();

        void Destroy();

        void Connect(string ip, int port);

        void JoinChatChannel(string channel);

        void LeaveChannel(string channel);

        void SendChat(string channel, string from, string chat);

        IEnumerator ReceiveChatData();

        void KeepAlive();
    }

    /// <summary>
    /// Values start at 1, so a default-initialized ChatMsgType (0) matches no named member.
    /// </summary>
    public enum ChatMsgType
    {
        ReqJoinChannel = 1,
        ResultReqJoinChannel = 2,
        ChatMsg = 3,
        Notice = 4,
        GlobalMessage = 5,
    }
}
