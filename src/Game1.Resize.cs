using System;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework;


namespace GrowthControl
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Game
    {
        public void OnResize(Object sender, EventArgs e)
        {
            GameServices.resolution = new Vector2(Window.ClientBounds.Width, Window.ClientBounds.Height);
        }
    }

    public class AcceptableViewport
    {
        public AcceptableViewport(int bbWidth, int bbHeight, bool preserveAspectRatio)
        {
            if (preserveAspectRatio)
            {
                // Resize to maintain aspect ratio
                var screenAspectRatio = (float)bbWidth / bbHeight;
                var idealAspectRatio = 16f / 9f;

                if (screenAspectRatio > idealAspectRatio)
                {
                    // Screen ratio is wider than the game ratio, fit to height, pillar-box
                    Height = bbHeight;
                    Width = (int)(Height * idealAspectRatio);
                    Y = 0;
                    X = (bbWidth - Width) / 2;
                }
                else
                {
                    // Screen ratio is taller than the game ratio, or exactly the game ratio. Fit to width, letter-box
                    Width = bbWidth;
                    Height = (int)(Width / idealAspectRatio);
                    X = 0;
                    Y = (bbHeight - Height) / 2;
                }
            }
            else
            {
                //No need to maintain aspect ratio, use the whole backbuffer
                X = 0;
                Y = 0;
                Width = bbWidth;
                Height = bbHeight;
            }
        }

        public int X { private set; get; }
        public int Y { private set; get; }
        public int Width { private set; get; }
        public int Height { private set; get; }
    }
}
