// Stand-in for the game server (not rebuilt): answers the client's NetworkManager on 127.0.0.1 with replies the user writes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using CommonDataClass;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	/// <summary>
	/// Takes the wire form of Coma.Network.NetworkManager: an HTTP GET of
	/// /&lt;request name&gt;?args=&lt;JSON array&gt;&amp;access_token=&lt;token, absent before
	/// login&gt;, and answers with a JSON object. The reply file maps a request name to its reply object, or to a list of
	/// replies served in turn (the last one repeats); "{server}" in it reads as this server's
	/// address, "{chat_host}" and "{chat_port}" as its chat server's (Chat). A request the file
	/// does not name gets err_type UnknownRequest. Every request is printed with its arguments. Payment confirmations answer "not paid" whatever the file says,
	/// unless the caller sets PaymentsConfirmed.
	/// </summary>
	public class Server : IDisposable
	{
		static readonly string[] PaymentChecks = { "AccountCheckCashChargePayId", "CashPayMentCheck" };
		static readonly string[] Payments = { "BrataBexDevCashPayMent", "CashPayMent", "DevCashCharge" };

		readonly HttpListener listener = new HttpListener();
		readonly string replyFile;
		readonly Dictionary<string, int> served = new Dictionary<string, int>();

		/// <summary>host:port, as the client's server-address setting takes it.</summary>
		public string Address { get; private set; }
		public bool PaymentsConfirmed { get; set; }
		/// <summary>Every request received, in order, as {"cmd", "args", "access_token"}.</summary>
		public List<JObject> Received { get; } = new List<JObject>();
		public TextWriter Log { get; set; } = Console.Out;
		public ChatServer Chat { get; }

		public Server(string replyFile, int port = 0)
		{
			this.replyFile = replyFile;
			if (port == 0)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			Address = "127.0.0.1:" + port;
			listener.Prefixes.Add("http://" + Address + "/");
			listener.Start();
			Chat = new ChatServer(() => Log);
			new Thread(Listen) { IsBackground = true }.Start();
		}

		void Listen()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				JObject reply;
				try
				{
					var query = HttpUtility.ParseQueryString(context.Request.Url.Query);
					var request = new JObject { ["cmd"] = context.Request.Url.AbsolutePath.Trim('/'), ["args"] = JArray.Parse(query["args"] ?? "[]") };
					if (query["access_token"] != null)
						request["access_token"] = query["access_token"];
					reply = Answer(request);
				}
				catch (Exception e)
				{
					reply = Error(ErrorType.InvalidRequest, e.Message);
				}
				byte[] bytes = Encoding.UTF8.GetBytes(reply.ToString(Formatting.None));
				context.Response.ContentType = "application/json";
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		}

		JObject Answer(JObject request)
		{
			string cmd = (string)request["cmd"];
			lock (Received)
			{
				Received.Add(request);
				Log.WriteLine("[GameServer] {0} {1}{2}", cmd, request["args"].ToString(Formatting.None),
					request["access_token"] == null ? "" : " token=" + request["access_token"]);

				if (!PaymentsConfirmed && Array.IndexOf(PaymentChecks, cmd) >= 0)
					return new JObject { ["msg"] = "FALSE" };
				if (!PaymentsConfirmed && Array.IndexOf(Payments, cmd) >= 0)
					return Error(ErrorType.Cash_PayMent_Receipt_Auth_Fail, "not paid");

				var replies = JObject.Parse(File.ReadAllText(replyFile).Replace("{server}", Address).Replace("{chat_host}", Chat.Host).Replace("{chat_port}", Chat.Port.ToString()));
				JToken entry = replies[cmd];
				if (entry is JArray list)
				{
					served.TryGetValue(cmd, out int turn);
					served[cmd] = turn + 1;
					entry = list[Math.Min(turn, list.Count - 1)];
				}
				if (entry is JObject reply)
					return reply;
				if (Array.IndexOf(PaymentChecks, cmd) >= 0)
					return new JObject { ["msg"] = "TRUE" };
				return Error(ErrorType.UnknownRequest, "no reply for " + cmd + " in " + replyFile);
			}
		}

		static JObject Error(ErrorType type, string message)
		{
			return new JObject { ["err_type"] = (int)type, ["msg"] = message };
		}

		public void Dispose()
		{
			listener.Close();
			Chat.Dispose();
		}
	}
}
