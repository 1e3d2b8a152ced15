// Runs the game-server stand-in alone: GameServer <reply file> [port].
using System;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length < 1)
			{
				Console.Error.WriteLine("usage: GameServer <reply file> [port]");
				return 1;
			}
			using (var server = new Server(args[0], args.Length > 1 ? int.Parse(args[1]) : 0))
			{
				Console.WriteLine("[GameServer] listening on {0}, chat on {1}:{2}; type notice <text> or global <type> <who> <what> <where> for every chat connection; an empty line stops",
					server.Address, server.Chat.Host, server.Chat.Port);
				string line;
				while (!string.IsNullOrEmpty(line = Console.ReadLine()))
				{
					string[] words = line.Split(' ', 2);
					string[] news = words.Length > 1 ? words[1].Split(' ', 4) : new string[0];
					if (words[0] == "notice" && words.Length > 1)
						server.Chat.Notice(words[1]);
					else if (words[0] == "global" && news.Length == 4)
						server.Chat.GlobalMessage(news[0], news[1], news[2], news[3]);
					else
						Console.WriteLine("[GameServer] notice <text> | global <type> <who> <what> <where>");
				}
			}
			return 0;
		}
	}
}
