// Stand-in of the game's server, the console: `GameServer [port]` (default 5509); lines `push <command> [text]` and `quit`.
using System;
using System.Threading;
using SimpleJSON;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			var server = new Server(args.Length > 0 ? int.Parse(args[0]) : 5509);
			server.Start();
			Console.WriteLine("GameServer on 127.0.0.1:" + server.Port);
			while (true)
			{
				string line = Console.ReadLine();
				if (line == null) { Thread.Sleep(Timeout.Infinite); }
				string[] w = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
				if (w.Length == 0) continue;
				if (w[0] == "quit") break;
				if (w[0] == "push" && w.Length > 1 && int.TryParse(w[1], out int command))
				{
					// With a text (12310 roll text): {"content":text,"times":1}; without: {} (10060 kick-out).
					var data = new JSONClass();
					if (w.Length > 2) { data["content"] = w[2]; data["times"].AsInt = 1; }
					Console.WriteLine("pushed to " + server.Push(command, data) + " client(s)");
				}
				else Console.WriteLine("commands: push <command> [text] | quit");
			}
			server.Stop();
			return 0;
		}
	}
}
