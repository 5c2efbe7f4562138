using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AlterEgo
{
    /// <summary>
    /// Класс, отображающий на экране дождь, снег, магию
    /// </summary>
    public class RainDrop
    {
        private Vector2 position;           // ПРИМЕЧАНИЕ: position, startPosition - позиция кадра (начальная и текущая)
        private Vector2 startPosition;
        private Vector2 speed;              // ПРИМЕЧАНИЕ: speed - скорость движения

        #region Конструкторы
        public RainDrop(Vector2 position, Vector2 speed)
        {
            this.startPosition = this.position = position;
            this.speed = speed;
        }
        #endregion

        /// <summary>
        /// Обновление состояния дождя
        /// </summary>
        public void UpdateRain(GameTime gameTime)
        {
            position += speed;
            if (position.Y > 480)       // ... проверка - вышел ли кадр из экрана
            {            
                position.X = startPosition.X;
                position.Y = -100;
            }
        }
        
        /// <summary>
        /// Обновление состояния снега
        /// </summary>
        public void UpdateSnow(GameTime gameTime)
        {
            position += speed;
            if (position.Y > 480)       // ... проверка - вышел ли кадр из экрана
            {
                position.X = startPosition.X;
                position.Y = -10;
            }
        }

        /// <summary>
        /// Обновление состояния магии
        /// </summary>
        public void UpdateMagic(GameTime gameTime)
        {
            position += speed;
            if (position.Y < 0)       // ... проверка - вышел ли кадр из экрана
            {
                position.X = startPosition.X;
                position.Y = 490;
            }
            if (position.X > 800)       // ... проверка - вышел ли кадр из экрана направо
            {
                position.X = 0;
            }
        }

        /// <summary>
        /// Обновление состояния волшебного поражения
        /// </summary>
        public void UpdateZupaMagic(GameTime gameTime)
        {
            position += speed;
            if (position.Y < -10)       // ... проверка - вышел ли кадр из экрана
            {
                position.X = startPosition.X;
                position.Y = 500;
            }
        }

        /// <summary>
        /// Отображение на экран дождя.
        /// </summary>
        public void DrawRain(SpriteBatch spriteBatch, Texture2D rainTexture)
        {
            spriteBatch.Draw(rainTexture,
                 new Rectangle((int)position.X, (int)position.Y, 16, 64), 
                     Color.Gray);
        }

        /// <summary>
        /// Отображение на экран снега.
        /// </summary>
        public void DrawSnow(SpriteBatch spriteBatch, Texture2D rainTexture)
        {
            spriteBatch.Draw(rainTexture,
                 new Rectangle((int)position.X, (int)position.Y, 12, 12),
                     Color.White);
        }
        
        /// <summary>
        /// Отображение на экран магии.
        /// </summary>
        public void DrawMagic(SpriteBatch spriteBatch, Texture2D rainTexture)
        {
            spriteBatch.Draw(rainTexture,
                 new Rectangle((int)position.X, (int)position.Y, 14, 14),
                     Color.Violet);
        }
    }
}
