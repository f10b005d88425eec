using Xunit;

namespace Program.Tests
{
	public class SystemConstantsTests
	{
		[Fact]
		public void readsItsValuesFromSysConfig()
		{
			Assert.Equal("dracula.DraculaBootManager", SystemConstants.bootManagerClass);
			Assert.Equal("Data/Windows/mainMenuStandard", SystemConstants.startLevel);
			Assert.True(SystemConstants.DebugMode);
			Assert.True(SystemConstants.CheatMode);
			Assert.Equal("en", SystemConstants.Locale);
			Assert.Equal(3, SystemConstants.LevelsNumber);
			Assert.Equal(0.5f, SystemConstants.TwoStarsTimeRatio);
			Assert.Equal(-0.5f, SystemConstants.DarkenHSLALightness);
		}
	}
}
