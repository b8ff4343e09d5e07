/*
 * Per-frame snapshot of keyboard and mouse that turns held states into one-frame edges by
 * comparing this frame's state with the last. It also maps the mouse into the 1080-tall coordinate
 * space the world draws in.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GrowthControl
{
    static class InputController
    {
        static KeyboardState previousKeyboardState;
        static MouseState previousMouseState;
        static KeyboardState keyboardState;
        static MouseState mouseState;

        static public void Init()
        {
            // Starting both snapshots equal means no press or release is reported before the first
            // real change.
            previousKeyboardState = keyboardState = Keyboard.GetState();
            previousMouseState = mouseState = Mouse.GetState();
        }
        /// <summary>
        /// Run this once per frame before any query, since each call shifts the current snapshot
        /// into previous.
        /// </summary>
        static public void Update()
        {
            previousKeyboardState = keyboardState;
            previousMouseState = mouseState;
            keyboardState = Keyboard.GetState();
            mouseState = Mouse.GetState();
        }

        static public Vector2 MousePosition
        {
            // Undoes the draw scale. At 720p the factor is 0.667, so a cursor at (640, 360) maps
            // to (960, 540).
            get { return new Vector2(mouseState.X, mouseState.Y) / (GameServices.resolution.Y / 1080f); }
        }

        static public bool LeftPress()
        {
            // True only on the single frame the button goes down. Holding it reports nothing
            // further.
            return mouseState.LeftButton == ButtonState.Pressed && previousMouseState.LeftButton == ButtonState.Released;
        }

        static public bool LeftRelease()
        {
            return mouseState.LeftButton == ButtonState.Released && previousMouseState.LeftButton == ButtonState.Pressed;
        }

        static public bool RightPress()
        {
            return mouseState.RightButton == ButtonState.Pressed && previousMouseState.RightButton == ButtonState.Released;
        }

        static public bool RightRelease()
        {
            return mouseState.RightButton == ButtonState.Released && previousMouseState.RightButton == ButtonState.Pressed;
        }

        static public bool KeyReleased(Keys key)
        {
            // True only on the frame the key comes back up after being held.
            return keyboardState.IsKeyUp(key) && previousKeyboardState.IsKeyDown(key);
        }
    }
}
