/*
 * Holds the shared static state for the ranked arena screens: the server ranking list, the battle
 * cooldown, rank grades, the UI setting mode and the skill-order editor for the selected master.
 * Server responses arrive through ArenaRankUILogic and are passed to SetArenaRankInfo, which
 * clears the old state, rebuilds the ranked user list and cooldown, and then sends an event;
 * readers get the results through getUserDataAt and getMyIndexInUserList. StartArenaRank checks
 * the daily play count and then the cooldown before it fetches the opponent and changes scene.
 * Skill-order edits stay local until saveSkill posts them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CommonDataClass;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Coma.OutGame.UILogicEvent;
using Coma.Data;

namespace Coma.OutGame.ArenaRank {
	using Action = System.Action;
public class ArenaRankGlobals {

	/// <summary>
	/// The number of each value is the digit that getSlotIndexByFormationID looks for in a
	/// formation string; only Master1 to Master3 map to account team slots.
	/// </summary>
	public enum FormationID {
		None = 0,
		Master1,
		Master2,
		Master3,
		Soldier1,
		Soldier2,
		Knight
	}
	
	public const string FORMATION_DEFAULT = "465002130";
	public const int RANK_CHECK_TYPE_ABSOLUTE = 1;
	public const int RANK_CHECK_TYPE_PERCENT = 2;
	
	#region Data UI Related
	private static ArenaRankUIManager _arenaRankUIManager = new ArenaRankUIManager();
	private static SkillSequenceManager _skillSequenceManager = new SkillSequenceManager();
	public static ArenaRankUIManager arenaRankUIManager { get { return _arenaRankUIManager; } }
	public static SkillSequenceManager skillSequenceManager { get { return _skillSequenceManager; } }

	public enum UISettingMode {
		None = 0,
		Formation,
		SkillOrder
	}
	
	public class ArenaRankUIManager {
		public UISettingMode uiSettingMode { get; private set; }
		
		public ArenaRankUIManager() { uiSettingMode = UISettingMode.None; }
		/// <summary>
		/// The event is sent only when the mode actually changes, so setting the same mode twice
		/// fires nothing.
		/// </summary>
		public void setUISettingMode(UISettingMode value) {
			if (value == uiSettingMode) {
				return;
			}
			uiSettingMode = value;
			EventManager.Send(new ArenaRank_UISettingModeChanged());
		}
	}
	#endregion

	#region Utility
	/// <summary>
	/// Any non-master entry (None, Soldier1, Soldier2, Knight) gives 0, which SkillSequenceManager
	/// treats as no master.
	/// </summary>
	public static int getMasterIDByFormationID(FormationID formationID) {
		if (formationID == FormationID.Master1) {
			return DataManager.Instance.accountInfo.team_slot1;
		} else if (formationID == FormationID.Master2) {
			return DataManager.Instance.accountInfo.team_slot2;
		} else if (formationID == FormationID.Master3) {
			return DataManager.Instance.accountInfo.team_slot3;
		}
		return 0;
	}

	/// <summary>
	/// Any string that is not exactly nine characters falls back to FORMATION_DEFAULT; the result
	/// is the position of the digit for the id, e.g. Soldier1 (4) searches for '4', and the result
	/// is -1 if that digit is absent.
	/// </summary>
	public static int getSlotIndexByFormationID(string formationValue, FormationID id) {
		if (string.IsNullOrEmpty(formationValue) || formationValue.Length != 9) {
			formationValue = FORMATION_DEFAULT;
		}
		return formationValue.IndexOf((char)('0' + (int)id));
	}
	#endregion
	
	#region ArenaRank Server Data
	private static long totalUserCount = 0;
	private static List<ArenaRankUser> arenaRankUserList = null;

	public static int arenaRankUserCount {
		get { return arenaRankUserList == null ? 0 : arenaRankUserList.Count; }
	}
	
	public static float battleDelaySec {
		get { return GlobalValueTable.Get(13).valueNum; }
	}
	/// <summary>
	/// Starts at 0, is set by SetArenaRankInfo and counts down through setElapsedTime; it can go
	/// below zero, and StartArenaRank blocks only while it is above zero.
	/// </summary>
	public static float battleDelayRemainingSec { get; private set; }
	public static void setElapsedTime(float deltaTime) {
		battleDelayRemainingSec -= deltaTime;
	}
	
	public static void Reset() {
		_Reset();
		EventManager.Send(new ArenaRank_ResponseGetArenaRankInfo());
	}
	/// <summary>
	/// ArenaRank send 된거 다시 받아오기 전까지는 꼭 이거 호출해서 초기화한 후에 설정 해줄것
	/// </summary>
	private static void _Reset() {
		totalUserCount = 0;
		arenaRankUserList = null;
		battleDelayRemainingSec = 0;
	}

	
	/// <summary>
	/// _Reset runs first, so a missing key that throws partway through leaves the list empty rather
	/// than stale.
	/// </summary>
	public static void SetArenaRankInfo(JObject result) {
		_Reset();
		
		DataManager.Instance.SetRankingWarInfo(result["ranking_war_info"]);
		totalUserCount = long.Parse(result["total_user_count"].ToString());
		
		List<DC_SIMPLE_ACCOUNT> list = null;
		if (result["compressed_data"] != null) {
			string decompData = Crypto.Decompress(result["compressed_data"].ToString());
			list = JArray.Parse(decompData).ToObject<List<DC_SIMPLE_ACCOUNT>>();
		}
		
		// generateArenaRankUserList removes ranks from this list as it assigns them.
		List<long> possibleBattleRankList = result["opponent_ranks"].ToObject<List<long>>();
		arenaRankUserList = generateArenaRankUserList(list, possibleBattleRankList);
		
		
		
		// Example with a 30 s delay: elapsed 12 gives 18 remaining, elapsed 40 gives 0, and a
		// negative elapsed of -5 would give 35, which Math.Min caps at 30.
		float batteDelayRemainingSec = 0f;
		float elapsedSec = (float)Network.NetworkManager.Instance.ServerUtcNow.Subtract(DataManager.Instance.rankingWarInfo.rw_client_play_time).TotalSeconds;
		if (elapsedSec < battleDelaySec) {
			batteDelayRemainingSec = Math.Min(battleDelaySec - elapsedSec, battleDelaySec);
		}
		battleDelayRemainingSec = batteDelayRemainingSec;
		
		
		EventManager.Send(new ArenaRank_ResponseGetArenaRankInfo());
	}
	
	/// <summary>
	/// 그라운드 랭킹 데이터를 생성해 리턴해준다
	/// 서버로부터 받은 simpleAccountList 순서대로 랭킹 설정해 준다.
	/// </summary>
	private static List<ArenaRankUser> generateArenaRankUserList(List<DC_SIMPLE_ACCOUNT> list, List<long> possibleBattleRankList) {
		if (list == null || list.Count == 0) return null;
		
		List<ArenaRankUser> userData = new List<ArenaRankUser>();
		long myUID = Singleton<DataManager>.Instance.accountInfo.uid;
		bool isRankingWarRankOver100 = Singleton<DataManager>.Instance.rankingWarInfo.rank > 100;
		
		// The first rankLimitBreakCount entries are ranked by position (index 5 becomes rank 6);
		// when the player's own rank is 1, the offset drops to 0 and 101 entries are ranked this
		// way.
		int firstRankModifier = 1;
		int rankLimitBreakCount = 100;
		if (Singleton<DataManager>.Instance.rankingWarInfo.rank == 1) {
			firstRankModifier = 0;
			rankLimitBreakCount = 101;
		}
		
		for (int i = 0, imax = list.Count; i < imax; ++i) {
			ArenaRankUser userRankData = null;
			if (i < rankLimitBreakCount) {
				long actualRank = i + firstRankModifier;
				// A positional rank is challengeable only if it is in opponent_ranks, and removing
				// it there keeps it from being handed out again below.
				int rankIndex = possibleBattleRankList.FindIndex((long x) => { return x == actualRank; });
				userRankData = new ArenaRankUser(list[i], actualRank, rankIndex != -1);
				if (rankIndex != -1) possibleBattleRankList.RemoveAt(rankIndex);
				userData.Add(userRankData);
				continue;
			}
			
			// Past the positional range, the player's own entry is kept only when the own rank is
			// over 100, and it is shown with that rank and never challengeable.
			bool isOwnerUid = (list[i].owner_uid == myUID);
			if (isOwnerUid) {
				if (isRankingWarRankOver100) {
					userRankData = new ArenaRankUser(list[i], Singleton<DataManager>.Instance.rankingWarInfo.rank, false);
					userData.Add(userRankData);
				}
			} else if (possibleBattleRankList.Count > 0) {
				userRankData = new ArenaRankUser(list[i], possibleBattleRankList[0], true);
				userData.Add(userRankData);
				possibleBattleRankList.RemoveAt(0);
				continue;
			} else {
				Debug.LogError("Ranking War Data Error!");
			}
		}
		return userData;
	}
	
	/// <summary>
	/// Returns -1 when the list is empty or holds no entry with the player's uid.
	/// </summary>
	public static int getMyIndexInUserList() {
		if (arenaRankUserCount == 0) return -1;
		long myUID = Singleton<DataManager>.Instance.accountInfo.uid;
		return arenaRankUserList.FindIndex((ArenaRankUser x) => { return x.simpleAccount != null && x.simpleAccount.owner_uid == myUID; });
	}
	
	public static ArenaRankUser getUserDataAt(int index) {
		if (index < 0 || index >= arenaRankUserCount) return null;
		return arenaRankUserList[index];
	}

	/// <summary>
	/// The checks run in order: the daily play limit (which may offer a paid reset), then the
	/// battle cooldown, then the ranking stage lookup, and only then the opponent request.
	/// </summary>
	public static void StartArenaRank(long targetUserID, long targetUserRanking) {
		// 참가 불가
		int currentCount;
		int maxCount;
		GetArenaRankPlayCount(out currentCount, out maxCount);
		if (currentCount >= maxCount) {
			int numResetLimit = (int)GlobalValueTable.Get(38).valueNum;
			bool bResetTicket = Singleton<DataManager>.Instance.rankingWarInfo.rw_day_reset_cnt < numResetLimit;
			if (bResetTicket) {
				int numTicketPrice = 0;
				int priceKey = (int)GlobalValueTable.Get(300).valueNum;
				PriceTable table = PriceTable.Get(priceKey);
				if (table != null) {
					numTicketPrice = table.price01Num;
				}
				// Example: a limit of 3 with 1 reset used shows 2 resets left.
				int numResetCount = numResetLimit - Singleton<DataManager>.Instance.rankingWarInfo.rw_day_reset_cnt;
				SceneBase.ShowMessage(Localization.Format("UI.ArenaRank.ResetPlayCount", numTicketPrice, maxCount, numResetCount)
					, MessageBox.Type.YESNO, (bool result) => {
					if (result) {
						ArenaRankUILogic.Request_ResetArenaRankDailyPlayCount();
					}
				});
			}
			else {
				SceneBase.ShowMessage(Localization.Get("UI.ArenaRank.ResetPlayCountOver")
					, MessageBox.Type.OK, null);
			}
			return;
		}
		if (battleDelayRemainingSec > 0f) {
			SceneBase.ShowMessage(Localization.Format("UI.ArenaRank.Error.BattleDelay", (int)Math.Ceiling(battleDelayRemainingSec))
				, MessageBox.Type.OK, null);
			return;
		}
		
		ExtraGameModeStage stage = ExtraGameModeStage.Find((ExtraGameModeStage item) => item.gameModeSubType == (int)GameModeSubType.RANKING);
		if (stage == null) {
			return;
		}
		ArenaRankUILogic.Request_VisitAccount(targetUserID, (JObject visit_info) => {
			// The opponent's rank and grade are overwritten with the values from the ranking list
			// before the ArenaReady scene reads them.
			visit_info["ranking_war_info"]["rank"] = targetUserRanking;
			visit_info["ranking_war_info"]["rank_grade"] = getGradeByRank(targetUserRanking);
			gotoArenaReady(stage.ID, visit_info, "ArenaRank");
		});
	}
	
	public static void gotoArenaReady(int stageID, JObject visit_info, string PrevScene) {
		SceneBase.DoChangeScene("ArenaReady", new SceneParam() {
			{ "StageID", stageID },
			{ "Opponent", visit_info },
			{ "PrevScene", PrevScene }
		});
	}
	
	/// <summary>
	/// current counts only if the last play was today, so it reads 0 after a day change; max is the
	/// table base plus the VIP bonus, if the VIP table has a row.
	/// </summary>
	public static void GetArenaRankPlayCount(out int current, out int max) {
		current = 0;
		if (Utility.SBBUIUtil.IsInToday(Singleton<DataManager>.Instance.rankingWarInfo.rw_client_play_time))
			current = Singleton<DataManager>.Instance.rankingWarInfo.rw_day_cnt;
		max = GlobalValueTable.Get(39).valueNum.ToInt();
		VipTable table = VipTable.Get(Singleton<DataManager>.Instance.accountInfo.vip_lv);
		if (table != null) max += table.ticketUPRankingWar;
	}
	
	/// <summary>
	/// Grades are checked from 5 down to 2 and the first threshold that covers the rank wins; ranks
	/// of 0 or below and uncovered ranks give 1.
	/// </summary>
	public static int getGradeByRank(long rank) {
		if (rank <= 0) return 1;
		
		if (rank <= getLowestRankByGrade(5)) {
			return 5;
		}
		if (rank <= getLowestRankByGrade(4)) {
			return 4;
		}
		if (rank <= getLowestRankByGrade(3)) {
			return 3;
		}
		if (rank <= getLowestRankByGrade(2)) {
			return 2;
		}
		
		// 1 : 그 외
		return 1;
	}
	
	/// <summary>
	/// rankStandard 1 (RANK_CHECK_TYPE_ABSOLUTE) uses highRankPerMax as a rank; any other value
	/// scales it by totalUserCount, e.g. 2000 users × 0.05 gives 100. A missing grade gives 0,
	/// which no positive rank satisfies.
	/// </summary>
	public static int getLowestRankByGrade(int grade) {
		ArenaRankGrade data = ArenaRankGrade.Find((ArenaRankGrade x) => x.grade == grade);
		if (data == null) return 0;
		
		if (data.rankStandard == 1) return (int)data.highRankPerMax;
		return (int)(totalUserCount * data.highRankPerMax);
	}
	#endregion
	

	#region Skill
	/// <summary>
	/// skillIndexList holds the saved order for masterID and skillIndexListNew holds the edited
	/// order; both reset to 0,1,2 when no master data is found.
	/// </summary>
	public class SkillSequenceManager {
		public const int SKILL_COUNT = 3;
		public int masterID { get; private set; }
		private List<int> skillIndexList;
		private List<int> skillIndexListNew;
		
		public SkillSequenceManager() {
			reset();
		}
		public void reset() {
			masterID = 0;
			skillIndexList = ArenaRankGlobals.Util.getDefaultSkillOrder();
			cloneSkillData();
		}
		private void cloneSkillData() {
			skillIndexListNew = skillIndexList.Clone();
		}
		
		private bool isValidIndex(int index) {
			if (index < 0 || index >= SKILL_COUNT) return false;
			return true;
		}
		
		/// <summary>
		/// Returns the slot position of a skill in the edited order, or -1 if the skill index is
		/// not in the list.
		/// </summary>
		public int getSkillOrder(int skillIndex) {
			return skillIndexListNew.IndexOf(skillIndex);
		}
		/// <summary>
		/// Only the edited list changes; invalid or equal indices return false and leave it as it
		/// was.
		/// </summary>
		public bool swapSkill(int indexA, int indexB) {
			if (isValidIndex(indexA) == false) return false;
			if (isValidIndex(indexB) == false) return false;
			if (indexA == indexB) return false;
			
			int tmp = skillIndexListNew[indexA];
			skillIndexListNew[indexA] = skillIndexListNew[indexB];
			skillIndexListNew[indexB] = tmp;
			return true;
		}

		/// <summary>
		/// The reset runs first, so choosing a non-master formation leaves masterID at 0 with the
		/// default order, and the event fires for every choice.
		/// </summary>
		public void selectFormationID(ArenaRankGlobals.FormationID formationID) {
			reset();
			
			switch (formationID) {
			case ArenaRankGlobals.FormationID.Master1:
			case ArenaRankGlobals.FormationID.Master2:
			case ArenaRankGlobals.FormationID.Master3:
				int masterID = getMasterIDByFormationID(formationID);
				setSelectedMaster(masterID);
				break;
			}
			EventManager.Send(new ArenaRank_SkillOrder_SelectedMasterChanged());
		}
		
		private void setSelectedMaster(int masterID) {
			this.masterID = masterID;
			updateDataFromDcChar();
		}
		
		private void updateDataFromDcChar() {
			_updateDataFromDcChar();
			cloneSkillData();
		}
		private void _updateDataFromDcChar() {
			if (masterID == 0) {
				return;
			}
			
			Master masterData = Master.Get(masterID);
			if (masterData == null) {
				return;
			}
			
			DC_CHAR dcChar = DataManager.Instance.FindMaster(masterID);
			if (dcChar == null) return;
			
			skillIndexList = Util.getSkillOrder(dcChar);
		}
		
		/// <summary>
		/// Compares the saved order, not the edited one, so saving an unchanged order sends no
		/// request.
		/// </summary>
		private bool checkDataChanged(CharSkillSequence data) {
			if (skillIndexList[0] == data.sequence1 && skillIndexList[1] == data.sequence2 && skillIndexList[2] == data.sequence3) return false;
			return true;
		}

		public void saveSkill() {
			CharSkillSequence data = new CharSkillSequence();
			data.sequence1 = skillIndexListNew[0];
			data.sequence2 = skillIndexListNew[1];
			data.sequence3 = skillIndexListNew[2];
			_saveSkill(data);
		}
		/// <summary>
		/// The default order is shown at once, but it is sent only if it differs from the saved
		/// order.
		/// </summary>
		public void resetSkill() {
			skillIndexListNew = ArenaRankGlobals.Util.getDefaultSkillOrder();
			EventManager.Send(new ArenaRank_SkillOrder_SkillSlotOrderChanged());
			saveSkill();
		}
		private void _saveSkill(CharSkillSequence data) {
			if (checkDataChanged(data) == false) {
				return;
			}

			// On success, the request has already written the new sequence into the character
			// data, so reloading from it makes the saved and edited orders match.
			ArenaRankUILogic.Request_CharacterSetSkillSequence(masterID, data, () => {
				updateDataFromDcChar();
				EventManager.Send(new ArenaRank_SkillOrder_SkillSlotOrderChanged());
			});
		}
	#endregion
	}

	public class Util {
		public static List<int> getDefaultSkillOrder() {
			List<int> skillOrder = new List<int>(SkillSequenceManager.SKILL_COUNT);
			for (int i = 0; i < SkillSequenceManager.SKILL_COUNT; ++i) {
				skillOrder.Add(i);
			}
			return skillOrder;
		}
		
		/// <summary>
		/// The stored sequence is used only if its three values are exactly 0, 1 and 2 in some
		/// order: {2,0,1} removes all three keys and is used, while {0,0,1} leaves key 2 and keeps
		/// the default.
		/// </summary>
		public static List<int> getSkillOrder(DC_CHAR dcChar) {
			List<int> skillOrderList = getDefaultSkillOrder();
			if (dcChar != null) {
				CharSkillSequence skillSequence = JObject.Parse(dcChar.skillSequence).ToObject<CharSkillSequence>();
				if (skillSequence != null) {
					Dictionary<int, bool> dict = new Dictionary<int, bool>();
					dict[0] = true;
					dict[1] = true;
					dict[2] = true;
					dict.Remove(skillSequence.sequence1);
					dict.Remove(skillSequence.sequence2);
					dict.Remove(skillSequence.sequence3);
					if (dict.Count == 0) {
						skillOrderList[0] = skillSequence.sequence1;
						skillOrderList[1] = skillSequence.sequence2;
						skillOrderList[2] = skillSequence.sequence3;
					}
				}
			}
			return skillOrderList;
		}
	}
	
	
}
}
