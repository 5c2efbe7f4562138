using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input.Touch;
using System.IO;


namespace AlterEgo
{
    /// <summary>
    /// A level of tiles, enemies and collectable pixels that the hero and his phantom move through.
    /// </summary>
    public class Level
	{
		public SpriteSheet ssTiles;
        public SpriteSheet ssEnemys;
        public SpriteSheet ssCollects;
        public SpriteSheet ssHero;

        List<GameObject> levelBlocks = new List<GameObject>();
        List<GameObject> levelDecorations = new List<GameObject>();
        List<GameObject> levelEnemys = new List<GameObject>();
        List<GameObject> levelPixels = new List<GameObject>();

        public int phantomsNumber;
        public int phantomType;
 
        GameObject localGameObject;

        Texture2D tilesTexture;
        Texture2D enemysTexture;
        Texture2D collectTexture;
        Texture2D heroTexture;
        Texture2D flareTexture;

        Rectangle buttonRectangle = new Rectangle(670, 380, 80, 80);
        Rectangle buttonBigRectangle = new Rectangle(665, 375, 90, 90);
        Rectangle touchRectangle = new Rectangle(620, 300, 180, 180);

        ContentManager content;
        public DialogManager dm;
        SpriteFont font;
        public Hero hero;

        SoundEffect heroWalk;
        SoundEffect phantomJump;
        SoundEffect deadSound;
        SoundEffect collectSound;
        SoundEffect collect2Sound;
        SoundEffect fallSound;
        SoundEffect landSound;
        SoundEffect levelClear;
        SoundEffect bridgeSound;
        public SoundEffectInstance heroWalkInstane;

        public int levelNumber;
        public int world;
        public bool completed;
        public int completeCount;

        float soundVolume = 1f;
        public bool settingsMusic;
        public bool settingsSound;
        public bool settingsVibration;
        public bool settingsSwaped;

        void UpdateVibrations()
        {
            if (vibrationDuration > 0)
            {
                vibrationDuration--;
                if (vibrationDuration == 0)
                {
                    GamePad.SetVibration(PlayerIndex.One, 0.0f, 0.0f);
                }
            }
        }

        int vibrationDuration = 0;

        private void AddVibration(int time, float lowMotor, float highMotor)
        {
            GamePad.SetVibration(PlayerIndex.One, lowMotor, highMotor);
            vibrationDuration = time;
        }

        void PhoneVibrate(TimeSpan time)
        {
#if WINDOWS_PHONE
            if (settingsVibration)
            {
                Microsoft.Devices.VibrateController.Default.Start(time);
            }
#endif
        }

        public void AddBlock(GameObject go)
		{
            if (go.layer == GameObject.Layer.Blocks)
			{
				levelBlocks.Add (go);
			}

            if (go.layer == GameObject.Layer.Decorations)
            {
                levelDecorations.Add(go);
            }

            if (go.layer == GameObject.Layer.Enemys)
            {
                if (go.kind == GameObject.GameObjectKind.Enemy1Left) go.velocity = new Vector2(-3f, 0f);
                if (go.kind == GameObject.GameObjectKind.Enemy1Right) go.velocity = new Vector2(3f, 0f);
                if (go.kind == GameObject.GameObjectKind.Enemy2Left) go.velocity = new Vector2(-3f, 0f);
                if (go.kind == GameObject.GameObjectKind.Enemy2Right) go.velocity = new Vector2(3f, 0f);

                if (go.kind == GameObject.GameObjectKind.Enemy1Up || go.kind == GameObject.GameObjectKind.Enemy2Up) go.velocity = new Vector2(0f, -3f);
                if (go.kind == GameObject.GameObjectKind.Enemy1Down || go.kind == GameObject.GameObjectKind.Enemy2Down) go.velocity = new Vector2(0f, 3f);
                
                levelEnemys.Add(go);
            }

            if (go.layer == GameObject.Layer.Pixels)
            {
                levelPixels.Add(go);

                foreach (GameObject go2 in levelPixels)
                {
                    if (go2.kind == GameObject.GameObjectKind.MagicPixel) go2.animCurFrame = 16 + (go2.position.X / 24) % 7;
                    if (go2.kind == GameObject.GameObjectKind.AirPixel) go2.animCurFrame = 24 + (go2.position.X / 24) % 7;
                    if (go2.kind == GameObject.GameObjectKind.Pixel) go2.animCurFrame = (go2.position.X / 24) % 7;
                    if (go2.kind == GameObject.GameObjectKind.PhantomPixel) go2.animCurFrame = 8 + (go2.position.X / 24) % 7;
                    if (go2.kind == GameObject.GameObjectKind.JumpingPhantomPixelLeft) { go2.animCurFrame = 8 + (go2.position.X / 24) % 7; go2.velocity = new Vector2(-2f, 0f); };
                    if (go2.kind == GameObject.GameObjectKind.JumpingPhantomPixelRight) { go2.animCurFrame = 8 + (go2.position.X / 24) % 7; go2.velocity = new Vector2(2f, 0f); };
                    if (go2.kind == GameObject.GameObjectKind.JumpingPixelLeft) { go2.animCurFrame = (go2.position.X / 24) % 7; go2.velocity = new Vector2(-2f, 0f); };
                    if (go2.kind == GameObject.GameObjectKind.JumpingPixelRight) { go2.animCurFrame = (go2.position.X / 24) % 7; go2.velocity = new Vector2(2f, 0f); };
                }
            }
		}

