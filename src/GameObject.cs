/*
 * GameObject keeps one sprite-sheet cell index (numInSS) with a position, kind and layer, and
 * draws that cell through SpriteSheet.Draw. For animated objects, Update adds animSpeed to a float
 * frame counter, wraps it back to animStart once it passes animEnd, and writes the truncated value
 * into numInSS, so Update must run before Draw for the frame to advance. SetAnimation swaps in the
 * frame range for four enemy kinds. dead_time switches Draw to a faded variant, and lamps count up
 * flareCount on every Update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AlterEgo
{
    /// <summary>
    /// Класс игрового объекта. Все, что нужно.
    /// </summary>
    public class GameObject
    {
        /// <summary>
        /// For animated objects Update overwrites this index on every call with the truncated
        /// current frame.
        /// </summary>
        public int numInSS;             // ПРИМЕЧАНИЕ: numInSS (номер в тайлконтейнере)
        public bool animated;           // ПРИМЕЧАНИЕ: animated (анимируется ли? Чтобы не заморачиваться)
        public int animStart;           // ПРИМЕЧАНИЕ: animStart - номер начала анимации в тайлконтейнере
        public int animEnd;             // ПРИМЕЧАНИЕ: animEnd - номер конца анимации в тайлконтейнере
        /// <summary>
        /// Kept as a float so fractional animSpeed builds up across updates; at 0.35 the drawn cell
        /// changes about every three updates.
        /// </summary>
        public float animCurFrame;      // ПРИМЕЧАНИЕ: animCurFrame - текущий кадр анимации
        public float animSpeed;         // ПРИМЕЧАНИЕ: animSpeed - скорость анимации
        public Vector2 position;        // ПРИМЕЧАНИЕ: position - позиция игрового объекта
        public Vector2 velocity;        // ПРИМЕЧАНИЕ: velocity - вектор движения игрового объекта
        public int moveCount;
        public GameObjectKind kind;


        /// <summary>
        /// Negative means Draw uses full opacity; zero or more makes Draw use alpha 0.04 *
        /// dead_time, so 25 gives 1.0 and 0 gives fully transparent.
        /// </summary>
        public int dead_time = -1;

        public Layer layer;

        /// <summary>
        /// Only the third constructor sets it, and Update increments it only when kind is
        /// DecorationLamp.
        /// </summary>
        public int flareCount;
        // ПРИМЕЧАНИЕ: kind - вид игрового объекта

        public enum GameObjectKind
        {
            SolidBlock, Ladder, Bridge, Decoration, Water, Pixel,
            PhantomPixel, JumpingPixelLeft, JumpingPixelRight, HeroStartPoint, Enemy1Left, Enemy1Right, Enemy1Up, Enemy1Down, Null,
            JumpingPhantomPixelLeft, JumpingPhantomPixelRight, MagicPixel, Enemy2Left, Enemy2Right, Enemy2Up, Enemy2Down, DecorationLamp,
            AirPixel, PhantomBlock, PhantomLadder
        }

        public enum Layer
        {
            Blocks, Decorations, Enemys, Pixels
        }

        #region Контструкторы
        /// <summary>
        /// Animation fields stay zero and animated is false, so Update never changes numInSS for
        /// objects built here.
        /// </summary>
        public GameObject(int numInSS, Vector2 position, GameObjectKind kind, Layer layer)
        {
            this.animated = false;
            this.numInSS = numInSS;
            this.position = position;
            this.kind = kind;
            moveCount = 0;
            this.layer = layer;
        }

        public GameObject(int numInSS, Vector2 position, GameObjectKind kind, int animStart, int animEnd, float animSpeed, Layer layer)
        {
            this.animated = true;
            this.numInSS = numInSS;
            this.animStart = animStart;
            this.animSpeed = animSpeed;
            this.animEnd = animEnd;
            this.animCurFrame = animStart;
            this.position = position;
            this.kind = kind;
            moveCount = 0;
            this.layer = layer;
        }

        /// <summary>
        /// Unlike the second constructor, animated comes from the caller, so a frame range can be
        /// stored while Update still leaves numInSS unchanged.
        /// </summary>
        public GameObject(int numInSS, Vector2 position, GameObjectKind kind, int animStart, int animEnd, float animSpeed, bool animated, Layer layer, int flareCount)
        {
            this.animated = animated;
            this.numInSS = numInSS;
            this.animStart = animStart;
            this.animSpeed = animSpeed;
            this.animEnd = animEnd;
            this.animCurFrame = animStart;
            this.position = position;
            this.kind = kind;
            moveCount = 0;
            this.layer = layer;
            this.flareCount = flareCount;
        }

        #endregion

        /// <summary>
        /// Установка вида определённого объекта
        /// </summary>
        public void SetAnimation(GameObjectKind kind)
        {
            // The parameter shadows the kind field and the field is not changed; kinds other than
            // these four leave every field as it was.
            if (kind == GameObjectKind.Enemy1Right)
            {
                this.animStart = 0;
                this.animEnd = 3;
                this.animSpeed = 0.35f;
                // Restarting at the new range's first cell keeps a frame number from the previous
                // range from being drawn.
                this.animCurFrame = animStart;
            }

            if (kind == GameObjectKind.Enemy1Left)
            {
                this.animStart = 8;
                this.animEnd = 11;
                this.animSpeed = 0.35f;
                this.animCurFrame = animStart;
            }

            if (kind == GameObjectKind.Enemy2Right)
            {
                this.animStart = 16;
                this.animEnd = 19;
                this.animSpeed = 0.35f;
                this.animCurFrame = animStart;
            }

            if (kind == GameObjectKind.Enemy2Left)
            {
                this.animStart = 24;
                this.animEnd = 27;
                this.animSpeed = 0.35f;
                this.animCurFrame = animStart;
            }
        }

        /// <summary>
        /// Обновление состояния игрового объекта
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (kind == GameObjectKind.DecorationLamp) // Если это лампа, то пускай мигает или горит
                flareCount++;

            if (animated)       // ... вычисляем текущую анимацию
            {
                animCurFrame += animSpeed;
                // The reset happens before numInSS is set, so a value past animEnd is never drawn:
                // with range 0 to 3 and speed 0.35 the counter goes from about 2.8 to 3.15, which
                // resets it to 0.
                if (animCurFrame > animEnd)
                    animCurFrame = animStart;

                // The cast truncates toward zero, so a counter of 2.8 draws cell 2.
                numInSS = (int)animCurFrame;
            }
        }

        /// <summary>
        /// Отображение на экран
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, SpriteSheet ss)
        {
            if (dead_time < 0)
                ss.Draw(spriteBatch, position, numInSS);
            else
                ss.Draw(spriteBatch, position, numInSS, 0.04f * dead_time);
        }

        /// <summary>
        /// The caller's alpha is used as given and dead_time is ignored.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, SpriteSheet ss, float alpha)
        {
            ss.Draw(spriteBatch, position, numInSS, alpha);
        }
    }
}
