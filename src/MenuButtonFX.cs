using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AlterEgo
{
    /// <summary>
    /// Класс для реализации эффекта, срабатывающего при нажатии на кнопку в меню
    /// (кнопка увеличивается в размере и исчезает)
    /// </summary>
    public class MenuButtonFX
    {
        public Rectangle rectangle;         // ПРИМЕЧАНИЕ: rectangle - объект прямоугольника
        public int count;                   // ПРИМЕЧАНИЕ: count - счётчик

        #region Конструкторы
        public MenuButtonFX(Rectangle rectangle)
	    {
            this.rectangle = rectangle;
	    }
        #endregion
        /// <summary>
        /// Обновление состояния
        /// </summary>
        public void Update(GameTime gameTime)
        {
            count++;

            rectangle.X -= 2;
            rectangle.Y -= 2;
            rectangle.Width += 4;
            rectangle.Height += 4;
        }

        /// <summary>
        /// Отображение на экран
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Texture2D texture)
        {
            spriteBatch.Draw(texture, rectangle, new Color(1f, 1f, 1f, (10 - count) * 0.08f));
        }
    }
}
