using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AlterEgo
{
    /// <summary>
    /// Класс представляет собой сенсорную кнопку
    /// </summary>
    public class TouchButton
    {
        public enum ButtonType
        {
            Left,
            Right,
            Up,
            Down,
            Action, Null
        }

        public Rectangle rectangle;         // ПРИМЕЧАНИЕ: rectangle - хитбокс кнопки
        public Rectangle bigRectangle;      // ПРИМЕЧАНИЕ: bigRectangle - хитбокс кнопки (больше в размере)
        public Vector2 position;            // ПРИМЕЧАНИЕ: position - позиция кнопки

        public ButtonType type;             // ПРИМЕЧАНИЕ: type - тип (какая именно кнопка)
        public bool pressed;                // ПРИМЕЧАНИЕ: pressed - нажата или нет

        #region Конструкторы
        public TouchButton(Vector2 position, int width, int height, ButtonType type)
        {
            this.position = position;
            rectangle = new Rectangle((int)(position.X - width / 2), (int)(position.Y - height / 2), width, height);
            bigRectangle = new Rectangle((int)(position.X - width / 2 - 5), (int)(position.Y - height / 2 - 5), width + 10, height + 10);
            this.type = type;
            this.pressed = false;
        }
        #endregion

        /// <summary>
        /// Отображение на экран
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Texture2D butTexture)
        {
            if (!pressed)
                spriteBatch.Draw(butTexture, rectangle, new Color(1f, 1f, 1f, 0.6f));
            else
                spriteBatch.Draw(butTexture, bigRectangle, new Color(1f, 0f, 0.4f, 0.6f));
        }
    }
}
