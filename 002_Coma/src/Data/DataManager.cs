using System;
using System.Collections.Generic;
using CommonDataClass;
using Coma.Data.Server;
using Coma.Data.UILogic;
using Coma.Network;
using Coma.OutGame;
using Coma.OutGame.Event;
using Coma.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Coma.Data
{
	/// <summary>
	/// The logged-in account as the screens read it: the account row, the owned masters, items,
	/// cores and runes, progress, tutorial state and the feature models. Replies are merged in
	/// through the Set* methods; the lists are keyed by uid (items) or sid (everything else).
	/// </summary>
	public class DataManager : Singleton<DataManager>
	{
		public class TemporaryValues
		{
			public DateTime nextServerResetTime;
			/// <summary>
			/// Cash spent and gained since the event record was last read.
			/// </summary>
			public long cashValueMinus;
			public long cashValuePlus;
		}

		public DC_ACCOUNT_INFO accountInfo = new DC_ACCOUNT_INFO();
		public List<DC_ITEM> items = new List<DC_ITEM>();
		public List<DC_CHAR> masters = new List<DC_CHAR>();
		public List<DC_CHAR_PARTS> masterParts = new List<DC_CHAR_PARTS>();
		public List<DC_CORE> cores = new List<DC_CORE>();
		public List<DC_CORE_PARTS> coreParts = new List<DC_CORE_PARTS>();
		public List<DC_RUNE> runes = new List<DC_RUNE>();
		public List<DC_MAIL> mails = new List<DC_MAIL>();
		/// <summary>
		/// Master sids owned before the rewards being shown, to tell duplicates apart.
		/// </summary>
		public List<int> lastOwnedMasters = new List<int>();

		public DC_RANKING_WAR_INFO rankingWarInfo = new DC_RANKING_WAR_INFO();
		public DC_NEWCNT_INFO newcntInfo = new DC_NEWCNT_INFO();
		public DC_MINE_JEWEL_INFO mineJewelInfo = new DC_MINE_JEWEL_INFO();
		public DC_STAGE_MASTER_SLOT_INFO stageMasterSlotInfo = new DC_STAGE_MASTER_SLOT_INFO();
		public DC_CHAOS_FOREST_INFO chaosForest = new DC_CHAOS_FOREST_INFO();
		public DC_HISTORY_INFO purchaseHistory = new DC_HISTORY_INFO();
		public ClearReward clearReward;
		public TemporaryValues temporaryValues = new TemporaryValues();

		public Guild guild = new Guild();
		public OAD.OAD oad = new OAD.OAD();
		public UILogicManager uiLogicManager = new UILogicManager();
		public UIHistoryManager uiHistoryManager = new UIHistoryManager();
		public PointChargerAction pointChargerAction = new PointChargerAction();
		public PointChargerPVP pointChargerPVP = new PointChargerPVP();

		/// <summary>
		/// The feature tutorial started by ToggleTutorialFlag, None when none runs.
		/// </summary>
		public TutorialStep currentTutorialToggle = TutorialStep.None;

		DC_TUTORIAL_INFO tutorialInfo = new DC_TUTORIAL_INFO();
		DC_CHAPTER_INFO chapterInfo = new DC_CHAPTER_INFO();

		/// <summary>
		/// True from the first account row until LogOut.
		/// </summary>
		public bool IsLogin { get; private set; }

		void Update()
		{
			if (IsLogin && GameTable.header != null)
			{
				pointChargerAction.Update();
				pointChargerPVP.Update();
			}
		}

		public void LogOut()
		{
			IsLogin = false;
			accountInfo = new DC_ACCOUNT_INFO();
			items.Clear();
			masters.Clear();
			masterParts.Clear();
			cores.Clear();
			coreParts.Clear();
			runes.Clear();
			mails.Clear();
			lastOwnedMasters.Clear();
			rankingWarInfo = new DC_RANKING_WAR_INFO();
			newcntInfo = new DC_NEWCNT_INFO();
			mineJewelInfo = new DC_MINE_JEWEL_INFO();
			stageMasterSlotInfo = new DC_STAGE_MASTER_SLOT_INFO();
			chaosForest = new DC_CHAOS_FOREST_INFO();
			purchaseHistory = new DC_HISTORY_INFO();
			clearReward = null;
			temporaryValues = new TemporaryValues();
			tutorialInfo = new DC_TUTORIAL_INFO();
			chapterInfo = new DC_CHAPTER_INFO();
			currentTutorialToggle = TutorialStep.None;
			guild.reset();
			oad = new OAD.OAD();
			uiLogicManager.clear();
			uiHistoryManager.clear();
		}

		/// <summary>
		/// Asks for the account row with the key the login reply handed out, then hands the reply
		/// on as DataPluginInitialized.
		/// </summary>
		public void InitPlugin(string key1, string key2)
		{
			NetworkManager.Instance.Request(CMMCMsgType.GetMyAccountInfo, result =>
			{
				EventManager.Send(new DataPluginInitialized { result = result });
			}, null, key1, key2);
		}

		#region Replies
		static T Read<T>(JToken token, T current)
		{
			return token == null || token.Type == JTokenType.Null ? current : token.ToObject<T>();
		}

		static List<T> ReadList<T>(JToken token)
		{
			return Read(token, new List<T>());
		}

		/// <summary>
		/// Merges the fields the reply carries into the account row. Cash changes are counted for
		/// the event record, and a higher level is announced as a level-up.
		/// </summary>
		public void SetAccountInfo(JToken token)
		{
			if (token == null)
				return;

			int level = accountInfo.lv;
			long cash = accountInfo.c_money;
			using (JsonReader reader = token.CreateReader())
			{
				JsonSerializer.CreateDefault().Populate(reader, accountInfo);
			}

			bool levelup = IsLogin && accountInfo.lv > level;
			if (IsLogin && accountInfo.c_money > cash)
				temporaryValues.cashValuePlus += accountInfo.c_money - cash;
			else if (IsLogin)
				temporaryValues.cashValueMinus += cash - accountInfo.c_money;

			IsLogin = true;
			EventManager.Send(new UpdateAccountInfo(levelup));
		}

		public void SetNewCntInfo(JToken token)
		{
			newcntInfo = Read(token, newcntInfo);
			CheckNewCntInfo();
		}

		public void SetRankingWarInfo(JToken token)
		{
			rankingWarInfo = Read(token, rankingWarInfo);
			EventManager.Send(new UpdateRankingWarInfo());
		}

		public void SetChapterInfo(JToken token)
		{
			chapterInfo = Read(token, chapterInfo);
		}

		public void SetStageMasterSlotInfo(JToken token)
		{
			stageMasterSlotInfo = Read(token, stageMasterSlotInfo);
			EventManager.Send(new OutGame.UILogicEvent.SelectChapter_MasterChanged());
		}

		public void SetHistoryInfo(JToken token)
		{
			purchaseHistory = Read(token, purchaseHistory);
		}

		public void SetMineJewelInfo(JToken token)
		{
			mineJewelInfo = Read(token, mineJewelInfo);
			EventManager.Send(new UpdateMineJewelInfo());
		}

		public void SetTutorialFlagInfo(JObject token)
		{
			tutorialInfo = Read(token, tutorialInfo);
		}

		public void SetItem(JObject result)
		{
			items = ReadList<DC_ITEM>(result["item_list"]);
		}

		public void SetCores(JObject result)
		{
			cores = ReadList<DC_CORE>(result["core_list"]);
		}

		public void SetCoreParts(JObject result)
		{
			coreParts = ReadList<DC_CORE_PARTS>(result["core_parts_list"]);
		}

		public void SetRunes(JObject result)
		{
			runes = ReadList<DC_RUNE>(result["rune_list"]);
		}

		public void SetMasters(JObject result)
		{
			masters = ReadList<DC_CHAR>(result["char_list"]);
			lastOwnedMasters = masters.ConvertAll(e => e.sid);
		}

		public void SetMasterParts(JObject result)
		{
			masterParts = ReadList<DC_CHAR_PARTS>(result["char_parts_list"]);
		}

		/// <summary>
		/// Adds what a reward_drop_item list gave: masters, cores and their parts, runes and
		/// items. Currencies arrive with the account row. The masters and master parts it unlocks
		/// open the master memories, at once or when reserved (where the rewards are shown first).
		/// </summary>
		public void AcquireReward(JArray drops, bool reserve = false)
		{
			if (drops == null)
				return;

			List<DC_CHAR> unlocked = new List<DC_CHAR>();
			List<DC_CHAR_PARTS> unlockedParts = new List<DC_CHAR_PARTS>();
			foreach (RewardDropItem drop in drops.ToObject<List<RewardDropItem>>())
			{
				ItemTable table = ItemTable.Get(drop.item_sid);
				if (table == null)
					continue;

				int sid = table.itemParam01;
				switch ((ItemType)table.type)
				{
				case ItemType.MASTER:
					if (FindMaster(sid) == null)
					{
						Master master = Master.Get(sid);
						DC_CHAR unlock = new DC_CHAR(accountInfo.uid, sid) { star_grade = master != null ? master.startGrade : 0 };
						AddMaster(unlock);
						unlocked.Add(unlock);
						unlockedParts.Add(FindMasterParts(sid) ?? new DC_CHAR_PARTS(accountInfo.uid, sid));
					}
					break;
				case ItemType.MASTER_PARTS:
					DC_CHAR_PARTS charParts = FindMasterParts(sid);
					if (charParts == null)
						masterParts.Add(charParts = new DC_CHAR_PARTS(accountInfo.uid, sid));
					charParts.amount += drop.item_amt;
					if (!unlockedParts.Contains(charParts))
						unlockedParts.Add(charParts);
					break;
				case ItemType.CORE:
					if (cores.Find(e => e.sid == sid) == null)
					{
						Core core = Core.Get(sid);
						cores.Add(new DC_CORE(accountInfo.uid, sid) { grade = core != null ? core.startGrade : 0 });
					}
					break;
				case ItemType.CORE_PARTS:
					DC_CORE_PARTS parts = coreParts.Find(e => e.sid == sid);
					if (parts == null)
						coreParts.Add(parts = new DC_CORE_PARTS(accountInfo.uid, sid));
					parts.amount += drop.item_amt;
					break;
				case ItemType.RUNE:
					DC_RUNE rune = runes.Find(e => e.sid == drop.item_sid);
					if (rune == null)
						runes.Add(rune = new DC_RUNE(accountInfo.uid, drop.item_sid));
					rune.amount += drop.item_amt;
					break;
				case ItemType.GAME_MONEY:
				case ItemType.CASH_MONEY:
				case ItemType.ACTION_POINT:
				case ItemType.ITEM_UPGRADE_POINT:
				case ItemType.BUFF:
				case ItemType.RUNE_POWDER:
				case ItemType.RAID_TICKET:
				case ItemType.COMMON_CHAR_PARTS:
				case ItemType.BLOOD_STONE:
				case ItemType.RANKINGWAR_POINT:
				case ItemType.JEWEL_ENCHANT:
				case ItemType.JEWEL_RECOVER_SCROLL:
					break;
				default:
					DC_ITEM item = table.overlap ? items.Find(e => e.sid == drop.item_sid) : null;
					if (item != null)
						item.amount += drop.item_amt;
					else
						AddItem(new DC_ITEM(accountInfo.uid, drop.item_uid) { sid = drop.item_sid, amount = drop.item_amt });
					break;
				}
			}
			if (unlockedParts.Count > 0)
				EventManager.Send(new OutGame.UILogicEvent.OpenMasterMemories(reserve, unlocked, unlockedParts));
		}
		#endregion

		#region Items
		public DC_ITEM FindItem(long uid)
		{
			return items.Find(e => e.uid == uid);
		}

		/// <summary>
		/// Replaces the item with the same uid, or adds it.
		/// </summary>
		public void AddItem(DC_ITEM item)
		{
			int index = items.FindIndex(e => e.uid == item.uid);
			if (index < 0)
				items.Add(item);
			else
				items[index] = item;
		}

		public void RemoveItem(long uid)
		{
			items.RemoveAll(e => e.uid == uid);
		}

		public void RemoveItem(DC_ITEM item)
		{
			RemoveItem(item.uid);
		}

		/// <summary>
		/// An item row from a reply; an amount of 0 means it was used up.
		/// </summary>
		public void SetItemData(JToken token)
		{
			DC_ITEM item = token.ToObject<DC_ITEM>();
			if (item.amount == 0)
				RemoveItem(item.uid);
			else
				AddItem(item);
		}

		/// <summary>
		/// The highest ItemLevel row for the item's grade.
		/// </summary>
		public int GetItemMaxLevel(long uid)
		{
			DC_ITEM item = FindItem(uid);
			ItemTable table = item != null ? ItemTable.Get(item.sid) : null;
			if (table == null)
				return 0;

			int max = item.lv;
			ItemLevel.FindAll(e => e.grade == table.grade).ForEach(e => max = Math.Max(max, e.itemLevel));
			return max;
		}
		#endregion

		#region Masters
		public DC_CHAR FindMaster(int sid)
		{
			return masters.Find(e => e.sid == sid);
		}

		public DC_CHAR FindMaster(string name)
		{
			return masters.Find(e => Master.Get(e.sid) != null && Master.Get(e.sid).name == name);
		}

		public DC_CHAR_PARTS FindMasterParts(int sid)
		{
			return masterParts.Find(e => e.sid == sid);
		}

		/// <summary>
		/// Replaces the master with the same sid, or adds it.
		/// </summary>
		public void AddMaster(DC_CHAR master)
		{
			int index = masters.FindIndex(e => e.sid == master.sid);
			if (index < 0)
				masters.Add(master);
			else
				masters[index] = master;
		}

		/// <summary>
		/// A master row from a reply, merged into the owned master with its sid (so what holds that
		/// master sees the change), or added.
		/// </summary>
		public DC_CHAR SetMasterData(JToken token)
		{
			DC_CHAR master = FindMaster((int)token["sid"]);
			if (master == null)
				AddMaster(master = token.ToObject<DC_CHAR>());
			else
				using (JsonReader reader = token.CreateReader())
					JsonSerializer.CreateDefault().Populate(reader, master);
			return master;
		}

		/// <summary>
		/// Level and experience changes from a reply's char_list.
		/// </summary>
		public void UpdateMastersData(JToken token)
		{
			foreach (CharGameResource resource in ReadList<CharGameResource>(token))
			{
				DC_CHAR master = FindMaster(resource.sid);
				if (master != null)
				{
					master.lv = resource.lv;
					master.exp = resource.exp;
				}
			}
		}

		public void setMasterAndMasterParts(List<DC_CHAR_PARTS> parts, List<DC_CHAR> masters)
		{
			foreach (DC_CHAR_PARTS part in parts)
			{
				masterParts.RemoveAll(e => e.sid == part.sid);
				masterParts.Add(part);
			}
			if (masters != null)
				masters.ForEach(AddMaster);
		}

		/// <summary>
		/// abyss_state holds one digit per difficulty; 1 marks the master as used up there.
		/// </summary>
		public void setAbyssNestStateOfMaster(int sid, int difficulty, bool used)
		{
			DC_CHAR master = FindMaster(sid);
			if (master == null)
				return;

			char[] state = master.abyss_state.PadRight(difficulty + 1, '0').ToCharArray();
			state[difficulty] = used ? '1' : '0';
			master.abyss_state = new string(state);
		}

		public int GetMasterCount()
		{
			return masters.Count;
		}

		/// <summary>
		/// The master sids in the three team slots, 0 for an empty slot.
		/// </summary>
		public int[] GetSlots()
		{
			return new int[] { accountInfo.team_slot1, accountInfo.team_slot2, accountInfo.team_slot3 };
		}

		public int GetMasterSlot(int index)
		{
			return GetSlots()[index];
		}

		public int GetMasterSlotIndex(int sid)
		{
			return Array.IndexOf(GetSlots(), sid);
		}

		public bool IsDeployedMaster(int sid)
		{
			return GetMasterSlotIndex(sid) >= 0;
		}

		public int GetDeployedMasterCount()
		{
			return Array.FindAll(GetSlots(), sid => FindMaster(sid) != null).Length;
		}

		/// <summary>
		/// The prefab of the worn costume of the master in the slot; c_skin 0 is the master's own.
		/// </summary>
		public string GetMasterPrefabAtSlot(int slot, bool lobby)
		{
			DC_CHAR master = FindMaster(GetMasterSlot(slot));
			if (master == null)
				return string.Empty;

			CostumeTable skin = CostumeTable.Get(master.c_skin);
			if (skin == null)
				return Master.Get(master.sid).GetCostumePrefab(lobby);
			return lobby ? skin.lobbyMasterprefab : skin.actorprefab;
		}

		/// <summary>
		/// The first costume (costumeOrder 1) comes with the master; others are listed in
		/// h_skin_sids.
		/// </summary>
		public bool IsOwnedSkin(int masterID, int skinID)
		{
			DC_CHAR master = FindMaster(masterID);
			CostumeTable skin = CostumeTable.Get(skinID);
			if (master == null || skin == null)
				return false;
			return skin.costumeOrder == 1 || Array.IndexOf(master.h_skin_sids.Split(','), skinID.ToString()) >= 0;
		}

		public bool IsEquippedSkin(int masterID, int skinID)
		{
			DC_CHAR master = FindMaster(masterID);
			CostumeTable skin = CostumeTable.Get(skinID);
			if (master == null || skin == null)
				return false;
			return master.c_skin == skinID || (master.c_skin == 0 && skin.costumeOrder == 1);
		}

		/// <summary>
		/// A JSON object shaped like a server's visit_info, of this account with the given masters.
		/// </summary>
		public JObject GenerateVisitAccount(List<int> masterSIDs)
		{
			List<DC_CHAR> team = masters.FindAll(e => masterSIDs.Contains(e.sid));
			List<DC_ITEM> equipped = new List<DC_ITEM>();
			team.ForEach(e => equipped.AddRange(e.FindEquipedItems(items)));

			JObject visit = new JObject();
			visit["account_info"] = JsonUtil.ToJObject(accountInfo);
			visit["ranking_war_info"] = JsonUtil.ToJObject(rankingWarInfo);
			visit["core_list"] = JsonUtil.ToJArray(cores.FindAll(e => e.sid == accountInfo.equip_core));
			visit["rune_list"] = JsonUtil.ToJArray(accountInfo.FindEquipedRunes(runes));
			visit["char_list"] = JsonUtil.ToJArray(team);
			visit["rs_char_list"] = new JArray();
			visit["equip_item_list"] = JsonUtil.ToJArray(equipped);
			return visit;
		}

		/// <summary>
		/// Copies the lobby team into the story mode slots on the server.
		/// </summary>
		public void requestSetLobbyMasterToStoryModeMaster(System.Action next)
		{
			DC_STAGE_MASTER_SLOT_INFO info = new DC_STAGE_MASTER_SLOT_INFO(accountInfo.uid);
			info.slot1 = accountInfo.team_slot1;
			info.slot2 = accountInfo.team_slot2;
			info.slot3 = accountInfo.team_slot3;

			NetworkManager.Instance.Request(CMMCMsgType.SetStageMaster, result =>
			{
				SetStageMasterSlotInfo(result["master_slot_info"]);
				if (next != null)
					next();
			}, null, Crypto.base64Encode(JsonUtil.ToJsonString(JsonUtil.ToJObject(info))));
		}

		public void CheckCombatPower()
		{
			accountInfo.CalcCombatPower();
		}
		#endregion

		#region Runes
		public int getRuneCountWithEquipped(int runeID)
		{
			DC_RUNE rune = runes.Find(e => e.sid == runeID);
			return rune != null ? rune.amount : 0;
		}

		public int getRuneCountWithoutEquipped(int runeID)
		{
			return getRuneCountWithEquipped(runeID) - accountInfo.FindEquipedRunes(runes).FindAll(e => e.sid == runeID).Count;
		}

		/// <summary>
		/// The unequipped runes of one RuneDeployTable group, one row per grade that has any.
		/// </summary>
		public List<DC_RUNE> getRuneListWithoutEquippedInGroup(int groupID)
		{
			List<DC_RUNE> list = new List<DC_RUNE>();
			RuneDeployTable group = RuneDeployTable.Get(groupID);
			if (group == null)
				return list;

			int[] sids = { group.runeItemIDNormal, group.runeItemIDMagic, group.runeItemIDRare, group.runeItemIDEpic, group.runeItemIDUnique, group.runeItemIDLegend };
			foreach (int sid in sids)
			{
				int count = getRuneCountWithoutEquipped(sid);
				if (count > 0)
					list.Add(new DC_RUNE(accountInfo.uid, sid) { amount = count });
			}
			return list;
		}

		public int getRuneCountWithoutEquippedInGroup(int groupID)
		{
			int count = 0;
			getRuneListWithoutEquippedInGroup(groupID).ForEach(e => count += e.amount);
			return count;
		}
		#endregion

		#region Account
		/// <summary>
		/// The item skills picked in the account's property slots: digit n of the property string
		/// is slot n's pick, 1 to 3 naming PropertyTable row n + 1's itemSkillID01 to 03.
		/// </summary>
		public static List<ItemSkillTable> GetAccountPropertySkills(IList<int> property)
		{
			List<ItemSkillTable> skills = new List<ItemSkillTable>();
			for (int i = 0; i < property.Count; i++)
			{
				PropertyTable slot = PropertyTable.Get(i + 1);
				if (slot == null || property[i] < 1 || property[i] > 3)
					continue;

				ItemSkillTable skill = ItemSkillTable.Get((int)slot[string.Format("itemSkillID0{0}", property[i])]);
				if (skill != null)
					skills.Add(skill);
			}
			return skills;
		}

		public int getAccountBuffBuyCount(int buffKey)
		{
			if (string.IsNullOrEmpty(accountInfo.buff))
				return 0;

			AccountBuffManager manager = JsonConvert.DeserializeObject<AccountBuffManager>(accountInfo.buff);
			BuffInfoBuyHistory history = manager.buffInfoBuyHistory.Find(e => e.buffKey == buffKey);
			return history != null ? history.count : 0;
		}

		/// <summary>
		/// Rank grades run from 1 up to 5 for the top ranks.
		/// </summary>
		public bool CheckStoreItemRankGrade(int grade)
		{
			return rankingWarInfo.rank_grade >= grade;
		}

		public bool checkAccountLevel(int level, bool showMessage)
		{
			if (accountInfo.lv >= level)
				return true;

			if (showMessage)
				SceneBase.ShowMessage(Localization.Format("Error.NeedAccountLevel", level), MessageBox.Type.OK);
			return false;
		}

		/// <summary>
		/// Offers to buy action points; the new points come with the reply's account row.
		/// </summary>
		public void RequestChargeActionPoint()
		{
			SceneBase.ShowMessage(Localization.Get("UI.ChargeActionPoint"), MessageBox.Type.YESNO, yes =>
			{
				if (yes)
					NetworkManager.Instance.Request(CMMCMsgType.ChargeActionPoint, null);
			});
		}

		/// <summary>
		/// Shows the red dots that the new-count row asks for.
		/// </summary>
		public void CheckNewCntInfo()
		{
			Notification.Flag flags = Notification.Flag.None;
			if (newcntInfo.new_frd_req != 0)
				flags |= Notification.Flag.FriendRequest;
			if (newcntInfo.new_mine != 0)
				flags |= Notification.Flag.Mine;
			if (newcntInfo.new_mail != 0 || newcntInfo.unread_mail_cnt != 0)
				flags |= Notification.Flag.Mail;
			EventManager.Send(new Notification(flags, null));
		}

		/// <summary>
		/// Tells the server a red dot was seen, then clears it here.
		/// </summary>
		public void AckNewCntInfo(AckNewCntInfoType type, System.Action next = null)
		{
			NetworkManager.Instance.Request(CMMCMsgType.AckNewCntInfo, result =>
			{
				switch (type)
				{
				case AckNewCntInfoType.FRIEND: newcntInfo.new_frd = 0; break;
				case AckNewCntInfoType.FRIEND_REQ: newcntInfo.new_frd_req = 0; break;
				case AckNewCntInfoType.MAIL: newcntInfo.new_mail = 0; break;
				case AckNewCntInfoType.MINE: newcntInfo.new_mine = 0; break;
				case AckNewCntInfoType.ROAD_OF_TEST: newcntInfo.new_roadoftest = 0; break;
				}
				CheckNewCntInfo();
				if (next != null)
					next();
			}, null, (int)type);
		}
		#endregion

		#region Story progress
		/// <summary>
		/// From max_stage, the account's highest cleared stage per book; 0 when none.
		/// </summary>
		public int GetLastClearedStageOfBook(int bookID)
		{
			if (string.IsNullOrEmpty(accountInfo.max_stage))
				return 0;
			JToken stage = JObject.Parse(accountInfo.max_stage)[bookID.ToString()];
			return stage != null ? (int)stage : 0;
		}

		public int GetGaindedStarsInChapter(int chapterID)
		{
			return SaveData.story.GetChapterStar(chapterID);
		}

		/// <summary>
		/// The received completion rewards are kept as id lists, one per tier: cp_c1_ids to
		/// cp_c3_ids for chapters and cp_b1_ids to cp_b3_ids for books.
		/// </summary>
		bool IsReceived(string kind, int id, int index)
		{
			string ids = chapterInfo.GetPropertyValue(string.Format("cp_{0}{1}_ids", kind, index + 1)) as string;
			return ids != null && Array.IndexOf(ids.Split(','), id.ToString()) >= 0;
		}

		void SetReceived(string kind, int id, int index)
		{
			string name = string.Format("cp_{0}{1}_ids", kind, index + 1);
			string ids = chapterInfo.GetPropertyValue(name) as string;
			chapterInfo.SetPropertyValue(name, string.IsNullOrEmpty(ids) ? id.ToString() : ids + "," + id);
		}

		public bool IsReceivedChapterCompleteReward(int chapterID, int index)
		{
			return IsReceived("c", chapterID, index);
		}

		public bool IsReceivedBookCompleteReward(int bookID, int index)
		{
			return IsReceived("b", bookID, index);
		}

		public void SetReceivedChapterCompleteReward(int chapterID, int index)
		{
			SetReceived("c", chapterID, index);
		}

		public void SetReceivedBookCompleteReward(int bookID, int index)
		{
			SetReceived("b", bookID, index);
		}

		public bool hasUnreceivedRewardInChapter(int chapterID)
		{
			ChapterTable chapter = ChapterTable.Get(chapterID);
			int stars = GetGaindedStarsInChapter(chapterID);
			for (int i = 0; chapter != null && i < 3; i++)
			{
				int need = (int)chapter[string.Format("complete{0}Stars", i + 1)];
				if (need > 0 && stars >= need && !IsReceivedChapterCompleteReward(chapterID, i))
					return true;
			}
			return false;
		}

		public bool hasUnreceivedRewardInBookOrChapter()
		{
			foreach (BookTable book in BookTable.table)
			{
				int stars, total;
				SaveData.story.GetBookStars(book.ID, out stars, out total);
				for (int i = 0; i < 3; i++)
				{
					int need = (int)book[string.Format("complete{0}Stars", i + 1)];
					if (need > 0 && stars >= need && !IsReceivedBookCompleteReward(book.ID, i))
						return true;
				}
				for (int i = 0; i < 12; i++)
				{
					if (hasUnreceivedRewardInChapter((int)book[string.Format("chapter{0}ID", i + 1)]))
						return true;
				}
			}
			return false;
		}
		#endregion

		#region Tutorial
		public TutorialStep GetTutorialStep()
		{
			return (TutorialStep)accountInfo.tut_step;
		}

		/// <summary>
		/// Moves the main tutorial on: kept here at once and sent to the server.
		/// </summary>
		public void SetTutorialState(TutorialStep step)
		{
			accountInfo.tut_step = (int)step;
			NetworkManager.Instance.Request(CMMCMsgType.UpdateAccountTutorialStep, null, null, (int)step);
		}

		public bool isInMainTutorial()
		{
			return GetTutorialStep() != TutorialStep.End;
		}

		public bool isInSubTutorial()
		{
			return currentTutorialToggle != TutorialStep.None;
		}

		public bool GetTutorialFlag(TutorialStep step)
		{
			return tutorialInfo.GetTutorialFlag((int)step);
		}

		/// <summary>
		/// Starts a feature tutorial the account has not seen: its flag is set on the server and
		/// it becomes currentTutorialToggle. The callback tells whether it was started.
		/// </summary>
		public void ToggleTutorialFlag(TutorialStep step, System.Action<bool> performed)
		{
			if (GetTutorialFlag(step))
			{
				performed(false);
				return;
			}

			NetworkManager.Instance.Request(CMMCMsgType.UpdateAccountTutorialStep, result =>
			{
				tutorialInfo.SetTutorialFlag((int)step, true);
				currentTutorialToggle = step;
				performed(true);
			}, () => performed(false), (int)step);
		}
		#endregion
	}
}
