/*
 * A short-lived sprite used for the teleport trail. Each update moves it by its velocity,
 * multiplies the velocity by trenie and counts lifeCount down from 8. Draw fades it with alpha 0.1
 * per remaining life, from 0.8 at creation down to 0.1, and Hero drops it when lifeCount reaches
 * zero.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AlterEgo
{
    /// <summary>
    /// Класс используется для создания эффектов. Реализованы только в телепортации
    /// </summary>
    public class Particle
    {
        private Vector2 position;
        private Vector2 velocity;
        private int numInSS;
        private float trenie;
        public int lifeCount;
        public Particle(Vector2 position, Vector2 velocity, float trenie, int numInSS)
        {
            this.position = position;
            this.velocity = velocity;
            this.numInSS = numInSS;
            this.trenie = trenie;
            this.lifeCount = 8;
        }

        public void Update(GameTime gameTime)
        {
            position += velocity;
            velocity *= trenie;
            lifeCount--;
        }
        public void Draw(SpriteBatch spriteBatch, SpriteSheet ss)
        {
            ss.Draw(spriteBatch, position, numInSS, 0.1f * lifeCount);
           
        }

    }
}
