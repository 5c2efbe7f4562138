/*
 * Builds a level in editor mode, saves it, clears it and loads it back, checking that blocks,
 * removals, decorations, enemies, pixels, the phantom count and the hero's start survive the round
 * trip. The working directory moves into a fresh temporary tree for the test and is restored
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Xunit;
using Kind = AlterEgo.GameObject.GameObjectKind;
using Layer = AlterEgo.GameObject.Layer;

namespace AlterEgo.Tests
{
    public class EditorTests
    {
        static int Count(Level level, string list)
        {
            // Reads the named private list of the level by reflection; a misspelt name makes
            // GetField return null and the call throw instead of counting zero.
            return GameHost.Get<List<GameObject>>(level, list).Count;
        }

        [Fact]
        public void EditorCallsBuildSaveClearAndLoadALevel()
        {
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // The level file is expected under root/AlterEgo/AlterEgoContent while the process
            // works five directories below root, in a/b/c/d/e.
            string work = Path.Combine(root, "a", "b", "c", "d", "e");
            Directory.CreateDirectory(work);
            Directory.CreateDirectory(Path.Combine(root, "AlterEgo", "AlterEgoContent"));
            string before = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(work);
            try
            {
                GameHost.Run(g =>
                {
                    Level level = new Level(g.Services);
                    level.LoadLevel(77, editor: true);
                    Vector2 wall = new Vector2(36, 444), gone = new Vector2(60, 444);
                    level.AddBlock(new GameObject(0, wall, Kind.SolidBlock, Layer.Blocks));
                    level.AddBlock(new GameObject(0, gone, Kind.SolidBlock, Layer.Blocks));
                    level.AddBlock(new GameObject(10, new Vector2(36, 100), Kind.DecorationLamp, Layer.Decorations));
                    level.AddBlock(new GameObject(0, new Vector2(300, 408), Kind.Enemy1Left, Layer.Enemys));
                    level.AddBlock(new GameObject(0, new Vector2(204, 420), Kind.Pixel, Layer.Pixels));
                    level.KillBlock(gone, Layer.Blocks);
                    // Nothing was put in the Pixels layer at wall, so this kill must leave the
                    // solid block there, as the check after the reload shows.
                    level.KillBlock(wall, Layer.Pixels);
                    level.SetHeroPosition(new Vector2(60, 408));
                    // Set after the objects and before saving, so the check after the reload shows
                    // the phantom count is stored in the file.
                    level.phantomsNumber = 3;
                    level.SaveLevel(77);

                    level.ClearLevel();
                    Assert.Equal(Kind.Null, level.GetBlockAtPos(wall));
                    Assert.Equal(0, Count(level, "levelDecorations"));

                    level.LoadLevel(77, editor: true);
                    Assert.Equal(Kind.SolidBlock, level.GetBlockAtPos(wall));
                    Assert.Equal(Kind.Null, level.GetBlockAtPos(gone));
                    Assert.Equal(1, Count(level, "levelDecorations"));
                    Assert.Equal(1, Count(level, "levelEnemys"));
                    Assert.Equal(1, Count(level, "levelPixels"));
                    Assert.Equal(3, level.phantomsNumber);
                    Assert.False(level.dm.active);

                    level.UpdateInEditor(new GameTime());
                    Assert.Equal(new Vector2(60, 408), level.hero.position);
                    // The phantom mirrors the hero across the columns: hero column 2 (X 60) gives
                    // column 30, and 12 + 24 × 30 = 732.
                    Assert.Equal(new Vector2(732, 408), level.hero.phantomPosition);
                });
                Assert.True(File.Exists(Path.Combine(root, "AlterEgo", "AlterEgoContent", "level77.lvl")));
            }
            finally
            {
                // Restored before the delete so the process no longer works inside the tree being
                // removed.
                Directory.SetCurrentDirectory(before);
                Directory.Delete(root, true);
            }
        }
    }
}
