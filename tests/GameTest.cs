// Each test starts the game anew through the host (its scenes, frame loop and input), with the
// game's server stand-in on a port of its own and a fresh device's saved data.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	static readonly int port = FreePort();
	static readonly TextWriter console = Console.Out;
	readonly string prefs = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid() + ".prefs");
	readonly IDisposable server;
	readonly StringWriter output = new StringWriter();

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("SCORE_SERVER", "http://127.0.0.1:" + port);
		Environment.SetEnvironmentVariable("PLAYERPREFS", prefs);
		Environment.SetEnvironmentVariable("FB_USER", null);
		server = ScoreServer.Start(port);
		Console.SetOut(output);
		Commands.Start();
	}

	static int FreePort()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int free = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return free;
	}

	protected static GameManager Game { get { return GameManager.Instance; } }

	// Everything printed since the last call.
	protected string Printed()
	{
		string text = output.ToString();
		output.GetStringBuilder().Clear();
		return text;
	}

	// Runs host commands; no script may throw.
	protected void Run(params string[] lines)
	{
		foreach (string line in lines)
		{
			Commands.Run(line);
			Assert.Empty(Engine.Errors);
		}
	}

	// A restart of the game on the same device.
	protected void Restart()
	{
		PlayerPrefs.Save();
		Commands.Start();
	}

	protected static T Find<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	public void Dispose()
	{
		Console.SetOut(console);
		server.Dispose();
		File.Delete(prefs);
	}
}
