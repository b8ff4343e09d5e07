using System;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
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
        public Game1()
        {
            GameInterface.resolution = new Vector2(1920, 1080);
            #if PC
            GameInterface.resolution = new Vector2(base.GraphicsDevice.Viewport.Width, base.GraphicsDevice.Viewport.Height);
            #endif

            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredDepthStencilFormat = DepthFormat.Depth24Stencil8;
            graphics.PreferredDepthStencilFormat = DepthFormat.Depth24Stencil8;

            #if XBOX
            graphics.PreferredBackBufferWidth = (int)GameInterface.resolution.X;
            graphics.PreferredBackBufferHeight = (int)GameInterface.resolution.Y;
            graphics.IsFullScreen = true;
           #endif

            #if WINDOWS || LINUX || MAC
            graphics.PreferredBackBufferWidth = (int)GameInterface.resolution.X/2;
            graphics.PreferredBackBufferHeight = (int)GameInterface.resolution.Y/2;
            graphics.IsFullScreen = false;
            #endif

            Content.RootDirectory = "Content";
            GameServices.content = Content;
            GameServices.window = Window;
            GameServices.window.TextInput += OnTextInput;
            GameServices.game = this;
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            GraphicsDevice.DepthStencilState = new DepthStencilState() { DepthBufferEnable = true };
            GraphicsDevice.SamplerStates[0] = new SamplerState { Filter = TextureFilter.Linear };
            GameInterface.Initialize();
            OnResize(Window, EventArgs.Empty);
            IsMouseVisible = true;
            Window.ClientSizeChanged += OnResize;
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
        }

        public void OnResize(Object sender, EventArgs e)
        {
            GameServices.windowSize = new Vector2(Window.ClientBounds.Width, Window.ClientBounds.Height);
        }
    }

    public class AcceptableViewport
    {
        public AcceptableViewport(int bbWidth, int bbHeight, bool preserveAspectRatio)
        {
            if (preserveAspectRatio)
            {
                // Resize to maintain aspect ratio
                var screenAspectRatio = (float)bbWidth / (float)bbHeight;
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
                    Height = (int)((float)bbHeight - ((bbHeight / 3f) * 2f));
                    Width = (int)(Height * idealAspectRatio);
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
