/*
 * Defines the payload structs that the out-game UI passes through EventManager. Each one
 * implements EventData and only holds the fields its constructor sets; none has behaviour of its
 * own. A sender builds one and hands it to EventManager.Send, as PopupBase does with PopUpOpened
 * and PopUpClosed and PopupMasterMemories does with ModalPopUpClosed. Because these are structs,
 * copying an event duplicates its value fields, while reference fields such as callbacks, JObject
 * and List still point at the same objects.
 */
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;
using System.Collections.Generic;

namespace Coma.OutGame.Event
{
    using Action = System.Action;
    /// <summary>
    /// Carries the three arguments MessageBox.Show takes: the text, the button layout and the
    /// answer callback. The defaults give a plain OK box with no callback, so new ShowMessage(text)
    /// yields type OK and callback null.
    /// </summary>
    public struct ShowMessage : EventData
    {
        public string text;
        public MessageBox.Type type;
        /// <summary>
        /// MessageBox calls this with true for OK or Yes, and with false for No or when
        /// CloseIfPossible closes the box; null means no one receives the answer.
        /// </summary>
        public PopupBase.Callback callback;

        public ShowMessage(string text, MessageBox.Type type = MessageBox.Type.OK, PopupBase.Callback callback = null) {
            this.text = text;
            this.type = type;
            this.callback = callback;
        }
    }

    public struct SetWaiting : EventData
    {
        public bool show;
        public bool clearAll;

        public SetWaiting(bool show, bool clearAll = false) {
            this.show = show;
            this.clearAll = clearAll;
        }
    }

    public struct LogOut : EventData
    {
        public bool closeSdkSession;

        public LogOut(bool closeSdkSession = false)
        {
            this.closeSdkSession = closeSdkSession;
        }
    }

    public struct Notification : EventData
    {
        /// <summary>
        /// Each member is a distinct single bit (1 &lt;&lt; n for n from 0 to 14), so several
        /// combine in one value with |, and a receiver tests one with (flags &amp; Flag.X) != 0.
        /// For example, Mail | Event is 256 | 1024 = 1280, and None is 0 with no bit set.
        /// </summary>
        [Flags]
        public enum Flag {
            None            = 0,
            Master          = 1 << 0,
            MasterParts     = 1 << 1,
            Inventory       = 1 << 2,
            FriendRequest   = 1 << 3,
            Core            = 1 << 4,
            CoreParts       = 1 << 5,
            Rune            = 1 << 6,
            RunePowder      = 1 << 7,
            Mail            = 1 << 8,
            WarriorPerform  = 1 << 9,
            Event           = 1 << 10,
            Mine            = 1 << 11,
            AccountLevel    = 1 << 12,
            MasterLevel     = 1 << 13,
            CombatPower     = 1 << 14,
        }
        public Flag flags;
        /// <summary>
        /// This is a reference type, so every copy of the struct shares the same JSON object, and
        /// changes made through one copy are seen through the others.
        /// </summary>
        public JObject param;

        public Notification(Flag flags, JObject param)
        {
            this.flags = flags;
            this.param = param;
        }
    }

    public struct TermsOfService : EventData
    {
        /// <summary>
        /// A parameterless System.Action, via the alias at the top of the namespace, unlike the
        /// bool-taking PopupBase.Callback used by ShowMessage.
        /// </summary>
        public Action callback;
        public TermsOfService(Action callback) {
            this.callback = callback;
        }
    }

    public struct UpdateAccountInfo : EventData {
        public bool levelup;

        public UpdateAccountInfo(bool levelup = false)
        {
            this.levelup = levelup;
        }
    }

    public struct MineJewelPopUpVisibleChanged : EventData
    {
        public bool visible;

        public MineJewelPopUpVisibleChanged(bool visible)
        {
            this.visible = visible;
        }
    }

    public struct UpdateUserProfile : EventData
    {
        public string nickName;
        public string profileImageUrl;
        public string thumbnailUrl;

        /// <summary>
        /// The parameter names differ from the field names: profileUrl is stored in profileImageUrl
        /// and thumbUrl in thumbnailUrl.
        /// </summary>
        public UpdateUserProfile(string nickName, string profileUrl, string thumbUrl)
        {
            this.nickName = nickName;
            this.profileImageUrl = profileUrl;
            this.thumbnailUrl = thumbUrl;
        }
    }

    public struct SetCurrentScene : EventData
    {
        /// <summary>
        /// current holds the scene object itself, while previous is only a name string;
        /// previousSceneParam is null when the sender gives none.
        /// </summary>
        public SceneBase current;
        public string previous;
        public SceneParam previousSceneParam;

        public SetCurrentScene(SceneBase current, string previous, SceneParam previousSceneParam = null) {
            this.current = current;
            this.previous = previous;
            this.previousSceneParam = previousSceneParam;
        }
    }

    /// <summary>
    /// PopupBase.OnEnable sends this with the popup that became active. OnDisable and OnDestroy
    /// both send PopUpClosed with the same reference, so destroying an active popup produces two
    /// PopUpClosed events.
    /// </summary>
    public struct PopUpOpened : EventData
    {
        public PopupBase target;

        public PopUpOpened(PopupBase target) {
            this.target = target;
        }
    }

    public struct PopUpClosed : EventData
    {
        public PopupBase target;

        public PopUpClosed(PopupBase target) {
            this.target = target;
        }
    }

    public struct SetFocusButton : EventData
    {
        public enum Type
        {
            Set,
            Remove,
        }
        public Type type;
        /// <summary>
        /// The target button is identified only by this string, so sender and receiver must agree
        /// on it; FocusButtonClicked reports clicks the same way.
        /// </summary>
        public string name;
        /// <summary>
        /// Senders that give only the type and the name leave autoSize false and x, y, w and h
        /// zero.
        /// </summary>
        public bool autoSize;
        public int x, y;
        public int w, h;

