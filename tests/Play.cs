extern alias gameserver;
using System;
using System.IO;
using System.Reflection;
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

	public static string Run(string data, params string[] commands) { return RunAt(Url, data, commands); }

	public static string RunAt(string server, string data, params string[] commands)
	{
		string file = Path.Combine(data, "commands.txt");
		File.WriteAllLines(file, commands);
		TextWriter old = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try {
			MethodInfo main = Assembly.Load("Player").GetType("Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
			main.Invoke(null, new object[] { new[] { "--server", server, "--data", data, file } });
		} finally {
			Console.SetOut(old);
		}
		return output.ToString();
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

	public static string Unique(string name) { return name + Guid.NewGuid().ToString("N").Substring(0, 6); }
}
