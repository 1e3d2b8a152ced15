/*
 * Keeps the client's copy of the player's guild: the guild record, the player's own guild account
 * data, the member list, incoming join requests and the player's own outgoing requests. The set
 * methods map server JSON into these fields, and every mutator ends by broadcasting
 * Guild_UpdateDataGuild so the UI can refresh. myGuildMember is looked up from the member list by
 * the account uid, and all permission checks (checkCommand, isGuildMaster, allowToGuildConfig)
 * return false until a member list containing the player has been loaded. The item donation flow
 * lives in the separately owned GuildItemSell instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CommonDataClass;
using Newtonsoft.Json.Linq;
using Coma.OutGame.Friend;
using Coma.OutGame.Guild;
using Coma.OutGame.UILogicEvent;
using Coma.Network;
using Coma.Utility;

namespace Coma.Data
{
	public class Guild
	{
		// 내 정보
		DC_GUILD_MEMBER myGuildMember;
		// 서버에서 get을 호출했을 때만 채워진다.
		public DC_GUILD guild = new DC_GUILD();
		public DC_ACCOUNT_GUILD accountGuild = new DC_ACCOUNT_GUILD();
		
		// 멤버리스트
		public List<DC_GUILD_MEMBER> guildMemberList = new List<DC_GUILD_MEMBER>();
		// 가입신청리스트
		public List<DC_GUILD_JOIN_REQ> guildJoinReqList = new List<DC_GUILD_JOIN_REQ>();
		// 내가 가입 신청한 길드 목록
		public List<DC_ACCOUNT_GUILD_JOIN_REQ> myJoinReqList = new List<DC_ACCOUNT_GUILD_JOIN_REQ>();

		// 길드에 아이템 기부하는 기능 관련.
		GuildItemSell _guildItemSell = new GuildItemSell();
		public GuildItemSell guildItemSell { get { return _guildItemSell; } }

		#region 데이터수신
		/// <summary>
		/// Null input is ignored without an event; otherwise the JSON object is mapped field by
		/// field into the existing guild instance rather than replacing it.
		/// </summary>
		public void setGuildInfo(JToken jt)
		{
			if (jt == null) return;

			guild.MappingFromDictionary( jt.ToObject<Dictionary<string, object>>() );
						
			EventManager.Send<Guild_UpdateDataGuild>(new Guild_UpdateDataGuild());
		}

		public void setAccountGuild(JToken jt)
		{
			if (jt == null) return;

			accountGuild.MappingFromDictionary(jt.ToObject<Dictionary<string, object>>());

			EventManager.Send<Guild_UpdateDataGuild>(new Guild_UpdateDataGuild());
		}


		// SR_GUILD_BASIC_INFO에서 사용.
		public void setGuildKey(long guildKey)
		{
			// Only the key is written and no event is sent, so hasGuild can turn true while the
			// rest of the guild record stays as it was.
			guild.key = guildKey;
		}

		/// <summary>
		/// Each of the three sections is optional. A missing key leaves that part of the cached
		/// state as it was, and one event is sent at the end regardless.
		/// </summary>
		public void setGuildData(JObject jo)
		{
			if (jo["guildinfo"] != null)
			{
				guild.MappingFromDictionary( jo["guildinfo"].ToObject<Dictionary<string, object>>() );
			}
			if (jo["memberlist"] != null)
			{
				// The whole list is replaced, so myGuildMember must be looked up again or it would
				// point into the old list.
				guildMemberList = jo["memberlist"].ToObject<List<DC_GUILD_MEMBER>>();
				myGuildMember = findMember(Singleton<DataManager>.Instance.accountInfo.uid);
			}
			if (jo["joinreq"] != null)
			{
				guildJoinReqList = jo["joinreq"].ToObject<List<DC_GUILD_JOIN_REQ>>();
			}

			EventManager.Send<Guild_UpdateDataGuild>(new Guild_UpdateDataGuild());
		}

		/// <summary>
		/// Returns the first member with the given account uid, or null. An auid of 0, the default
		/// in checkCommand, finds no one unless a member carries that uid.
		/// </summary>
		public DC_GUILD_MEMBER findMember(long auid)
		{
			return guildMemberList.Find(x => x.auid == auid);
		}

		/// <summary>
		/// Updates a member already in the list. A member whose auid is not present is dropped with
		/// no event, so this cannot add members.
		/// </summary>
		public void setMember(JToken dc_guild_member)
		{
			if (dc_guild_member == null) return;

			DC_GUILD_MEMBER guildMember = dc_guild_member.ToObject<DC_GUILD_MEMBER>();
			int index = guildMemberList.FindIndex(x => x.auid == guildMember.auid);
			if (index == -1) return;

			guildMemberList[index] = guildMember;
			// The replaced entry is a new object, so the cached self-reference is refreshed in
			// case the update was for the player.
			myGuildMember = findMember(Singleton<DataManager>.Instance.accountInfo.uid);

			EventManager.Send<Guild_UpdateDataGuild>(new Guild_UpdateDataGuild());
		}
		#endregion


		#region 가입요청
		public void setMyJoinReqList(JToken jt)
		{
			if (jt == null) return;

			myJoinReqList = jt.ToObject<List<DC_ACCOUNT_GUILD_JOIN_REQ>>();
			EventManager.Send<Guild_UpdateDataGuild>(new Guild_UpdateDataGuild());
		}

		/// <summary>
		/// Removes every outgoing request to that guild. The event fires even when nothing matched.
		/// </summary>
		public void removeMyJoinReqList(long guildKey)
		{
			myJoinReqList.RemoveAll(x => x.guilduid == guildKey);
			EventManager.Send<Guild_UpdateDataGuild>(new Guild_UpdateDataGuild());
		}

		public bool existsInJoinReqList(long guildKey)
		{
			return myJoinReqList.Exists(x => x.guilduid == guildKey);
		}

		/// <summary>
		/// Removes every incoming request from that user, keyed by request_uid.
		/// </summary>
		public void removeJoinReqList(long userAUID)
		{
			guildJoinReqList.RemoveAll(x => x.request_uid == userAUID);
			EventManager.Send<Guild_UpdateDataGuild>(new Guild_UpdateDataGuild());
		}
		#endregion

		#region 멤버관리
		// 멤버 제거
		public void removeMember(long userAUID)
		{
			// The kick counter is bumped locally so getCurrentForceQuitCount reflects the kick
			// without a refetch; a count from an earlier day starts again at this kick.
			guild.forcequitcount = getCurrentForceQuitCount() + 1;
			// The server clock is stored as the kick time because getCurrentForceQuitCount only
			// trusts forcequitcount while this date falls on the current day.
			guild.lastforcequitdate = NetworkManager.Instance.ServerUtcNow;
			guildMemberList.RemoveAll(x => x.auid == userAUID);

			EventManager.Send<Guild_UpdateDataGuild>(new Guild_UpdateDataGuild());
		}

		// 멤버 등급 변경
		public void setMemberGuildLevel(long memberAUID, GuildMemberLevel guildMemberLevel)
		{
			DC_GUILD_MEMBER guildMember = findMember(memberAUID);
			if (guildMember != null)
			{
				// Mutates the shared member object in place, so any holder of it, including
				// myGuildMember, sees the new level. No event fires if the member is absent.
				guildMember.level = (int)guildMemberLevel;
				
				EventManager.Send<Guild_UpdateDataGuild>(new Guild_UpdateDataGuild());
			}
		}

		// 길드장 양위
		public void changeGuildMaster(long memberAUID)
		{
			// Nothing changes if the target is not in the member list.
			DC_GUILD_MEMBER newMaster = findMember(memberAUID);
			if (newMaster == null) return;

			guild.masternickname = FriendGlobals.getUserName(memberAUID);
			// Promotion comes before the player's own demotion, and each call sends its own update
			// event, so listeners see two updates. If the player is missing from the list, the
			// demotion is skipped.
			setMemberGuildLevel(memberAUID, GuildMemberLevel.Master);
			setMemberGuildLevel(Singleton<DataManager>.Instance.accountInfo.uid, GuildMemberLevel.Member);
		}
		#endregion

		// 길드를 떠나는 등 할 때...
		public void reset()
		{
			// Fresh instances replace the records, while the three lists are cleared in place, so
			// outside references to the lists stay valid but end up empty.
			guild = new DC_GUILD();
			accountGuild = new DC_ACCOUNT_GUILD();
			guildMemberList.Clear();
			guildJoinReqList.Clear();
			myJoinReqList.Clear();
			myGuildMember = null;

			EventManager.Send<Guild_UpdateDataGuild>(new Guild_UpdateDataGuild());
		}

		/// <summary>
		/// Membership is judged only by a positive guild key.
		/// </summary>
		public bool hasGuild()
		{
			return guild.key > 0;
		}

		public bool isGuildMaster()
		{
			if (myGuildMember != null)
				return checkMemberLevelEquals(myGuildMember.level, GuildMemberLevel.Master);
			return false;
		}

		public bool allowToGuildConfig()
		{
			if (myGuildMember != null)
				return checkMemberLevelGreater(myGuildMember.level, GuildMemberLevel.Elder);
			return false;
		}

		public int getGuildMaxMemberCount()
		{
			return GuildGlobals.getGuildMaxMemberCount(guild.level);
		}

		/// <summary>
		/// The stored counter counts only if the last kick happened today. Otherwise the daily
		/// count is 0. Example: forcequitcount 3 with a kick dated yesterday returns 0.
		/// </summary>
		public int getCurrentForceQuitCount()
		{
			if (SBBUIUtil.IsInToday(guild.lastforcequitdate))
				return guild.forcequitcount;
			else
				return 0;
		}

		/// <summary>
		/// The daily kick limit comes from the GuildTable row for the guild's level. A missing row
		/// gives 0, which would block kicks by count.
		/// </summary>
		public int getMaxForceQuitCount()
		{
			GuildTable guildTable = GuildTable.Get(guild.level);
			if (guildTable == null) return 0;

			return guildTable.kick;
		}

		public enum GuildCommand : int
		{
			GuildRemove,	// 길드를 떠난다.
			MemberKick,		// 길드원 강제퇴장
			MemberJoinAccept, // 가입 승인 or 거부
			ChangeMaster,	// 길드장 위임
			ChangeSubMaster,// 길드부장으로 등급조정
			ChangeElder,	// 장로로 등급조정
			MemberFreeJoinOnOff, // 길드 자유 가입 On/Off
			EditCommentAndIntroduction, // 길드 공지 & 소개 수정
		}


		/// <summary>
		/// Permission test for the player acting on an optional target. In the level helpers a
		/// smaller number means a higher rank, so "Greater" means at or above a rank.
		/// </summary>
		public bool checkCommand(GuildCommand guildMemberCommand, long targetMemberAUID=0)
		{
			if (myGuildMember == null) return false;

			DC_GUILD_MEMBER targetMember = findMember(targetMemberAUID);

			switch(guildMemberCommand)
			{
				case GuildCommand.GuildRemove:
					return checkMemberLevelGreater(myGuildMember.level, GuildMemberLevel.Master);
				case GuildCommand.MemberKick:
					// Kicking needs a target at Member rank or lower and an actor at Elder rank or
					// higher.
					if (targetMember == null) return false;
					return (checkMemberLevelGreater(myGuildMember.level, GuildMemberLevel.Elder) && checkMemberLevelLess(targetMember.level, GuildMemberLevel.Member));
				case GuildCommand.MemberJoinAccept:
					return checkMemberLevelGreater(myGuildMember.level, GuildMemberLevel.Elder);
				case GuildCommand.ChangeMaster:
					return checkMemberLevelGreater(myGuildMember.level, GuildMemberLevel.Master);
				case GuildCommand.ChangeSubMaster:
					return checkMemberLevelGreater(myGuildMember.level, GuildMemberLevel.Master);
				case GuildCommand.ChangeElder:
					// A master may always change elders. A sub-master may do so only for a target
					// numerically at or past Elder, that is, Elder rank or below.
					if (targetMember == null) return false;
					if (checkMemberLevelEquals(myGuildMember.level, GuildMemberLevel.Master)) return true;
					if (checkMemberLevelEquals(myGuildMember.level, GuildMemberLevel.SubMaster) && checkMemberLevelLess(targetMember.level, GuildMemberLevel.Elder)) return true;
					return false;
				case GuildCommand.MemberFreeJoinOnOff:
					return checkMemberLevelGreater(myGuildMember.level, GuildMemberLevel.Elder);
				case GuildCommand.EditCommentAndIntroduction:
					return checkMemberLevelGreater(myGuildMember.level, GuildMemberLevel.Elder);
				default:
					return false;
			}
		}

		/// <summary>
		/// Every command starts false and stays false unless both the player and the target are in
		/// the member list, so the returned map always has all eight keys.
		/// </summary>
		public Dictionary<GuildCommand, bool> getAvailableCommands(long targetMemberAUID)
		{
			Dictionary<GuildCommand, bool> dicAvailableCommand = new Dictionary<GuildCommand,bool>()
			{
				{ GuildCommand.GuildRemove, false },
				{ GuildCommand.MemberKick, false },
				{ GuildCommand.MemberJoinAccept, false },
				{ GuildCommand.ChangeMaster, false },
				{ GuildCommand.ChangeSubMaster, false },
				{ GuildCommand.ChangeElder, false },
				{ GuildCommand.MemberFreeJoinOnOff, false },
				{ GuildCommand.EditCommentAndIntroduction, false }
			};

			DC_GUILD_MEMBER targetMember = findMember(targetMemberAUID);

			if (myGuildMember != null && targetMember != null)
			{
				dicAvailableCommand[GuildCommand.GuildRemove] = checkCommand(GuildCommand.GuildRemove, targetMemberAUID);
				dicAvailableCommand[GuildCommand.MemberKick] = checkCommand(GuildCommand.MemberKick, targetMemberAUID);
				dicAvailableCommand[GuildCommand.MemberJoinAccept] = checkCommand(GuildCommand.MemberJoinAccept, targetMemberAUID);
				dicAvailableCommand[GuildCommand.ChangeMaster] = checkCommand(GuildCommand.ChangeMaster, targetMemberAUID);
				dicAvailableCommand[GuildCommand.ChangeSubMaster] = checkCommand(GuildCommand.ChangeSubMaster, targetMemberAUID);
				dicAvailableCommand[GuildCommand.ChangeElder] = checkCommand(GuildCommand.ChangeElder, targetMemberAUID);
				dicAvailableCommand[GuildCommand.MemberFreeJoinOnOff] = checkCommand(GuildCommand.MemberFreeJoinOnOff, targetMemberAUID);
				dicAvailableCommand[GuildCommand.EditCommentAndIntroduction] = checkCommand(GuildCommand.EditCommentAndIntroduction, targetMemberAUID);
			}

			return dicAvailableCommand;
		}

		/// <summary>
		/// Only the four target-directed commands count here. Guild-wide commands such as
		/// GuildRemove do not make a user actionable.
		/// </summary>
		public bool hasLeastOneCommandForOtherUser(long targetMemberAUID)
		{
			Dictionary<GuildCommand, bool> dicAvailableCommand = getAvailableCommands(targetMemberAUID);

			return (dicAvailableCommand[GuildCommand.ChangeMaster] ||
				    dicAvailableCommand[GuildCommand.ChangeSubMaster] ||
				    dicAvailableCommand[GuildCommand.ChangeElder] || 
					dicAvailableCommand[GuildCommand.MemberKick] );
		}

		/// <summary>
		/// Rank "at least" check, true when level &lt;= the rank's value. For example, a level
		/// equal to Elder's value or any smaller value passes the Elder check.
		/// </summary>
		public bool checkMemberLevelGreater(int level, GuildMemberLevel guildMemberLevel)
		{
			return level <= (int)guildMemberLevel;
		}

		public bool checkMemberLevelEquals(int level, GuildMemberLevel guildMemberLevel)
		{
			return level == (int)guildMemberLevel;
		}

		public bool checkMemberLevelLess(int level, GuildMemberLevel guildMemberLevel)
		{
			// Rank "at most" check, true when level >= the rank's value.
			return level >= (int)guildMemberLevel;
		}

		/// <summary>
		/// True only with a guild whose level reaches the item's required guild level.
		/// </summary>
		public bool checkStoreItemGuildLevel(int guildLevel)
		{
			if (!hasGuild() ||
				guild.level < guildLevel) return false;

			return true;			
		}
		
		// 길드 버프 목록을 리턴해준다.
		public List<BuffTable> getCurrentBuffList()
		{
			return SBBUIUtil.getCurrentBuffList(Singleton<DataManager>.Instance.accountInfo.buff);
		}

		/// <summary>
		/// Parses the account's buff JSON and keeps entries that are still before their expiry by
		/// server time and have a BuffTable row.
		/// </summary>
		public List<BuffInfo> getCurrentBuffInfoList()
		{
			AccountBuffManager acountBuffManager = (JObject.Parse(Singleton<DataManager>.Instance.accountInfo.buff)).ToObject<AccountBuffManager>();
			
			if( acountBuffManager != null && acountBuffManager.buffInfoList != null && acountBuffManager.buffInfoList.Count > 0)
			{
				DateTime now = NetworkManager.Instance.ServerUtcNow;
				
				List<BuffInfo> buffInfoList = acountBuffManager.buffInfoList.FindAll( x => {
					if(now >= x.expireDate) return false;
					
					BuffTable buff = BuffTable.Get( (int)x.buffKey );
					if( buff == null ) return false;
					
					return true;					
				});								
				
				if( buffInfoList.Count > 0 ) return buffInfoList;
			}
			
			// Returns null rather than an empty list when nothing is active, so callers must check
			// for null.
			return null;
		}


	}
	
}
