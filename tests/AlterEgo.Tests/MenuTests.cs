/*
 * Checks that tapping a level button starts the level with its highlight effect placed over that
 * button.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Xunit;

namespace AlterEgo.Tests
{
    public class MenuTests
    {
        [Fact]
        public void TappedLevelButtonGrowsItsHighlightFromThatButton()
        {
            GameHost.Run(g =>
            {
                g.ToMainMenu();
                g.Tap(400, 200);

                // (53, 100) is level 1's button; only one frame runs after, so the effect is still
                // there to check.
                g.Tap(53, 100, 1);

                Assert.Equal("GameplayScreen", g.Screen());
                List<MenuButtonFX> fxs = GameHost.Get<List<MenuButtonFX>>(g, "buttonsFXS");
                Assert.Contains(fxs, fx => fx.rectangle.Contains(53, 100));
            });
        }
    }
}
