using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace GrowthControl
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        /// <summary>
        /// Window size; world coordinates stay 1920x1080 and are scaled to this height.
        /// </summary>
        Vector2 resolution = new Vector2(1280, 720); //Regular: 720p, Great: 900p, Perfect: 1080p (1080), Crazy: 4k (2160)

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // base.Initialize runs LoadContent, so fonts and GameServices are set before the back
            // buffer changes.
            base.Initialize();

            graphics.PreferredBackBufferWidth = (int)resolution.X;
            graphics.PreferredBackBufferHeight = (int)resolution.Y;
            graphics.IsFullScreen = false;
            graphics.SynchronizeWithVerticalRetrace = true;
            graphics.PreferMultiSampling = true;
            graphics.ApplyChanges();
            OnResize(Window, EventArgs.Empty);
            Window.ClientSizeChanged += OnResize;

            IsMouseVisible = true;
            // Variable timestep: per-frame counters such as the AI timer and connection animation
            // depend on frame rate.
            IsFixedTimeStep = false;
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            // Shared statics must be filled before GameInterface.Init, which loads fonts and
            // builds menus that read them.
            GameServices.spriteBatch = spriteBatch;
            GameServices.content = Content;
            GameServices.resolution = resolution;

            GameInterface.Init();
            GameInterface.game = this;
            // Seeds both previous and current input state so the first frame reports no false
            // press or release.
            InputController.Init();
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            GameServices.time = gameTime;
            // Input is sampled before game logic so press and release edges refer to this frame.
            InputController.Update();
            GameInterface.Update();
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            base.Draw(gameTime);
            GameInterface.Draw();
        }
    }
}