        public void KillBlock(Vector2 atpos, GameObject.Layer layer)
		{
            if (layer == GameObject.Layer.Blocks)
            {
                for (int i = 0; i < levelBlocks.Count; i++)
                {
                    GameObject go = levelBlocks[i];
                    Vector2 vect = atpos - go.position;
                    if (vect.Length() < 12)
                    {
                        levelBlocks.RemoveAt(i--);
                    }
                }
            }

            if (layer == GameObject.Layer.Decorations)
            {
                for (int i = 0; i < levelDecorations.Count; i++)
                {
                    GameObject go = levelDecorations[i];
                    Vector2 vect = atpos - go.position;
                    if (vect.Length() < 12)
                    {
                        levelDecorations.RemoveAt(i--);
                    }
                }
            }

            if (layer == GameObject.Layer.Enemys)
            {
                for (int i = 0; i < levelEnemys.Count; i++)
                {
                    GameObject go = levelEnemys[i];
                    if (Math.Abs(atpos.X - go.position.X) < 24 && Math.Abs(atpos.Y - go.position.Y) < 48)
                        {
                        levelEnemys.RemoveAt(i--);
                    }
                }
            }


            if (layer == GameObject.Layer.Pixels)
            {
                for (int i = 0; i < levelPixels.Count; i++)
                {
                    GameObject go = levelPixels[i];
                    Vector2 vect = atpos - go.position;
                    if (vect.Length() < 12)
                    {
                        levelPixels.RemoveAt(i--);
                    }
                }
            }
		}

        public void SetHeroPosition(Vector2 position)
        {
            hero.position = position;
        }

        public void UpdateAnimations(GameTime gameTime)
        {
            foreach (GameObject go in levelBlocks)
            {
                go.Update(gameTime);
            }

            foreach (GameObject go in levelDecorations)
            {
                go.Update(gameTime);
            }

            if (!hero.isTeleporting)
            {
                foreach (GameObject go in levelPixels)
                {
                    go.Update(gameTime);
                }
            }
            else
            {
                foreach (GameObject go in levelPixels)
                {
                    if (go.kind == GameObject.GameObjectKind.AirPixel) go.Update(gameTime);
                }
            }

            foreach (GameObject go in levelEnemys)
            {
                go.Update(gameTime);
            }
        }

        public GameObject.GameObjectKind GetBlockAtPos(Vector2 position)
        {
            foreach (GameObject go in levelBlocks)
            {
                if ((go.position - position).Length() < 10) return go.kind;
            }

            return GameObject.GameObjectKind.Null;
        }

