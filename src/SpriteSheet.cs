using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AlterEgo
{
    /// <summary>
    /// Класс, работающий с тайлконтейнерами.
    /// </summary>
    public class SpriteSheet
    {
        public int cellWidth;           // ПРИМЕЧАНИЕ: cellWidth -  ширина кадра
        public int cellHeight;          // ПРИМЕЧАНИЕ: cellHeight - высота кадра
        public int cellsCount;          // ПРИМЕЧАНИЕ: cellsCount - количество кадров в одной строке контейнера
        public Texture2D ssTexture;     // ПРИМЕЧАНИЕ: ssTexture -  дескриптор текстуры

        public SpriteSheet(Texture2D ssTexture, int cellWidth, int cellHeight, int cellsCount)
        {
            this.ssTexture = ssTexture;
            this.cellWidth = cellWidth;
            this.cellHeight = cellHeight;
            this.cellsCount = cellsCount;
        }

        /// <summary>
        /// Отображение кадра с номером cellNum, центрированного в точке position.
        /// Строка кадра - cellNum / cellsCount, столбец - cellNum % cellsCount (оба с нуля).
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Vector2 position, int cellNum)
        {
            int line, column;

            line = cellNum / cellsCount;                 // ПРИМЕЧАНИЕ: Строка - целочисленная часть, остаток - прибавка к Ленте
            column = cellNum % cellsCount;

            spriteBatch.Draw(ssTexture,
                 new Rectangle((int)position.X - cellWidth / 2, (int)position.Y - cellHeight / 2, cellWidth, cellHeight),
                     new Rectangle(column * cellWidth, line * cellHeight, cellWidth, cellHeight), Color.White);
        }

        public void Draw(SpriteBatch spriteBatch, Vector2 position, int cellNum, float alpha)
        {
            int line, column;

            line = cellNum / cellsCount;                 // ПРИМЕЧАНИЕ: Строка - целочисленная часть, остаток - прибавка к Ленте
            column = cellNum % cellsCount;

            spriteBatch.Draw(ssTexture,
                 new Rectangle((int)position.X - cellWidth / 2, (int)position.Y - cellHeight / 2, cellWidth, cellHeight),
                     new Rectangle(column * cellWidth, line * cellHeight, cellWidth, cellHeight), new Color(1f, 1f, 1f, alpha));
        }
    }
}
