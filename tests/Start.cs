// A second start of the game, run as a process on this machine with its own data folder and this launch's servers.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>Fed typed lines; its screen is what its `show` printed last (Shown). live: this launch's frames keep pace with real time while it waits, as the other start's do.</summary>
public sealed class Start : IDisposable
{
	readonly Process process;
	readonly StringBuilder output = new StringBuilder();
	readonly bool live;
	public string Shown { get; private set; } = "";

	/// <summary>prepare runs on the new data folder before the start loads it; call it before Game.Boot, which points this launch at its own folder. args: the start's command line. fast: GAME_FAST=1.</summary>
	public Start(Action prepare = null, bool live = false, string args = "", bool fast = false)
	{
		this.live = live;
		var data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		if (prepare != null)
		{
			Application.SetPersistentDataPath(data);
			GameSaveManager.Load(true);
			GameSaveManager.Load(false);
			prepare();
			GameSaveManager.Save();
		}
		var info = Info(data, args);
		info.Environment["GAME_KEEP"] = "1";
		if (fast) info.Environment["GAME_FAST"] = "1";
		process = Process.Start(info);
		process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
		process.ErrorDataReceived += (s, e) => { };
		process.BeginOutputReadLine();
		process.BeginErrorReadLine();
	}

	static ProcessStartInfo Info(string data, string args = "")
	{
		var info = new ProcessStartInfo("dotnet", "play.dll " + args) { WorkingDirectory = AppContext.BaseDirectory, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
		info.Environment["GAME_DATA"] = data;
		info.Environment["GAME_WEB_PORT"] = Game.WebPort.ToString();
		return info;
	}

	/// <summary>Runs a start on the data folder as fast as frames go, typing the lines until its input ends; returns what it printed.</summary>
	public static string Run(string data, params string[] lines)
	{
		var info = Info(data);
		info.Environment["GAME_FAST"] = "1";
		using (var process = Process.Start(info))
		{
			process.ErrorDataReceived += (s, e) => { };
			process.BeginErrorReadLine();
			process.StandardInput.Write(string.Join("\n", lines) + "\n");
			process.StandardInput.Close();
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			return output;
		}
	}

	public void Type(string line) { process.StandardInput.WriteLine(line); }

	/// <summary>Types `show` until the start prints the text, while this launch's frames run.</summary>
	public bool WaitFor(string text, float seconds = 30f)
	{
		int from = Ask();
		Func<bool> shown = () =>
		{
			lock (output)
			{
				int end = output.ToString().IndexOf("> #", from);
				if (end < 0) return false;
				Shown = output.ToString(from, end - from);
			}
			if (Shown.Contains(text)) return true;
			from = Ask();
			return false;
		};
		return live ? Game.Live(seconds, shown) : Game.Until(shown, seconds);
	}

	int Ask()
	{
		int from;
		lock (output) from = output.Length;
		Type("show");
		Type("#");
		return from;
	}

	public void Dispose()
	{
		try { Type("quit"); } catch (IOException) { }
		if (!process.WaitForExit(5000)) process.Kill(true);
		process.Dispose();
	}
}