        public bool GetLandAtPos(Vector2 position)
        {
            foreach (GameObject go in levelBlocks)
            {
                if ((go.position - position).Length() < 10 && go.dead_time < 0)
                {
                    if (go.kind == GameObject.GameObjectKind.Bridge || go.kind == GameObject.GameObjectKind.SolidBlock || go.kind == GameObject.GameObjectKind.Ladder)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public bool GetSolidLandAtPos(Vector2 position)
        {
            foreach (GameObject go in levelBlocks)
            {
                if ((go.position - position).Length() < 10 && go.dead_time < 0)
                {
                    if (go.kind == GameObject.GameObjectKind.Bridge || go.kind == GameObject.GameObjectKind.SolidBlock)
                    {
                        return true;
                    }
                }
            }

            return false;
        }


        public void SetDeadBlockAtPos(Vector2 position)
        {
            foreach (GameObject go in levelBlocks)
            {
                if ((go.position - position).Length() < 10)
                {
                    go.dead_time = 24;
                }
            }
        }

        public void UpdateAirPixels(GameTime gameTime)
        {
            if(levelPixels.Count == 0 && !completed)
            {
                completed = true;
                completeCount = 0;
                levelClear.Play(soundVolume, 0f, 0f);
            }

            for (int i = 0; i < levelPixels.Count; i++)
            {
                GameObject go = levelPixels[i];

                if (go.kind == GameObject.GameObjectKind.AirPixel)
                {
                    if ((go.position - (hero.position + new Vector2(0, 12))).Length() < 12 && go.dead_time < 0) 
                    {
                        PhoneVibrate(TimeSpan.FromMilliseconds(20.0));
                        go.dead_time = 24;
                        collectSound.Play(soundVolume, -0.4f, 0f);

                        if (go.kind == GameObject.GameObjectKind.MagicPixel)
                        {
                            bridgeSound.Play(soundVolume, 0f, 0f);

                            if (phantomType == 0) phantomType = 1;
                            else phantomType = 0;
                        }
                    }
                 
                    if (go.dead_time > 0)
                    {
                        go.dead_time--;
                        go.position += new Vector2(0, -1 * (go.dead_time - 12));

                        if (go.dead_time == 0)
                        {
                            levelPixels.RemoveAt(i--);
                        }
                    }
                }
            }

        }

        public void UpdatePixels(GameTime gameTime)
        {
            if (levelPixels.Count == 0 && !completed)
            {
                completed = true;
                completeCount = 0;
                levelClear.Play(soundVolume, 0f, 0f);
            }

            for (int i = 0; i < levelPixels.Count; i++)
            {
                GameObject go = levelPixels[i];

                if (go.dead_time > 0)
                {
                    go.dead_time--;
                    go.position += new Vector2(0, -1 * (go.dead_time - 12));

                    if (go.dead_time == 0)
                    {
                        levelPixels.RemoveAt(i--);
                    }
                }

                if (go.moveCount == 0 && go.velocity.X != 0)
                {
                    if (GetBlockAtPos(go.position + new Vector2(24 * (go.velocity.X / Math.Abs(go.velocity.X)), 0)) != GameObject.GameObjectKind.SolidBlock &&
                            GetLandAtPos(go.position + new Vector2(24 * (go.velocity.X / Math.Abs(go.velocity.X)), 24)))
                    {
                        go.moveCount = 12;
                    }
                    else
                    {
                        go.velocity.X = -go.velocity.X;
                    }
                }

                if (go.moveCount > 0)
                {
                    go.position += go.velocity;
                    go.moveCount--;
                }


                if (go.kind == GameObject.GameObjectKind.Pixel || go.kind == GameObject.GameObjectKind.JumpingPixelLeft || go.kind == GameObject.GameObjectKind.JumpingPixelRight || go.kind == GameObject.GameObjectKind.MagicPixel)
                {
                    Vector2 vecti = (go.position - (hero.position + new Vector2(0, 12)));
                   if ( vecti.Length() < 12 && go.dead_time < 0 && !hero.isTeleporting)
                   {
                    PhoneVibrate(TimeSpan.FromMilliseconds(20.0));
                    go.dead_time = 24;
                    collectSound.Play(soundVolume, -0.4f, 0f);

                    if (go.kind == GameObject.GameObjectKind.MagicPixel)
                    {
                        bridgeSound.Play(soundVolume, 0f, 0f);

                        if (phantomType == 0) phantomType = 1;
                        else phantomType = 0;
                    }
                   }              
                }

                if (go.kind == GameObject.GameObjectKind.PhantomPixel || go.kind == GameObject.GameObjectKind.JumpingPhantomPixelLeft || go.kind == GameObject.GameObjectKind.JumpingPhantomPixelRight)
                {
                    Vector2 vecti = (go.position - (hero.phantomPosition + new Vector2(0, 12)));
                    if (vecti.Length() < 12 && go.dead_time < 0 && !hero.isTeleporting)
                    {
                        PhoneVibrate(TimeSpan.FromMilliseconds(20.0));
                        go.dead_time = 24;
                        collect2Sound.Play(soundVolume, 0f, 0f);
                    }
                }
            }

        }

        public void UpdateEnemys(GameTime gameTime)
        {
            for (int i = 0; i < levelEnemys.Count; i++)
            {
                GameObject go = levelEnemys[i];

                Vector2 vecti = (hero.position - go.position);
                if (vecti.Length() < 18 && !hero.dead && go.kind < GameObject.GameObjectKind.Enemy2Left)
                {
                    PhoneVibrate(TimeSpan.FromMilliseconds(100.0));
                    hero.dead = true;
                    hero.SetAnimation(Hero.heroAnimation.Falling);
                    deadSound.Play(soundVolume, 0f, 0f);
                }

                if ((hero.phantomPosition - go.position).Length() < 18 && !hero.dead && go.kind >= GameObject.GameObjectKind.Enemy2Left)
                {
                    PhoneVibrate(TimeSpan.FromMilliseconds(100.0));
                    hero.dead = true;
                    hero.SetAnimation(Hero.heroAnimation.Falling);
                    deadSound.Play(soundVolume, 0f, 0f);
                }

                if (go.moveCount == 0)
                {
                    if (go.velocity.X != 0)
                    {
                        if (go.kind == GameObject.GameObjectKind.Enemy1Left || go.kind == GameObject.GameObjectKind.Enemy1Right)
                        {
                            if (GetBlockAtPos(go.position + new Vector2(24 * (go.velocity.X / Math.Abs(go.velocity.X)), 12)) != GameObject.GameObjectKind.SolidBlock &&
                                   GetLandAtPos(go.position + new Vector2(24 * (go.velocity.X / Math.Abs(go.velocity.X)), 36)))
                            {
                                go.moveCount = 8;
                            }
                            else
                            {
                                go.velocity.X = -go.velocity.X;
                                if (go.velocity.X < 0) go.SetAnimation(GameObject.GameObjectKind.Enemy1Left);
                                if (go.velocity.X > 0) go.SetAnimation(GameObject.GameObjectKind.Enemy1Right);

                            }
                        }
                    }

                    if (go.velocity.X != 0)
                    {
                        if (go.kind == GameObject.GameObjectKind.Enemy2Left || go.kind == GameObject.GameObjectKind.Enemy2Right)
                        {
                            if (GetBlockAtPos(go.position + new Vector2(24 * (go.velocity.X / Math.Abs(go.velocity.X)), 12)) != GameObject.GameObjectKind.SolidBlock &&
                                    GetLandAtPos(go.position + new Vector2(24 * (go.velocity.X / Math.Abs(go.velocity.X)), 36)))
                            {
                                go.moveCount = 8;
                            }
                            else
                            {
                                go.velocity.X = -go.velocity.X;
                                if (go.velocity.X < 0) go.SetAnimation(GameObject.GameObjectKind.Enemy2Left);
                                if (go.velocity.X > 0) go.SetAnimation(GameObject.GameObjectKind.Enemy2Right);
                            }
                        }
                    }

                    if (go.velocity.Y != 0)
                    {
                        if (go.kind == GameObject.GameObjectKind.Enemy1Down || go.kind == GameObject.GameObjectKind.Enemy1Up || go.kind == GameObject.GameObjectKind.Enemy2Down || go.kind == GameObject.GameObjectKind.Enemy2Up)
                        {
                            if (GetBlockAtPos(go.position + new Vector2(0, 36 * (go.velocity.Y / Math.Abs(go.velocity.Y)))) != GameObject.GameObjectKind.SolidBlock &&
                                    GetBlockAtPos(go.position + new Vector2(0, 36 * (go.velocity.Y / Math.Abs(go.velocity.Y)))) != GameObject.GameObjectKind.Bridge)
                            {
                                go.moveCount = 8;
                            }
                            else
                            {
                                go.velocity.Y = -go.velocity.Y;
                            }

                            if (go.position.Y < 0 - 24) go.position.Y = 480 + 24;
                            if (go.position.Y > 480 + 24) go.position.Y = 0 - 24;
                        }
                    }
                }

                if (go.moveCount > 0)
                {
                    go.position += go.velocity;
                    go.moveCount--;
                }
              

            }
        }

        float sensHor = 0.2f, sensVer = 0.2f;

        /// <summary>
        /// Updates the level.
        /// </summary>
        /// <param name="gameTime">Timing information.</param>
        /// <param name="keyState">The current keyboard state.</param>
        /// <param name="preKeyState">The keyboard state of the previous update.</param>
        /// <param name="mouseState">The current mouse state.</param>
        /// <param name="preMouseState">The mouse state of the previous update.</param>
        public void Update (GameTime gameTime, KeyboardState keyState, KeyboardState preKeyState, MouseState mouseState, MouseState preMouseState)
		{
            UpdateVibrations();

            if (!settingsSound)
            {
                soundVolume = 0f;
            }
            else
            {
                soundVolume = 1f;
            }

            if(dm.active)
            {
                hero.Update(gameTime);
                // Dialog Manager

                GestureSample gesture;
                while (TouchPanel.IsGestureAvailable)
                {
                    gesture = TouchPanel.ReadGesture();
                    if (gesture.GestureType == GestureType.Tap)
                    {
                        dm.NextMessage();
                    }
                }

                if (keyState.IsKeyDown(Keys.Enter) && preKeyState.IsKeyUp(Keys.Enter))
                {
                    dm.NextMessage();
                }

                if (mouseState.LeftButton == ButtonState.Pressed && preMouseState.LeftButton == ButtonState.Released)
                {
                    dm.NextMessage();
                }
            }
            else
            {
                if (completed) completeCount++;

                UpdateAnimations(gameTime);

                if(!hero.isTeleporting) UpdatePixels(gameTime);
                else UpdateAirPixels(gameTime);

                if (!hero.isTeleporting && !hero.dead && !completed) UpdateEnemys(gameTime);

                for (int i = 0; i < levelBlocks.Count; i++)
                {
                    // dead blocks
                    GameObject go = levelBlocks[i];

                    if (go.kind == GameObject.GameObjectKind.Bridge && go.dead_time > 0)
                    {
                        go.dead_time--;
                        go.position += new Vector2(0, 24 - go.dead_time);

                        if (go.dead_time == 0)
                        {
                            levelBlocks.RemoveAt(i--);
                        }
                    }

                    // drawning
                    if (go.kind == GameObject.GameObjectKind.Water && !hero.dead)
                    {
                        Vector2 vecti = hero.position - go.position;
                        if (vecti.Length() < 12)
                        {
                            PhoneVibrate(TimeSpan.FromMilliseconds(100.0));
                            hero.dead = true;
                            hero.SetAnimation(Hero.heroAnimation.Falling);
                            deadSound.Play(soundVolume, 0f, 0f);
                        }
                    }

                }


                if (!hero.isTeleporting && !hero.needTeleport && !hero.dead && !completed)
                {

                    // drawning
                    if (hero.position.Y > 500)
                    {
                        PhoneVibrate(TimeSpan.FromMilliseconds(100.0));
                        hero.dead = true;
                        hero.SetAnimation(Hero.heroAnimation.Falling);
                        deadSound.Play(soundVolume, 0f, 0f);
                    }
   

                    if (keyState.IsKeyDown(Keys.Space) && preKeyState.IsKeyUp(Keys.Space))
                    {
                        Vector2 vecti = hero.phantomPosition - hero.position;
                        if (vecti.Length() > 24 && phantomsNumber > 0)
                        {
                            hero.needTeleport = true;
                        }
                    }

                    while (TouchPanel.IsGestureAvailable)
                    {
                        GestureSample gesture = TouchPanel.ReadGesture();
                        Rectangle touchRectangle = new Rectangle((int)gesture.Position.X - 2, (int)gesture.Position.Y - 2, 4, 4);
                        if (gesture.GestureType == GestureType.Tap && touchRectangle.Intersects(this.touchRectangle))
                        {

                            if ((hero.phantomPosition - hero.position).Length() > 24 && phantomsNumber > 0)
                            {
                                PhoneVibrate(TimeSpan.FromMilliseconds(50.0));
                                hero.needTeleport = true;
                            }
                        }
                    }
                }

               if (hero.dead)
                {
                    heroWalkInstane.Volume = 0f;
                }

                // Teleport
                if (hero.needTeleport && hero.moveCount == 0)
                {
                   hero.Teleport();
                   phantomJump.Play(soundVolume, 0f, 0f);
                   phantomsNumber--;
                }

                // Movement

                if (hero.moveCount == 0 && !hero.isTeleporting)
                {
                    hero.preFalling = hero.falling;
                    hero.falling = false;
                    hero.onLadder = false;

                    if (GetBlockAtPos(hero.position + new Vector2(0, 12)) == GameObject.GameObjectKind.Ladder ||
                        GetBlockAtPos(hero.phantomPosition + new Vector2(0, 12)) == GameObject.GameObjectKind.PhantomLadder)
                    {
                        hero.onLadder = true;
                    }
                    else
                    {
                        if (GetBlockAtPos(hero.phantomPosition + new Vector2(0, 36)) != GameObject.GameObjectKind.PhantomBlock)
                        {
                            if (GetBlockAtPos(hero.position + new Vector2(0, 36)) == GameObject.GameObjectKind.Null ||
                                GetBlockAtPos(hero.position + new Vector2(0, 36)) == GameObject.GameObjectKind.Water ||
                                GetBlockAtPos(hero.position + new Vector2(0, 36)) == GameObject.GameObjectKind.PhantomBlock)
                            {
                                hero.falling = true;
                                hero.Move(Hero.heroDir.Fall);
                            }
                        }


                        if (!hero.preFalling && hero.falling) fallSound.Play(soundVolume, 0f, 0f);
                        if (hero.preFalling && !hero.falling)
                        {
                            PhoneVibrate(TimeSpan.FromMilliseconds(30.0));
                            landSound.Play(soundVolume, 0f, 0f);
                        }

                        if((GetBlockAtPos(hero.phantomPosition + new Vector2(0, 36)) != GameObject.GameObjectKind.PhantomBlock) &&
                            (GetBlockAtPos(hero.position + new Vector2(0, 36)) == GameObject.GameObjectKind.Ladder) && GetBlockAtPos(hero.position + new Vector2(0,12)) == GameObject.GameObjectKind.Null)
                        {
                            hero.falling = false;
                            hero.Move(Hero.heroDir.Down);
                        }

                    }

                    if (!hero.falling && !hero.dead && !completed)
                    {
                        if (keyState.IsKeyDown(Keys.Left) || (VirtualThumbsticks.LeftThumbstick.X < -sensHor && Math.Abs(VirtualThumbsticks.LeftThumbstick.X) > Math.Abs(VirtualThumbsticks.LeftThumbstick.Y)))
                        {

                            if ((GetBlockAtPos(hero.position + new Vector2(-24, -12)) != GameObject.GameObjectKind.SolidBlock) &&
                                (GetBlockAtPos(hero.position + new Vector2(-24, 12)) != GameObject.GameObjectKind.SolidBlock) &&
                                ((GetBlockAtPos(hero.phantomPosition + new Vector2(24, 12)) != GameObject.GameObjectKind.PhantomBlock) &&
                                 (GetBlockAtPos(hero.phantomPosition + new Vector2(24, -12)) != GameObject.GameObjectKind.PhantomBlock)))
                            {
                                hero.Move(Hero.heroDir.Left);
                                sensHor = 0.2f;
                                sensVer = 0.3f;
                            }

                        }

                        if (keyState.IsKeyDown(Keys.Right) || (VirtualThumbsticks.LeftThumbstick.X > sensHor && Math.Abs(VirtualThumbsticks.LeftThumbstick.X) > Math.Abs(VirtualThumbsticks.LeftThumbstick.Y)))
                        {
                            if ((GetBlockAtPos(hero.position + new Vector2(24, -12)) != GameObject.GameObjectKind.SolidBlock) &&
                                (GetBlockAtPos(hero.position + new Vector2(24, 12)) != GameObject.GameObjectKind.SolidBlock) &&
                                ((GetBlockAtPos(hero.phantomPosition + new Vector2(-24, 12)) != GameObject.GameObjectKind.PhantomBlock) &&
                                 (GetBlockAtPos(hero.phantomPosition + new Vector2(-24, -12)) != GameObject.GameObjectKind.PhantomBlock)))
                            {
                                hero.Move(Hero.heroDir.Right);
                                sensHor = 0.2f;
                                sensVer = 0.3f;
                            }
                        }

                        if (keyState.IsKeyDown(Keys.Down) || (VirtualThumbsticks.LeftThumbstick.Y > sensVer && Math.Abs(VirtualThumbsticks.LeftThumbstick.Y) > Math.Abs(VirtualThumbsticks.LeftThumbstick.X)))
                        {
                            if (hero.onLadder &&
                                !GetSolidLandAtPos(hero.position + new Vector2(0, 36)) &&
                                (GetBlockAtPos(hero.phantomPosition + new Vector2(0, 36)) != GameObject.GameObjectKind.PhantomBlock))
                            {
                                hero.Move(Hero.heroDir.Down);
                                sensHor = 0.3f;
                                sensVer = 0.2f;

                            }
                        }

                        if (keyState.IsKeyDown(Keys.Up) || (VirtualThumbsticks.LeftThumbstick.Y < -sensVer && Math.Abs(VirtualThumbsticks.LeftThumbstick.Y) > Math.Abs(VirtualThumbsticks.LeftThumbstick.X)))
                        {
                            if (hero.onLadder &&
                                GetBlockAtPos(hero.position + new Vector2(0, -36)) != GameObject.GameObjectKind.SolidBlock &&
                                GetBlockAtPos(hero.position + new Vector2(0, -12)) != GameObject.GameObjectKind.Null)
                            {
                                hero.Move(Hero.heroDir.Up);
                                sensHor = 0.3f;
                                sensVer = 0.2f;
                            }

                            if (hero.onLadder &&
                                (GetBlockAtPos(hero.phantomPosition + new Vector2(0, -36)) != GameObject.GameObjectKind.PhantomBlock) &&
                                (GetBlockAtPos(hero.phantomPosition + new Vector2(0, -12)) == GameObject.GameObjectKind.PhantomLadder))
                            {
                                hero.Move(Hero.heroDir.Up);
                                sensHor = 0.3f;
                                sensVer = 0.2f;
                            }
                        }

                    }

                    if (hero.moveCount == 0 || hero.dead)
                    {
                        heroWalkInstane.Volume = 0f;
                    }
                    else
                    {
                        heroWalkInstane.Volume = soundVolume;
                        heroWalkInstane.Pitch = 0.2f;
                        if (hero.onLadder) heroWalkInstane.Pitch = 0.4f;
                        if (hero.falling) heroWalkInstane.Volume = 0f;
                    }


                     if (hero.moveCount == 0)
                    {
                        hero.Move(Hero.heroDir.Stop);
                    }
                     else
                     {
                         if (GetBlockAtPos(hero.position + new Vector2(0, 36)) == GameObject.GameObjectKind.Bridge)
                         {
                             SetDeadBlockAtPos(hero.position + new Vector2(0, 36));
                             bridgeSound.Play(soundVolume, 0f, 0f);
                         }
                     }
                }


               hero.Update(gameTime);
            }
        }

        SoundEffect[] gameMusic = new SoundEffect[8];
        public SoundEffectInstance gameMusicInstance;
        public bool userMusicPlaying;

        string currentPlaying;

        public void MuteMusic()
        {
            if(gameMusicInstance != null) gameMusicInstance.Volume = 0f;
        }

        public void UnMuteMusic()
        {
            if (gameMusicInstance != null) gameMusicInstance.Volume = 0.5f;
            else
            {
                currentPlaying = "null";
                ManageMusic(0);
            }
        }

        public void ManageMusic(int levelNumber)
        {
            if (levelNumber == 0 && currentPlaying != "menu")
            {
                if (gameMusicInstance != null) { gameMusicInstance.Stop(); gameMusicInstance.Dispose(); }
                currentPlaying = "menu";
                gameMusicInstance = gameMusic[0].CreateInstance();
                gameMusicInstance.Volume = 0.8f;
                gameMusicInstance.Play();
            }

            if (levelNumber >= 1 && levelNumber <= 5 && currentPlaying != "1")
            {
                if (gameMusicInstance != null) { gameMusicInstance.Stop(); gameMusicInstance.Dispose(); }
                currentPlaying = "1";
                gameMusicInstance = gameMusic[1].CreateInstance();
                gameMusicInstance.Volume = 0.8f;
                gameMusicInstance.IsLooped = true;
                gameMusicInstance.Play();
            }

            if (levelNumber >= 6 && levelNumber <= 10 && currentPlaying != "2")
            {
                if (gameMusicInstance != null) { gameMusicInstance.Stop(); gameMusicInstance.Dispose(); }
                currentPlaying = "2";
                gameMusicInstance = gameMusic[2].CreateInstance();
                gameMusicInstance.Volume = 0.8f;
                gameMusicInstance.IsLooped = true;
                gameMusicInstance.Play();
            }

            if (levelNumber >= 11 && levelNumber <= 15 && currentPlaying != "3")
            {
                if (gameMusicInstance != null) { gameMusicInstance.Stop(); gameMusicInstance.Dispose(); }
                currentPlaying = "3";
                gameMusicInstance = gameMusic[3].CreateInstance();
                gameMusicInstance.Volume = 0.8f;
                gameMusicInstance.IsLooped = true;
                gameMusicInstance.Play();
            }


            if (levelNumber >= 16 && levelNumber <= 20 && currentPlaying != "4")
            {
                if (gameMusicInstance != null) { gameMusicInstance.Stop(); gameMusicInstance.Dispose(); }
                currentPlaying = "4";
                gameMusicInstance = gameMusic[4].CreateInstance();
                gameMusicInstance.Volume = 0.8f;
                gameMusicInstance.IsLooped = true;
                gameMusicInstance.Play();
            }


            if (levelNumber >= 21 && levelNumber <= 25 && currentPlaying != "5")
            {
                if (gameMusicInstance != null) { gameMusicInstance.Stop(); gameMusicInstance.Dispose(); }
                currentPlaying = "5";
                gameMusicInstance = gameMusic[5].CreateInstance();
                gameMusicInstance.Volume = 0.8f;
                gameMusicInstance.IsLooped = true;
                gameMusicInstance.Play();
            }


            if (levelNumber >= 26 && levelNumber <= 30 && currentPlaying != "2")
            {
                if (gameMusicInstance != null) { gameMusicInstance.Stop(); gameMusicInstance.Dispose(); }
                currentPlaying = "2";
                gameMusicInstance = gameMusic[2].CreateInstance();
                gameMusicInstance.Volume = 0.8f;
                gameMusicInstance.IsLooped = true;
                gameMusicInstance.Play();
            }
            if (levelNumber > 30 && levelNumber <= 40 && currentPlaying != "6")
            {
                if (gameMusicInstance != null) { gameMusicInstance.Stop(); gameMusicInstance.Dispose(); }
                currentPlaying = "6";
                gameMusicInstance = gameMusic[6].CreateInstance();
                gameMusicInstance.Volume = 0.8f;
                gameMusicInstance.IsLooped = true;
                gameMusicInstance.Play();
            }
            if (levelNumber > 40 && currentPlaying != "7")
            {
                if (gameMusicInstance != null) { gameMusicInstance.Stop(); gameMusicInstance.Dispose(); }
                currentPlaying = "7";
                gameMusicInstance = gameMusic[7].CreateInstance();
                gameMusicInstance.Volume = 0.8f;
                gameMusicInstance.IsLooped = true;
                gameMusicInstance.Play();
            }

        }

        /// <summary>
        /// Updates the level in the editor.
        /// </summary>
        /// <param name="gameTime">Timing information.</param>
        public void UpdateInEditor(GameTime gameTime)
        {
            UpdateVibrations();

            UpdateAnimations(gameTime);
            hero.UpdateInEditor(gameTime);
        }


        public Level(IServiceProvider serviceProvider)
		{
  			// We use this to load all of the content for the level.
            content = new ContentManager(serviceProvider, "Content");

            tilesTexture = content.Load<Texture2D>("gfx/tiles");
            enemysTexture = content.Load<Texture2D>("gfx/enemys");
            collectTexture = content.Load<Texture2D>("gfx/collect");

            heroTexture = content.Load<Texture2D>("gfx/hero");

            font = content.Load<SpriteFont>("gfx/font1");
            flareTexture = content.Load<Texture2D>("gfx/flare");
    
            ssTiles = new SpriteSheet(tilesTexture, 24, 24, 9);
            ssEnemys = new SpriteSheet(enemysTexture, 24, 48, 8);
            ssCollects = new SpriteSheet(collectTexture, 24, 24, 8);
            ssHero = new SpriteSheet(heroTexture, 24, 48, 8);
            

            localGameObject = new GameObject(0, Vector2.Zero, GameObject.GameObjectKind.SolidBlock, GameObject.Layer.Blocks);

            // Sounds
            heroWalk = content.Load<SoundEffect>("sound/footstep");
            heroWalkInstane = heroWalk.CreateInstance();

            heroWalkInstane.IsLooped = true;
            heroWalkInstane.Volume = 0f;
            heroWalkInstane.Play(); 

            phantomJump = content.Load<SoundEffect>("sound/phantomjump");
            deadSound = content.Load<SoundEffect>("sound/killed");
            collectSound = content.Load<SoundEffect>("sound/collect");
            collect2Sound = content.Load<SoundEffect>("sound/collect2");
            fallSound = content.Load<SoundEffect>("sound/fall");
            landSound = content.Load<SoundEffect>("sound/landed");
            levelClear = content.Load<SoundEffect>("sound/levelclear");
            bridgeSound = content.Load<SoundEffect>("sound/bridge");

            gameMusic[0] = content.Load<SoundEffect>("music/menu");
            gameMusic[1] = content.Load<SoundEffect>("music/1");
            gameMusic[2] = content.Load<SoundEffect>("music/2");
            gameMusic[3] = content.Load<SoundEffect>("music/3");
            gameMusic[4] = content.Load<SoundEffect>("music/4");
            gameMusic[5] = content.Load<SoundEffect>("music/5");
            gameMusic[6] = content.Load<SoundEffect>("music/6");
            gameMusic[7] = content.Load<SoundEffect>("music/congrats");
          
            hero = new Hero(this);
            dm = new DialogManager();
            rnd = new Random();
		}


		public void LoadLevel(int levelNum, bool editor = false, bool restarted = false)
		{

			String levelPath = "level" + levelNum + ".lvl";

            levelNumber = levelNum;
            dm.Reset();
            hero.Reset();

            
            levelBlocks.Clear();
            levelDecorations.Clear();
            levelEnemys.Clear();
            levelPixels.Clear();

            sensHor = sensVer = 0.2f;

            if (levelNum <= 40) world = 4;
            if (levelNum <= 30) world = 3;
            if (levelNum <= 20) world = 2;
            if (levelNum <= 10) world = 1;

            completed = false;
            completeCount = 0;
            phantomsNumber = 0;
            phantomType = 0;

            GC.Collect();

            BinaryReader file;

            try
            {
                if (editor) file = new BinaryReader(File.OpenRead("../../../../../AlterEgo/AlterEgoContent/" + levelPath));
                else file = new BinaryReader(TitleContainer.OpenStream("Content/" + levelPath));

                try
                {
                    SetHeroPosition(new Vector2(file.ReadInt32(), file.ReadInt32()));
                    phantomsNumber = file.ReadInt32();
                    phantomType = file.ReadInt32();

                    LoadListFromFile(file, levelBlocks);
                    LoadListFromFile(file, levelDecorations);
                    LoadListFromFile(file, levelEnemys);
                    LoadListFromFile(file, levelPixels);
                }

                catch (Exception) { }

                file.Close();
            }
            catch (FileNotFoundException) { Console.WriteLine("File Not Found"); }

            GC.Collect();

            dm.active = false;

            if (!editor && !restarted)
            {
                if (levelNum == 1)
                {
                    dm.AddMessage("Welcome!\n\nUse Cursor Keys to move\nUse Space key to swap hero and alter ego\n\nCollect all pixels to finish a level\n\nGood Luck!\n\nLevelwright", new Vector2(165f, 130f), font);
                    dm.NextMessage();
                }
            }

            if (!editor && !userMusicPlaying && settingsMusic)
            {
                ManageMusic(levelNum);

            }

            GC.Collect();
		}


		public void SaveLevel(int levelNum)
		{
            String levelPath = "level" + levelNum + ".lvl";

            BinaryWriter file = new BinaryWriter(File.Open("../../../../../AlterEgo/AlterEgoContent/" + levelPath, FileMode.Create));

            file.Write((int)hero.position.X);
            file.Write((int)hero.position.Y);
            file.Write(phantomsNumber);
            file.Write(phantomType);

            SaveListToFile(file, levelBlocks);
            SaveListToFile(file, levelDecorations);
            SaveListToFile(file, levelEnemys);
            SaveListToFile(file, levelPixels);

			file.Close();
		}

        Random rnd;

        private void LoadListFromFile(BinaryReader file, List<GameObject> list)
        {
            int count = file.ReadInt32();

            for (int i = 0; i < count; i++)
            {
                localGameObject.position.X = file.ReadSingle();
                localGameObject.position.Y = file.ReadSingle();
                localGameObject.numInSS = file.ReadInt32();
                localGameObject.kind = (GameObject.GameObjectKind)file.ReadInt32();
                localGameObject.layer = (GameObject.Layer)file.ReadInt32();
                localGameObject.animStart = file.ReadInt32();
                localGameObject.animEnd = file.ReadInt32();
                localGameObject.animSpeed = file.ReadSingle();
                localGameObject.animated = file.ReadBoolean();

                AddBlock(new GameObject(localGameObject.numInSS, localGameObject.position, localGameObject.kind, localGameObject.animStart, localGameObject.animEnd, localGameObject.animSpeed, localGameObject.animated, localGameObject.layer, rnd.Next(0, 1000)));
            }
        }

        private void SaveListToFile(BinaryWriter file, List<GameObject> list)
        {
            file.Write(list.Count);

            foreach (GameObject go in list)
            {
                file.Write(go.position.X);
                file.Write(go.position.Y);
                file.Write(go.numInSS);
                file.Write((int)go.kind);
                file.Write((int)go.layer);
                file.Write(go.animStart);
                file.Write(go.animEnd);
                file.Write(go.animSpeed);
                file.Write(go.animated);
            }
        }

		
		public void DrawAdditive(SpriteBatch spriteBatch)
		{
            foreach (GameObject go in levelDecorations)
            {
                if (go.kind == GameObject.GameObjectKind.DecorationLamp)
                {
                    if (world == 1) spriteBatch.Draw(flareTexture, new Rectangle((int)go.position.X - flareTexture.Width, (int)go.position.Y - flareTexture.Height, flareTexture.Width * 2, flareTexture.Height * 2), new Color(0.2f, 0.2f, 0.9f, Math.Abs(0.8f + 0.2f * (float)Math.Cos(MathHelper.ToRadians(go.flareCount * 4)))));
                    if (world == 2) spriteBatch.Draw(flareTexture, new Rectangle((int)go.position.X - flareTexture.Width, (int)go.position.Y - flareTexture.Height, flareTexture.Width * 2, flareTexture.Height * 2), new Color(0.9f, 0.4f, 0.1f, Math.Abs(0.8f + 0.2f * (float)Math.Cos(MathHelper.ToRadians(go.flareCount * 4)))));
                    if (world == 3) spriteBatch.Draw(flareTexture, new Rectangle((int)go.position.X - flareTexture.Width, (int)go.position.Y - flareTexture.Height, flareTexture.Width * 2, flareTexture.Height * 2), new Color(0.2f, 0.4f, 0.8f, Math.Abs(0.8f + 0.2f * (float)Math.Cos(MathHelper.ToRadians(go.flareCount * 4)))));
                    if (world == 4) spriteBatch.Draw(flareTexture, new Rectangle((int)go.position.X - flareTexture.Width, (int)go.position.Y - flareTexture.Height, flareTexture.Width * 2, flareTexture.Height * 2), new Color(0.2f, 0.4f, 0.8f, Math.Abs(0.8f + 0.2f * (float)Math.Cos(MathHelper.ToRadians(go.flareCount * 4)))));
                }
            }            
		}

        public void DrawForeground(SpriteBatch spriteBatch, Texture2D nullTexture)
        {
            foreach (GameObject go in levelDecorations)
            {
                go.Draw(spriteBatch, ssTiles);
            }       
        }

        public void DrawBackground(SpriteBatch spriteBatch, Texture2D nullTexture)
		{
            foreach (GameObject go in levelBlocks)
            {
                if (!go.animated)
                {
                    go.Draw(spriteBatch, ssTiles);
                }
            }
		}
	
        public void DrawOptimized(SpriteBatch spriteBatch, Texture2D nullTexture)
		{
            foreach (GameObject go in levelBlocks)
            {
                if (go.animated)
                {
                    go.Draw(spriteBatch, ssTiles);
                }
            }

            foreach (GameObject go in levelPixels)
            {
                if (!hero.isTeleporting && go.kind == GameObject.GameObjectKind.AirPixel) go.Draw(spriteBatch, ssCollects, 0.2f);
                else go.Draw(spriteBatch, ssCollects);
            }

                hero.Draw(spriteBatch, ssHero);
            
              foreach (GameObject go in levelEnemys)
                {
                  go.Draw(spriteBatch, ssEnemys);
                }

                dm.Draw(spriteBatch, font, nullTexture);
            
		}

		public void Draw(SpriteBatch spriteBatch, Texture2D nullTexture)
		{
            foreach (GameObject go in levelBlocks)
            {
                if (go.kind != GameObject.GameObjectKind.PhantomBlock && go.kind != GameObject.GameObjectKind.PhantomLadder) go.Draw(spriteBatch, ssTiles);
                else go.Draw(spriteBatch, ssTiles, rnd.Next(1, 5) * 0.1f);
            }

            foreach (GameObject go in levelPixels)
            {
                if (!hero.isTeleporting && go.kind == GameObject.GameObjectKind.AirPixel) go.Draw(spriteBatch, ssCollects, rnd.Next(4, 10) * 0.1f);
                else go.Draw(spriteBatch, ssCollects);
            }

                    hero.Draw(spriteBatch, ssHero);

            foreach (GameObject go in levelEnemys)
            {
                go.Draw(spriteBatch, ssEnemys);
            }

            foreach (GameObject go in levelDecorations)
            {
                go.Draw(spriteBatch, ssTiles);
            }
		}

        public void DrawButton(SpriteBatch spriteBatch, Texture2D nullTexture)
        {
            if (phantomsNumber > 0)
            {
                spriteBatch.Draw(nullTexture, buttonBigRectangle, new Color(1f, 0.2f, 0f, 0.4f));
                spriteBatch.Draw(nullTexture, buttonRectangle, new Color(1f, 1f, 1f, 0.6f));
                spriteBatch.DrawString(font, phantomsNumber.ToString(), new Vector2(buttonRectangle.X + 32, buttonRectangle.Y + 28), Color.Gray);
                spriteBatch.DrawString(font, phantomsNumber.ToString(), new Vector2(buttonRectangle.X + 30, buttonRectangle.Y + 26), Color.Black);

            }



            dm.Draw(spriteBatch, font, nullTexture);          
        }

        public void ClearLevel()
        {
            levelBlocks.Clear();
            levelDecorations.Clear();
        }

		public void RestartLevel()
		{
			LoadLevel(levelNumber, false, true);
		}

		public void NextLevel()
		{
 			levelNumber ++;
			
			LoadLevel(levelNumber, false, true);
		}
	}
}
