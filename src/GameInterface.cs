/*
 * Global hub that owns the world, the main menu and the shared fonts. It routes each frame's
 * update and draw to the world while inGame is true and to the main menu otherwise.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace GrowthControl
{
    static class GameInterface
    {
        static public GameWorld world;
        static public MainMenu mainMenu;

        static public SpriteFont menuFont, titleFont, smallFont;

        static public bool inGame;

        static public Game1 game;

        /// <summary>
        /// GameServices.content must be set first. The fonts load before the menu and world are
        /// built because Button constructors measure their labels with menuFont.
        /// </summary>
        static public void Init()
        {
            menuFont = GameServices.content.Load<SpriteFont>("MenuFont");
            titleFont = GameServices.content.Load<SpriteFont>("TitleFont");
            smallFont = GameServices.content.Load<SpriteFont>("SmallFont");

            mainMenu = new MainMenu();
            world = new GameWorld();
        }

        static public void Update()
        {
            if (inGame)
            {

                world.Update();
            }
            else
                mainMenu.Update();
        }

        static public void Draw()
        {
            if (inGame)
                world.Draw();
            else
                mainMenu.Draw();
        }
    }
}
