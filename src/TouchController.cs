/*
 * Tracks the on-screen touch buttons used in play, currently a single Action button. Update marks
 * a button pressed when a small square around the touch point overlaps it, GetPressedButtonType
 * reports which type is pressed, Reset clears every button and Draw renders each one with a shared
 * texture.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
namespace AlterEgo
{
    class TouchController//Класс для управления касаниями в игре
    {
        Vector2 position;
        List<TouchButton> buttons = new List<TouchButton>();
        public TouchController(Vector2 position)
        {
            this.position = position;
            buttons.Add(new TouchButton(new Vector2(720, 440), 60, 60, TouchButton.ButtonType.Action));
        }
        public TouchButton.ButtonType GetPressedButtonType()//нажатие кнопки на экране
        {
            TouchButton.ButtonType type = TouchButton.ButtonType.Null;
            foreach (TouchButton tb in buttons)
            {
                // When several buttons are pressed, the later one in the list wins; with none
                // pressed the result stays Null.
                if (tb.pressed)
                    type = tb.type;
            }
            //Нажат ли хоть один TouchButton
            return type;
        }
        public void Reset()
        {
            foreach (TouchButton tb in buttons)
                tb.pressed = false;
        }
        public void Update(Vector2 touchPosition)
        {
            foreach (TouchButton tb in buttons)

            {
                // Every button is cleared first, so only the touch passed to this call counts.
                tb.pressed = false;
                // The touch is widened to a 10x10 square centered on it, so a touch up to 5 pixels
                // outside a button still hits it.
                if (tb.rectangle.Intersects(new Rectangle((int)touchPosition.X - 5, (int)touchPosition.Y - 5, 10, 10)))
                    tb.pressed = true;

            }

        }

        public void Draw(SpriteBatch spriteBatch, Texture2D butTexture)
        {
            foreach (TouchButton tb in buttons)
                tb.Draw(spriteBatch, butTexture);

        }
    }
}
