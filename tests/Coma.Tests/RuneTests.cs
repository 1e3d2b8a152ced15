using System.Linq;
using Coma.Data;
using Coma.OutGame.Rune;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static Coma.Tests.Session;

namespace Coma.Tests
{
	// The Rune screen, reached from the Lobby: equip, enchant, disassemble and the paid slot.
	public class RuneTests
	{
		// A level-5 player with gold, cash, rune powder and three copies of rune 301 (group 1), past the rune tutorial.
		static Session Runes(string account = "{}") => new Session(r =>
		{
			JObject info = (JObject)r["GetMyAccountInfo"]["account_info"];
			info.Merge(JObject.Parse("{'lv':5,'g_money':1000,'c_money':500,'rune_upg_cnt':50,'rune_p_slot':-1}"));
			info.Merge(JObject.Parse(account));
			r["GetRuneList"] = JObject.Parse("{'rune_list':[{'sid':301,'amount':3}]}");
			r["GetNewcntInfo"] = JObject.Parse("{'tutorial_info':{'flag0':'" + (1L << (int)TutorialStep.Tutorial23) + "'}}");
		});

		// Opens the Rune screen and picks rune 301 in group 1's list.
		static void PickRune()
		{
			foreach (string command in new[] { "click Lobby/OnRuneButton", "click Rune/RuneLarge/__UI_RuneSlotLargeContainer/1", "click Rune/RuneDetail/__UI_RuneSlot_Array0" })
				Player.Program.Command(command);
		}

		static string Args(Session s, string request) => s.Sent(request).Last()["args"].ToString(Formatting.None);

		// Equip: the picked rune goes into the first empty open slot (slots count from 1 on the wire), which then shows
		// it, and one copy fewer is free.
		[Fact]
		public void PickedRuneIsEquippedIntoTheFirstEmptySlot()
		{
			using var s = Runes();
			s.Reply("EquipRune", JObject.Parse("{'rune':{'sid':301,'amount':3},'account_info':{'rune_slot1':301}}"));
			PickRune();
			Assert.Equal("3", Label("Rune/RuneDetail/__UI_RuneSlot_Array0/__UI_Label_Count"));
			Player.Program.Command("click Rune/RuneDetail/__UI_Button_Add");
			Assert.Equal("[301,0,1]", Args(s, "EquipRune"));
			Assert.Equal("item_301", Host.Find("Rune/RuneEquipped/__UI_RuneSlot1_Array0/__UI_Texture").GetComponent<UISprite>().spriteName);
			Assert.Equal("2", Label("Rune/RuneDetail/__UI_RuneSlot_Array0/__UI_Label_Count"));
		}

		// With every open slot taken, Add waits for a slot to be tapped, and the picked rune replaces the one there.
		[Fact]
		public void PickedRuneReplacesATappedRuneWhenNoSlotIsFree()
		{
			using var s = Runes("{'rune_slot1':999,'rune_slot3':999,'rune_slot4':999,'rune_slot5':999}");
			PickRune();
			Player.Program.Command("click Rune/RuneDetail/__UI_Button_Add");
			Assert.Empty(s.Sent("EquipRune"));
			Player.Program.Command("click Rune/RuneEquipped/__UI_RuneSlot1_Array2");
			Assert.Equal("[301,999,3]", Args(s, "EquipRune"));
		}

		// Enchant: the picked rune's cost is shown for one copy; a success reply opens the success popup and the copies
		// left are the reply's, a failed one (no success amount) the fail popup.
		[Fact]
		public void EnchantSendsTheCountAndShowsSuccessOrFailure()
		{
			using var s = Runes();
			s.Reply("UpgradeRune", JObject.Parse("{'success_amount':1,'rune':{'sid':301,'amount':2}}"));
			PickRune();
			Player.Program.Command("click Rune/RuneDetail/__UI_Button_Upgrade");
			Assert.Equal("[-]50 / 10", Label("Rune/RuneEnchant/__UI_Label_RuneDust"));
			Player.Program.Command("click Rune/RuneEnchant/Confirm");
			Assert.Equal("[301,1]", Args(s, "UpgradeRune"));
			Assert.True(Host.Find("Rune/RuneEnchantSuccess").activeSelf);
			Assert.Equal(2, DataManager.Instance.runes.Single().amount);

			s.Reply("UpgradeRune", JObject.Parse("{'success_amount':0,'rune':{'sid':301,'amount':1}}"));
			Player.Program.Command("click Rune/RuneDetail/__UI_Button_Upgrade");
			Player.Program.Command("click Rune/RuneEnchant/Confirm");
			Assert.True(Host.Find("Rune/RuneEnchantFail").activeSelf);
		}

