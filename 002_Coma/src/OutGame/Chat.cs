/*
 * Slide-in chat panel with a general tab and a guild tab over NetworkManager chat channels.
 * Opening the panel checks guild membership and joins the fixed general channel, plus a guild
 * channel named by the guild key; the first open waits for a guild info request before doing this.
 * JoinChannel events record the actual channel names, which sends and leaves then use. Live and
 * saved messages arrive as events and become color-formatted ChatData entries, capped at
 * maxChatLines. These entries are rendered into one label filtered by the selected tab, and system
 * lines show in both tabs. Sending is rate-limited by chatDelay and passes the text through the
 * slang filter table.
 */
using System;
using System.Collections.Generic;
using Coma.Data;
using Coma.Network;
using Coma.OutGame.Event;
using Coma.OutGame.Guild;
using Coma.Utility;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Coma.OutGame {
	using Action = System.Action;
	public class Chat : MonoBehaviour {
        [Serializable]
        public struct Attribute {
            /// <summary>
            /// Minimum seconds between sends, compared against Time.time in SendChat.
            /// </summary>
            public float chatDelay;
        }

        enum TabType {
            None,

            General,
            Guild,
        }

        enum ChatType {
            None,
            System,

            General,
            Guild,
        }

        public Attribute attribute;

        TweenPosition tween;

        UIInput TextInput;
        UIToggle Button_General;
        UIToggle Button_Guild;
        UILabel TextArea;

        bool _opened = false;
        public bool opened {
            get {
                return _opened;
            }
        }

        float lastSendTime = 0;

        class ChatGlobals {
            /// <summary>
            /// Colors are 24-bit RGB values, written as six hex digits inside NGUI color tags by
            /// ChatData.
            /// </summary>
            public static uint colorGeneralName = 0xffffff; // 일반채팅 채팅 닉네임
            public static uint colorGeneralText = 0xffffff; // 일반채팅 채팅 내용
            public static uint colorGuildName   = 0x3DFF92; // 길드 채팅 닉네임
            public static uint colorGuildText   = 0x3DFF92; // 길드 채팅 내용
            public static uint colorSystemName  = 0xFF0000; // 시스템 메세지 채팅 닉네임
            public static uint colorSystemText  = 0xFF0000; // 시스템 메세지 채팅 내용

            /// <summary>
            /// updateChat drops the oldest entries beyond this count.
            /// </summary>
            public static int maxChatLines      = 100;       // 최대 보관 채팅 갯수
        }

        class ChatData {
            public ChatType chatType;

            string formattedString;

            public ChatData( ChatType chatType, string name, string text ) {
                this.chatType = chatType;

                uint color_name, color_text;

                // For System lines, the given name is replaced with a localized label, and their
                // text is not escaped, so it keeps any markup. Text of every other type is escaped
                // with NGUIText.EscapeSymbols before formatting.
                switch( chatType ) {
                    case ChatType.General:  color_name = ChatGlobals.colorGeneralName; color_text = ChatGlobals.colorGeneralText; break;
                    case ChatType.Guild:    color_name = ChatGlobals.colorGuildName; color_text = ChatGlobals.colorGuildText; break;
                    case ChatType.System:
                        name = Localization.Get( "UI.Chat.Type.System" );
                        color_name = ChatGlobals.colorSystemName; color_text = ChatGlobals.colorSystemText;
                        break;
                    default:                color_name = ChatGlobals.colorGeneralName; color_text = ChatGlobals.colorGeneralText; break;
                }

                if( chatType != ChatType.System && text != null ) {
                    text = NGUIText.EscapeSymbols( text );
                }

                // For a Guild line "hi", this gives "[3DFF92][<name>][-][3DFF92]hi[-]", where
                // <name> is the text returned by MakeVisitAccountText.
                formattedString = string.Format( "[{0}][{1}][-][{2}]{3}[-]", color_name.ToString( "X6" ), UIURLLabel.MakeVisitAccountText( name ), color_text.ToString( "X6" ), text );
            }

            public override string ToString() {
                return formattedString;
            }
        }

        /// <summary>
        /// Adds a timestamp so updateSavedChat can sort the stored history.
        /// </summary>
        class SavedChatData : ChatData {
            public DateTime time;

            public SavedChatData( ChatType chatType, string name, string text, DateTime time ) : base( chatType, name, text ) {
                this.time = time;
            }
        }

        List< ChatData > chatDataList = new List< ChatData >();
        List< SavedChatData > savedChatDataList = new List< SavedChatData >();

        /// <summary>
        /// Channel names confirmed by JoinChannel events. They are empty until a join arrives and
        /// are cleared by leaveChannel, and SendChat and leaveChannel use only these names.
        /// </summary>
        string actualChannelNameGeneral = string.Empty;
        string actualChannelNameGuild = string.Empty;

        /// <summary>
        /// Join requests use these requested names; SetChannel classifies a joined channel by
        /// whether it contains channelNameGeneral.
        /// </summary>
        string channelNameGeneral = "default_channel";  // 일반 채널 이름은 고정
        string channelNameGuild = string.Empty;         // 길드 서버에서 가져옴

        void Awake() {
            tween = transform.GetComponent< TweenPosition >();
            
            TextInput = transform.FindChild( "* TextInput" ).GetComponent< UIInput >();
            Button_General = transform.FindChild( "* Button_General" ).GetComponent< UIToggle >();
            Button_Guild = transform.FindChild( "* Button_Guild" ).GetComponent< UIToggle >();
            TextArea = transform.FindChild( "* ScrollView/* TextArea" ).GetComponent< UILabel >();
            
            // Set replaces any existing submit handler. The change handler passes every edit
            // through UnicodeRange.Check and writes the result back into the input.
            EventDelegate.Set( TextInput.onSubmit, SendChat );
            EventDelegate.Add( TextInput.onChange, () => {
                TextInput.value = UnicodeRange.Check( TextInput.value );
            } );
            
            EventDelegate.Set( Button_General.onChange, () => {
                if( Button_General.value ) {
                    selectedTabType = TabType.General;
                }
            } );
            EventDelegate.Set( Button_Guild.onChange, () => {
                if( Button_Guild.value ) {
                    selectedTabType = TabType.Guild;
                }
            } );

            EventManager.Add< ChatConnect >( OnChatConnect );
            EventManager.Add< JoinChannel >( OnJoinChannel );
            EventManager.Add< OutGame.Event.Chat >( OnChat );
            EventManager.Add< SavedChat >( OnSavedChat );

            // Called with join false, this only clears the chat list and text and does not touch
            // the channel names.
            SetChannel( false, null );
        }

        void Start() {
            // _selectedTabType starts as None, so this assignment passes the setter's equality
            // check and renders the General tab.
            selectedTabType = TabType.General;

            NetworkManager.Instance.StartChatMessage();
        }

        void OnDestroy() {
            // Handlers are removed before leaving channels.
            EventManager.Remove( this );

            leaveChannel();

            if( NetworkManager.Instance != null ) {
                NetworkManager.Instance.StopChatMessage();
            }
        }

        bool firstTime = true;
        public void OpenOrClose() {
            if( _opened ) {
                CloseChat();
            }
            else {
                OpenChat();
            }
        }
        public void OpenChat() {
            // Only the first open waits for the guild info request, so checkGuild sees current
            // guild data; later opens use what DataManager already holds.
            if( firstTime ) {
                firstTime = false;

                GuildUILogic.Request_AccountGuildInfoForLobby( () => {
                    _OpenChat();
                } );
            }
            else {
                _OpenChat();
            }
        }

        void _OpenChat() {
            _opened = true;

            tween.PlayForward();

            checkGuild();

            joinChannel();
        }

        public void CloseChat() {
            _opened = false;

            leaveChannel();

            tween.PlayReverse();
        }

        private void checkGuild() {
            if( DataManager.Instance.guild.hasGuild() ) {
                // The guild key's string form is the guild channel name. Having a guild also
                // switches the view to the Guild tab and enables its button.
                channelNameGuild = DataManager.Instance.guild.guild.key.ToString();

                selectedTabType = TabType.Guild;
                
                Button_Guild.GetComponent< UIButton >().isEnabled = true;
            } 
            else {
                channelNameGuild = string.Empty;

                selectedTabType = TabType.General;

                Button_Guild.GetComponent< UIButton >().isEnabled = false;
            }
        }

        private void joinChannel() {
            // The saved-history buffer is cleared before joining, so history from an earlier
            // session is not merged into the new one.
            savedChatDataList.Clear();

            NetworkManager.Instance.JoinChatChannel( channelNameGeneral );
            
            if( !string.IsNullOrEmpty( channelNameGuild ) ) {
                NetworkManager.Instance.JoinChatChannel( channelNameGuild );
            }
        }

        private void leaveChannel() {
            savedChatDataList.Clear();

            // Each actual name is cleared right after leaving its channel, so a second call sends
            // no leave request.
            if( !string.IsNullOrEmpty( actualChannelNameGeneral ) ) {
                NetworkManager.Instance.LeaveChannel( actualChannelNameGeneral );
                actualChannelNameGeneral = string.Empty;
            }
            if( !string.IsNullOrEmpty( actualChannelNameGuild ) ) {
                NetworkManager.Instance.LeaveChannel( actualChannelNameGuild );
                actualChannelNameGuild = string.Empty;
            }
        }

        private void SetChannel( bool join, string channel ) {
            // Every join or leave event wipes the displayed chat before the channel name is
            // recorded.
            ClearAllChat();
            
            if( join ) {
                // A channel whose name contains channelNameGeneral anywhere counts as general;
                // every other joined channel is stored as the guild channel.
                if( channel.IndexOf( channelNameGeneral ) != -1 ) {
                    actualChannelNameGeneral = channel;
                }
                else {
                    actualChannelNameGuild = channel;
                }
            }
        }
        
        // 채팅 내용을 초기화 한다
        private void ClearAllChat() {
            chatDataList.Clear();

            UpdateChatText();
        }

        void AddChat( ChatType chatType, string name, string text ) {
            chatDataList.Add( new ChatData( chatType, name, text ) );

            updateChat();
        }

        void updateSavedChat() {
            // 저장된 메시지들 시간순으로 정렬
            savedChatDataList.Sort( (x, y) => { return x.time.CompareTo( y.time ); } );
            
            // The list is rebuilt from the sorted saved history alone, so live lines already shown
            // are replaced.
            chatDataList.Clear();

            foreach( var data in savedChatDataList ) {
                chatDataList.Add( data );
            }

            updateChat();
        }

        void updateChat() {
            if( chatDataList.Count > ChatGlobals.maxChatLines ) {
                // Trims from the front; with 105 entries and a limit of 100, entries 0 to 4 are
                // removed.
                chatDataList.RemoveRange( 0, chatDataList.Count - ChatGlobals.maxChatLines );
            }

            UpdateChatText();
        }

        void UpdateChatText() {
            List< ChatData > showList;

            if( selectedTabType == TabType.General ) {
                // Both tab filters include System lines; the None state shows every entry
                // unfiltered.
                showList = chatDataList.FindAll( data => data.chatType == ChatType.General || data.chatType == ChatType.System );
            }
            else if( selectedTabType == TabType.Guild ) {
                showList = chatDataList.FindAll( data => data.chatType == ChatType.Guild || data.chatType == ChatType.System );
            }
            else {
                showList = chatDataList;
            }

            string text = string.Empty;

            int length = showList.Count;
            for( int i = 0; i < length; ++i ) {
                if( i > 0 ) text += "\n";

                text += showList[ i ].ToString();
            }
            TextArea.text = text;

            // 스크롤 뷰 제일 아래로
            UIScrollView scrollView = transform.FindChild( "* ScrollView" ).GetComponent< UIScrollView >();
            // After the text is rebuilt, the view is reset and its vertical drag amount set to 1,
            // so the newest line is in view.
            scrollView.ResetPosition();
            scrollView.SetDragAmount( 0, 1, false );
            scrollView.SetDragAmount( 0, 1, true );
        }

        private void SendChat() {
            // A send that comes too soon only adds a local system line and keeps the typed text.
            // lastSendTime changes only on an actual send, so empty input or a missing channel
            // does not start the cooldown.
            if( Time.time - lastSendTime < attribute.chatDelay ) {
                AddChat( ChatType.System, "SYSTEM", Localization.Get( "UI.Chat.Delay" ) );
                return;
            }

            string text = TextInput.value;

            // Clear TextInput
            TextInput.value = string.Empty;

            // The input is already cleared here, so whitespace-only text is dropped without
            // anything being sent.
            if( string.IsNullOrEmpty( text ) || text.Trim().Length == 0 ) {
                return;
            }

            string channel = string.Empty;

            if( selectedTabType == TabType.Guild ) {
                channel = actualChannelNameGuild;
            }
            else {
                channel = actualChannelNameGeneral;
            }

            // With no confirmed channel for the current tab, the cleared text is not sent.
            if( string.IsNullOrEmpty( channel ) ) {
                return;
            }

            // 금지어 필터링 처리
            // -금지어 목록 가져오기
            // -내용에 특정 단어나 문자 발견 시
            // (해당되는 단어나 문자를 특정값으로 치환)
            int slangLength = SlangFilterTable.table.Count;
            // Filters are applied in table order, and every occurrence of each filter word becomes
            // "***"; a later filter can therefore match text left by an earlier replacement.
            for( int i = 0; i < slangLength; ++i ) {
                string filter = SlangFilterTable.table[ i ].slangFilter;
                if (text.Contains (filter)) {
                    text = text.Replace( filter, "***" );
                }
            }

            lastSendTime = Time.time;

            NetworkManager.Instance.SendChat( channel, DataManager.Instance.accountInfo.n_name, text );
        }

        void OnChatConnect( ChatConnect data ) {
            // Connection events are ignored while the panel is closed. A reconnect rejoins both
            // channels, and a disconnect adds a local system line.
            if( _opened ) {
                if( data.connect ) {
                    joinChannel();
                }
                else {
                    AddChat( ChatType.System, "SYSTEM", Localization.Get( "UI.Chat.Disconnected" ) );
                }
            }
        }

        void OnJoinChannel( OutGame.Event.JoinChannel data ) {
            if( _opened ) {
                // The channel name is passed through Localization.Get before SetChannel classifies
                // it.
                SetChannel( data.join, Localization.Get( data.channel ) );
            }
        }

        void OnChat( OutGame.Event.Chat data ) {
            ChatType chatType = ChatType.General;

            // Any channel other than the confirmed guild channel is treated as general.
            if( data.channel.Equals( actualChannelNameGuild ) ) {
                chatType = ChatType.Guild;
            }
            
            AddChat( chatType, data.from, data.content );
        }

        void OnSavedChat( OutGame.Event.SavedChat savedChat ) {
            ChatType chatType = ChatType.General;

            if( savedChat.channel.Equals( actualChannelNameGuild ) ) {
                chatType = ChatType.Guild;
            }

            // Chat 내용 수신
            List< string > chattingList = savedChat.savedChat;

            int length = chattingList.Count;
            for( int i = 0; i < length; ++i ) {
                string chatData = chattingList[ i ];

                // Each saved entry is a JSON object with from, contents and datetime keys; the
                // datetime string is parsed with DateTime.Parse for sorting.
                JObject jobject = JObject.Parse( chatData );

                // 채팅 내용
                if( jobject != null ) {
                    savedChatDataList.Add( new SavedChatData( chatType, jobject[ "from" ].ToString(), jobject[ "contents" ].ToString(), DateTime.Parse( jobject[ "datetime" ].ToString() ) ) );
                }
            }

            updateSavedChat();
        }

        // Getter & Setter
        TabType _selectedTabType;
        TabType selectedTabType {
            get { 
                return _selectedTabType; 
            } 
            set { 
                // The equality check ends the loop this setter starts: setting a toggle's value
                // fires its onChange, which assigns the same tab back here.
                if( value == _selectedTabType ) {
                    return;
                }

                _selectedTabType = value;

                if( _selectedTabType == TabType.Guild ) {
                    Button_Guild.value = true;
                }
                else {
                    Button_General.value = true;
                }

                UpdateChatText();
            } 
        }
	}
}
