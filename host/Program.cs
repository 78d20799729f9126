// The host program: `dotnet run --project host [-- frames]` starts the game and runs frames (30 per second)
// until the game quits or the frame count is reached.
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : 300;
		GameHost.Start();
		Engine.Run(frames);
		Engine.Quit();
		return 0;
	}
}
