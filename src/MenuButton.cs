/*
 * Menu button that sizes a backing rectangle around its caption and draws it with a
 * semi-transparent texture and a shadowed caption. The tagged constructor makes fixed-width level
 * buttons whose tag tells them apart.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
namespace AlterEgo
{
    /// <summary>
    /// Класс, реализующий работу кнопок меню
    /// </summary>
    public class MenuButton
    {
        public string text; //Текст кнопки
        Vector2 position;//Позиция 
        public Rectangle rectangle;//прямоугольник кнопки
        int width, height;//Ставшиеся поля относятся к переключателям уровней
        public int tag;//Своеобразный id кнопки уровня
        public MenuButton(Vector2 position, string text, SpriteFont font)
        {
            width = (int)font.MeasureString(text).X;//Ширина кнопки
            height = 45;//Высота кнопки
            this.position = position;
            this.text = text;
            // The rectangle pads the text by 20 pixels on each side and 5 above and below; for
            // example, 100-pixel text at (400, 200) gives (330, 173, 140, 55).
            rectangle = new Rectangle((int)(position.X - width / 2 - 20), (int)(position.Y - height / 2 - 5), width + 40, height + 10);//Создание прямоугольника
        }
        public MenuButton(Vector2 position, string text, SpriteFont font, int tag)//То же для меню выбора уровня
        {
            // A fixed width of 30 makes every level button 70 pixels wide, whatever its text.
            width = 30;
            height = 45;
            this.tag = tag;
            this.position = position;
            this.text = text;
            rectangle = new Rectangle((int)(position.X - width / 2 - 20), (int)(position.Y - height / 2 - 5), width + 40, height + 10);
        }
        public void Draw(SpriteBatch spriteBatch, SpriteFont font, Texture2D texture)//Отрисовка
        {
            spriteBatch.Draw(texture, rectangle, new Color(1, 1, 1, 0.8f));
            // The gray copy, offset by 2 pixels, is drawn first so that the black text lands on
            // top of it as a drop shadow. The caption's left edge sits half the stored width to
            // the left of position.
            spriteBatch.DrawString(font, text, position + new Vector2(2, 2) - new Vector2(width / 2, height / 4), Color.Gray);
            spriteBatch.DrawString(font, text, position - new Vector2(width / 2, height / 4), Color.Black);
        }
    }
}
