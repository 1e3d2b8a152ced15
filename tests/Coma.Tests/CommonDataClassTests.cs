/*
 * Exercises the row classes of the CommonDataClass library and its GameDataClassUtil registry,
 * pinning down the exact strings, numbers, types and exceptions the client relies on. Each fact
 * builds fresh rows from their constructors, so the facts share nothing except the registry
 * singleton, which is only read here. The row facts cover reflective property access, the account
 * summary string, packed tutorial flags, comma-separated uid lists, daily resets and reward
 * merging. The registry facts cover lookup by class name, per-class format versions and property
 * sets. The facts that write to the registry use a new GameDataClassUtil rather than Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonDataClass;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Coma.Tests
{
	public class CommonDataClassTests
	{
		// Reflective access by property name, as the client's DataExtensions uses it.
		[Fact]
		public void RowGetsSetsAndTypesPropertiesByName()
		{
			DC_CHAR c = new DC_CHAR(7, 101);
			Assert.True(c.SetPropertyValue("item_slt2", 55));
			// An int goes in but a long comes out, so the setter converts to the property's type.
			// A string that is not a number makes the setter return false rather than throw.
			Assert.Equal(55L, c.GetPropertyValue("item_slt2"));
			Assert.Equal(typeof(long), c.GetPropertyType("item_slt2"));
			Assert.False(c.SetPropertyValue("item_slt2", "x"));
			// An unknown name is not an error: the setter returns false and both getters return
			// null, and a null name is treated the same way.
			Assert.False(c.SetPropertyValue("nope", 1));
			Assert.Null(c.GetPropertyValue("nope"));
			Assert.Null(c.GetPropertyType(null));
			// Validity needs the keys. The keyed row is valid, a row from the empty constructor is
			// not, and neither is a DC_ACCOUNT_INFO built from a single number.
			Assert.True(c.GetValidData());
			Assert.False(new DC_CHAR().GetValidData());
			Assert.False(new DC_ACCOUNT_INFO(1).GetValidData());
		}

		// The registry knows every row class of the library by name.
		[Fact]
		public void RegistryCreatesEveryRowClassByNameAndSplitsItIntoNameAndKeys()
		{
			GameDataClassUtil util = GameDataClassUtil.Instance;
			Assert.Same(util, GameDataClassUtil.Instance);
			// Counts every DataClassRoot subclass in the library's assembly, so the registry must
			// hold exactly one entry per row class; one more or one fewer fails here.
			List<Type> rows = typeof(DataClassRoot).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(DataClassRoot))).ToList();
			Assert.Equal(rows.Count, util._classTypeNames.Count);
			foreach (Type t in rows)
			{
				Assert.IsType(t, util.CreateObjectByName(t.Name));
				Assert.Same(t, util.GetClassType(t.Name));
				// Properties are compared by count only, so a class whose property names differ
				// but whose count matches still passes.
				Assert.Equal(t.GetProperties().Length, util.GetClassProperties(t.Name).Length);
			}
			string name;
			object unique, owner;
			bool multiple;
			// The tuple compare checks boxed types exactly. The key must come back as an int 301
			// and the owner as a long 5, so 301L, or 5 as an int, would fail.
			Assert.True(util.GetObjectInfo(new DC_STAGE_INFO(5, 301), out name, out unique, out owner, out multiple));
			Assert.Equal(("DC_STAGE_INFO", (object)301, (object)5L, true), (name, unique, owner, multiple));
			// A null row gives false and leaves name null. Unknown names throw exactly Exception,
			// not a subclass, while a null type name returns null.
			Assert.False(util.GetObjectInfo(null, out name, out unique, out owner, out multiple));
			Assert.Null(name);
			Assert.Throws<Exception>(() => util.CreateObjectByName("DC_NONE"));
			Assert.Throws<Exception>(() => util.GetClassType("DC_NONE"));
			Assert.Throws<Exception>(() => util.GetClassProperties("DC_NONE"));
			Assert.Null(util.GetClassType(null));
		}

		[Fact]
		public void RegistryKeepsFormatVersionsAndPropertySetsPerClass()
		{
			GameDataClassUtil util = new GameDataClassUtil();
			// Keys are version numbers written as strings, and values are comma-separated field
			// lists. Version 2's empty middle field survives the split as "", so field positions
			// stay fixed.
			util.SetDataClassFormat("DC_NICKNAME", new Dictionary<string, string> { { "1", "name,owner_uid" }, { "2", "name,,utime" } });
			Assert.Equal(new[] { "name", "", "utime" }, util.GetDataClassFormat("DC_NICKNAME", 2));
			// An unknown version of a known class and any version of a class with no formats both
			// give null.
			Assert.Null(util.GetDataClassFormat("DC_NICKNAME", 3));
			Assert.Null(util.GetDataClassFormat("DC_MAIL", 1));
			// Formats can be set only once per class: a second call throws ArgumentException. A
			// version key that is not an integer, such as "v1", throws FormatException.
			Assert.Throws<ArgumentException>(() => util.SetDataClassFormat("DC_NICKNAME", new Dictionary<string, string> { { "1", "name" } }));
			Assert.Throws<FormatException>(() => util.SetDataClassFormat("DC_MAIL", new Dictionary<string, string> { { "v1", "uid" } }));
			// The last call wins, so 1 then 2 reads back 2. A class never given a current version
			// throws KeyNotFoundException rather than returning a default.
			util.SetCurDataClassFormatVersion("DC_NICKNAME", 1);
			util.SetCurDataClassFormatVersion("DC_NICKNAME", 2);
			Assert.Equal(2, util.GetCurDataClassFormatVersion("DC_NICKNAME"));
			Assert.Throws<KeyNotFoundException>(() => util.GetCurDataClassFormatVersion("DC_MAIL"));

			// The name set and the name-to-type map are passed separately. A name missing from
			// them, like utime, reads as absent and typeless even though format version 2 lists
			// it.
			util.SetDataClassProperty("DC_NICKNAME", new HashSet<string> { "name" }, new Dictionary<string, Type> { { "name", typeof(string) } });
			Assert.True(util.CheckDataClassContainsPropertyName("DC_NICKNAME", "name"));
			Assert.False(util.CheckDataClassContainsPropertyName("DC_NICKNAME", "utime"));
			Assert.False(util.CheckDataClassContainsPropertyName("DC_MAIL", "name"));
			Assert.Equal(typeof(string), util.GetDataClassPropertyType("DC_NICKNAME", "name"));
			Assert.Null(util.GetDataClassPropertyType("DC_NICKNAME", "utime"));
			Assert.Null(util.GetDataClassPropertySet("DC_MAIL"));
			// As with formats, property data for a class can be set only once.
			Assert.Throws<ArgumentException>(() => util.SetDataClassProperty("DC_NICKNAME", new HashSet<string>(), new Dictionary<string, Type>()));
		}

		// Account rows.
		[Fact]
		public void SimpleAccountSummarisesLevelAndTeamSlots()
		{
			// The summary info string is the level followed by one sid,lv,star triple per team
			// slot, all joined by '/'.
			DC_ACCOUNT_INFO acc = new DC_ACCOUNT_INFO(9) { n_name = "kim", lv = 12 };
			acc.SetTeamSlot(101, 102, 103);
			// A -1 leaves that slot as it is, so the team becomes 101, 202, 103.
			acc.SetTeamSlot(-1, 202, -1);
			Dictionary<int, DC_CHAR> chars = new Dictionary<int, DC_CHAR> { { 101, new DC_CHAR(9, 101) { lv = 30, star_grade = 5 } }, { 202, new DC_CHAR(9, 202) { lv = 2, star_grade = 1 } } };
			DC_SIMPLE_ACCOUNT sum = new DC_SIMPLE_ACCOUNT();
			sum.Initialize(acc, chars);
			// Slot 3 holds 103 but the map has no character 103, so it is written as 0,0,0. The
			// other two slots take lv and star_grade from their rows.
			Assert.Equal(("kim", 9L, "12/101,30,5/202,2,1/0,0,0"), (sum.name, sum.owner_uid, sum.info));

			// A rebuilt summary takes the new level and keeps the slots it finds no character for.
			acc.lv = 13;
			// This map holds only 103, so slots 1 and 2 keep their triples from the first build.
			// Slot 3 now reads 103,7,0, with star_grade left at its default 0.
			sum.Initialize(acc, new Dictionary<int, DC_CHAR> { { 103, new DC_CHAR(9, 103) { lv = 7 } } });
			Assert.Equal("13/101,30,5/202,2,1/103,7,0", sum.info);
			DC_SIMPLE_ACCOUNT none = new DC_SIMPLE_ACCOUNT();
			// A null map on a fresh summary does not throw: every slot comes out 0,0,0 and only
			// the level is filled in.
			none.Initialize(acc, (Dictionary<int, DC_CHAR>)null);
			Assert.Equal("13/0,0,0/0,0,0/0,0,0", none.info);
		}

		[Fact]
		public void AccountLocalTimeAndCombatPowerSlots()
		{
			DC_ACCOUNT_INFO acc = new DC_ACCOUNT_INFO(1) { utc_offset = 9 };
			// utc_offset counts hours: 15:00 on 1 January plus 9 hours is midnight on 2 January.
			Assert.Equal(new DateTime(2020, 1, 2, 0, 0, 0), acc.GetLocalTime(new DateTime(2020, 1, 1, 15, 0, 0)));
			DC_COMBATPOWER cp = new DC_COMBATPOWER(1);
			// Slot 2 takes 50. Slot 4 is refused with false and leaves every slot as it was.
			Assert.True(cp.SetMasterCombatPower(2, 50));
			Assert.False(cp.SetMasterCombatPower(4, 70));
			Assert.Equal((0, 50, 0), (cp.t_s1_cp, cp.t_s2_cp, cp.t_s3_cp));
		}

		// Character, item and transcend rules.
		[Fact]
		public void CharacterTranscendPointsAndItemSlots()
		{
			DC_CHAR c = new DC_CHAR(1, 101) { tc_lv = 3, tc_health_point = 10, tc_recovery_point = 8, item_slt3 = 77 };
			// The expected values are a maximum of 15 for tc_lv 3 with argument 5, that is 3 * 5,
			// and 10 + 8 = 18 points spent on health and recovery. Usable points are therefore 15
			// - 18 = -3; the result is not clamped at zero.
			Assert.Equal(15, c.MaxTranscend_Point(5));
			Assert.Equal(18, c.TotAmountTranscend_Point());
			Assert.Equal(-3, c.UseableTranscend_Point(5));
			// After TranscendStatInitialize the usable points equal the maximum again.
			c.TranscendStatInitialize();
			Assert.Equal(15, c.UseableTranscend_Point(5));
			// item_slt3 was 77 before this call.
			c.ClearItemSlots();
			Assert.Equal(0L, c.item_slt3);

			TranscendStatUp up = new TranscendStatUp();
			up.statInfoList.Add(new TranscendStatUp.StatInfo { stattype = 5, count = 3 });
			up.statInfoList.Add(new TranscendStatUp.StatInfo { stattype = 6, count = -2 });
			up.statInfoList.Add(new TranscendStatUp.StatInfo { stattype = 5, count = 5 });
			Assert.Equal((short)3, up.Get_Point(TranscendStatType.Health));
			Assert.Equal((short)0, up.Get_Point(TranscendStatType.Recovery));
			// Get_UsePoint adds every count, the negative one included: 3 - 2 + 5 = 6.
			Assert.Equal(6, up.Get_UsePoint());

			DC_ITEM item = new DC_ITEM();
			item.Initialize(1, 2, 3, 0, 1, 0, 0);
			Assert.Equal(1, item.amount);
		}

		[Fact]
		public void ItemInfoEquipsAndUnequipsByUid()
		{
			DC_ITEM_INFO inv = new DC_ITEM_INFO(1);
			// Unequipping from an empty list changes nothing and leaves the empty string.
			inv.UnequipItem(5);
			Assert.Equal("", inv.eq_item_uids);
			inv.EquipItem(5);
			inv.EquipItem(9);
			// Equipping appends without checking for duplicates, so 5 appears twice.
			inv.EquipItem(5);
			Assert.Equal("5,9,5", inv.eq_item_uids);
			// Unequipping removes every copy of the uid, turning 5,9,5 into 9.
			inv.UnequipItem(5);
			Assert.Equal("9", inv.eq_item_uids);
			inv.UnequipItem(9);
			Assert.Equal("", inv.eq_item_uids);
			// An entry that is not a number makes the call throw FormatException instead of being
			// skipped.
			inv.eq_item_uids = ",3,x";
			Assert.Throws<FormatException>(() => inv.UnequipItem(3));
		}

		// Progress rows.
		[Fact]
		public void TutorialFlagsPackIntoThreeWords()
		{
			DC_TUTORIAL_INFO t = new DC_TUTORIAL_INFO(1);
			// Three 64-bit words are held as unsigned decimal strings, with flag n at bit n % 64
			// of word n / 64. Flag 70 therefore sets bit 6 of flag1 (64), and flag 191 sets bit 63
			// of flag2 (9223372036854775808).
			t.SetTutorialFlag(0, true);
			t.SetTutorialFlag(70, true);
			t.SetTutorialFlag(191, true);
			// Flag 192 is past the last word. It is ignored without an exception and reads back
			// false.
			t.SetTutorialFlag(192, true);
			Assert.Equal(("1", "64", "9223372036854775808"), (t.flag0, t.flag1, t.flag2));
			Assert.True(t.GetTutorialFlag(70));
			Assert.False(t.GetTutorialFlag(71));
			Assert.False(t.GetTutorialFlag(192));
			// Clearing flag 0 writes its word back as "0" and leaves the other words alone.
			t.SetTutorialFlag(0, false);
			Assert.Equal("0", t.flag0);
			Assert.True(t.GetTutorialFlag(191));
		}

		[Fact]
		public void ProgressRowsResetDailyCountsAndKeepSlotsAndMailIds()
		{
			DateTime now = new DateTime(2020, 5, 1);
			DC_STAGE_INFO st = new DC_STAGE_INFO(1, 301) { clr_state = 1, dp_cnt = 3, dpr_cnt = 2 };
			// The daily reset zeroes both play counts, keeps clr_state and stamps utime with the
			// time passed in.
			st.ResetDailyValue(now);
			Assert.Equal((0, 0, 1, now), (st.dp_cnt, st.dpr_cnt, st.clr_state, st.utime));

			DC_PAST_PROCESS_INFO past = new DC_PAST_PROCESS_INFO(1);
			past.AssignCommonSlots(4, 5, 6);
			// Update stores the result string without touching the common slots assigned just
			// before.
			past.Update("t1", "r1");
			Assert.Equal((4, 5, 6, "r1"), (past.cmn_slot1, past.cmn_slot2, past.cmn_slot3, past.saved_result_string));
			past.ClearCommonSlots();
			Assert.Equal((0, 0, 0), (past.cmn_slot1, past.cmn_slot2, past.cmn_slot3));

			DC_NEWCNT_INFO cnt = new DC_NEWCNT_INFO(1);
			cnt.AddRefundableMuid(5);
			cnt.AddRefundableMuid(12);
			// Refundable uids are appended like equipped ones, with duplicates kept.
			cnt.AddRefundableMuid(5);
			Assert.Equal("5,12,5", cnt.refundable_muids);
		}

		// Social rows.
		[Fact]
		public void FriendInfoResetsDailyCounters()
		{
			DateTime now = new DateTime(2020, 5, 1);
			DC_FRIEND_INFO f = new DC_FRIEND_INFO(1) { recv_freq_del_day = 2, sent_freq_del_day = 3, friend_del_day = 1, del_day_f_uids = "7,8" };
			// Every daily counter goes to 0, the day's uid list becomes an empty string, and utime
			// takes the given time.
			f.ResetDailyValue(now);
			Assert.Equal((0, 0, 0, "", now), (f.recv_freq_del_day, f.sent_freq_del_day, f.friend_del_day, f.del_day_f_uids, f.utime));
		}

		// Mode rows.
		[Fact]
		public void ModeRowsResetRankAndDailyPlaysAndReadOadMaps()
		{
			DC_RANKING_WAR_INFO rw = new DC_RANKING_WAR_INFO(1) { rank = 3, rank_grade = 2 };
			// A -1 marks "no rank" in both rank, a long, and rank_grade.
			rw.ResetRank();
			Assert.Equal((-1L, -1), (rw.rank, rw.rank_grade));

			DC_CHAOS_FOREST_INFO cf = new DC_CHAOS_FOREST_INFO(1) { play_cnt = 2, free_buff = "{\"a\":1}", pay_buff = "{\"b\":1}" };
			// Only the free buff JSON is reset, to an empty object; the paid buff survives the
			// daily reset.
			cf.ResetDailyValue(new DateTime(2020, 5, 1));
			Assert.Equal((0, "{}", "{\"b\":1}"), (cf.play_cnt, cf.free_buff, cf.pay_buff));

			AccountOadMapArea area = new AccountOadMapArea();
			area.positionInfoList.Add(new AccountOadMapArea.PositionInfo { objectID = 11, objectType = 1 });
			area.positionInfoList.Add(new AccountOadMapArea.PositionInfo { objectID = 21, objectType = 2 });
			area.positionInfoList.Add(new AccountOadMapArea.PositionInfo { objectID = 12, objectType = 1 });
			AccountOadMap map = new AccountOadMap();
			map.areaList.Add(area);
			// GetMasters collects the objectID of each objectType 1 position in list order and
			// skips the type 2 entry. GetAllMonsterPositionInfo returns that type 2 entry instead.
			Assert.Equal(new[] { 11, 12 }, map.GetMasters());
			Assert.Equal(21, area.GetAllMonsterPositionInfo().Single().objectID);

			AccountOadBattleInfo bi = new AccountOadBattleInfo { elo = 1200, currentBattleKey = "k", isAttack = true };
			// Clone returns a separate object carrying the same elo, currentBattleKey and
			// isAttack.
			AccountOadBattleInfo copy = (AccountOadBattleInfo)bi.Clone();
			Assert.NotSame(bi, copy);
			Assert.Equal((1200, "k", true), (copy.elo, copy.currentBattleKey, copy.isAttack));
		}

		// Event settings keep their key when initialised again.
		[Fact]
		public void EventSettingInitializeKeepsItsKey()
		{
			DC_SERVER_OPEN_NDAY_EVENT_SETTING s = new DC_SERVER_OPEN_NDAY_EVENT_SETTING(44);
			// Initialize takes day, condition type, condition parameter and reward in that order.
			// The key 44 from the constructor is left in place and comes back as a boxed long.
			s.Initialize(3, 2, 5, "5,10;7,1");
			Assert.Equal(((object)44L, 3, 2, 5, "5,10;7,1"), (s.GetUniqueKey(), s.day, s.conditionType, s.conditionParam, s.reward));
		}

		// A cleared receipt reads as neither purchased nor consumed.
		[Fact]
		public void ReceiptClearResetsToUnknownState()
		{
			ReceiptInfo r = new ReceiptInfo { orderid = "o1", purchasestate = 0, consumptionstate = 1, goodsnumber = 2 };
			// Clear empties orderid, zeroes goodsnumber and sets both states to -1, so a cleared
			// receipt matches neither 0 nor 1.
			r.Clear();
			Assert.Equal(("", -1, -1, 0), (r.orderid, r.purchasestate, r.consumptionstate, r.goodsnumber));
		}

		// Rewards merge; the account's buff JSON reads as the client parses it.
		[Fact]
		public void RewardsMergeAndBuffsParseFromAccountJson()
		{
			RewardInfo a = new RewardInfo { _charLevelUp = true, _charLevelUpLevel = 2 };
			a._list[7] = 10;
			// This reference proves that Merge does not write into a's old dictionary: it still
			// reads 10 afterwards, while a._list reads 15.
			Dictionary<int, int> before = a._list;
			RewardInfo b = new RewardInfo { _cashMoneyUp = true, _charLevelUpLevel = 3 };
			b._list[7] = 5;
			b._list[9] = 1;
			// Flags are ORed and _charLevelUpLevel is summed (2 + 3 = 5). Counts per item key are
			// added, 10 + 5 = 15 for key 7, and key 9 is copied in.
			a.Merge(b);
			Assert.Equal((true, true, false, 5), (a._charLevelUp, a._cashMoneyUp, a._accountLevelUp, a._charLevelUpLevel));
			Assert.Equal(new Dictionary<int, int> { { 7, 15 }, { 9, 1 } }, a._list);
			Assert.Equal(10, before[7]);

			// The account's default buff string parses into a manager with an empty buffInfoList.
			Assert.Empty(JObject.Parse(new DC_ACCOUNT_INFO().buff).ToObject<AccountBuffManager>().buffInfoList);
			// buffKey reads as a long and expireDate as a DateTime parsed from ISO 8601 text.
			AccountBuffManager m = JObject.Parse("{\"buffInfoList\":[{\"buffKey\":3,\"expireDate\":\"2020-05-01T00:00:00Z\"}],\"buffInfoBuyHistory\":[{\"buffKey\":3,\"count\":2}]}").ToObject<AccountBuffManager>();
			Assert.Equal((3L, 2020), (m.buffInfoList[0].buffKey, m.buffInfoList[0].expireDate.Year));
			Assert.Equal(2, m.buffInfoBuyHistory[0].count);
		}
	}
}
