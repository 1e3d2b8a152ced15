using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Coma.OutGame.Event;

namespace Coma.Network {
    /// <summary>
    /// The chat server connection: plain TCP, one JSON object a line (UTF-8) whose msg_type is a ChatMsgType number;
    /// an empty line keeps the connection alive. ReqJoinChannel {channel, join} joins or leaves a channel and is
    /// answered ResultReqJoinChannel {channel, join, saved_chat: on joining, the channel's recent lines, each the JSON
    /// text of {from, contents, datetime}}; a ChatMsg {channel, from, contents} comes back to every member of the
    /// channel as {channel, from, to, contents}; Notice {text, type} and GlobalMessage {what, how, when, type, who,
    /// where} come to every connection. ReceiveChatData hands what came on as those events, and ChatConnect when the
    /// connection is made or lost; every keepAliveSeconds it keeps the connection alive, connecting again once lost.
    /// </summary>
    public class ChatSocket : IChatSocket {
        const float keepAliveSeconds = 10f;

        string ip;
        int port;
        Socket socket;
        bool connected;
        List<byte> received = new List<byte>();

        #region interface methods
        public void Initialize() {
            Destroy();
        }

        public void Destroy() {
            if( socket != null ) {
                socket.Close();
            }
            socket = null;
            received.Clear();
        }

        public void Connect( string ip, int port ) {
            this.ip = ip;
            this.port = port;

            Destroy();
            try {
                socket = new Socket( AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp );
                socket.Connect( ip, port );
            }
            catch( SocketException e ) {
                Debug.LogWarning( string.Format( "chat server {0}:{1}: {2}", ip, port, e.Message ) );
                Destroy();
            }
        }

        public void JoinChatChannel( string channel ) {
            Send( new JObject { [ "msg_type" ] = (int)ChatMsgType.ReqJoinChannel, [ "channel" ] = channel, [ "join" ] = true } );
        }

        public void LeaveChannel( string channel ) {
            Send( new JObject { [ "msg_type" ] = (int)ChatMsgType.ReqJoinChannel, [ "channel" ] = channel, [ "join" ] = false } );
        }

        public void SendChat( string channel, string from, string chat ) {
            Send( new JObject { [ "msg_type" ] = (int)ChatMsgType.ChatMsg, [ "channel" ] = channel, [ "from" ] = from, [ "contents" ] = chat } );
        }

        public IEnumerator ReceiveChatData() {
            float keepAliveTime = Time.time + keepAliveSeconds;
            while( true ) {
                if( Time.time >= keepAliveTime ) {
                    keepAliveTime = Time.time + keepAliveSeconds;
                    KeepAlive();
                }

                Receive();

                if( connected != ( socket != null ) ) {
                    connected = socket != null;
                    EventManager.Send( new ChatConnect( connected ) );
                }

                int end;
                while( ( end = received.IndexOf( (byte)'\n' ) ) >= 0 ) {
                    string line = Encoding.UTF8.GetString( received.GetRange( 0, end ).ToArray() );
                    received.RemoveRange( 0, end + 1 );
                    if( line.Trim().Length > 0 ) {
                        Dispatch( JObject.Parse( line ) );
                    }
                }

                yield return null;
            }
        }

        public void KeepAlive() {
            if( socket != null ) {
                Send( null );
            }
            else if( ip != null ) {
                Connect( ip, port );
            }
        }
        #endregion

        /// <summary>
        /// Null sends the empty line that keeps the connection alive. Nothing goes out while there is no connection; a
        /// failed send loses it.
        /// </summary>
        void Send( JObject data ) {
            if( socket == null ) {
                return;
            }
            try {
                socket.Send( Encoding.UTF8.GetBytes( ( data == null ? string.Empty : data.ToString( Formatting.None ) ) + "\n" ) );
            }
            catch( SocketException ) {
                Destroy();
            }
        }

        void Receive() {
            if( socket == null ) {
                return;
            }
            try {
                if( !socket.Poll( 0, SelectMode.SelectRead ) ) {
                    return;
                }
                // Readable with nothing to read: the server closed the connection.
                if( socket.Available == 0 ) {
                    Destroy();
                    return;
                }
                byte[] buffer = new byte[ socket.Available ];
                int length = socket.Receive( buffer );
                for( int i = 0; i < length; ++i ) {
                    received.Add( buffer[ i ] );
                }
            }
            catch( SocketException ) {
                Destroy();
            }
        }

        void Dispatch( JObject data ) {
            string channel = (string)data[ "channel" ];
            switch( (ChatMsgType)(int)data[ "msg_type" ] ) {
                case ChatMsgType.ResultReqJoinChannel:
                    EventManager.Send( new JoinChannel( (bool)data[ "join" ], channel ) );
                    if( (bool)data[ "join" ] ) {
                        EventManager.Send( new SavedChat( channel, data[ "saved_chat" ].ToObject< List< string > >() ) );
                    }
                    break;
                case ChatMsgType.ChatMsg:
                    EventManager.Send( new OutGame.Event.Chat( channel, (string)data[ "from" ], (string)data[ "to" ], (string)data[ "contents" ] ) );
                    break;
                case ChatMsgType.Notice:
                    EventManager.Send( new Notice( (string)data[ "text" ], (int)data[ "type" ] ) );
                    break;
                case ChatMsgType.GlobalMessage:
                    EventManager.Send( new OutGame.Event.GlobalMessage( (string)data[ "what" ], (string)data[ "how" ], (string)data[ "when" ], (string)data[ "type" ], (string)data[ "who" ], (string)data[ "where" ] ) );
                    break;
            }
        }
    }
}
