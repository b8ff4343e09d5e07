/*
 * Victory overlay that GameWorld shows once a home is lost. It draws the winner, the turn count
 * and two buttons over a scaled background. The buttons either restart the match with the same
 * multiplayer and hard mode settings or return to the main menu.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GrowthControl
{
    class GameEnd
    {
        Sprite background;

        Button buttonAgain, buttonExit;

        bool greenWins;

        public GameEnd(bool setGreenWins)
        {
            greenWins = setGreenWins;

            background = new Sprite(GameServices.content);
            background.ChangeContent("Background");
            // These coordinates are in the 1920 by 1080 field that GameWorld.Draw scales to the
            // real screen.
            background.Position = new Vector2(960, 600);
            buttonAgain = new Button(new Vector2(960, 650), "Play again");
            buttonExit = new Button(new Vector2(960, 750), "Exit to main menu");
        }

        public void Update()
        {
            // StartGame builds new players and clears victor, so this screen stops being updated
            // and drawn.
            if (buttonAgain.IsPressed())
                GameInterface.world.StartGame(GameInterface.world.multiplayer, GameInterface.world.hardmode);
            if (buttonExit.IsPressed())
                GameInterface.inGame = false;
        }

        public void Draw()
        {
            background.Draw(new Vector2(.4f, .5f));
           
            // The green player is drawn in cyan, so greenWins true shows CYAN WINS.
            string text = "CYAN WINS";
            if (!greenWins)
                text = "RED WINS";
            // Subtracting half the measured width centres the text on x 960.
            Vector2 position = new Vector2(960 - GameInterface.titleFont.MeasureString(text).X * 0.5f, 400);
            GameServices.spriteBatch.DrawString(GameInterface.titleFont, text, position, new Color(1f, 1f, 1f));

            text = "In " + GameInterface.world.turns + " turns";
            position = new Vector2(960 - GameInterface.smallFont.MeasureString(text).X * 0.5f, 530);
            GameServices.spriteBatch.DrawString(GameInterface.smallFont, text, position, new Color(1f, 1f, 1f));

            buttonAgain.Draw();
            buttonExit.Draw();
        }
    }
}
