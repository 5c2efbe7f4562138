/*
 * Checks that pressing S on the main menu writes one new ss*.jpg into the working directory,
 * holding a complete JPEG that decodes 800 pixels wide.
 */
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace AlterEgo.Tests
{
    public class ScreenshotTests
    {
        [Fact]
        public void KeySWritesTheScreenAsAWholeJpeg()
        {
            GameHost.Run(g =>
            {
                g.ToMainMenu();
                string[] before = Directory.GetFiles(".", "ss*.jpg");

                g.Press(Keys.S);

                // Except against the earlier listing, then Single, fails if no new file or more
                // than one appeared.
                string shot = Directory.GetFiles(".", "ss*.jpg").Except(before).Single();
                byte[] bytes = File.ReadAllBytes(shot);
                File.Delete(shot);
                // A complete JPEG ends with the FF D9 end-of-image marker.
                Assert.Equal(new byte[] { 0xFF, 0xD9 }, bytes.Skip(bytes.Length - 2));
                using (Texture2D image = Texture2D.FromStream(g.GraphicsDevice, new MemoryStream(bytes)))
                    Assert.Equal(800, image.Width);
            });
        }
    }
}
