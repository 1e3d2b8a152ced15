using System.Linq;
using Coma.Data;
using Coma.OutGame.Rune;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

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

		static string Label(string path) => Host.Find(path).GetComponent<UILabel>().text;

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
	}
}
