using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace GrowthControl
{
    /// <summary>
    /// Global handles set in Game1.LoadContent; reading them before then gives nulls.
    /// </summary>
    static class GameServices
    {
        public static ContentManager content;
        public static SpriteBatch spriteBatch;
        public static Vector2 resolution; //Vector2 for the screen size. Used as reference for different scales
        public static GameTime time;
        public static float aspectRatio
        {
            // 1.0 for any 16:9 size; 1280x720 gives 1.0, 1280x1024 gives about 0.70.
            get { return resolution.X / resolution.Y / (16/9f); }
        }
    }
}
