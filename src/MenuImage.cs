/*
 * Draws one menu texture at its native size, centered on a stored point. The halving uses integer
 * division, so a texture with odd dimensions sits half a pixel toward the bottom right.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
namespace AlterEgo
{
    public class MenuImage
    {
        private Vector2 position;
        private Texture2D texture;
        public MenuImage(Vector2 position, Texture2D texture)//Картинка в меню
        {
            this.position = position;
            this.texture = texture;
        }
        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(texture, new Rectangle((int)(position.X - texture.Width / 2), (int)(position.Y - texture.Height / 2), texture.Width, texture.Height), Color.White);
        }
    }
}
