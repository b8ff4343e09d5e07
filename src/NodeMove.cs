/*
 * Movement node: it only sets up its sprites with its own symbol region. While any unused NodeMove
 * is owned, Player.Moves is positive and Node.Update lets any movable node of that player enter
 * move mode; an accepted drop spends the first unused one via Player.UseMove.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GrowthControl
{
    class NodeMove : Node
    {
        public NodeMove()
        {
            connections = new List<Connection>();
            graphics = new Sprite(GameServices.content);
            graphics.ChangeContent("Symbols");
            graphics.Source = new Rectangle(110,0,50,50);
            outline = new Sprite(GameServices.content);
            outline.ChangeContent("Symbols");
            outline.Source = new Rectangle(330,0,50,50);

            selection = new Sprite(GameServices.content);
            selection.ChangeContent("Symbols");
            selection.Source = new Rectangle(322, 53, 58, 58);
        }
    }
}
