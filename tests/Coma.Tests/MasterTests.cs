using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Coma.Data;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Coma.Tests
{
	public class MasterTests
	{
		static string Text(string path) => Host.Find(path).GetComponent<UILabel>().text;

		// A list as the server packs it: deflated JSON in base64.
		static string Packed(string json)
		{
			var packed = new MemoryStream();
			using (var deflate = new DeflateStream(packed, CompressionLevel.Optimal))
				deflate.Write(Encoding.UTF8.GetBytes(JObject.Parse(json).ToString()));
			return Convert.ToBase64String(packed.ToArray());
		}

		// The ranking opens on combat power: the player's rank and score, then the accounts in the list's order, each
		// with its master pictures; another tab asks for its own list.
		[Fact]
		public void ContentRankingListsTheAccountsInRankOrder()
		{
			using var s = new Session(r =>
			{
				StoryTests.Team(r);
				r["GetContentsRankingList"] = JObject.Parse("{rank: 2, score: 300, compressed_data: '" + Packed("{ranking_auid_list: [7, 1], simple_account_list: "
					+ "[{owner_uid: 1, name: 'Aria', cbt_pow: 300}, {owner_uid: 7, name: 'Brann', cbt_pow: 900}]}") + "'}");
			});
			Player.Program.Command("click Lobby/OnContentRankingButton");
			Assert.Equal(new JArray(0), s.Sent("GetContentsRankingList")[0]["args"]);
			Assert.Equal("300", Text("ContentRanking/myRanking/Label_ScoreValue"));
			Assert.Equal("master_1001", Host.Find("ContentRanking/myRanking/Texture1").GetComponent<UISprite>().spriteName);
			var rows = Host.Find("ContentRanking/scrollView").GetComponentsInChildren<Coma.OutGame.ContentRanking.ListItem>().Where(i => i.name.EndsWith("(Clone)")).ToArray();
			Assert.Equal(new[] { "[url=account:7]Brann[/url]", "[url=account:1]Aria[/url]" }, rows.Select(i => i.uiElements.Label_Nickname.text));
			Assert.Equal("900", rows[0].uiElements.Label_ScoreValue.text);

			Player.Program.Command("click ContentRanking/Button_3");
			Assert.Equal(new JArray(2), s.Sent("GetContentsRankingList")[1]["args"]);
		}
	}
}
