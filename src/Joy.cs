using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace AlterEgo
{
    /// <summary>
    /// Контроллер, основанный на сенсорной панели
    /// </summary>
    public static class Joy
    {
         // Позиция начала сенсорного ввода. Вычитается из текущей позиции, чтобы 
        // получить значение от контроллера
        static Vector2 joyPosition;

        /// <summary>
        /// Проверяем состояние сенсорной панели.
        /// </summary>
        public static void Update()
        {
            TouchCollection touchCollection = TouchPanel.GetState();

            // пытаемся получить доступ к предыдущей позиции
            foreach (TouchLocation tl in touchCollection)
            {
                TouchLocation prevLocation;
                if (!tl.TryGetPreviousLocation(out prevLocation))
                {
                    prevLocation = tl;
                    // Сохраняем позицию нажатия. она будет считаться нуллом
                    joyPosition = prevLocation.Position;
                }
            }
        }
    }
}
