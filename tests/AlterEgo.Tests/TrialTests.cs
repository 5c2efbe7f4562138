/*
 * Exercises the purchase flow from the main menu: in trial mode Purchase Full Game opens
 * BuyNowScreen over level 41, and each way back, by either of two buttons or Escape, returns to a
 * main menu that still makes the offer. A second test clears Guide.IsTrialMode by reflection while
 * the buy screen is up and checks that returning drops the offer.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace AlterEgo.Tests
{
    public class TrialTests
    {
        /// <summary>
        /// Returns the text of the main menu button at a point; the second test expects the string
        /// "null" where no button remains.
        /// </summary>
        static string MainMenuButtonAt(AlterEgo g, float x, float y)
        {
            return GameHost.Get<Menu>(g, "mainMenu").GetButtonText(new Vector2(x, y));
        }

        [Fact]
        public void InTrialPurchaseShowsBuyNowOverLevel41AndEveryWayBackKeepsTheOffer()
        {
            GameHost.Run(g =>
            {
                g.ToMainMenu();
                Assert.Equal("Purchase Full Game", MainMenuButtonAt(g, 400, 410));

                g.Tap(400, 410);
                Assert.Equal("BuyNowScreen", g.Screen());
                Assert.Equal(41, g.Level().levelNumber);

                g.Tap(400, 360);
                Assert.Equal("MainMenuScreen", g.Screen());
                // Returning resets the level number to 0 and leaves trial mode on.
                Assert.Equal(0, g.Level().levelNumber);
                Assert.True(Guide.IsTrialMode);
                Assert.Equal("Purchase Full Game", MainMenuButtonAt(g, 400, 410));

                g.Tap(400, 410);
                g.Tap(120, 360);
                Assert.Equal("MainMenuScreen", g.Screen());

                g.Tap(400, 410);
                g.Press(Keys.Escape);
                Assert.Equal("MainMenuScreen", g.Screen());
                Assert.Equal("Purchase Full Game", MainMenuButtonAt(g, 400, 410));
            });
        }

        [Fact]
        public void OncePaidTheStoreReturnLeavesTheMainMenuWithoutTheOffer()
        {
            GameHost.Run(g =>
            {
                g.ToMainMenu();
                List<MenuButton> buttons = GameHost.Get<List<MenuButton>>(GameHost.Get<Menu>(g, "mainMenu"), "buttons");
                // A copy of the trial button list is kept so the finally block can restore it,
                // along with the static trial flag, after the paid-path asserts.
                List<MenuButton> trialButtons = buttons.ToList();
                g.Tap(400, 410);
                typeof(Guide).GetProperty("IsTrialMode").SetValue(null, false);
                try
                {
                    g.Tap(400, 360);
                    Assert.Equal("MainMenuScreen", g.Screen());
                    Assert.Equal("null", MainMenuButtonAt(g, 400, 410));
                    Assert.Equal("Start Game", MainMenuButtonAt(g, 400, 200));
                }
                finally
                {
                    typeof(Guide).GetProperty("IsTrialMode").SetValue(null, true);
                    buttons.Clear();
                    buttons.AddRange(trialButtons);
                }
            });
        }
    }
}
