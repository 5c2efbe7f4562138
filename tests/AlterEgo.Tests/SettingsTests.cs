using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Audio;
using Xunit;

namespace AlterEgo.Tests
{
    public class SettingsTests
    {
        static int ClicksPlaying(AlterEgo g)
        {
            SoundEffect click = GameHost.Get<SoundEffect>(g, "clickSound");
            List<SoundEffectInstance> playing = (List<SoundEffectInstance>)typeof(SoundEffect).Assembly
                .GetType("Microsoft.Xna.Framework.Audio.SoundEffectInstancePool")
                .GetField("_playingInstances", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .GetValue(null);
            return playing.Count(i => GameHost.Get<SoundEffect>(i, "_effect") == click);
        }

        [Fact]
        public void TapsOnTheSettingsScreenClickOnlyOnAControl()
        {
            GameHost.Run(g =>
            {
                g.ToMainMenu();
                g.Tap(400, 270);
                g.Tap(400, 240);
                Assert.Equal("SettingsScreen", g.Screen());
                Assert.Equal(0, ClicksPlaying(g));

                g.Tap(700, 300, 1);
                Assert.Equal(0, ClicksPlaying(g));

                g.Tap(400, 400, 1);
                Assert.Equal(1, ClicksPlaying(g));
            });
        }
    }
}
