/*
 * Lays out and draws one checkbox. The constructor measures the caption and places a 32-pixel
 * outline box at the left edge of a row centered on the given point, with the caption after the
 * box. Draw builds the outline from four stretched strips of a plain texture, fills the inner
 * square in gold when isChecked is set, and then writes the caption.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace AlterEgo
{
    public class CheckBox//Класс для отдельного чекбокса
    {
        public String text;
        /// <summary>
        /// Spans the box and the caption together, 40 pixels tall and centered vertically on the
        /// given point.
        /// </summary>
        public Rectangle rectangle;

        public Rectangle cbRectangle;//Большой прямоугольник
        public Rectangle cbRectangleChecked;//Малений прямоугольник
        private Vector2 textPosition;
        public Boolean isChecked = true;
        public CheckBox()
        {
        }
        public CheckBox(Vector2 centerPosition, String text, SpriteFont font, Boolean isChecked)
        {
            this.text = text;
            this.isChecked = isChecked;
            // Example: a caption 100 pixels wide gives width 152. Centered at (400, 300), the row
            // starts at X 324 and the caption at X 364, which is 32 pixels for the box plus an
            // 8-pixel gap.
            int width = (int)font.MeasureString(text).X + 32 + 20;
            textPosition = centerPosition - new Vector2(width / 2-32-8, 0);

            rectangle = new Rectangle((int)centerPosition.X - width / 2, (int)centerPosition.Y - 20, width, 40);

            cbRectangle = new Rectangle((int)centerPosition.X - width / 2, (int)centerPosition.Y - 5, 32, 32);
            // Inset by 6 pixels on each side, which leaves a 20x20 mark inside the 32x32 box.
            cbRectangleChecked = new Rectangle((int)centerPosition.X - width / 2 + 6, (int)centerPosition.Y - 5 + 6, 32 - 12, 32 - 12);
        }
        public void Draw(SpriteBatch spriteBatch, Texture2D nullTexture, SpriteFont font)
        {
            //Нарисовать прямоугольники
            //Левый
            spriteBatch.Draw(nullTexture, new Rectangle(cbRectangle.X, cbRectangle.Y, 4, 32), Color.White);
            //Правый
            spriteBatch.Draw(nullTexture, new Rectangle(cbRectangle.X + 32 - 4, cbRectangle.Y, 4, 32), Color.White);
            //Верхний
            spriteBatch.Draw(nullTexture, new Rectangle(cbRectangle.X, cbRectangle.Y, 32, 4), Color.White);
            //Нижний
            spriteBatch.Draw(nullTexture, new Rectangle(cbRectangle.X, cbRectangle.Y + 32 - 4, 32, 4), Color.White);



            if (isChecked)
            {
                spriteBatch.Draw(nullTexture, cbRectangleChecked, Color.Gold);
            }
            spriteBatch.DrawString(font, text, textPosition, Color.White);
        }
    }
}
