// The start: boots the game at its boot scene and plays it by the commands read from standard input.
using System;
using System.IO;

namespace Example
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string prefs = Environment.GetEnvironmentVariable("GAME_PREFS") ?? Path.Combine(Path.GetTempPath(), "game-example.prefs");
			var host = new Host(Console.WriteLine);
			host.Start(prefs, args.Length > 0 ? args[0] : Scenes.Boot);
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (!host.Execute(line)) break;
			}
			return 0;
		}
	}
}
