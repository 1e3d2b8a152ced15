// Stand-in for the chat server (not rebuilt): plain TCP on 127.0.0.1 in the wire form of Coma.Network.ChatSocket.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	/// <summary>
	/// Takes one JSON object a line, its msg_type a number of the client's ChatMsgType; an empty line only keeps the
	/// connection. ReqJoinChannel {channel, join} puts the connection in the channel or takes it out, answered with
	/// ResultReqJoinChannel and, on joining, the channel's recent lines; a ChatMsg goes to every member of its channel
	/// and is kept among the channel's recent lines. Notice and GlobalMessage go to every connection. What comes in is
	/// printed.
	/// </summary>
	public class ChatServer : IDisposable
	{
		enum ChatMsgType { ReqJoinChannel = 1, ResultReqJoinChannel = 2, ChatMsg = 3, Notice = 4, GlobalMessage = 5 }
		const int RecentLines = 20;

		readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		readonly Func<TextWriter> log;
		readonly List<TcpClient> connections = new List<TcpClient>();
		readonly Dictionary<string, List<TcpClient>> channels = new Dictionary<string, List<TcpClient>>();
		readonly Dictionary<string, List<string>> recent = new Dictionary<string, List<string>>();

		public string Host => "127.0.0.1";
		public int Port { get; }
		/// <summary>Every message handled, in order.</summary>
		public List<JObject> Received { get; } = new List<JObject>();

		public ChatServer(Func<TextWriter> log)
		{
			this.log = log;
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			new Thread(Accept) { IsBackground = true }.Start();
		}

		/// <summary>A notice from the operators, to every connection.</summary>
		public void Notice(string text)
		{
			SendAll(new JObject { ["msg_type"] = (int)ChatMsgType.Notice, ["text"] = text, ["type"] = 0 });
		}

		/// <summary>News of a player (type CharGet, ItemGet or ItemUpgrade; what as "sid:stars" or "sid:grade:level"), to every connection.</summary>
		public void GlobalMessage(string type, string who, string what, string where)
		{
			SendAll(new JObject { ["msg_type"] = (int)ChatMsgType.GlobalMessage, ["what"] = what, ["how"] = "", ["when"] = DateTime.UtcNow.ToString("s"),
				["type"] = type, ["who"] = who, ["where"] = where });
		}

		void Accept()
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}
				lock (Received)
					connections.Add(client);
				new Thread(() => Serve(client)) { IsBackground = true }.Start();
			}
		}

		void Serve(TcpClient client)
		{
			try
			{
				var reader = new StreamReader(client.GetStream(), new UTF8Encoding(false));
				string line;
				while ((line = reader.ReadLine()) != null)
					if (line.Trim().Length > 0)
						Take(client, JObject.Parse(line));
			}
			catch (Exception)
			{
				// The connection closed, or sent what isn't a message: it is dropped.
			}
			lock (Received)
			{
				connections.Remove(client);
				foreach (List<TcpClient> members in channels.Values)
					members.Remove(client);
			}
			client.Close();
		}

		void Take(TcpClient client, JObject message)
		{
			lock (Received)
			{
				log().WriteLine("[ChatServer] {0}", message.ToString(Formatting.None));
				string channel = (string)message["channel"];
				if (!channels.TryGetValue(channel, out List<TcpClient> members))
				{
					channels[channel] = members = new List<TcpClient>();
					recent[channel] = new List<string>();
				}
				switch ((ChatMsgType)(int)message["msg_type"])
				{
					case ChatMsgType.ReqJoinChannel:
						bool join = (bool)message["join"];
						members.Remove(client);
						if (join)
							members.Add(client);
						Send(client, new JObject { ["msg_type"] = (int)ChatMsgType.ResultReqJoinChannel, ["channel"] = channel, ["join"] = join,
							["saved_chat"] = join ? new JArray(recent[channel]) : new JArray() });
						break;
					case ChatMsgType.ChatMsg:
						recent[channel].Add(new JObject { ["from"] = message["from"], ["contents"] = message["contents"],
							["datetime"] = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fffffff") }.ToString(Formatting.None));
						if (recent[channel].Count > RecentLines)
							recent[channel].RemoveAt(0);
						foreach (TcpClient member in members.ToList())
							Send(member, new JObject { ["msg_type"] = (int)ChatMsgType.ChatMsg, ["channel"] = channel, ["from"] = message["from"], ["to"] = "",
								["contents"] = message["contents"] });
						break;
				}
				Received.Add(message);
			}
		}

		void SendAll(JObject message)
		{
			lock (Received)
			{
				log().WriteLine("[ChatServer] to all: {0}", message.ToString(Formatting.None));
				foreach (TcpClient client in connections.ToList())
					Send(client, message);
			}
		}

		static void Send(TcpClient client, JObject message)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(message.ToString(Formatting.None) + "\n");
			try
			{
				client.GetStream().Write(bytes, 0, bytes.Length);
			}
			catch (Exception)
			{
			}
		}

		public void Dispose()
		{
			listener.Stop();
			lock (Received)
				connections.ForEach(c => c.Close());
		}
	}
}
