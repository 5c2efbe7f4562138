/*
 * Plays levels 2 and 1 through touches: a drag on the left moves the hero right, a tap on the
 * button at 700,400 mirrors the hero, and a tap advances level 1's dialog.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Xunit;

namespace AlterEgo.Tests
{
    public class TouchTests
    {
        [Fact]
        public void ADragOnTheLeftMovesATapOnTheButtonSwapsAndATapAdvancesTheDialog()
        {
            GameHost.Run(g =>
            {
                g.PlayLevel(2);
                float x = g.Level().hero.position.X;
                // Pressed at x 100, moved to 170, then released: a 70-pixel drag to the right.
                GameHost.Touch(TouchLocationState.Pressed, new Vector2(100, 300));
                g.Frames(2);
                GameHost.Touch(TouchLocationState.Moved, new Vector2(170, 300));
                g.Frames(8);
                GameHost.Touch(TouchLocationState.Released, new Vector2(170, 300));
                g.Frames(8);
                Assert.True(g.Level().hero.position.X > x);

                x = g.Level().hero.position.X;
                g.Tap(700, 400, 30);
                // The swap mirrors across 792, so a hero at x 300 ends at 492, and no phantoms
                // remain.
                Assert.Equal(792 - x, g.Level().hero.position.X);
                Assert.Equal(0, g.Level().phantomsNumber);

                g.PlayLevel(1);
                Assert.True(g.Level().dm.active);
                g.Tap(400, 240);
                Assert.False(g.Level().dm.active);
            });
        }
    }
}
