using System;
using Microsoft.Xna.Framework.Audio;
using Xunit;

namespace AlterEgo.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsLoadingThenMainMenuWhoseStartGameOpensLevelSelect()
        {
            GameHost.Run(g =>
            {
                Assert.Equal("LoadingScreen", GameHost.FirstScreen);
                Assert.True(GameHost.LoadingTime > TimeSpan.FromSeconds(2.5));
                Assert.Equal(0, GameHost.StartLevel);
                Assert.Equal(SoundState.Playing, GameHost.StartMusic);

                g.ToMainMenu();
                g.Tap(400, 200);
                Assert.Equal("SelectLevelScreen", g.Screen());
            });
        }
    }
}
