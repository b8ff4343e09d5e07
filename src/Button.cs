/*
 * Clickable text label for menus. Its hit box is the label's measured size centred on a given
 * point, it brightens while the mouse is over it, and it reports a click only when the left button
 * is pressed and then released over it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace GrowthControl
{
    class Button
    {
        Rectangle size;
        string label;
        bool prepressed;

        public Button(Vector2 position, string setLabel)
        {
            label = setLabel;
            // The box is centred on position. A label measuring 200 by 40 placed at (960, 650)
            // spans x 860 to 1060 and y 630 to 670.
            size = new Rectangle( (int)(position.X - GameInterface.menuFont.MeasureString(label).X * 0.5f), (int)(position.Y - GameInterface.menuFont.MeasureString(label).Y * 0.5f),
                (int)(GameInterface.menuFont.MeasureString(label).X),(int)(GameInterface.menuFont.MeasureString(label).Y));
        }

        public bool MouseHover()
        {
            return InputController.MousePosition.X > size.Left && InputController.MousePosition.X < size.Right &&
                 InputController.MousePosition.Y > size.Top && InputController.MousePosition.Y < size.Bottom;
        }

        /// <summary>
        /// Call this once per frame after InputController.Update. prepressed remembers a press that
        /// began over the button, and any release clears it, so pressing elsewhere and releasing
        /// over the button does not count.
        /// </summary>
        public bool IsPressed()
        {
            if (InputController.LeftPress() && MouseHover())
                prepressed = true;
            bool pressed = InputController.LeftRelease() && MouseHover() && prepressed;
            if (InputController.LeftRelease())
                prepressed = false;
            return pressed;
        }

        public void Draw()
        {
            // The label is full white under the cursor and 80% grey otherwise.
            if (MouseHover())
                GameServices.spriteBatch.DrawString(GameInterface.menuFont, label, new Vector2(size.X, size.Y), new Color(1f,1f,1f));
            else
                GameServices.spriteBatch.DrawString(GameInterface.menuFont, label, new Vector2(size.X, size.Y), new Color(.8f, .8f, .8f));
        }
    }
}
