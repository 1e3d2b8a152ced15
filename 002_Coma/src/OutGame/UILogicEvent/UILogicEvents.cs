/*
 * Declares the out-game UI's event messages as structs that implement EventData, grouped by
 * screen. Most have no fields, so the type alone says what happened. Eight carry values, which
 * their constructors take in as one parameter per field. Ids and counts are stored as given, and
 * the list and JArray fields hold references to the sender's objects rather than copies, so later
 * changes to those objects show through to the event.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using CommonDataClass;

namespace Coma.OutGame.UILogicEvent
{
	#region Events, attendance, mail, mission, settings
	public struct Event_Open : EventData
	{
	}

	public struct Event_EventListChanged : EventData
	{
	}

	public struct Event_SelectedEventMenuTypeChanged : EventData
	{
	}

	public struct Event_LotteryPopUpOpen : EventData
	{
	}

	public struct Event_ResultGunshot : EventData
	{
	}

	public struct EventNDay_Open : EventData
	{
	}

	public struct EventNDay_DateUpdate : EventData
	{
	}

	public struct EventNDay_Refresh : EventData
	{
	}

	public struct EventFisrtCharge_Open : EventData
	{
	}

	public struct Attendance_Open : EventData
	{
	}

	public struct Attendance_AttendanceInfoChanged : EventData
	{
	}

	public struct MailEvent_Open : EventData
	{
	}

	public struct Mission_Notification : EventData
	{
	}

	public struct GameSettingEvent_Open : EventData
	{
	}
	#endregion

	#region Friend
	public struct Friend_RefreshFriendList : EventData
	{
	}

	public struct KakaoFriend_UpdateRegisteredFriends : EventData
	{
	}

	public struct KakaoFriend_UpdateUnregisteredFriends : EventData
	{
	}

	public struct KakaoFriend_UpdateFriendInvitationRewardList : EventData
	{
	}

	/// <summary>
	/// Bundles the four friend lists so one event can refresh received requests, sent requests,
	/// friends and recommendations together; the constructor does not check for null, so a null
	/// list arrives as null.
	/// </summary>
	public struct Friend_Refresh : EventData
	{
		public List<DC_RECV_FRIEND_REQ> recv_friend_req_list;
		public List<DC_SENT_FRIEND_REQ> sent_friend_req_list;
		public List<DC_FRIEND> friend_list;
		public List<DC_SIMPLE_ACCOUNT> recommend_friend_list;

		/// <summary>
		/// Each parameter goes to the field of the same name. A struct also has C#'s parameterless
		/// constructor, so new Friend_Refresh() leaves all four lists null.
		/// </summary>
		public Friend_Refresh(List<DC_RECV_FRIEND_REQ> recv_friend_req_list, List<DC_SENT_FRIEND_REQ> sent_friend_req_list, List<DC_FRIEND> friend_list, List<DC_SIMPLE_ACCOUNT> recommend_friend_list)
		{
			this.recv_friend_req_list = recv_friend_req_list;
			this.sent_friend_req_list = sent_friend_req_list;
			this.friend_list = friend_list;
			this.recommend_friend_list = recommend_friend_list;
		}
	}

	public struct Friend_DeleteFriendSuccess : EventData
	{
		/// <summary>
		/// The uid of the friend whose deletion succeeded, stored as the long that was passed in.
		/// </summary>
		public long delete_friend_uid;

		public Friend_DeleteFriendSuccess(long delete_friend_uid)
		{
			this.delete_friend_uid = delete_friend_uid;
		}
	}
	#endregion

	#region Guild
	public struct Guild_UpdateDataGuild : EventData
	{
	}

	public struct Guild_CloseAllPopUp : EventData
	{
	}

	public struct Guild_CloseGuildMemberMenu : EventData
	{
	}

	public struct Guild_OpenGuildStore : EventData
	{
	}

	public struct Guild_OpenItemSell : EventData
	{
	}

	public struct Guild_OpenManyItemsSelector : EventData
	{
	}
	#endregion

	#region Master info
	/// <summary>
	/// None of the master info events has a field, so a receiver must read the selected master and
	/// transcendence state from somewhere other than the event.
	/// </summary>
	public struct MasterInfo_SelectedMasterChanged : EventData
	{
	}

	public struct MasterInfo_TranscendenceChanged : EventData
	{
	}

	public struct MasterInfo_TranscendencePointChanged : EventData
	{
	}

	public struct MasterInfo_OpenTranscendenceAbilitySelect : EventData
	{
	}

	public struct StartMasterMemories : EventData
	{
	}
	#endregion

	#region Chapter, book and road of test
	/// <summary>
	/// None of the chapter, book, stage or road of test events carries an id; which chapter, book
	/// or stage was chosen is not part of the event.
	/// </summary>
	public struct SelectChapter_Refresh : EventData
	{
	}

	public struct SelectChapter_SelectChapter : EventData
	{
	}

	public struct SelectChapter_SelectBook : EventData
	{
	}

	public struct SelectChapter_SelectStage : EventData
	{
	}

	public struct SelectChapter_MasterChanged : EventData
	{
	}

	public struct SelectChapter_StartStage : EventData
	{
	}

	public struct SelectChapter_StartStageSweep : EventData
	{
	}

	public struct SelectChapter_StartStageSweep5X : EventData
	{
	}

	public struct SelectBook_Refresh : EventData
	{
	}

	public struct RoadOfTest_InfoChanged : EventData
	{
	}

	public struct RoadOfTest_SelectStage : EventData
	{
	}
	#endregion

	#region Arena rank
	public struct ArenaRank_ResponseGetArenaRankInfo : EventData
	{
	}

	public struct ArenaRank_FormationOpen : EventData
	{
	}

	public struct ArenaRank_UISettingModeChanged : EventData
	{
	}

	public struct ArenaRank_SkillOrder_SelectedMasterChanged : EventData
	{
	}

	public struct ArenaRank_SkillOrder_SkillSlotOrderChanged : EventData
	{
	}

	public struct ArenaRank_GradeInfoOpen : EventData
	{
	}

	public struct ArenaRank_RecentRecordOpen : EventData
	{
	}

	public struct ArenaRank_RewardInfoOpen : EventData
	{
	}
	#endregion

	#region OAD
	public struct OAD_MyInfoUpdated : EventData
	{
	}

	public struct OAD_MapDataChanged : EventData
	{
	}

	public struct OAD_CurrentMapChanged : EventData
	{
	}

	public struct OAD_MapAreaEditingStart : EventData
	{
	}

	public struct OAD_MapAreaEditingEnd : EventData
	{
	}

	public struct OAD_CardPlacementStart : EventData
	{
	}

	public struct OAD_CardPlacementChanged : EventData
	{
	}

	public struct OAD_CardPlacementEnd : EventData
	{
	}

	public struct OAD_LogDataChanged : EventData
	{
	}

	public struct OAD_RankingDataChanged : EventData
	{
	}

	public struct OAD_RewardInfoChanged : EventData
	{
	}

	/// <summary>
	/// Matching ends in one of three separately typed events, a result, a result with no target, or
	/// an error, so the outcome is told by the type alone with no field to read.
	/// </summary>
	public struct OAD_MatchingResultReceived : EventData
	{
	}

	public struct OAD_MatchingResultReceivedNoTarget : EventData
	{
	}

	public struct OAD_MatchingResultError : EventData
	{
	}

	public struct OAD_OpenMatchingResult : EventData
	{
	}

	public struct OAD_OpenMyInfo : EventData
	{
	}

	public struct OAD_OpenHelp : EventData
	{
	}
	#endregion

	#region Rune
	/// <summary>
	/// Rune_Refresh through Rune_DisassembleOpen carry nothing; only the two result events below
	/// have fields.
	/// </summary>
	public struct Rune_Refresh : EventData
	{
	}

	public struct Rune_Add : EventData
	{
	}

	public struct Rune_SelectRune : EventData
	{
	}

	public struct Rune_DetailClosed : EventData
	{
	}

	public struct Rune_EffectOpen : EventData
	{
	}

	public struct Rune_SlotBuyOpen : EventData
	{
	}

	public struct Rune_EnchantOpen : EventData
	{
	}

	public struct Rune_EnchantFailOpen : EventData
	{
	}

	public struct Rune_DisassembleOpen : EventData
	{
	}

	/// <summary>
	/// Carries both sides of a successful enchant: the requested rune id and count, and the
	/// resulting rune id and count.
	/// </summary>
	public struct Rune_EnchantSuccessOpen : EventData
	{
		public int requestRuneID;
		public int requestRuneCount;
		public int successRuneID;
		public int successRuneCount;

		/// <summary>
		/// The arguments follow field order. Swapping requestRuneID and successRuneID still
		/// compiles, because all four are int.
		/// </summary>
		public Rune_EnchantSuccessOpen(int requestRuneID, int requestRuneCount, int successRuneID, int successRuneCount)
		{
			this.requestRuneID = requestRuneID;
			this.requestRuneCount = requestRuneCount;
			this.successRuneID = successRuneID;
			this.successRuneCount = successRuneCount;
		}
	}

	/// <summary>
	/// The disassembly result: the rune id and count given up, and the powder count received.
	/// </summary>
	public struct Rune_DisassembleResult_Open : EventData
	{
		public int requestRuneID;
		public int requestRuneCount;
		public int powderCount;

		/// <summary>
		/// No value is checked, so a zero or negative count reaches the receiver as is.
		/// </summary>
		public Rune_DisassembleResult_Open(int requestRuneID, int requestRuneCount, int powderCount)
		{
			this.requestRuneID = requestRuneID;
			this.requestRuneCount = requestRuneCount;
			this.powderCount = powderCount;
		}
	}
	#endregion

	#region Property
	public struct Property_Refresh : EventData
	{
	}

	public struct Property_SelectSlot : EventData
	{
	}

	public struct Property_UnlockOpen : EventData
	{
	}
	#endregion

	#region Warrior perform and mine
	/// <summary>
	/// Carries no list; the send list itself is not part of the event.
	/// </summary>
	public struct WarriorPerform_UpdateSendList : EventData
	{
	}

	public struct WarriorPerform_SlotBuyOpen : EventData
	{
	}

	public struct WarriorPerform_FriendSelectOpen : EventData
	{
	}

	public struct WarriorPerform_MasterSelectOpen : EventData
	{
	}

	public struct Mine_HourChoiceOpen : EventData
	{
	}

	public struct WarriorPerform_FriendSelectSelect : EventData
	{
		public long friendID;

		/// <summary>
		/// The friend id is stored as passed in, with no check that such a friend exists.
		/// </summary>
		public WarriorPerform_FriendSelectSelect(long friendID)
		{
			this.friendID = friendID;
		}
	}

	public struct WarriorPerform_HourChoiceOpen : EventData
	{
		public long friendID;
		public int masterID;
		public int index;

		/// <summary>
		/// friendID, masterID and index pass through unchanged. There is no range check, so an
		/// out-of-range index arrives as is.
		/// </summary>
		public WarriorPerform_HourChoiceOpen(long friendID, int masterID, int index)
		{
			this.friendID = friendID;
			this.masterID = masterID;
			this.index = index;
		}
	}

	public struct WarriorPerform_ConfirmPointReceived : EventData
	{
		/// <summary>
		/// The received request whose points were confirmed, exactly as the caller passed it in.
		/// </summary>
		public DC_RECV_WARRIOR_PERFORM_REQ confirm_recv_req;

		public WarriorPerform_ConfirmPointReceived(DC_RECV_WARRIOR_PERFORM_REQ confirm_recv_req)
		{
			this.confirm_recv_req = confirm_recv_req;
		}
	}

	public struct WarriorPerform_SetReceiveList : EventData
	{
		/// <summary>
		/// Keeps the receive list as the unparsed JArray, so parsing is left to whoever reads the
		/// event. Because JArray is a reference type, this field shares its nodes with the JSON
		/// tree it came from.
		/// </summary>
		public JArray recv_req;

		public WarriorPerform_SetReceiveList(JArray recv_req)
		{
			this.recv_req = recv_req;
		}
	}
	#endregion
}
