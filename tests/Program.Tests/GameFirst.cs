using System.Collections.Generic;
using System.Linq;
using Xunit;
using Xunit.Abstractions;

[assembly: TestCollectionOrderer("Program.Tests.GameFirst", "Program.Tests")]

namespace Program.Tests
{
	/// <summary>
	/// Runs the "Game" collection before the others: the boot registers the game's behaviour trees
	/// and data, which must not be there already (a test that builds the trees itself checks for
	/// them first).
	/// </summary>
	public class GameFirst : ITestCollectionOrderer
	{
		public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
		{
			return testCollections.OrderBy(collection => collection.DisplayName == "Game" ? 0 : 1);
		}
	}
}
