/*
 * Stores a message's text and the screen point it is centered on, and measures its pixel width and
 * height with the given font for later layout.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace AlterEgo
{
    public class Message
    {
        public string text;//Текст сообщения
        public Vector2 position;//Позиция центра на экране
        public int width;//Ширина
        public int height;//Высота

        public Message(string text, Vector2 position, SpriteFont font)
        {
            this.text = text;
            this.position = position;
            width = 0; height = 0;
            for (int i = 1; i < text.Length; i++)
                if (text[i].ToString() == "/n")
                    if (width < font.MeasureString(text.Substring(0, i)).X)
                    {
                        width = (int)font.MeasureString(text.Substring(0, i)).X;
                        height = (int)font.MeasureString(text.Substring(0, i)).Y;
                    }
            // Whenever the line scan leaves width at zero, the size comes from measuring the whole
            // text in one piece.
            if (width == 0)
            {
                width = (int)font.MeasureString(text).X;
                height = (int)font.MeasureString(text).Y;
            }
        }
    }
}
