/*
 * Plays the game's rules on one Level built from the running game's services and reloaded for each
 * test, calling Level.Update directly with hand-made keyboard states, except where a test drives
 * the whole game. Frame, Step and Frames share the static level and previous keyboard state, so
 * Play must run first to reset them. Cell (c, r) has its centre at (12 + 24c, 12 + 24r); the hero
 * and enemies stand 12 pixels above the centre of their lower cell, and the phantom's column
 * mirrors the hero's as 32 − c.
 */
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
        /// <summary>
        /// 333333 ticks is a thirtieth of a second per frame; total game time stays zero.
        /// </summary>
        static readonly GameTime time = new GameTime(TimeSpan.Zero, TimeSpan.FromTicks(333333));
        static Level level;
        static KeyboardState previous;

        static void Frame(params Keys[] keys)
        {
            KeyboardState current = new KeyboardState(keys);
            // Passing the previous state lets Update tell a new press from a held key; storing
            // current afterwards makes the next call see this frame as previous.
            level.Update(time, current, previous, new MouseState(), new MouseState());
            previous = current;
        }

        /// <summary>Presses the key for one frame, then runs until the hero stands still again.</summary>
        static void Step(Keys key, int times = 1)
        {
            for (int i = 0; i < times; i++)
            {
                Frame(key);
                // Ends once the hero has been still for two frames in a row (no move under way and
                // no teleport), after 300 frames, or at death, so a blocked step returns within
                // two frames.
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
                // Made once and kept in the static field; each test reloads it, and previous is
                // reset so no key counts as held over from the test before.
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
                // 33 floor blocks in row 18, columns 0 to 32, under the hero's row 17.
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
            // HeroAt(3, 17): cell centre (84, 420), hero position (84, 408); the phantom position
            // is then computed from it.
            level.SetHeroPosition(Cell(c, r) - new Vector2(0, 12));
            level.hero.CalculatePhantomPosition();
        }

        static Vector2 Cell(int c, int r)
        {
            return new Vector2(12 + 24 * c, 12 + 24 * r);
        }

        static int Column(Vector2 position)
        {
            // Inverse of Cell for X: 84 gives (84 − 12) / 24 = 3; between centres the integer
            // division truncates, so a hero mid-step counts in the column at or left of him.
            return (int)(position.X - 12) / 24;
        }

        static GameObject Put(Kind kind, int c, int r)
        {
            // Relies on the enum order: kinds up to Water and from PhantomBlock on go to Blocks,
            // names starting with Enemy to Enemys, the lamp to Decorations and the rest to Pixels.
            GameObject.Layer layer = kind <= Kind.Water || kind >= Kind.PhantomBlock ? GameObject.Layer.Blocks
                : kind.ToString().StartsWith("Enemy") ? GameObject.Layer.Enemys
                : kind == Kind.DecorationLamp ? GameObject.Layer.Decorations : GameObject.Layer.Pixels;
            // Enemies stand like the hero, 12 pixels above the cell centre; other objects sit on
            // it.
            Vector2 position = layer == GameObject.Layer.Enemys ? Cell(c, r) - new Vector2(0, 12) : Cell(c, r);
            GameObject go = new GameObject(0, position, kind, layer);
            level.AddBlock(go);
            return go;
        }

        /// <summary>Puts a block of that kind in place of the floor's block in cell (c, r).</summary>
        static void Replace(Kind kind, int c, int r)
        {
            // The floor block goes first so the cell does not hold two blocks.
            level.KillBlock(Cell(c, r), GameObject.Layer.Blocks);
            Put(kind, c, r);
        }

        static bool Taken(GameObject pixel)
        {
            // A pixel counts as taken once its dead_time is zero or more.
            return pixel.dead_time >= 0;
        }

        /// <summary>Holds Right through the game until the hero stands in that column or beyond.</summary>
        static void WalkRightTo(AlterEgo g, int column)
        {
            GameHost.SetKeys(Keys.Right);
            // Drives the real game with Right held, stopping after 300 frames at most; 8 idle
            // frames run after release.
            for (int frames = 0; frames < 300 && Column(g.Level().hero.position) < column; frames++)
                g.Frames(1);
            GameHost.SetKeys();
            g.Frames(8);
        }

        [Fact]
        public void KeysWalkSwapAndCollectThroughTheGameUntilTheLevelIsComplete()
        {
            GameHost.Run(g =>
            {
                g.PlayLevel(2);
                Level l = g.Level();
                float x = l.hero.position.X;
                g.Press(Keys.Right);
                Assert.Equal(x + 24, l.hero.position.X);

                WalkRightTo(g, 12);
                int column = Column(l.hero.position);
                g.Press(Keys.Space);
                g.Frames(20);
                // The swap takes the hero to the mirrored column 32 − column and spends level 2's
                // only phantom, so the second Space leaves him there.
                Assert.Equal(32 - column, Column(l.hero.position));
                Assert.Equal(0, l.phantomsNumber);
                g.Press(Keys.Space);
                g.Frames(20);
                Assert.Equal(32 - column, Column(l.hero.position));

                WalkRightTo(g, 28);
                g.Frames(50);
                Assert.True(l.completed);
                Assert.Equal("LevelCompleteScreen", g.Screen());
            });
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
                // No phantom is granted here, so Space leaves the hero in column 3.
                Step(Keys.Space);
                Assert.Equal(3, Column(l.hero.position));

                l.phantomsNumber = 2;
                // At column 16 the phantom is on the same column (32 − 16), so there is no
                // distance and no phantom is spent.
                HeroAt(16, 17);
                Step(Keys.Space);
                Assert.Equal(16, Column(l.hero.position));
                Assert.Equal(2, l.phantomsNumber);

                // From column 3 the swap lands on 29 = 32 − 3, costs one phantom and has finished
                // by the end of Step.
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
                // The wall fills both cells the hero would take in column 29, rows 16 and 17; the
                // swap is undone to his start yet still costs a phantom.
                Put(Kind.SolidBlock, 29, 16);
                Put(Kind.SolidBlock, 29, 17);
                l.phantomsNumber = 2;

                Step(Keys.Space);

                Assert.False(l.hero.isTeleporting);
                Assert.Equal(Cell(3, 17) - new Vector2(0, 12), l.hero.position);
                Assert.Equal(1, l.phantomsNumber);
            });
        }
    
        [Fact]
        public void AStepIsBlockedOnlyByASolidBlock()
        {
            Empty(5, l =>
            {
                Put(Kind.SolidBlock, 6, 17);
                Put(Kind.Ladder, 4, 17);
                Step(Keys.Right);
                Assert.Equal(5, Column(l.hero.position));

                float x = l.hero.position.X;
                Step(Keys.Left);
                Assert.Equal(x - 24, l.hero.position.X);
            });
        }

        [Fact]
        public void NothingUnderfootMeansAFallUntilLanding()
        {
            Empty(5, l =>
            {
                HeroAt(5, 12);
                // One frame from five rows above the floor starts the fall; Step with Down runs
                // until he lands at 420 − 12 = 408.
                Frame();
                Assert.True(l.hero.falling);
                Step(Keys.Down);
                Assert.False(l.hero.falling);
                Assert.Equal(Cell(5, 17).Y - 12, l.hero.position.Y);
            });
        }

        [Fact]
        public void LaddersAreClimbedUpAndDown()
        {
            Empty(5, l =>
            {
                for (int r = 12; r <= 17; r++)
                    Put(Kind.Ladder, 5, r);
                // Ten Ups stop at the ladder's top cell, row 12 (Y 300 − 12 = 288), without
                // falling; ten Downs end on the floor; column 6 has no ladder, so Up there does
                // nothing.
                Step(Keys.Up, 10);
                Assert.Equal(Cell(5, 12).Y - 12, l.hero.position.Y);
                Assert.False(l.hero.falling);

                Step(Keys.Down, 10);
                Assert.Equal(Cell(5, 17).Y - 12, l.hero.position.Y);

                Step(Keys.Right);
                Step(Keys.Up);
                Assert.Equal(Cell(6, 17).Y - 12, l.hero.position.Y);
            });
        }

        [Fact]
        public void HeroAndPhantomEachCollectTheirOwnPixelsUntilTheLevelIsComplete()
        {
            Empty(3, l =>
            {
                // The out-of-reach pixel goes so that the pixels placed here are the only ones
                // left.
                l.KillBlock(Cell(16, 0), GameObject.Layer.Pixels);
                GameObject pixel = Put(Kind.Pixel, 4, 17);
                GameObject phantomPixel = Put(Kind.PhantomPixel, 28, 17);
                GameObject notTheHeros = Put(Kind.PhantomPixel, 5, 17);
                GameObject notThePhantoms = Put(Kind.Pixel, 27, 17);
                Put(Kind.PhantomPixel, 27, 17);

                // Hero from 3 to 4 and phantom from 29 to 28: each takes its own pixel there.
                Step(Keys.Right);
                Assert.True(Taken(pixel));
                Assert.True(Taken(phantomPixel));
                // Next step the hero in column 5 and the phantom in column 27 stand on pixels of
                // the other's kind and leave them.
                Step(Keys.Right);
                Assert.False(Taken(notTheHeros));
                Assert.False(Taken(notThePhantoms));
                // 22 more steps swap their sides, hero to 27 and phantom to 5, where each takes
                // the pixel the other left.
                Step(Keys.Right, 22);
                Assert.True(Taken(notTheHeros));
                Assert.True(Taken(notThePhantoms));

                Frames(30);
                Assert.True(l.completed);
                // Once complete, Left no longer moves the hero from column 27.
                Step(Keys.Left);
                Assert.Equal(27, Column(l.hero.position));
            });
        }

        [Fact]
        public void MagicPixelsFlipTheMirrorAndJumpingPixelsHop()
        {
            Empty(3, l =>
            {
                Put(Kind.MagicPixel, 4, 17);
                // Taking the magic pixel sets phantomType to 1, after which the phantom shares the
                // hero's X instead of mirroring it.
                Step(Keys.Right);
                Assert.Equal(1, l.phantomType);
                Assert.Equal(l.hero.position.X, l.hero.phantomPosition.X);

                Put(Kind.SolidBlock, 31, 17);
                GameObject jumping = Put(Kind.JumpingPixelRight, 30, 17);
                // The jumping pixel beside the wall at 31 is expected one cell back, in column 29,
                // after 13 frames.
                Frames(13);
                Assert.Equal(Cell(29, 17), jumping.position);
            });
        }

        [Fact]
        public void AirPixelsAreTakenOnlyDuringASwap()
        {
            Empty(3, l =>
            {
                l.phantomsNumber = 1;
                GameObject walkedOver = Put(Kind.AirPixel, 2, 17);
                GameObject swappedOver = Put(Kind.AirPixel, 20, 17);
                // Walking off and back over the air pixel at column 2 leaves it; the swap from 3
                // to 29 passes column 20 and takes the one there.
                Step(Keys.Left);
                Step(Keys.Right);
                Assert.False(Taken(walkedOver));

                Step(Keys.Space);
                Assert.True(Taken(swappedOver));
                Assert.False(Taken(walkedOver));
            });
        }

        [Fact]
        public void WaterTheDepthsAndSkullsKill()
        {
            Empty(5, l =>
            {
                // Water replaces the floor at column 6 with more water under it and a solid block
                // below; stepping in kills.
                Replace(Kind.Water, 6, 18);
                Put(Kind.Water, 6, 19);
                Put(Kind.SolidBlock, 6, 20);
                Step(Keys.Right);
                Assert.True(l.hero.dead);
            });
            Empty(5, l =>
            {
                // Row 21 has nothing under it and puts the hero at Y 504, below the frame; one
                // frame is enough to kill.
                HeroAt(5, 21);
                Frame();
                Assert.True(l.hero.dead);
            });
            Empty(5, l =>
            {
                // An Enemy2Left two columns away leaves the hero alive for 20 frames; an
                // Enemy1Left at column 8 kills within 20.
                Put(Kind.Enemy2Left, 7, 17);
                Frames(20);
                Assert.False(l.hero.dead);
                Put(Kind.Enemy1Left, 8, 17);
                Frames(20);
                Assert.True(l.hero.dead);
            });
            Empty(5, l =>
            {
                // Column 27 is the phantom's, 32 − 5: an Enemy1Up there is harmless, an Enemy2Down
                // in the same cell kills in one frame.
                Put(Kind.Enemy1Up, 27, 17);
                Frames(20);
                Assert.False(l.hero.dead);
                Put(Kind.Enemy2Down, 27, 17);
                Frame();
                Assert.True(l.hero.dead);
            });
        }

        [Fact]
        public void AnEnemy2UpClimbsAndTurnsBackAtASolidBlock()
        {
            Empty(5, l =>
            {
                Put(Kind.SolidBlock, 20, 14);
                GameObject skull = Put(Kind.Enemy2Up, 20, 17);
                // Only enemies are updated here; 8 updates bring the skull up one row, to row 16
                // under the block at 14, and 9 more bring it back to row 17.
                for (int i = 0; i < 8; i++)
                    l.UpdateEnemys(time);
                Assert.Equal(Cell(20, 16) - new Vector2(0, 12), skull.position);

                for (int i = 0; i < 9; i++)
                    l.UpdateEnemys(time);
                Assert.Equal(Cell(20, 17) - new Vector2(0, 12), skull.position);
            });
        }

        [Fact]
        public void ABridgeWalkedOnFallsAway()
        {
            Empty(4, l =>
            {
                Replace(Kind.Bridge, 5, 18);
                // Standing on the bridge keeps it; once the hero steps on to column 6 it is gone
                // within 30 frames, and he does not fall.
                Step(Keys.Right);
                Assert.Equal(Kind.Bridge, l.GetBlockAtPos(Cell(5, 18)));

                Step(Keys.Right);
                Frames(30);
                Assert.Equal(Kind.Null, l.GetBlockAtPos(Cell(5, 18)));
                Assert.False(l.hero.dead);
            });
        }

        [Fact]
        public void PhantomBlocksAndLaddersActOnThePhantom()
        {
            Empty(5, l =>
            {
                // With the floor under column 6 removed, the phantom at 26 stands on a phantom
                // block and the hero does not fall.
                l.KillBlock(Cell(6, 18), GameObject.Layer.Blocks);
                Replace(Kind.PhantomBlock, 26, 18);
                Step(Keys.Right);
                Assert.Equal(6, Column(l.hero.position));
                Assert.False(l.hero.falling);

                // A phantom block at 25 stands in the phantom's way, so the hero cannot step right
                // either.
                Put(Kind.PhantomBlock, 25, 17);
                Step(Keys.Right);
                Assert.Equal(6, Column(l.hero.position));

                for (int r = 14; r <= 17; r++)
                    Put(Kind.PhantomLadder, 26, r);
                // Phantom ladders under the phantom at column 26 let the hero climb three rows, to
                // row 14 (Y 348 − 12 = 336).
                Step(Keys.Up, 3);
                Assert.Equal(Cell(6, 14).Y - 12, l.hero.position.Y);
            });
        }
    }
}
