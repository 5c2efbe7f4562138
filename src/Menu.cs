/*
 * Collects the buttons, images, text labels and checkboxes for one screen, draws them, and answers
 * which element a tap lands on. Elements are added through the Add methods and kept in insertion
 * order. The lookups scan that order and return the first match, falling back to a placeholder
 * value when nothing is hit. Buttons and labels can be cleared separately, while no method here
 * removes images or checkboxes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;

namespace AlterEgo
{
    public class Menu
    {

        //The two containers to be drawn
        List<MenuButton> buttons = new List<MenuButton>();
        List<MenuText> texts = new List<MenuText>();

        /// <summary>
        /// Adds a button to the button list
        /// </summary>
        /// <param name="button">The button to be added</param>
        public void AddButton(MenuButton button)
        {
            buttons.Add(button);
        }


        /// <summary>
        /// Clears all texts from the menu
        /// </summary>
        public void ClearTexts()
        {
            // Only the labels are removed; buttons, images and checkboxes are kept.
            texts.Clear();
        }

        /// <summary>
        /// Clears all the buttons from the menu.
        /// </summary>
        public void ClearButtons() {
            // Only buttons are removed, so button lookups miss until new buttons are added.
            buttons.Clear();
        }

        //Images
        List<MenuImage> images = new List<MenuImage>();

        //CheckBoxes
        List<CheckBox> checkBoxes = new List<CheckBox>();

        /// <summary>
        /// Adds an MenuImage to the menu
        /// </summary>
        /// <param name="image">The MenuImage to add</param>
        public void AddImage(MenuImage image)
        {
            images.Add(image);
        }

        /// <summary>
        /// Adds a MenuText to the menu
        /// </summary>
        /// <param name="text">The MenuText to add</param>
        public void AddText(MenuText text)
        {
            texts.Add(text);
        }

        /// <summary>
        /// Adds a CheckBox to the menu.
        /// </summary>
        /// <param name="cb">The CheckBox to add</param>
        public void AddCheckBox(CheckBox cb)
        {
            checkBoxes.Add(cb);
        }

        /// <summary>
        /// Draws everything in this menu
        /// </summary>
        /// <param name="spriteBatch">The SpriteBatch stream</param>
        /// <param name="font">The SpriteFont to draw text with</param>
        /// <param name="texture">The texture to draw MenuButtons and CheckBoxes with</param>
        public void Draw(SpriteBatch spriteBatch, SpriteFont font, Texture2D texture)
        {
            // Layers are drawn in this order, so images cover buttons, labels cover both, and
            // checkboxes end up on top; the one texture is shared by buttons and checkboxes.
            foreach (MenuButton button in buttons)
                button.Draw(spriteBatch, font, texture);

            foreach (MenuImage image in images)
                image.Draw(spriteBatch);

            foreach (MenuText text in texts)
                text.Draw(spriteBatch, font);

            foreach (CheckBox cb in checkBoxes)
                cb.Draw(spriteBatch, texture, font);
        }

    /// <summary>
    /// Gets the text for a button based on the tap position
    /// </summary>
    /// <param name="tapPosition">The tap position where the button should be</param>
    /// <returns>The text for the button at tapPosition</returns>
    public String GetButtonText(Vector2 tapPosition)
    {
        foreach(MenuButton button in buttons)
        {
            // The tap is widened to a 4 by 4 square centred on it, so a tap at (50, 60) tests (48,
            // 58, 4, 4). A touch just outside a button's edge still counts, and when buttons
            // overlap the first one added wins.
            if(button.rectangle.Intersects(new Rectangle((int)tapPosition.X - 2, (int)tapPosition.Y - 2, 4, 4)))
            {
                return button.text;
            }
        }
        // With no button hit, the literal string "null" is returned, not a null reference.
        return "null";

    }

    /// <summary>
    /// Gets the integer tag for a given button
    /// </summary>
    /// <param name="tapPosition">The tap position where the button should be</param>
    /// <returns>The tag for the button at tapPosition, or 0 if there is no such button</returns>
    public int GetButtonTag(Vector2 tapPosition)
    {
        foreach (MenuButton button in buttons)
        {
            if (button.rectangle.Intersects(new Rectangle((int)tapPosition.X - 2, (int)tapPosition.Y - 2, 4, 4)))
            {
                return button.tag;
            }
        }
        // This uses the same hit test as GetButtonText; a miss yields 0.
        return 0;

    }

    /// <summary>
    /// Gets a CheckBox 
    /// </summary>
    /// <param name="tapPosition">The Vector2 where the box is located</param>
    /// <returns>The CheckBox at Vector2 tapPosition</returns>
    public CheckBox GetCheckBox(Vector2 tapPosition) 
    {
        foreach (CheckBox cb in checkBoxes)
        {
            // Checkboxes use the same 4 by 4 tap square as buttons.
            if (cb.rectangle.Intersects(new Rectangle((int)tapPosition.X - 2, (int)tapPosition.Y - 2, 4, 4)))
            {
                return cb;
            }
        }
        // The fallback is a fresh CheckBox that is not in checkBoxes, so changing it has no effect
        // on the menu.
        return new CheckBox();
    }

    /// <summary>
    /// Gets a CheckBox  by looking up by it's name rather than by it's position.
    /// </summary>
    /// <param name="cbText">The name of the checkbox</param>
    /// <returns>The CheckBox that has the name cbText, or a new CheckBox if it doesn't exist.</returns>
    public CheckBox GetCheckBoxByName(String cbText)
    {
        foreach (CheckBox cb in checkBoxes)
        {
            // Names are compared with exact, case-sensitive string equality, and the first
            // checkbox with matching text wins.
            if (cb.text == cbText)
            {
                return cb;
            }
        }
        return new CheckBox();
    }

    /// <summary>
    /// Gets the rectangle location of a button based on the tap position
    /// </summary>
    /// <param name="tapPosition">Vector2 the tap position</param>
    /// <returns>Rectangle the location to draw</returns>
    public Rectangle GetButtonRectangle(Vector2 tapPosition)
    {
        foreach (MenuButton button in buttons)
        {
            if (button.rectangle.Intersects(new Rectangle((int)tapPosition.X - 2, (int)tapPosition.Y - 2, 4, 4)))
            {
                // This returns the stored rectangle of the first button hit, using the same tap
                // square as the other lookups.
                return button.rectangle;
            }
        }
        // An empty rectangle at the origin marks a miss.
        return new Rectangle(0, 0, 0, 0);


    }
    }
}
