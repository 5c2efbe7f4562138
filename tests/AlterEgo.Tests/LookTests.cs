/*
 * Checks the look of the running game: the bloom pass over one white square, and which world and
 * music track a spread of level numbers gets.
 */
using AlterEgoBradeRioWP7;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace AlterEgo.Tests
{
    public class LookTests
    {
        [Fact]
        public void BloomLeavesAGlowAroundABrightSquareAndTheDarkDark()
        {
            GameHost.Run(g =>
            {
                BloomComponent bloom = GameHost.Get<BloomComponent>(g, "bloom");
                using (SpriteBatch spriteBatch = new SpriteBatch(g.GraphicsDevice))
                {
                    bloom.BeginDraw();
                    spriteBatch.Begin();
                    // A 40-pixel white square spanning x 380 to 419 and y 220 to 259, drawn into
                    // the scene target.
                    spriteBatch.Draw(GameHost.Get<Texture2D>(g, "nullTexture"), new Rectangle(380, 220, 40, 40), Color.White);
                    spriteBatch.End();
                    bloom.Draw(new GameTime());
                }
                Color[] frame = new Color[800 * 480];
                g.GraphicsDevice.GetBackBufferData(frame);

                // The frame is read row by row, index y × 800 + x: the square's middle is full
                // red, x 425 lies outside the square so any red there is glow, and (20, 20) stays
                // black.
                Assert.Equal(255, frame[240 * 800 + 400].R);
                Assert.True(frame[240 * 800 + 425].R > 0);
                Assert.Equal(0, frame[20 * 800 + 20].R);
            });
        }

        [Fact]
        public void EachWorldHasItsLevelsAndEachLevelRangeItsMusic()
        {
            GameHost.Run(g =>
            {
                Level level = g.Level();
                int[] levels = { 0, 3, 8, 13, 18, 23, 28, 35, 41 };
                string[] tracks = { "menu", "1", "2", "3", "4", "5", "2", "6", "7" };
                int[] worlds = { 1, 1, 1, 2, 2, 3, 3, 4, 4 };
                for (int i = 0; i < levels.Length; i++)
                {
                    level.LoadLevel(levels[i]);
                    // The three arrays pair up by index; ManageMusic is called explicitly after
                    // each LoadLevel.
                    level.ManageMusic(levels[i]);
                    Assert.Equal(tracks[i], GameHost.Get<string>(level, "currentPlaying"));
                    Assert.Equal(worlds[i], level.world);
                }
                // Level 0 and the main menu again for the tests that follow.
                g.ToMainMenu();
            });
        }
    }
}
