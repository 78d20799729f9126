// The host program: `dotnet run --project host [-- frames]` starts the game and runs frames, 30 a second as a device
// shows them, until the game quits or the frame count is reached, with the daytime server stand-in answering the
// game's date and connection checks.
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : 450;
		using (DaytimeServer timeServer = new DaytimeServer())
		{
			GameHost.UseTimeServer(timeServer);
			GameHost.Start();
			// The game's seconds pass in real time, so that what it waits for from the network has come by then.
			Stopwatch clock = Stopwatch.StartNew();
			for (int frame = 1; frame <= frames && !Engine.IsQuitting; frame++)
			{
				Engine.Step(1f / 30f);
				int ahead = frame * 1000 / 30 - (int)clock.ElapsedMilliseconds;
				if (ahead > 0) Thread.Sleep(ahead);
			}
			Engine.Quit();
		}
		return 0;
	}
}
