// The start: does the host's part of Unity. It registers the scene builders and prefabs, loads the
// first scene, runs the frame loop in real time and turns typed lines into input.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Host.Setup();
		Engine.LoadScene(Host.FirstScene(args));
		var lines = new BlockingCollection<string>();
		var reader = new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null) lines.Add(line);
			lines.CompleteAdding();
		}) { IsBackground = true };
		reader.Start();

		var clock = Stopwatch.StartNew();
		double next = 0;
		float waitUntil = 0f;
		while (!Engine.quitRequested)
		{
			if (Time.unscaledTime >= waitUntil)
			{
				string line;
				while (!Engine.quitRequested && Time.unscaledTime >= waitUntil && lines.TryTake(out line, Host.fast ? Timeout.Infinite : 0))
				{
					Console.WriteLine("> " + line);
					float wait = Commands.Run(line.Trim());
					if (wait > 0f) waitUntil = Time.unscaledTime + wait;
				}
				if (lines.IsCompleted && Time.unscaledTime >= waitUntil && !Host.keepRunning) break;
			}
			Engine.Step();
			next += Engine.frameStep * 1000.0;
			double sleep = next - clock.Elapsed.TotalMilliseconds;
			if (sleep > 0 && !Host.fast) Thread.Sleep((int)sleep);
			else if (sleep < -1000) next = clock.Elapsed.TotalMilliseconds;
		}
		if (!Engine.quitRequested) Application.Quit();
		Console.WriteLine("(the game quit)");
		return 0;
	}
}