        public SetFocusButton(Type type, string name, bool autoSize = false, int x = 0, int y = 0, int w = 0, int h = 0)
        {
            this.type = type;
            this.name = name;
            this.autoSize = autoSize;
            this.x = x;
            this.y = y;
            this.w = w;
            this.h = h;
        }
    }

    public struct FocusButtonClicked : EventData
    {
        public string button;

        public FocusButtonClicked(string button)
        {
            this.button = button;
        }
    }

    public struct SetButtonVisible : EventData
    {
        public bool visible;
        public string name;

        /// <summary>
        /// The constructor takes name first and visible second, the reverse of the field order.
        /// </summary>
        public SetButtonVisible(string name, bool visible)
        {
            this.name = name;
            this.visible = visible;
        }
    }

    public struct DropMasterItem : EventData
    {
        public int sender;
        public int target;

        public DropMasterItem(int sender, int target)
        {
            this.sender = sender;
            this.target = target;
        }
    }

    public struct LabelMessage : EventData
    {
        public string message;

        public LabelMessage(string message)
        {
            this.message = message;
        }
    }

    public struct ChatConnect : EventData
    {
        public bool connect;

        public ChatConnect(bool connect)
        {
            this.connect = connect;
        }
    }

    public struct JoinChannel : EventData
    {
        public bool join;
        public string channel;

        public JoinChannel(bool join, string channel)
        {
            this.join = join;
            this.channel = channel;
        }
    }

    public struct Chat : EventData
    {
        public string channel;
        public string from;
        public string to;
        public string content;

        public Chat(string channel, string from, string to, string content)
        {
            this.channel = channel;
            this.from = from;
            this.to = to;
            this.content = content;
        }
    }

    /// <summary>
    /// The list is stored by reference, not copied, so adding to it after sending changes what
    /// receivers see.
    /// </summary>
    public struct SavedChat : EventData
    {
        public string channel;
        public List<string> savedChat;

        public SavedChat(string channel, List<string> savedChat)
        {
            this.channel = channel;
            this.savedChat = savedChat;
        }
    }

    /// <summary>
    /// All six fields are strings, including when and type, so any parsing into times or numbers is
    /// left to the receiver.
    /// </summary>
    public struct GlobalMessage : EventData
    {
        public string what;
        public string how;
        public string when;
        public string type;
        public string who;
        public string where;

        public GlobalMessage(string what, string how, string when, string type, string who, string where)
        {
            this.what = what;
            this.how = how;
            this.when = when;
            this.type = type;
            this.who = who;
            this.where = where;
        }
    }

    /// <summary>
    /// Unlike GlobalMessage, type here is an int.
    /// </summary>
    public struct Notice : EventData
    {
        public string text;
        public int type;

        public Notice(string text, int type)
        {
            this.text = text;
            this.type = type;
        }
    }

    public struct SelectMaster : EventData
    {
        public int sid;

        public SelectMaster(int sid)
        {
            this.sid = sid;
        }
    }

    public struct SelectEquipItem : EventData
    {
        /// <summary>
        /// Equipment items use a long uid, while masters and store items use an int sid.
        /// </summary>
        public long uid;

        public SelectEquipItem(long uid)
        {
            this.uid = uid;
        }
    }

    public struct ItemTooltipButtonClick : EventData
    {
        public long uid;

        public ItemTooltipButtonClick(long uid)
        {
            this.uid = uid;
        }
    }

    public struct SetItemGradeLimit : EventData
    {
        public int grade;

        public SetItemGradeLimit(int grade)
        {
            this.grade = grade;
        }
    }

    public struct SelectStoreItem : EventData
    {
        public int sid;
        /// <summary>
        /// Defaults to false, so new SelectStoreItem(sid) selects an item without that flag.
        /// </summary>
        public bool isFreeItemAndPossibleToNoChargeBuy;

        public SelectStoreItem(int sid, bool isFreeItemAndPossibleToNoChargeBuy = false)
        {
            this.sid = sid;
            this.isFreeItemAndPossibleToNoChargeBuy = isFreeItemAndPossibleToNoChargeBuy;
        }
    }

    public struct StorePopUpVisibleChanged : EventData
    {
        public bool visible;

        public StorePopUpVisibleChanged(bool visible)
        {
            this.visible = visible;
        }
    }

    public struct SetTutorialStep : EventData
    {
        public Coma.Data.TutorialStep step;
        public SetTutorialStep(Coma.Data.TutorialStep step) {
            this.step = step;
        }
    }

    public struct ShowTutorialGuide : EventData
    {
        public string prefab;
        public ShowTutorialGuide(string prefab) {
            this.prefab = prefab;
        }
    }

    /// <summary>
    /// Paired with ModalPopUpClosed, which PopupMasterMemories.Close sends with
    /// ModalPopUpType.MasterParts.
    /// </summary>
    public struct ModalPopUpOpened : EventData
    {
        public ModalPopUpType modalPopUptype;
        public ModalPopUpOpened(ModalPopUpType modalPopUptype) {
            this.modalPopUptype = modalPopUptype;
        }
    }

    public struct ModalPopUpClosed : EventData
    {
        public ModalPopUpType modalPopUptype;
        public ModalPopUpClosed(ModalPopUpType modalPopUptype) {
            this.modalPopUptype = modalPopUptype;
        }
    }

    public struct ShowTutorialTitle : EventData
    {
        public string title;
        public ShowTutorialTitle(string title) 
        {
            this.title = title;
        }
    }

}
