/*
 * Turns raw touches into two virtual thumbsticks: a touch that begins on the left half of the
 * display becomes the left stick, and one on the right half becomes the right stick. Update must
 * run once per frame. It follows each stick by its touch id, fixes the stick's center where that
 * touch first appeared, and releases the stick when the touch is gone. The LeftThumbstick and
 * RightThumbstick properties turn the finger's offset from the center into a vector of length at
 * most one.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
namespace AlterEgo
{
    /// <summary>
    /// модуль для управления двумя фантомными стиками.
    /// </summary>
    public static class VirtualThumbsticks//Модуль для использования виртуальных стиков
    {
        /// <summary>
        /// Если центр левого стика не null то пользователь касается его.
        /// </summary>
        public static Vector2? LeftThumbstickCenter { get; private set; }


        /// <summary>
        /// Если центр правого стика не null то пользователь касается его.
        /// </summary>
        public static Vector2? RightThumbstickCenter { get; private set; }


        /// <summary>
        /// Distance in pixels from the center that counts as full deflection.
        /// </summary>
        const float maxThumbstickDistance = 60;


        static Vector2 leftPosition, rightPosition;
        /// <summary>
        /// A value of -1 marks a stick with no touch bound to it.
        /// </summary>
        static int leftId = -1, rightId = -1;


        public static Vector2 LeftThumbstick
        {
            get
            {
                if (LeftThumbstickCenter == null)
                    return Vector2.Zero;


                // Example: a finger 30 pixels right of the center gives (0.5, 0); at 90 pixels the
                // raw (1.5, 0) is normalized back to (1, 0).
                Vector2 stick = (leftPosition - LeftThumbstickCenter.Value) / maxThumbstickDistance;
                if (stick.LengthSquared() > 1)
                    stick.Normalize();
                return stick;
            }
        }


        public static Vector2 RightThumbstick
        {
            get
            {
                if (RightThumbstickCenter == null)
                    return Vector2.Zero;


                Vector2 stick = (rightPosition - RightThumbstickCenter.Value) / maxThumbstickDistance;
                if (stick.LengthSquared() > 1)
                    stick.Normalize();
                return stick;
            }
        }


        /// <summary>
        /// слушатель касания, и обновление позиций фантомных стиков (управление).
        /// </summary>
        public static void Update()
        {
            TouchCollection touches = TouchPanel.GetState();
            TouchLocation? leftTouch = null, rightTouch = null;
            foreach (TouchLocation touch in touches)
            {
                if (touch.Id == leftId)
                    leftTouch = touch;
                else if (touch.Id == rightId)
                    rightTouch = touch;
                else
                {
                    // еще не связанные с касаниями
                    TouchLocation oldTouch;
                    // When known, the previous location is where the touch was one frame earlier,
                    // so the center lands nearer the point of first contact.
                    if (!touch.TryGetPreviousLocation(out oldTouch))
                        oldTouch = touch;


                    // обновляем левый стик
                    if (leftId == -1 && oldTouch.Position.X < TouchPanel.DisplayWidth / 2)
                    {
                        leftTouch = oldTouch;
                    }
                    // обновляем правый стик
                    else if (rightId == -1 && oldTouch.Position.X >= TouchPanel.DisplayWidth / 2)
                    {
                        rightTouch = oldTouch;
                    }
                }
            }


            if (leftTouch != null)
            {
                // The center is set once, when the stick binds, and stays fixed while the finger
                // moves.
                if (LeftThumbstickCenter == null)
                    LeftThumbstickCenter = leftTouch.Value.Position;
                leftPosition = leftTouch.Value.Position;
                leftId = leftTouch.Value.Id;
            }
            else
            {
                // A bound touch missing from this frame's state releases the stick, and its
                // property then returns zero.
                LeftThumbstickCenter = null;
                leftId = -1;
            }


            if (rightTouch != null)
            {
                if (RightThumbstickCenter == null)
                    RightThumbstickCenter = rightTouch.Value.Position;
                rightPosition = rightTouch.Value.Position;
                rightId = rightTouch.Value.Id;
            }
            else
            {
                RightThumbstickCenter = null;
                rightId = -1;
            }
        }
    }
}
