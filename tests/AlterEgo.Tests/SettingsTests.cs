/*
 * Checks the settings screen through taps and through private fields reached via GameHost: clicks
 * play only on controls, the music and sound boxes mute and unmute, reset progress starts over,
 * and a save then load brings settings and progress back.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Audio;
using Xunit;

namespace AlterEgo.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// Counts click sounds now playing by reading the audio library's private static list of
        /// playing instances and matching each instance's private effect against the game's
        /// clickSound field.
        /// </summary>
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
                // Two main menu taps, at y 270 then 240, open the settings screen; the next test
                // takes the same path.
                g.Tap(400, 270);
                g.Tap(400, 240);
                Assert.Equal("SettingsScreen", g.Screen());

                // A tap at 700,300 hits no control, so no click starts; the tap at 400,400 starts
                // exactly one.
                g.Tap(700, 300, 1);
                Assert.Equal(0, ClicksPlaying(g));

                g.Tap(400, 400, 1);
                Assert.Equal(1, ClicksPlaying(g));
            });
        }
    
        [Fact]
        public void MusicAndSoundBoxesMuteAndResetProgressStartsOver()
        {
            GameHost.Run(g =>
            {
                g.ToMainMenu();
                g.Tap(400, 270);
                g.Tap(400, 240);

                // Each music box tap flips the music volume between 0 and 0.5; the sound box flips
                // soundVolume between 0 and 1.
                g.Tap(360, 170);
                Assert.Equal(0f, g.Level().gameMusicInstance.Volume);
                g.Tap(360, 170);
                Assert.Equal(0.5f, g.Level().gameMusicInstance.Volume);

                g.Tap(365, 230);
                Assert.Equal(0f, GameHost.Get<float>(g, "soundVolume"));
                g.Tap(365, 230);
                Assert.Equal(1f, GameHost.Get<float>(g, "soundVolume"));

                // Progress is raised first so the reset at 400,330 visibly brings maxLevel to 1
                // and lastPlayedLevel to 0.
                GameHost.Set(g, "maxLevel", 7);
                GameHost.Set(g, "lastPlayedLevel", 5);
                g.Tap(400, 330);
                Assert.Equal("MainMenuScreen", g.Screen());
                Assert.Equal(1, GameHost.Get<int>(g, "maxLevel"));
                Assert.Equal(0, GameHost.Get<int>(g, "lastPlayedLevel"));
            });
        }

        [Fact]
        public void TheSaveFileBringsBackSettingsAndProgressAtTheNextStart()
        {
            GameHost.Run(g =>
            {
                CheckBox musicBox = GameHost.Get<Menu>(g, "settingsMenu").GetCheckBoxByName("Music");
                musicBox.isChecked = false;
                GameHost.Set(g, "maxLevel", 12);
                GameHost.Set(g, "lastPlayedLevel", 9);
                // Values are saved, overwritten, then loaded, so the asserts pass only if
                // LoadSettings reads them back from the save file.
                GameHost.Call(g, "SaveSettings", false);

                musicBox.isChecked = true;
                GameHost.Set(g, "maxLevel", 1);
                GameHost.Set(g, "lastPlayedLevel", 0);
                GameHost.Call(g, "LoadSettings");

                Assert.False(musicBox.isChecked);
                Assert.False(g.Level().settingsMusic);
                Assert.Equal(12, GameHost.Get<int>(g, "maxLevel"));
                Assert.Equal(9, GameHost.Get<int>(g, "lastPlayedLevel"));

                // The last save writes the music setting back as on.
                musicBox.isChecked = true;
                GameHost.Call(g, "SaveSettings", false);
            });
        }
    }
}
