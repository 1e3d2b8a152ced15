using System.Collections.Generic;
using System.IO;
using Coma.Data;
using Coma.OutGame.Event;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Coma.Tests
{
	public class DataTests
	{
		static readonly string Resources = Host.DataFolder;

		/// <summary>
		/// FileWriter packs the shipped CSVs, reads the file back and checks every row; the
		/// result is the committed table.bytes, and GameTable serves its rows to the table classes.
		/// </summary>
		[Fact]
		public void TablePackerRoundTrip()
		{
			string work = Path.Combine(Path.GetTempPath(), "coma-tables-" + System.Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(work, "Assets", "Resources", "Table"));
			string cwd = Directory.GetCurrentDirectory();
			List<string> errors = new List<string>();
			Host.Reset();
			Host.DataFolder = Resources;
			Application.RegisterLogCallback((text, stack, type) => { if (type != LogType.Log) errors.Add(text); });
			try
			{
				Directory.SetCurrentDirectory(work);
				Assert.NotNull(typeof(FileWriter));
				Host.LoadScene("FileWriter");
				Host.RunFrames(1);
			}
			finally
			{
				Directory.SetCurrentDirectory(cwd);
			}

			Assert.Empty(errors);
			byte[] packed = File.ReadAllBytes(Path.Combine(work, "Assets", "Resources", "Table", "table.bytes"));
			Assert.Equal(File.ReadAllBytes(Path.Combine(Resources, "Table", "table.bytes")), packed);

			Host.DataFolder = Path.Combine(work, "Assets", "Resources");
			GameTable.Instance.Reset();
			GameTable.Instance.Load();
			Host.DataFolder = Resources;
			Directory.Delete(work, true);
			Assert.Equal(10, VipTable.Get(2).actionPointUP);
			Assert.Equal("Stage_103", StageTable.Find(e => e.ID == 103).mapName);
			Assert.Equal(1.2f, CoreGradebyStar.Get(2).coefficient);
			Assert.True(ItemTable.Get(111).overlap);
			Assert.Equal(60f, GlobalValueTable.Get(99998).valueNum);
		}

		/// <summary>
		/// The rules the screens read the account through: a reply's account_info is merged field
		/// by field (a level rise is announced, cash spent is counted), and reward drops land in the
		/// lists by their item table type.
		/// </summary>
		[Fact]
		public void DataManagerMergesReplies()
		{
			Host.Reset();
			Host.DataFolder = Resources;
			GameTable.Instance.Reset();
			GameTable.Instance.Load();
			DataManager data = DataManager.Instance;
			data.LogOut();
			List<bool> levelups = new List<bool>();
			EventManager.Handler<UpdateAccountInfo> onUpdate = e => levelups.Add(e.levelup);
			EventManager.Add(onUpdate);
			try
			{
				data.SetAccountInfo(JObject.Parse("{\"uid\":7,\"lv\":3,\"c_money\":100,\"team_slot1\":1001}"));
				data.SetAccountInfo(JObject.Parse("{\"lv\":4,\"c_money\":70}"));
			}
			finally
			{
				EventManager.Remove(onUpdate);
			}
			Assert.Equal(new[] { false, true }, levelups);
			Assert.Equal(1001, data.accountInfo.team_slot1);
			Assert.Equal(30, data.temporaryValues.cashValueMinus);

			data.SetMasters(JObject.Parse("{\"char_list\":[{\"sid\":1001,\"lv\":5}]}"));
			data.SetItem(JObject.Parse("{\"item_list\":[{\"uid\":1,\"sid\":401,\"amount\":2}]}"));
			data.AcquireReward(JArray.Parse("[{\"item_sid\":102,\"item_amt\":1},{\"item_sid\":111,\"item_amt\":3},{\"item_sid\":111,\"item_amt\":2},"
				+ "{\"item_uid\":2,\"item_sid\":401,\"item_amt\":5},{\"item_uid\":9,\"item_sid\":10,\"item_amt\":1},{\"item_sid\":1,\"item_amt\":500}]"));
			Assert.Equal(new[] { 1001, 1002 }, data.masters.ConvertAll(e => e.sid));
			Assert.Equal(5, data.FindMasterParts(1001).amount);
			Assert.Equal(new long[] { 1, 9 }, data.items.ConvertAll(e => e.uid));
			Assert.Equal(7, data.FindItem(1).amount);

			data.SetItemData(JObject.Parse("{\"uid\":1,\"sid\":401,\"amount\":0}"));
			Assert.Null(data.FindItem(1));
		}
	}
}
