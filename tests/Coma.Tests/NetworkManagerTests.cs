using System;
using System.IO;
using System.Text;
using Coma.Network;
using CommonDataClass;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Coma.Tests
{
	public class NetworkManagerTests : IDisposable
	{
		readonly string replies = Path.GetTempFileName();
		readonly GameServer.Server server;
		readonly NetworkManager network = Singleton<NetworkManager>.Instance;

		public NetworkManagerTests()
		{
			// Quotes are swapped to make valid JSON. GetStageInfo's array is served one entry per
			// call, so the first test expects 1 then 2.
			File.WriteAllText(replies, "{'GetStageInfo': [{'stage_info': [1]}, {'stage_info': [2]}], 'ReqTranscend': {}, 'GuildJoin': {'err_type': 8105}}".Replace('\'', '"'));
			server = new GameServer.Server(replies) { Log = TextWriter.Null };
			network.SetGameServer(null);
			network.SetZoneServer(server.Address);
		}

		public void Dispose()
		{
			server.Dispose();
			File.Delete(replies);
		}

		[Fact]
		public void RequestCarriesArgumentsAsEncodedAndRepliesInOrder()
		{
			bool transcended = false;
			var stages = new System.Collections.Generic.List<int>();
			network.OnLogin("token1");
			network.masterInfo.Request_ReqTranscend(7, 3, () => transcended = true);
			network.Request(CMMCMsgType.GetStageInfo, r => stages.Add((int)r["stage_info"][0]), null, 101, 110);
			network.Request(CMMCMsgType.GetStageInfo, r => stages.Add((int)r["stage_info"][0]));
			// Replies are handled only as frames run, so the checks come after these frames.
			Host.RunFrames(10);

			Assert.True(transcended);
			Assert.Equal(new[] { 1, 2 }, stages);
			JObject sent = server.Received[0];
			Assert.Equal("ReqTranscend", (string)sent["cmd"]);
			Assert.Equal("token1", (string)sent["access_token"]);
			// Request_ReqTranscend packs its fields into one Base64 UTF-8 JSON argument, while
			// plain Request sends its numbers unchanged, as the test's last check shows.
			JObject req = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String((string)sent["args"][0])));
			Assert.Equal(7, (int)req["sid"]);
			Assert.Equal(3, (int)req["amount"]);
			Assert.Equal(new JArray(101, 110), server.Received[1]["args"]);
		}

		[Fact]
		public void ErrorReplyGoesToOnFailWithLastError()
		{
			bool succeeded = false, failed = false;
			network.Request(CMMCMsgType.GuildJoin, r => succeeded = true, () => failed = true, 5);
			Host.RunFrames(5);
			Assert.False(succeeded);
			Assert.True(failed);
			Assert.Equal(ErrorType.Guild_Not_Exists, (ErrorType)(int)network.lastError["err_type"]);
		}

		[Fact]
		public void RequestBeforeLoginGoesWithoutAccessToken()
		{
			network.OnLogin("token2");
			network.RequestWithoutAccessToken(CMMCMsgType.GetStageInfo, null);
			network.Request(CMMCMsgType.GetStageInfo, null);
			Host.RunFrames(5);
			Assert.Null(server.Received[0]["access_token"]);
			Assert.Equal("token2", (string)server.Received[1]["access_token"]);
		}
	}
}
