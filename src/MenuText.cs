/*
 * Holds a fixed string, position and color for one menu label and draws it with a gray shadow
 * offset two pixels down and to the right.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;

namespace AlterEgo
{
    public class MenuText
    {
        private String text;
        private Vector2 position;
        private Color color;

        public MenuText(Vector2 position, String text, Color color)
        {
            this.position = position;
            this.text = text;
            this.color = color;
        }

        /// <summary>
        /// The shadow is drawn first so that the colored text lands on top of it; both passes use
        /// the same font.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, SpriteFont font)
        {
            //Draws a drop shadow
            spriteBatch.DrawString(font, text, position + new Vector2(2, 2), Color.Gray);

            //Draws the text
            spriteBatch.DrawString(font, text, position, color);
        }
    }
}
