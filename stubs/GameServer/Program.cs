// Stand-in for the studio's servers: `dotnet run --project stubs/GameServer [port]` serves the game on 127.0.0.1 (default port 9000).
using System;
using System.Threading;

public static class Program {
	public static void Main(string[] args) {
		int port = GameServer.Server.Start(args.Length > 0 ? int.Parse(args[0]) : 9000);
		Console.WriteLine("[GameServer] game server on 127.0.0.1:" + port);
		Console.WriteLine("[GameServer] web server on http://127.0.0.1:" + GameServer.WebServer.Start(8000));
		Thread.Sleep(Timeout.Infinite);
	}
}
