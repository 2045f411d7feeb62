extern alias gameserver;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Microsoft.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the Player as a player does: a data folder, commands, and what it printed.</summary>
public static class Play
{
	static string url;

	public static string Url {
		get {
			if (url == null) url = "http://127.0.0.1:" + gameserver::GameServerHost.Start(0, NewData()) + "/";
			return url;
		}
	}

	public static string NewData()
	{
		string dir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	public static string Run(string data, params string[] commands) { return Session(Url, data, null, commands); }

	/// <summary>A session whose "# ..." lines (which the Player skips) first run the test's own step.</summary>
	public static string Run(string data, Action<string> step, params string[] commands) { return Session(Url, data, step, commands); }

	public static string RunAt(string server, string data, params string[] commands) { return Session(server, data, null, commands); }

	// The commands, fed one by one as standard input.
	class Feed : TextReader
	{
		readonly Queue<string> lines;
		readonly Action<string> step;
		public Feed(Action<string> step, string[] lines) { this.step = step; this.lines = new Queue<string>(lines); }
		public override string ReadLine()
		{
			if (lines.Count == 0) return null;
			string l = lines.Dequeue();
			if (l.StartsWith("#") && step != null) step(l);
			return l;
		}
	}

	const float Frame = 0.015f;

	static string Session(string server, string data, Action<string> step, string[] commands)
	{
		TextWriter old = Console.Out;
		TextReader oldIn = Console.In;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		Console.SetIn(new Feed(step, commands));
		Fresh();
		// Frames of a fixed length, no longer than the Player's pause between frames: what a test sees in its waits
		// does not hang on the machine's speed, and the server's clock never runs behind the game's.
		UnityEngine.Engine.FixedDelta = Frame;
		try {
			MethodInfo main = Assembly.Load("Player").GetType("Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
			main.Invoke(null, new object[] { new[] { "--server", server, "--data", data } });
		} finally {
			Console.SetOut(old);
			Console.SetIn(oldIn);
			UnityEngine.Engine.FixedDelta = 0;
			Fresh();
		}
		return output.ToString();
	}

	/// <summary>One value read from a data folder's SQLite file (the user DB unless named).</summary>
	public static object Local(string data, string sql, string file = "user.sqlite")
	{
		using (var c = new SqliteConnection("Data Source=" + Path.Combine(data, file) + ";Pooling=False")) {
			c.Open();
			SqliteCommand q = c.CreateCommand();
			q.CommandText = sql;
			return q.ExecuteScalar();
		}
	}

	const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Static;

	/// <summary>The game's statics that a new start of the app would not have: the settings read once, the timers' counters.</summary>
	public static void Fresh()
	{
		typeof(Singleton<DataSettingController>).GetField("shared", Hidden).SetValue(null, null);
		foreach (string f in new[] { "counterAP", "counterLoveItem" }) typeof(TimerUpdate).GetField(f, Hidden).SetValue(null, null);
		((System.Collections.IDictionary)typeof(TimerUpdate).GetField("listCounter", Hidden).GetValue(null)).Clear();
	}

	/// <summary>SQL on the server stand-in's own database (user state and master rows); $1, $2 ... are the values.</summary>
	public static object Server(string sql, params object[] a)
	{
		Type t = typeof(gameserver::GameServerHost);
		lock (t.GetField("gate", Hidden).GetValue(null)) {
			SqliteCommand c = ((SqliteConnection)t.GetField("db", Hidden).GetValue(null)).CreateCommand();
			c.CommandText = sql;
			for (int i = 0; i < a.Length; i++) c.Parameters.AddWithValue("$" + (i + 1), a[i]);
			return c.ExecuteScalar();
		}
	}

	/// <summary>New master data on the server stand-in: its stamp moves to now, so the game's next check downloads again.</summary>
	public static void NewMasters()
	{
		typeof(gameserver::GameServerHost).GetField("stamp", Hidden).SetValue(null, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
	}

	public static readonly string[] Register = {
		"wait 4",
		"tap TopScript/menuSelect/buttonRegister",
		"tap TopScript/groupRegister/groupNameEnter/inputFieldName",
		"type {0}",
		"tap TopScript/groupRegister/groupNameEnter/buttonNameEnterConfirm",
		"tap TopScript/groupRegister/groupNameConfirm/buttonNameConfirmOK",
		"tap TopScript/groupRegister/groupNameComplete/buttonNameCompleteConfirm",
		"tap TopScript/groupRegister/groupPWEnter/inputFieldPassword",
		"type {1}",
		"tap TopScript/groupRegister/groupPWEnter/buttonPWEnterOK",
		"tap TopScript/groupRegister/groupPWConfirm/buttonPWConfirmOK",
		"tap TopScript/groupRegister/groupPWComplete/buttonPWCompleteConfirm",
		"wait 3",
	};

	/// <summary>The register wizard's commands for that name and password, then more commands.</summary>
	public static string[] Registering(string name, string password, params string[] then)
	{
		string[] all = new string[Register.Length + then.Length];
		for (int i = 0; i < Register.Length; i++) all[i] = string.Format(Register[i], name, password);
		then.CopyTo(all, Register.Length);
		return all;
	}

	/// <summary>A user registered from a new data folder; returns the folder.</summary>
	public static string NewUser(string name)
	{
		string data = NewData();
		Assert.Contains("TopScript/buttonTapStart", Run(data, Registering(name, "abcd1234", "screen")));
		return data;
	}

	/// <summary>A session through a loopback port that passes requests to the server, but drops those whose text drop answers true for.</summary>
	public static string RunDropping(Func<string, bool> drop, string data, Action<string> step, params string[] commands)
	{
		int back = new Uri(Url).Port;
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		new Thread(() => {
			try {
				for (;;) {
					TcpClient c = l.AcceptTcpClient(), s = new TcpClient("127.0.0.1", back);
					s.GetStream().CopyToAsync(c.GetStream());
					new Thread(() => {
						var b = new byte[1 << 16];
						try {
							for (int n; (n = c.GetStream().Read(b)) > 0; ) {
								if (drop(System.Text.Encoding.ASCII.GetString(b, 0, n))) break;
								s.GetStream().Write(b, 0, n);
							}
						} catch (Exception) { }
						c.Close();
						s.Close();
					}) { IsBackground = true }.Start();
				}
			} catch (Exception) { }
		}) { IsBackground = true }.Start();
		try {
			return Session("http://127.0.0.1:" + ((IPEndPoint)l.LocalEndpoint).Port + "/", data, step, commands);
		} finally {
			l.Stop();
		}
	}

	public static string Unique(string name) { return name + Guid.NewGuid().ToString("N").Substring(0, 6); }
}
