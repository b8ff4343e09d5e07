/*
 * Builds and draws the how-to-play screen: five sample nodes, one of each kind, owned by a
 * demonstration player and placed beside the text that explains them, plus a Back button. The
 * constructor runs each node's Update once so its sprites pick up the assigned position. After
 * that, the screen's own Update only polls the Back button, which clears the instructionsShown
 * flag on either the world or the main menu depending on GameInterface.inGame. Draw issues no
 * Begin or End, so it must be called inside a sprite batch the caller has opened, as MainMenu.Draw
 * does.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GrowthControl
{
    class Instructions
    {
        /// <summary>
        /// Placed at layout x 960, the horizontal centre of the 1920-wide coordinate space the
        /// menus are scaled from.
        /// </summary>
        Button buttonBack;

        NodeGrow nodeGrow;
        NodeMove nodeMove;
        NodeAttack nodeAttack;
        NodeSupply nodeSupply;
        NodeHome nodeHome;

        /// <summary>
        /// Owner of the sample nodes only; its constructor also creates its own NodeHome, separate
        /// from nodeHome below.
        /// </summary>
        Player instructionsPlayer;

        public Instructions()
        {
            buttonBack = new Button(new Vector2(960, 1000), "Back");
            instructionsPlayer = new Player(new Color(0.1f, 0.7f, 0.7f));
            nodeGrow = new NodeGrow();
            nodeMove = new NodeMove();
            nodeAttack = new NodeAttack();
            nodeSupply = new NodeSupply();
            nodeHome = new NodeHome();

            // Setting Owner also resets Used, so the samples start lit and take the player's cyan
            // colour instead of neutral grey.
            nodeGrow.Owner = instructionsPlayer;
            nodeMove.Owner = instructionsPlayer;
            nodeAttack.Owner = instructionsPlayer;
            nodeSupply.Owner = instructionsPlayer;
            nodeHome.Owner = instructionsPlayer;

            // Each y value sits beside its explanation in Draw, e.g. the grow node at 170 next to
            // text starting at 140, the supply node at 620 next to text at 590.
            nodeGrow.Position = new Vector2(100, 170);
            nodeMove.Position = new Vector2(100, 330);
            nodeAttack.Position = new Vector2(100, 490);
            nodeSupply.Position = new Vector2(100, 620);
            nodeHome.Position = new Vector2(100, 780);

            // Node.Update copies position into the symbol, outline and selection sprites, which
            // would not otherwise have it before the first Draw.
            nodeGrow.Update();
            nodeMove.Update();
            nodeAttack.Update();
            nodeSupply.Update();
            nodeHome.Update();

            // Fixed counts so the demo shows lit and dark triangles together: 2 of the supply
            // node's 4 and 3 of the home node's 5 are drawn lit; nothing in this class recomputes
            // them.
            nodeSupply.freeSupplies = 2;
            nodeHome.freeSupplies = 3;
        }

        public void Update()
        {
            // The same screen serves the main menu and the in-game overlay, so the flag to clear
            // depends on where it was opened from.
            if (buttonBack.IsPressed())
            {
                if (GameInterface.inGame == true)
                {
                    GameInterface.world.instructionsShown = false;
                }
                else
                {
                    GameInterface.mainMenu.instructionsShown = false;
                }
            }
        }

        public void Draw()
        {
            // Positions are layout coordinates; under MainMenu.Draw they are scaled by the window
            // height over 1080.
            string text = "Left click on any of your (cyan) nodes to select it.";
            GameServices.spriteBatch.DrawString(GameInterface.smallFont, text, new Vector2(100, 70), new Color(255, 255, 255));

            text = "Connection node. Provides one connection action per turn. \nTo connect nodes, select a node and then right click on friendly or neutral node.\nConnections can't pass through nodes or cross other connections.\nEach node can have as many connections as you can fit there.";
            GameServices.spriteBatch.DrawString(GameInterface.smallFont, text, new Vector2(180, 140), new Color(255, 255, 255));

            text = "Movement node. Provides one movement action per turn.\nTo move a node, select it and then right click on it.\nOnce in move mode, left click to confirm, right click to cancel.\nNodes can't touch other nodes and connection rules apply.";
            GameServices.spriteBatch.DrawString(GameInterface.smallFont, text, new Vector2(180, 300), new Color(255, 255, 255));

            text = "Attack node. Provides one attack per turn.\nSelect it and right click on an empty spot to fire in that direction.\nProjectiles break any enemy connections they touch, but are blocked by nodes.";
            GameServices.spriteBatch.DrawString(GameInterface.smallFont, text, new Vector2(180, 460), new Color(255, 255, 255));

            text = "Supply node. Determines how many nodes you can have connected.\nEach provides supplies for itself and 3 other nodes.\nLit up triangles represent free supply, dark ones represent supplies in use.\nWithout supplies, you can only connect to supply nodes.";
            GameServices.spriteBatch.DrawString(GameInterface.smallFont, text, new Vector2(180, 590), new Color(255, 255, 255));

            text = "Home node. The goal of each player is to break all connections originating from it.\nIt provides 5 supplies (represented by edge triangles) and is immovable. To end your turn, select it and right click on it.";
            GameServices.spriteBatch.DrawString(GameInterface.smallFont, text, new Vector2(180, 750), new Color(255, 255, 255));

            text = "Whenever a node's action is expended, it turns dark.\nA node with no connections is neutral (grey) and can be captured.\nWhen a cluster is disconnected from home node, all nodes with only one connection are disconnected every turn.";
            GameServices.spriteBatch.DrawString(GameInterface.smallFont, text, new Vector2(100, 860), new Color(255, 255, 255));

            text = "Press F1 to show this screen during game.";
            GameServices.spriteBatch.DrawString(GameInterface.smallFont, text, new Vector2(1300, 30), new Color(255, 255, 255));

            // Sample nodes are drawn after the text, and their Draw brightens them on mouse hover
            // just as on the board.
            buttonBack.Draw();

            nodeGrow.Draw();
            nodeMove.Draw();
            nodeAttack.Draw();
            nodeSupply.Draw();
            nodeHome.Draw();
        }
    }
}
