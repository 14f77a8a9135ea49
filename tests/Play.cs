using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using GameServerStandIn;
using Runner;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh start of the game in this process: the start program's stand-ins, a PlayerPrefs file and a device.</summary>
public sealed class Play : IDisposable
{
	/// <summary>One game server stand-in on a free loopback port for the whole test run; Services.host points at it.</summary>
	public static readonly GameServer Server = StartServer();

	public readonly List<string> Log = new List<string>();
	public readonly Device Device;
	public readonly string PrefsFile = Path.GetTempFileName();

	private static GameServer StartServer()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		var server = new GameServer(port);
		server.Start();
		Services.host = "http://127.0.0.1:" + port + "/";
		return server;
	}

	/// <summary>Starts at Splash with these PlayerPrefs lines ("int Coins = 5"); NewCharacters is set unless given.</summary>
	public Play(params string[] prefs)
	{
		Services.host = "http://127.0.0.1:" + Server.Port + "/";
		var lines = prefs.ToList();
		if (!lines.Any(l => l.Contains(" NewCharacters ="))) lines.Add("int NewCharacters = 2");
		File.WriteAllLines(PrefsFile, lines);
		Host.Output = Log.Add;
		Device = new Device(Log.Add);
		Stage.Boot(PrefsFile);
	}

	public void Wait(float seconds) => Device.Wait(seconds);

	public void Tap(string name) => Assert.True(Device.Tap(name), "nothing to tap: " + name + "\n" + string.Join("\n", Log.TakeLast(20)));

	/// <summary>From Splash to Title, then on through the given buttons, waiting for each screen to settle.</summary>
	public void Go(params string[] buttons)
	{
		Wait(4);
		foreach (var b in buttons)
		{
			Tap(b);
			Wait(2);
		}
	}

	public string Scene => Application.loadedLevelName;

	public T Find<T>(string name) where T : Component => GameObject.Find(name)?.GetComponent<T>();

	public string Text(string name) => Find<TextMesh>(name)?.text;

	public string Shown()
	{
		int from = Log.Count;
		Device.Show();
		return string.Join("\n", Log.Skip(from));
	}

	public void Dispose()
	{
		Host.Output = Console.WriteLine;
		File.Delete(PrefsFile);
	}
}
