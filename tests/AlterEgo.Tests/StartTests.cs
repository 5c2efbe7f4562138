/*
 * Checks start-up: a loading screen lasting over 2.5 seconds, with level 0 and music playing,
 * comes before the main menu, whose Start Game opens level select; a restart after a save passed
 * true resumes the last played level until the pause menu leaves it.
 */
using System;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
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

        [Fact]
        public void AStartAfterEndingInALevelGoesBackIntoItUntilTheMenusLeaveIt()
        {
            GameHost.Run(g =>
            {
                g.ToMainMenu();
                GameHost.Set(g, "lastPlayedLevel", 7);
                // Saving with true and rerunning LoadContent restarts into GameplayScreen at the
                // saved level 7.
                GameHost.Call(g, "SaveSettings", true);
                GameHost.Call(g, "LoadContent");
                Assert.Equal("GameplayScreen", g.Screen());
                Assert.Equal(7, g.Level().levelNumber);

                g.Press(Keys.Escape);
                Assert.Equal("PauseScreen", g.Screen());
                // After leaving through the pause menu at 400,390, reloading the settings must
                // give badExit false.
                g.Tap(400, 390);
                GameHost.Call(g, "LoadSettings");
                Assert.False(GameHost.Get<bool>(g, "badExit"));
            });
        }
    }
}
