using Xunit;

namespace AlterEgo.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartLeavesLoadingForMainMenuAndStartGameOpensLevelSelect()
        {
            GameHost.Run(g =>
            {
                Assert.Equal("MainMenuScreen", g.Screen());
                Assert.Equal(0, g.Level().levelNumber);

                g.Tap(400, 200);
                Assert.Equal("SelectLevelScreen", g.Screen());
            });
        }
    }
}
