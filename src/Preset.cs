/*
 * Describes a template object for the level editor: which sprite-sheet frame shows it, its object
 * kind and layer, and, through the second constructor, an animation frame range and speed. Draw
 * always renders the single frame numInSs, either at the stored position or at a point the caller
 * passes.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
namespace AlterEgo
{
    public class Preset//Класс преобразца для объекта
    {
        /// <summary>
        /// The first constructor sets this false and the second sets it true; for a static preset
        /// the animation fields stay at zero.
        /// </summary>
        public bool animated;
        public int animStart;//с какого кадра начинается анимация
        public int animEnd;//на каком - заканчивается
        public float animSpeed;//скорость анимаци
        public SpriteSheet ssPreset;//Спрайт шит
        public int numInSs;//Номер спрайта в спрайтшите
        /// <summary>
        /// Neither constructor sets this, so it stays at zero until a caller assigns it.
        /// </summary>
        public Vector2 position;//Позиция объекта
        public GameObject.GameObjectKind kind;//Вид объекта
        public GameObject.Layer layer;//Его слой
        public Preset(SpriteSheet ssPreset, int numIn, GameObject.GameObjectKind kind, GameObject.Layer layer)//Конструктор
        {
            animated = false;
            this.kind = kind;
            this.ssPreset = ssPreset;
            numInSs = numIn;
            this.layer = layer;
        }
        public Preset(SpriteSheet ssPreset, int numIn, GameObject.GameObjectKind kind, GameObject.Layer layer, int animStart, int animEnd, float animSpeed)
        {
            animated = true;
            this.animStart = animStart;
            this.animEnd = animEnd;
            this.animSpeed = animSpeed;
            this.kind = kind;
            this.ssPreset = ssPreset;
            numInSs = numIn;
            this.layer = layer;
        }
        public void Draw(SpriteBatch spriteBatch)
        {
            ssPreset.Draw(spriteBatch, position, numInSs);
        }
        public void Draw(SpriteBatch spriteBatch, Vector2 pos)//Отрисока
        {
            ssPreset.Draw(spriteBatch, pos, numInSs);
        }
    }
}
