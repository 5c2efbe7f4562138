/*
 * Drives the running game like a player, with taps at screen points and key presses through
 * GameHost, and checks the screen reached after each step. One game serves every test, so each
 * begins with ToMainMenu or PlayLevel, and maxLevel and the save file carry over from earlier
 * tests unless set here. The save file is read straight from isolated storage to see what the game
 * wrote.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace AlterEgo.Tests
{
    /// <summary>The screens and how the menus and Esc lead from one to the next.</summary>
    public class FlowTests
    {
        static IsolatedStorageFile Store
        {
            get { return IsolatedStorageFile.GetMachineStoreForAssembly(); }
        }

        /// <summary>gamesave.sav read from maxLevel on, past the four settings and badExit.</summary>
        static BinaryReader SavedLevels()
        {
            BinaryReader save = new BinaryReader(Store.OpenFile("gamesave.sav", FileMode.Open));
            // The skip counts one byte for each of the five values before maxLevel; the caller
            // owns the reader and disposes it, as the using blocks below do.
            save.ReadBytes(5);
            return save;
        }

        [Fact]
        public void MainMenuExitAndEscSaveAndQuit()
        {
            GameHost.Run(g =>
            {
                g.ToMainMenu();
                g.Tap(400, 270);
                Assert.Equal("HelpAndOptionsScreen", g.Screen());
                g.Press(Keys.Escape);
                Assert.Equal("MainMenuScreen", g.Screen());
                Assert.False(g.ExitRequested());

                // Deleting the save first makes the FileExists check below prove that this Esc
                // wrote it.
                Store.DeleteFile("gamesave.sav");
                g.Press(Keys.Escape);
                Assert.True(g.ExitRequested());
                Assert.True(Store.FileExists("gamesave.sav"));

                Store.DeleteFile("gamesave.sav");
                // The same for the main menu's button at (400, 340): it quits and saves too.
                g.Tap(400, 340);
                Assert.True(g.ExitRequested());
                Assert.True(Store.FileExists("gamesave.sav"));
            });
        }

        [Fact]
        public void LevelSelectOffersFortyLevelsAndRefusesThoseAboveMaxLevel()
        {
            GameHost.Run(g =>
            {
                g.ToMainMenu();
                // With maxLevel 3, levels 4 to 40 lie above it, which gives the 37 expected below.
                GameHost.Set(g, "maxLevel", 3);
                g.Tap(400, 200);
                Menu select = GameHost.Get<Menu>(g, "selectLevelMenu");
                Assert.Equal(40, GameHost.Get<List<MenuButton>>(select, "buttons").Count(b => b.tag > 0));
                Assert.Equal(37, GameHost.Get<System.Collections.IList>(select, "texts").Count - 1);

                // Level buttons follow PlayLevel's layout, x = -25 + 78 × column and y = 100 + 80
                // × row: (365, 100) is level 5, above maxLevel, so the tap is refused; (209, 100)
                // is level 3.
                g.Tap(365, 100);
                Assert.Equal("SelectLevelScreen", g.Screen());

                g.Tap(209, 100);
                Assert.Equal("GameplayScreen", g.Screen());
                Assert.Equal(3, g.Level().levelNumber);
                Assert.Equal(3, GameHost.Get<int>(g, "lastPlayedLevel"));

                g.ToMainMenu();
                g.Tap(400, 200);
                // (400, 420) is expected to lead from the level select back to the main menu.
                g.Tap(400, 420);
                Assert.Equal("MainMenuScreen", g.Screen());
            });
        }

        [Fact]
        public void WelcomeDialogOnLevelOneClosesOnEnterAndIsNotShownOnRestart()
        {
            GameHost.Run(g =>
            {
                // Level 1 starts with its dialog manager active, and Enter closes it.
                g.PlayLevel(1);
                Assert.True(g.Level().dm.active);

                g.Press(Keys.Enter);
                Assert.False(g.Level().dm.active);

                g.Press(Keys.Escape);
                // (400, 250) on the pause screen restarts the level, as the pause test below also
                // shows; the dialog must not come back.
                g.Tap(400, 250);
                Assert.Equal("GameplayScreen", g.Screen());
                Assert.False(g.Level().dm.active);
            });
        }

        [Fact]
        public void PauseResumesRestartsAndLeavesForLevelSelect()
        {
            GameHost.Run(g =>
            {
                g.PlayLevel(2);
                Vector2 start = g.Level().hero.position;
                g.Press(Keys.Escape);
                Assert.Equal("PauseScreen", g.Screen());
                g.Press(Keys.Escape);
                Assert.Equal("GameplayScreen", g.Screen());

                g.Press(Keys.Right);
                Assert.NotEqual(start, g.Level().hero.position);
                g.Press(Keys.Escape);
                // (400, 110) resumes without reloading, so the hero keeps the cell he moved to.
                g.Tap(400, 110);
                Assert.Equal("GameplayScreen", g.Screen());
                Assert.NotEqual(start, g.Level().hero.position);

                g.Press(Keys.Escape);
                // (400, 250) restarts, putting the hero back at the start recorded above.
                g.Tap(400, 250);
                Assert.Equal("GameplayScreen", g.Screen());
                Assert.Equal(start, g.Level().hero.position);

                g.Press(Keys.Escape);
                // (400, 390) leaves for the level select, with level 0 behind it.
                g.Tap(400, 390);
                Assert.Equal("SelectLevelScreen", g.Screen());
                Assert.Equal(0, g.Level().levelNumber);
            });
        }

        [Fact]
        public void DeadScreenFollowsTheDeathAnimation()
        {
            GameHost.Run(g =>
            {
                g.PlayLevel(2);
                g.Level().SetHeroPosition(new Vector2(100, 520));
                // y 520 is below the 480-pixel-high frame; the loop stops at 100 frames so a hero
                // who never dies fails the assert instead of hanging.
                for (int frames = 0; frames < 100 && g.Screen() == "GameplayScreen"; frames++)
                    g.Frames(1);
                Assert.Equal("DeadScreen", g.Screen());
                // The dead screen is reached with dead_count at 20 or more, after the death
                // animation has run.
                Assert.True(g.Level().hero.dead_count >= 20);

                g.Tap(400, 240);
                Assert.Equal("GameplayScreen", g.Screen());
                Assert.False(g.Level().hero.dead);

                g.Level().SetHeroPosition(new Vector2(100, 520));
                g.Frames(25);
                // 25 frames reach the dead screen again; its button at (400, 330) goes to the
                // level select.
                g.Tap(400, 330);
                Assert.Equal("SelectLevelScreen", g.Screen());

                g.PlayLevel(2);
                g.Level().SetHeroPosition(new Vector2(100, 520));
                g.Frames(35);
                g.Press(Keys.Escape);
                Assert.Equal("SelectLevelScreen", g.Screen());
            });
        }

        [Fact]
        public void NextLevelRaisesMaxLevelSavesAndAfterLevelFortyRollsTheCredits()
        {
            GameHost.Run(g =>
            {
                // maxLevel drops to 1 first so PlayLevel's Math.Max leaves it at exactly 39;
                // finishing level 39 must then raise it to 40.
                GameHost.Set(g, "maxLevel", 1);
                g.PlayLevel(39);
                GameHost.Set(g, "maxLevel", 39);
                g.Level().completed = true;
                g.Frames(25);
                Assert.Equal("LevelCompleteScreen", g.Screen());

                g.Tap(400, 240);
                Assert.Equal("GameplayScreen", g.Screen());
                Assert.Equal(40, g.Level().levelNumber);
                Assert.Equal(40, GameHost.Get<int>(g, "maxLevel"));
                using (BinaryReader save = SavedLevels())
                {
                    Assert.Equal(40, save.ReadInt32());
                    Assert.Equal(40, save.ReadInt32());
                }

                g.Level().completed = true;
                g.Frames(25);
                g.Tap(400, 240);
                Assert.Equal("OutroScreen", g.Screen());
                // Past level 40 the outro screen comes up with level number 41, and outroCount
                // grows frame by frame.
                Assert.Equal(41, g.Level().levelNumber);
                int scrolled = GameHost.Get<int>(g, "outroCount");
                g.Frames(5);
                Assert.True(GameHost.Get<int>(g, "outroCount") > scrolled);
                g.Press(Keys.Escape);
                Assert.Equal("MainMenuScreen", g.Screen());

                g.PlayLevel(5);
                g.Level().completed = true;
                g.Frames(25);
                // (400, 330) on the complete screen leads to the level select over level 0.
                g.Tap(400, 330);
                Assert.Equal("SelectLevelScreen", g.Screen());
                Assert.Equal(0, g.Level().levelNumber);

                //Esc on the complete screen keeps the progress too
                GameHost.Set(g, "maxLevel", 1);
                g.PlayLevel(6);
                g.Level().completed = true;
                g.Frames(35);
                g.Press(Keys.Escape);
                Assert.Equal("MainMenuScreen", g.Screen());
                using (BinaryReader save = SavedLevels())
                {
                    // Level 6 finished with maxLevel 6 leaves 7 saved, though Esc skipped the next
                    // level.
                    Assert.Equal(7, save.ReadInt32());
                }
            });
        }

        [Fact]
        public void HelpAndOptionsLeadsToHowToPlayAndCreditsAndBack()
        {
            GameHost.Run(g =>
            {
                g.ToMainMenu();
                g.Tap(400, 270);
                // From Help and Options, (400, 170) opens How to Play and (400, 310) Credits;
                // (400, 380) goes back both from How to Play and from Help and Options to the main
                // menu.
                g.Tap(400, 170);
                Assert.Equal("HowToPlayScreen", g.Screen());
                g.Tap(400, 380);
                Assert.Equal("HelpAndOptionsScreen", g.Screen());

                g.Tap(400, 310);
                Assert.Equal("CreditsScreen", g.Screen());
                g.Press(Keys.Escape);
                Assert.Equal("HelpAndOptionsScreen", g.Screen());

                g.Tap(400, 380);
                Assert.Equal("MainMenuScreen", g.Screen());
            });
        }
    }
}