		// Disassemble: the picked rune's copies are sent, and the result shows the powder the reply gives.
		[Fact]
		public void DisassembleShowsThePowderGained()
		{
			using var s = Runes();
			s.Reply("DecomposeRune", JObject.Parse("{'rune_powder':3,'rune':{'sid':301,'amount':2}}"));
			PickRune();
			Player.Program.Command("click Rune/RuneDetail/__UI_Button_Break");
			Player.Program.Command("click Rune/RuneDisassemble/Confirm");
			Assert.Equal("[301,1]", Args(s, "DecomposeRune"));
			Assert.Equal("3", Label("Rune/RuneDisassembleResult/__UI_After_RuneIcon/__UI_Label_Count"));
			Assert.Equal(2, DataManager.Instance.runes.Single().amount);
		}

		// A disassembly the server refuses shows its error; the popup stays, the copies stay and no result opens.
		[Fact]
		public void RefusedDisassembleShowsTheErrorAndKeepsTheRunes()
		{
			using var s = Runes();
			s.Reply("DecomposeRune", new JObject { ["err_type"] = (int)CommonDataClass.ErrorType.Insufficient_RuneAmount });
			PickRune();
			Player.Program.Command("click Rune/RuneDetail/__UI_Button_Break");
			Player.Program.Command("click Rune/RuneDisassemble/Confirm");
			Assert.Equal(Localization.Get("Error.Insufficient_RuneAmount"), Label("Rune/MessageBox(Clone)/label_text"));
			Assert.True(Host.Find("Rune/RuneDisassemble").activeSelf);
			Assert.False(Host.Find("Rune/RuneDisassembleResult").activeSelf);
			Assert.Equal(3, DataManager.Instance.runes.Single().amount);
		}

		// The paid slot: a tap on it while locked shows its price (GlobalValue 15's price row); buying it unlocks it.
		[Fact]
		public void CashSlotIsBoughtAndOpens()
		{
			using var s = Runes();
			s.Reply("UnlockRuneSlot", JObject.Parse("{'account_info':{'rune_p_slot':0,'c_money':450}}"));
			Player.Program.Command("click Lobby/OnRuneButton");
			Player.Program.Command("click Rune/RuneEquipped/__UI_RuneSlot1_Array5");
			Assert.Equal("[-]50", Label("Rune/RuneSlotBuy/__UI_Label_Price"));
			Player.Program.Command("click Rune/RuneSlotBuy/__UI_Button_Confirm");
			Assert.Single(s.Sent("UnlockRuneSlot"));
			Assert.False(Host.Find("Rune/RuneSlotBuy").activeSelf);
			Assert.False(Host.Find("Rune/RuneEquipped/__UI_RuneSlot1_Array5/__UI_GameObject_Locked").activeSelf);
		}

		// Short of powder, the enchant shows the need in red and sends nothing; short of cash, the slot can't be bought.
		[Fact]
		public void EnchantAndSlotBuyAreRefusedWhenShort()
		{
			using var s = Runes("{'rune_upg_cnt':5,'c_money':10}");
			PickRune();
			Player.Program.Command("click Rune/RuneDetail/__UI_Button_Upgrade");
			Assert.Equal("[FF0000]5 / 10", Label("Rune/RuneEnchant/__UI_Label_RuneDust"));
			Player.Program.Command("click Rune/RuneEnchant/Confirm");
			Assert.Empty(s.Sent("UpgradeRune"));

			Player.Program.Command("click Rune/RuneEquipped/__UI_RuneSlot1_Array5");
			Assert.Equal("[FF0000]50", Label("Rune/RuneSlotBuy/__UI_Label_Price"));
			Assert.False(Host.Find("Rune/RuneSlotBuy/__UI_Button_Confirm").GetComponent<UIButton>().isEnabled);
		}
	}
}
