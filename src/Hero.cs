/*
 * Drives the hero and its mirrored phantom. Move sets a velocity and a six-update step count, and
 * Update advances the particles, the animation, the death hop and the step, always finishing by
 * recomputing the phantom from the hero through the level's phantomType. Teleport starts a swap in
 * which Update slides the hero 24 pixels per update toward the phantom's spot, leaving particle
 * trails, and then checks the blocks at the arrival point to either end or reverse the swap.
 * SetAnimation chooses the sprite-sheet frame range that Update cycles through, and Draw fades
 * both figures on death or level completion.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace AlterEgo
{
    public class Hero//Класс главного героя
    {
        public enum heroAnimation { StandLeft, StandRight, WalkLeft, WalkRight, Falling, OnLadderMove, OnLadderStop, AfterFallStop };//Анимации
        public enum heroDir { Left, Right, Up, Down, Fall, Stop };//Положения
        public Vector2 position;//Позиция главного героя
        public Vector2 phantomPosition;//его фантом
        public Vector2 velocity;
        private int numInSS;//номер кадра в спрайтшите 
        /// <summary>
        /// Phantom frames cycle from 18 to 22, one per update, independently of the hero's
        /// animation.
        /// </summary>
        private int phantomNumInSS = 18;//номер кадра фантома 
        
        private int animStart;//с какого кадра начинается анимация
        private int animEnd;//на каком - заканчивается
        private float animSpeed;//скорость анимаци
        private float animCurFrame;//текущий кадр
        /// <summary>
        /// Updates left in the current step: at 4 pixels per update, the 6 set by Move carries the
        /// hero 24 pixels, the same stride a swap uses.
        /// </summary>
        public int moveCount;
        public heroDir moveDir;
        /// <summary>
        /// Direction held before a fall, so that Stop can restore a left or right standing pose on
        /// landing.
        /// </summary>
        public heroDir preFallDir;
        /// <summary>
        /// Last non-climbing direction before a climb; it becomes preFallDir when a fall starts
        /// from a ladder.
        /// </summary>
        public heroDir preLadderDir;
        public heroAnimation currentAnimation;

        public heroAnimation preAnimation;
        public bool dead; 
        public bool onLadder;
        public bool falling;
        public bool preFalling;
        public bool isTeleporting;
        public bool needTeleport;
        public Vector2 teleportPosition;
        /// <summary>
        /// Updates since death. It drives the hop-and-drop motion and the fade, and both figures
        /// stop being drawn once it reaches 20.
        /// </summary>
        public int dead_count=0;
        private Level level;

        List<Particle> partsList = new List<Particle>();
        public Hero(Level level)
        {
            this.level = level;
            Reset(); 
        }
        public void Reset()
        {
            // Facing is chosen from the position before it is reset, so a hero that ended right of
            // X 400 stands facing left. On construction the position is still zero, so the hero
            // faces right.
            if (position.X > 400)
                SetAnimation(heroAnimation.StandLeft);
            else
                SetAnimation(heroAnimation.StandRight);
            position = new Vector2(40, 40);
            phantomPosition = new Vector2(40, 40);
            animSpeed = 0.33f;
            moveCount = 0;
            moveDir = heroDir.Stop;
            falling = false;
            preFalling = false;
            onLadder = false;
            isTeleporting = false;
            dead = false; dead_count = 0;
        }
        public void Teleport()
        {
            isTeleporting = true;
            needTeleport = false;
            CalculatePhantomPosition();
            teleportPosition = phantomPosition;
        }
        /// <summary>
        /// With phantomType 0 the phantom mirrors X about 396, so X 100 gives 692. Otherwise it
        /// mirrors Y, which works out to 478 minus Y, so Y 100 gives 378. Applying either mapping
        /// twice returns the original point.
        /// </summary>
        public void CalculatePhantomPosition()
        {
            if (level.phantomType == 0)
            {
                phantomPosition.X = 396 - (position.X - 396);
                phantomPosition.Y = position.Y;
            }
            else
            {
                phantomPosition.X = position.X;
                phantomPosition.Y = 396 - 200 - (position.Y - 196)+96-10;
            }
        }
        public void Move(heroDir dir)
        {
            // Each branch resets the animation only when the direction changes, so repeated calls
            // in the same direction keep the walk cycle running instead of rewinding it.
            if (dir == heroDir.Left)
            {
                
                if (moveDir != dir)
                    SetAnimation(heroAnimation.WalkLeft);
                velocity.X = -4f;
                velocity.Y = 0;
                moveCount = 6;
                moveDir = dir;
            }
            if (dir == heroDir.Right)
            {
                if (moveDir != dir)
                    SetAnimation(heroAnimation.WalkRight);
                velocity.X = 4f;
                velocity.Y = 0;
                moveCount = 6;
                moveDir = dir;
            }
            if (dir == heroDir.Down)
            {
                if (moveDir != dir)
                {
                    SetAnimation(heroAnimation.OnLadderMove);
                    // A climb started from rest or reversed on the ladder keeps the earlier
                    // preLadderDir rather than overwriting it with Stop or Up.
                    if (moveDir != heroDir.Stop && moveDir != heroDir.Up)
                        preLadderDir = moveDir;
                }
                velocity.X = 0;
                velocity.Y = 4f;
                moveCount = 6;
                moveDir = dir;
            }
            if (dir == heroDir.Up)
            {
                if (moveDir != dir)
                {
                    SetAnimation(heroAnimation.OnLadderMove);
                    if (moveDir != heroDir.Stop && moveDir != heroDir.Down)
                        preLadderDir = moveDir;
                }
                velocity.X = 0;
                velocity.Y = -4f;
                moveCount = 6;
                moveDir = dir;
            }
            if (dir == heroDir.Fall)
            {
                if (moveDir != dir)
                {
                    SetAnimation(heroAnimation.Falling);
                    preFallDir = moveDir;
                    // A fall from a ladder takes the facing from before the climb, because Up and
                    // Down have no left or right pose.
                    if (moveDir == heroDir.Up || moveDir == heroDir.Down)
                        preFallDir = preLadderDir;
                }
                velocity.X = 0;
                velocity.Y = 4;
                moveCount = 6;
                moveDir = dir;
            }
            if (dir == heroDir.Stop)
            {
                if (moveDir != dir)
                {
                    if (moveDir == heroDir.Left)
                        SetAnimation(heroAnimation.StandLeft);

                    if (moveDir == heroDir.Right)
                        SetAnimation(heroAnimation.StandRight);

                    if (moveDir == heroDir.Fall)
                    {
                        // OnLadderStop is the default after a fall, and a standing pose replaces
                        // it when the fall began while facing left or right.
                        SetAnimation(heroAnimation.OnLadderStop);
                        if (preFallDir == heroDir.Left)
                            SetAnimation(heroAnimation.StandLeft);

                        if (preFallDir == heroDir.Right)
                            SetAnimation(heroAnimation.StandRight);
                    }
                    if (moveDir == heroDir.Up || moveDir == heroDir.Down)
                        SetAnimation(heroAnimation.OnLadderStop);

                }
                velocity.X = 0;
                velocity.Y = 0;
                // A zero step count also keeps Update from applying any leftover velocity.
                moveCount = 0;
                moveDir = dir;
            }

        }
        public void SetAnimation(heroAnimation anim)
        {
            preAnimation = currentAnimation;
            currentAnimation = anim;
            if (currentAnimation == heroAnimation.StandRight)
            {
                animStart = 8;
                animEnd = 8;
            }
            if (currentAnimation == heroAnimation.StandLeft)
            {
                animStart = 0;
                animEnd = 0;
            }
            if (currentAnimation == heroAnimation.WalkLeft)
            {
                animStart = 1;
                animEnd = 5;
            }
            if (currentAnimation == heroAnimation.WalkRight)
            {
                animStart = 9;
                animEnd = 13;
            }
            if (currentAnimation == heroAnimation.OnLadderMove)
            {
                animStart = 5;
                animEnd = 7;
            }
            if (currentAnimation == heroAnimation.Falling)
            {
                animStart = 16;
                animEnd = 18;
            }
            if (currentAnimation == heroAnimation.OnLadderStop)
            {
                animStart = 5;
                animEnd = 5;
            }
            if (currentAnimation == heroAnimation.AfterFallStop)
            {
                animStart = 16;
                animEnd = 16;
            }
            // Rewinding to animStart means that a call with the same animation still restarts the
            // cycle; Move avoids this by checking the direction first.
            animCurFrame = animStart;
        }
        public void Update(GameTime gameTime)//Обновление анимаций
        {
            for (int i = 0; i < partsList.Count; i++)
            {
                Particle part = partsList[i];
                part.Update(gameTime);
                if (part.lifeCount <= 0)
                {
                    // Decrementing i keeps the index on the element that slid into the removed
                    // slot, so no particle is skipped.
                    partsList.RemoveAt(i--);
                }
            }
            // At 0.33 per update, each sheet frame is held for about three updates. Once the
            // counter passes animEnd it wraps to animStart, so a one-frame range such as StandLeft
            // stays on that frame.
            animCurFrame += animSpeed;
            if (animCurFrame > animEnd)
                animCurFrame = animStart;
            numInSS =(int) animCurFrame;

            phantomNumInSS++;
            if (phantomNumInSS > 22)
                phantomNumInSS = 18;
            if (dead)
            {
                dead_count++;
                // For the first nine updates the figure rises at a shrinking speed (2.7 pixels at
                // count 1, 0.3 at count 9), then drops at a growing speed, giving a short hop
                // before the fall.
                if (dead_count < 10)
                    velocity = -new Vector2(0, (10 - dead_count) * 0.3f);
                else
                    velocity = new Vector2(0, (dead_count - 10) * 0.3f);
                position += velocity;
            }
            else
            {
                if (isTeleporting)
                {
                    // Every update of a swap leaves one particle at the hero and one at the
                    // phantom; each drifts down and fades over eight updates.
                    partsList.Add(new Particle(position, new Vector2(0, 0.25f), 1f, numInSS));
                    partsList.Add(new Particle(phantomPosition, new Vector2(0, 0.25f), 1f, phantomNumInSS));

                    // Each axis steps a full 24 pixels toward the target on its own, so a diagonal
                    // swap moves along both axes at once.
                    if (position.X < teleportPosition.X)
                        position.X += 24;
                    if (position.X > teleportPosition.X)
                        position.X -= 24;

                    if (position.Y < teleportPosition.Y)
                        position.Y += 24;
                    if (position.Y > teleportPosition.Y)
                        position.Y -= 24;

                    // Within 24 pixels of the target the hero snaps onto it instead of stepping
                    // past it.
                    if ((position - teleportPosition).Length() < 24)
                    {
                        position = teleportPosition;
                        // The swap ends only when the block kinds 12 pixels below and above the
                        // arrival point are not SolidBlock and those around the phantom are not
                        // PhantomBlock.
                        if (level.GetBlockAtPos(position + new Vector2(0, 12)) != GameObject.GameObjectKind.SolidBlock && level.GetBlockAtPos(position + new Vector2(0, -12)) != GameObject.GameObjectKind.SolidBlock
                            && level.GetBlockAtPos(phantomPosition + new Vector2(0, 12)) != GameObject.GameObjectKind.PhantomBlock && level.GetBlockAtPos(phantomPosition + new Vector2(0, -12)) != GameObject.GameObjectKind.PhantomBlock)
                        {
                            isTeleporting = false;
                        }
                        else
                        {
                            // Otherwise the phantom is taken from the arrival point, which the
                            // mirror maps back to the starting spot, and Teleport restarts the
                            // swap toward that spot.
                            CalculatePhantomPosition();
                            teleportPosition = phantomPosition;
                            Teleport();
                        }
                    }

                }
                // Steps wait while a swap runs, and the remaining moveCount resumes once it ends.
                if (moveCount > 0 && !isTeleporting)
                {
                    moveCount--;
                    position += velocity;
                }
            }
            // Runs after every branch, death included, so the phantom tracks the hero's final
            // position for this update.
            CalculatePhantomPosition();
        }
        /// <summary>
        /// Editor variant: it advances only the animation and the phantom, with no movement,
        /// particles, death or swap handling.
        /// </summary>
        public void UpdateInEditor(GameTime gameTime)//Обновление анимаций
        {
            animCurFrame += animSpeed;
            if (animCurFrame > animEnd)
                animCurFrame = animStart;
            numInSS = (int)animCurFrame;
            CalculatePhantomPosition();
        }
        public void Draw(SpriteBatch spriteBatch, SpriteSheet ss)//Отриосвка главного героя
        {
            foreach (Particle part in partsList)
                part.Draw(spriteBatch, ss);
            if (level.completed)
            {
                // On completion both figures fade with alpha (20 - completeCount) * 0.05, for
                // example 0.5 at a count of 10.
                ss.Draw(spriteBatch, position, numInSS, (20 - level.completeCount) * 0.05f);
                ss.Draw(spriteBatch, phantomPosition, phantomNumInSS, (20 - level.completeCount) * 0.05f);
            }
            else
            {
                // Alpha (20 - dead_count) * 0.05 stays at 1 while alive and reaches 0 at 20, after
                // which nothing is drawn.
                if (dead_count < 20)
                {
                    ss.Draw(spriteBatch, position, numInSS, (20 - dead_count) * 0.05f);
                    ss.Draw(spriteBatch, phantomPosition, phantomNumInSS, (20 - dead_count) * 0.05f);
                }
            }
           

        }
    }
}
