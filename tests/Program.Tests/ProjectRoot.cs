using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The game's services are static (ni.Core), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Program.Tests
{
	/// <summary>
	/// Makes the folder holding Program.sln the working directory when the tests load, so that
	/// Assets/Resources is found as the game finds it.
	/// </summary>
	internal static class ProjectRoot
	{
		[ModuleInitializer]
		internal static void enter()
		{
			DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
			while (!File.Exists(Path.Combine(dir.FullName, "Program.sln")))
			{
				dir = dir.Parent;
			}
			Directory.SetCurrentDirectory(dir.FullName);
		}
	}
}
