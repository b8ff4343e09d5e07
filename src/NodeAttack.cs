/*
 * Attack node: when selected on its owner's turn it turns its symbol toward the cursor, and a
 * right release over empty space asks the world to fire a projectile at the cursor position. Its
 * handling runs after base.Update, so selection and move mode are already settled for this frame.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GrowthControl
{
    class NodeAttack : Node
    {
        public NodeAttack()
        {
            connections = new List<Connection>();
            graphics = new Sprite(GameServices.content);
            graphics.ChangeContent("Symbols");
            graphics.Source = new Rectangle(55,0,50,50);
            outline = new Sprite(GameServices.content);
            outline.ChangeContent("Symbols");
            outline.Source = new Rectangle(330,0,50,50);
            selection = new Sprite(GameServices.content);
            selection.ChangeContent("Symbols");
            selection.Source = new Rectangle(322, 53, 58, 58);
        }

        /// <summary>
        /// Atan2 gives the angle from the +x axis; adding a quarter turn makes rotation 0 mean a
        /// target directly above, and a target straight to the right gives π/2.
        /// </summary>
        public void RotateTo(Vector2 target)
        {
            graphics.Rotation = (float)Math.Atan2(target.Y - position.Y, target.X - position.X) + (float)Math.PI / 2;
        }

        public override void Update()
        {
            base.Update();
            if (GameInterface.inGame == true)
            {
                if (Selected && InputController.RightRelease() && GameInterface.world.currentPlayer == owner && !moveMode)
                {
                    // A hovered node means the click was for moving or connecting in base.Update,
                    // so no shot is fired.
                    bool nodeClicked = false;
                    foreach (Node node in GameInterface.world.Nodes)
                    {
                        if (node.MouseHover)
                        {
                            nodeClicked = true;
                            break;
                        }
                    }
                    if (!nodeClicked && !used)
                    {
                        GameInterface.world.Attack(this, InputController.MousePosition);
                    }
                }
                // Aiming follows the cursor only while the node can still fire, so a spent node
                // keeps its last direction.
                if (Selected && !moveMode && !used)
                {
                    RotateTo(InputController.MousePosition);
                }
            }
        }

    }
}
