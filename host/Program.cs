using System;
using System.Globalization;
using GameServerStandIn;
using UnityEngine;

namespace Runner
{
	/// <summary>
	/// The start: reads settings from the environment, starts the game server stand-in, loads Splash and
	/// runs the device commands read from standard input, one a line, until end of input or "quit".
	/// </summary>
	public static class Program
	{
		public static void Main()
		{
			string prefs = Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.txt";
			string[] screen = (Environment.GetEnvironmentVariable("SCREEN") ?? "640x960").Split('x', '@');
			string platform = Environment.GetEnvironmentVariable("PLATFORM") ?? "Android";
			int port = int.TryParse(Environment.GetEnvironmentVariable("SERVER_PORT"), out var p) ? p : 8642;
			using var server = new GameServer(port);
			if (Environment.GetEnvironmentVariable("SERVER") != "off") server.Start();
			Stage.Boot(prefs, int.Parse(screen[0]), int.Parse(screen[1]),
				screen.Length > 2 ? float.Parse(screen[2], CultureInfo.InvariantCulture) : 326, Enum.Parse<RuntimePlatform>(platform, true));
			if (Environment.GetEnvironmentVariable("NETWORK") == "off") Host.Reachability = NetworkReachability.NotReachable;
			var device = new Device(Host.Output);
			string line;
			while ((line = Console.ReadLine()) != null)
				if (!device.Run(line)) break;
			Host.Quit();
		}
	}
}
