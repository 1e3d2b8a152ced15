/*
 * Shared guild helpers: guild table lookups for member limits and experience, turning a
 * contribution total into a level and progress, and sending property changes that rebuild the full
 * request from the stored guild data. quitGuild picks a confirmation message from the player's
 * role and member count and sends the quit request only after the player says yes.
 */
using System;
using Coma.Data;
using CommonDataClass;

namespace Coma.OutGame.Guild
{
	public class GuildGlobals {
		public static int getGuildMaxMemberCount( int guildLevel) {
			var tableGuild = GuildTable.Get( guildLevel);
			// A level with no table row gives a limit of 0.
			if (tableGuild == null) {
				return 0;
			}
			
			return tableGuild.limit;
		}

		public static int getNextGuildExp( int guildLevel) {
			int playerNextLevelNeedExp = 0;		// 플레이어가 다음 레벨이 되기 위한 exp

			guildLevel++;
			var nextGuildTable = GuildTable.Get( guildLevel);
			// For example, if the last table row has ID 10, level 10 looks up 11, finds nothing,
			// and returns row 10's needEXP. When the table is empty, or a missing ID lies below
			// the last row's ID, the result stays 0.
			if( nextGuildTable == null) // 다음 level을 얻어오지 못함. 만렙
			{
				if( Coma.Data.GuildTable.table.Count <= 0){	// 테이블이 비어있을때 예외처리
					
				}
				else if( guildLevel > Coma.Data.GuildTable.table[Coma.Data.GuildTable.table.Count - 1].ID) {	// 한계치 넘어갔을 경우 마지막 데이터를 계속 출력
					playerNextLevelNeedExp = Coma.Data.GuildTable.table[Coma.Data.GuildTable.table.Count - 1].needEXP;
				}
			}
			else
			{
				playerNextLevelNeedExp = nextGuildTable.needEXP;		// 다음 level을 위해 필요한 경험치
			}

			return playerNextLevelNeedExp;
		}

		// 길드가 다음 레벨이 되기위한 수치
		public static void calculateGuildContributivenessValues( int guildContributivenessCurrent, out int guildLevel, out int guildContributivenessRemainingAtLevel, out int guildContributivenessMaxAtLevel) {
			int level = 0;
			int remainingValue = 0;
			int maxValue = 0;

			// Rows are walked in table order, so they must be sorted by level. Each row's needEXP
			// is taken from what is left, and the loop stops at the first row that cannot be paid.
			// Example: rows ID 1 needing 100 and ID 2 needing 200, with a total of 250, give level
			// 1, 150 remaining and a max of 200. An empty table gives level 0, the whole total as
			// remaining, and 0 as max.
			for (int index = 0, count = Coma.Data.GuildTable.table.Count; index < count; index++) {
				maxValue = Coma.Data.GuildTable.table[index].needEXP;
				remainingValue = guildContributivenessCurrent - maxValue;	// 레벨업에 필요한 기여도 잔여값. 0미만이면 레벨업 못함

				if (remainingValue < 0) {
					break; // 다음 레벨업  못 하므로 체크 종료
				}

				guildContributivenessCurrent = remainingValue;
				level = Coma.Data.GuildTable.table[index].ID;
			}

			guildLevel = level;
			guildContributivenessRemainingAtLevel = guildContributivenessCurrent;
			// If every row was paid, max is the last row's needEXP.
			guildContributivenessMaxAtLevel = maxValue;
		}
		
		/// <summary>
		/// Same calculation with the level result dropped.
		/// </summary>
		public static void calculateGuildContributivenessCurrentAndMax(int guildContributivenessCurrent, out int contributivenessCurrent, out int contributivenessMax) {
			int guildlevel;
			calculateGuildContributivenessValues(guildContributivenessCurrent, out guildlevel, out contributivenessCurrent, out contributivenessMax);
		}

		#region change guild property
		/// <summary>
		/// The server request takes all four properties together, so each change method copies the
		/// other three from the stored guild.
		/// </summary>
		public static void changeGuildPropertyJoinPermit( GuildJoinPermit guildJoinPermit) {
			string guildName = DataManager.Instance.guild.guild.name;
			string guildIntroduce = DataManager.Instance.guild.guild.introduce;
			string guildNotice = DataManager.Instance.guild.guild.notice;
			GuildUILogic.Request_GuildPropertyChange( guildName, guildIntroduce, guildJoinPermit, guildNotice);
		}

		public static void changeGuildPropertyIntroduction( string introduction) {
			string guildName = DataManager.Instance.guild.guild.name;
			string guildIntroduce = introduction;
			GuildJoinPermit guildJoinPermit = (GuildJoinPermit)DataManager.Instance.guild.guild.joinpermit;
			string guildNotice = DataManager.Instance.guild.guild.notice;
			GuildUILogic.Request_GuildPropertyChange( guildName, guildIntroduce, guildJoinPermit, guildNotice);
		}

		public static void changeGuildPropertyComment( string comment) {
			string guildName = DataManager.Instance.guild.guild.name;
			string guildIntroduce = DataManager.Instance.guild.guild.introduce;
			GuildJoinPermit guildJoinPermit = (GuildJoinPermit)DataManager.Instance.guild.guild.joinpermit;
			GuildUILogic.Request_GuildPropertyChange( guildName, guildIntroduce, guildJoinPermit, comment);
		}
		#endregion
		
		public static string getMemberLevelText( GuildMemberLevel guildMemberLevel) {
			// The key uses the enum's numeric value, so a member level of 1 looks up
			// "UI.Guild.MemberLevel.1".
			return Localization.Get( string.Format("UI.Guild.MemberLevel.{0}", (int)guildMemberLevel));
		}
		
		public static void quitGuild() {
			if (!DataManager.Instance.guild.hasGuild()) {
				return;
			}
			
			var message = string.Empty;
			if (DataManager.Instance.guild.isGuildMaster()) {
				// A master with other members still in the guild only sees an error, and no
				// request is sent.
				if (DataManager.Instance.guild.guildMemberList.Count > 1) {
					// 길드 나가기 : 길드장은 길드원이 1명일 때만 길드를 나가거나 해체할 수 있습니다.
					SceneBase.ShowMessage(Localization.Get("Error.Guild_Quit_MasterOnlyQuitMember1"), MessageBox.Type.OK, null);
					return;
				} else {
					// 길드 해체하시겠습니까?
					message = "UI.Guild.Config.GuildRemoveConfirm";
				}
			} else {
				// 길드를 탈퇴하시겠습니까?
				message = "UI.Guild.Guild.GuildLeaveConfirm";
			}

			SceneBase.ShowMessage( Localization.Get(message), MessageBox.Type.YESNO, (bool result) => {
				if (result) {
					// Disbanding and leaving use the same quit request with the guild key; only
					// the confirmation text differs.
					GuildUILogic.Request_GuildQuit( DataManager.Instance.guild.guild.key);
				}
			});
		}
	}
}
