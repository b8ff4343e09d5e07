/*
 * Runs the title screen: five buttons that start an easy or hard single-player game or a
 * two-player game, open the instructions, or exit, all drawn over a centred background. While
 * instructionsShown is set, Update and Draw hand over to the shared Instructions screen, whose
 * Back button clears the flag again. Draw opens and closes its own sprite batch with a scale
 * matrix, so all positions here and in Instructions are in a 1080-high layout.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GrowthControl
{
    class MainMenu
    {
        Button buttonSolo;
        Button buttonSoloHard;
        Button buttonMulti;
        Button buttonInstructions;
        Button buttonExit;

        Sprite background;

        /// <summary>
        /// Set by the How to Play button and cleared by Instructions.Update; while true, the menu
        /// buttons are not polled.
        /// </summary>
        public bool instructionsShown;
        Instructions instructionsMenu;

        public MainMenu()
        {
            buttonSolo = new Button(new Vector2(960, 450), "1 Player Easy");
            buttonSoloHard = new Button(new Vector2(960, 550), "1 Player Hard");
            buttonMulti = new Button(new Vector2(960, 650), "2 Players");
            buttonInstructions = new Button(new Vector2(960, 750), "How to Play");
            buttonExit = new Button(new Vector2(960, 950), "Exit");
            background = new Sprite(GameServices.content);
            background.ChangeContent("Background");
            background.Position = new Vector2(960, 540);
            instructionsMenu = new Instructions();
        }
        
        public void Update()
        {
            if (instructionsShown == true)
            {
                instructionsMenu.Update();
            }
            else
            {
                // The buttons are tested independently, not as else-if; the StartGame flags are
                // (false,false) for easy, (false,true) for hard and (true,false) for two players.
                if (buttonSolo.IsPressed())
                {
                    GameInterface.world.StartGame(false, false);
                }
                if (buttonSoloHard.IsPressed())
                {
                    GameInterface.world.StartGame(false, true);
                }
                if (buttonMulti.IsPressed())
                {
                    GameInterface.world.StartGame(true, false);
                }
                if (buttonInstructions.IsPressed())
                {
                    instructionsShown = true;
                }
                if (buttonExit.IsPressed())
                {
                    GameInterface.game.Exit();
                }
            }
        }

        public void Draw()
        {
            // Uniform scale from the 1080-high layout to the window height that OnResize keeps in
            // GameServices.resolution; a 720-high window gives 720/1080 ≈ 0.667, turning layout x
            // 1920 into 1280.
            Matrix scaling = Matrix.CreateScale(GameServices.resolution.Y / 1080);
            // Immediate sorting draws each item as it is submitted, and additive blending adds
            // sprite colours onto what is already on screen.
            GameServices.spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Additive, SamplerState.LinearClamp, DepthStencilState.Default, RasterizerState.CullCounterClockwise, null, scaling);

            background.Draw();

            if (instructionsShown == true)
            {
                instructionsMenu.Draw();
            }
            else
            {
                string text = "GROWTH CONTROL";
                // Centres the title horizontally by subtracting half its measured width from the
                // layout centre 960.
                Vector2 position = new Vector2(960 - GameInterface.titleFont.MeasureString(text).X * 0.5f, 100);
                GameServices.spriteBatch.DrawString(GameInterface.titleFont, text, position, new Color(255, 255, 255));

                text = "Created by Jane Doe\nfor Ludum Dare 34\nwww.studio.example";
                GameServices.spriteBatch.DrawString(GameInterface.smallFont, text, new Vector2(30, 970), new Color(0.7f, 0.7f, 0.7f));

                buttonSolo.Draw();
                buttonSoloHard.Draw();
                buttonMulti.Draw();
                buttonInstructions.Draw();
                buttonExit.Draw();
            }

            GameServices.spriteBatch.End();
        }
    }
}
