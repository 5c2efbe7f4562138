using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;
using Kind = AlterEgo.GameObject.GameObjectKind;

namespace AlterEgo.Tests
{
    /// <summary>
    /// The rules of play, through Level.Update with keys, on a Level made from the running game's
    /// services: either a shipped level, or an empty one with blocks put in cells of 24 px.
    /// </summary>
    public class PlayTests
    {
        static readonly GameTime time = new GameTime(TimeSpan.Zero, TimeSpan.FromTicks(333333));
        static Level level;
        static KeyboardState previous;

        static void Frame(params Keys[] keys)
        {
            KeyboardState current = new KeyboardState(keys);
            level.Update(time, current, previous, new MouseState(), new MouseState());
            previous = current;
        }

        /// <summary>Presses the key for one frame, then runs until the hero stands still again.</summary>
        static void Step(Keys key, int times = 1)
        {
            for (int i = 0; i < times; i++)
            {
                Frame(key);
                for (int still = 0, frames = 0; still < 2 && frames < 300 && !level.hero.dead; frames++)
                {
                    Frame();
                    still = level.hero.moveCount == 0 && !level.hero.isTeleporting ? still + 1 : 0;
                }
            }
        }

        static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Frame();
        }

        static void Play(int levelNumber, Action<Level> test)
        {
            GameHost.Run(g =>
            {
                level ??= new Level(g.Services);
                level.settingsSound = true;
                previous = new KeyboardState();
                level.LoadLevel(levelNumber);
                test(level);
            });
        }

        /// <summary>
        /// An empty level with a floor under row 17, a pixel out of reach (so that it is not
        /// complete) and the hero standing in column c.
        /// </summary>
        static void Empty(int c, Action<Level> test)
        {
            Play(99, l =>
            {
                for (int x = 0; x <= 32; x++)
                    Put(Kind.SolidBlock, x, 18);
                Put(Kind.Pixel, 16, 0);
                HeroAt(c, 17);
                test(l);
            });
        }

        /// <summary>Puts the hero with his lower half in cell (c, r), and his phantom with him.</summary>
        static void HeroAt(int c, int r)
        {
            level.SetHeroPosition(Cell(c, r) - new Vector2(0, 12));
            level.hero.CalculatePhantomPosition();
        }

        static Vector2 Cell(int c, int r)
        {
            return new Vector2(12 + 24 * c, 12 + 24 * r);
        }

        static int Column(Vector2 position)
        {
            return (int)(position.X - 12) / 24;
        }

        static void Put(Kind kind, int c, int r)
        {
            GameObject.Layer layer = kind <= Kind.Water || kind >= Kind.PhantomBlock ? GameObject.Layer.Blocks
                : kind.ToString().StartsWith("Enemy") ? GameObject.Layer.Enemys
                : kind == Kind.DecorationLamp ? GameObject.Layer.Decorations : GameObject.Layer.Pixels;
            Vector2 position = layer == GameObject.Layer.Enemys ? Cell(c, r) - new Vector2(0, 12) : Cell(c, r);
            level.AddBlock(new GameObject(0, position, kind, layer));
        }

        [Fact]
        public void AShippedLevelIsCompletedByKeys()
        {
            Play(2, l =>
            {
                Step(Keys.Right, 9);
                Step(Keys.Space);
                Step(Keys.Right, 8);
                Frames(30);

                Assert.False(l.hero.dead);
                Assert.True(l.completed);
            });
        }

        [Fact]
        public void SwapNeedsAPhantomAndDistanceThenTakesTheHeroToThePhantomSpot()
        {
            Empty(3, l =>
            {
                Step(Keys.Space);
                Assert.Equal(3, Column(l.hero.position));

                l.phantomsNumber = 2;
                HeroAt(16, 17);
                Step(Keys.Space);
                Assert.Equal(16, Column(l.hero.position));
                Assert.Equal(2, l.phantomsNumber);

                HeroAt(3, 17);
                Step(Keys.Space);
                Assert.Equal(29, Column(l.hero.position));
                Assert.Equal(1, l.phantomsNumber);
                Assert.False(l.hero.isTeleporting);
            });
        }

        [Fact]
        public void SwapIntoAWallIsReversedToTheStartingSpot()
        {
            Empty(3, l =>
            {
                Put(Kind.SolidBlock, 29, 16);
                Put(Kind.SolidBlock, 29, 17);
                l.phantomsNumber = 2;

                Step(Keys.Space);

                Assert.False(l.hero.isTeleporting);
                Assert.Equal(Cell(3, 17) - new Vector2(0, 12), l.hero.position);
                Assert.Equal(1, l.phantomsNumber);
            });
        }
    }
}
