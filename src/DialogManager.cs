/*
 * Keeps a queue of messages and shows them one at a time as dark blue text over a stretched bubble
 * texture. Messages are added first. Each NextMessage call then advances activeMessage and
 * recomputes the bubble rectangle around the new message. Draw renders only while that index falls
 * within the list. Reset empties the queue and rewinds the index so a new sequence can begin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AlterEgo
{
    public class DialogManager
    {
        /// all the messages the dialog menu has to display
        List<Message> messagesList = new List<Message>();

        /// the index of the currently displayed/active message
        public int activeMessage;

        /// the area the message will be displayed in
        public Rectangle rectangle;

        /// indicates if the dialog system is being used
        public bool active;

        /// <summary>
        /// Contructor
        /// </summary>
        public DialogManager()
        {
            //start by setting the active message index to nothing
            activeMessage = -1;
            // This placeholder bubble area is replaced by the first NextMessage call that lands on
            // a message.
            rectangle = new Rectangle(0, 0, 20, 20);
        }

        /// <summary>
        /// Resets the entire dialog system
        /// </summary>
        public void Reset()
        {
            // The index goes back to -1 so the next NextMessage call shows index 0; the active
            // flag is left as it was.
            activeMessage = -1;
            messagesList.Clear();
    }

        /// <summary>
        /// Adds a new message entity to the message list to store the 
        /// text/position/size data
        /// </summary>
        /// <param name="text">The message itself</param>
        /// <param name="position">The positioning of the text on the screen</param>
        public void AddMessage(String text, Vector2 position, SpriteFont font)
        {
            messagesList.Add(new Message(text, position, font));

        }

        /// <summary>
        /// Sets the indices around to the next message
        /// </summary>
        public void NextMessage()
        {
            //increment the index
            activeMessage += 1;

            //perform a check to see if the active index is out of bounds
            if (activeMessage >= messagesList.Count)
            {
                // Past the last message the index stays beyond the end, so Draw shows nothing, and
                // further calls keep incrementing it.
                active = false;
            }
            else
            {
                // The bubble pads the message by 20 pixels on each side: a message at (100, 50)
                // sized 200 by 30 gets the rectangle (80, 30, 240, 70).
                active = true;

                //set the rectangle data in the same direction the text is positioned in
                rectangle = new Rectangle((int)messagesList[activeMessage].position.X - 20,
                                               (int)messagesList[activeMessage].position.Y - 20,
                                               messagesList[activeMessage].width + 40,
                                               messagesList[activeMessage].height + 40);
            }
        }

        /// <summary>
        /// If the message is active then the dialog bubble and message is drawn
        /// </summary>
        /// <param name="spriteBatch">drawing object</param>
        /// <param name="font">fonts</param>
        /// <param name="backTexture">the dialog bubble texture</param>
        public void Draw(SpriteBatch spriteBatch, SpriteFont font, Texture2D backTexture)
        {
            //make sure the message being displayed is not index-out-of-bounds 
            //and that the dialog bubble is active
            if (activeMessage >= 0 && activeMessage < messagesList.Count)
            {

                // Draw tests the index rather than the active flag, so a message shows whenever
                // activeMessage points into the list.
                spriteBatch.Draw(backTexture, rectangle, new Color(Color.White.R, Color.White.G, Color.White.B, 0.8f));

                //draw the message
                spriteBatch.DrawString(font, messagesList[activeMessage].text, 
                                                messagesList[activeMessage].position, Color.DarkBlue);
            }
        }
    }
}
