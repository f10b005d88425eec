// Stand-in for Unity's player: the program's entry point. Options: --saves DIR (Application.persistentDataPath),
// --screen WxH (Screen size). Commands come from standard input, one a line.
using System;
using UnityEngine;

namespace Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--saves")
				{
					Application.persistentDataPath = args[i + 1];
				}
				else if (args[i] == "--screen")
				{
					string[] wh = args[i + 1].Split('x');
					Screen.SetResolution(int.Parse(wh[0]), int.Parse(wh[1]), false);
				}
			}
			Player player = new Player(Console.Out);
			player.boot();
			player.run(Console.In);
			return 0;
		}
	}
}
