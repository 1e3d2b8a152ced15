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
				Console.WriteLine("[GameServer] listening on {0}; press Enter to stop", server.Address);
				Console.ReadLine();
			}
			return 0;
		}
	}
}
