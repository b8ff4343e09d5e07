/*
 * Home node: an immovable node drawn with five supply triangles around it. A right release on it
 * while it is selected on its owner's turn calls EndTurn. Draw lights as many triangles as
 * freeSupplies, which Player.ShowSupplies sets, and dims the rest.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GrowthControl
{
    class NodeHome : Node
    {
        List<Sprite> supplyGraphics;
        /// <summary>
        /// Lit triangle count, 0 to 5, set by Player.ShowSupplies or directly by Instructions.
        /// </summary>
        public int freeSupplies;

        public NodeHome()
        {
            connections = new List<Connection>();
            // Blocks move mode in Node.Update, so a right release on it takes the connect path
            // there and ends the turn below.
            unmovable = true;
            graphics = new Sprite(GameServices.content);
            graphics.ChangeContent("Symbols");
            graphics.Source = new Rectangle(220,0,50,50);
            outline = new Sprite(GameServices.content);
            outline.ChangeContent("Symbols");
            outline.Source = new Rectangle(330,0,50,50);

            selection = new Sprite(GameServices.content);
            selection.ChangeContent("Symbols");
            selection.Source = new Rectangle(322, 53, 58, 58);

            supplyGraphics = new List<Sprite>();
            for (int i = 0; i < 5; i++)
            {
                Sprite supplyGraphic = new Sprite(GameServices.content);
                supplyGraphic.ChangeContent("Symbols");
                supplyGraphic.Source = new Rectangle(275,0,50,50);
                // Five steps of π/2.5, i.e. 72 degrees, spread the triangles evenly around the
                // full circle.
                supplyGraphic.Rotation = i * ((float)Math.PI / 2.5f);
                supplyGraphics.Add(supplyGraphic);
            }
        }

        public override void Update()
        {
            base.Update();
            foreach (Sprite supplyGraphic in supplyGraphics)
            {
                supplyGraphic.Position = position;
            }

            if (GameInterface.inGame == true)
            {
                if (Selected == true && MouseHover == true && InputController.RightRelease() && GameInterface.world.currentPlayer == owner)
                {
                    GameInterface.world.EndTurn();
                }
            }
        }

        public override void Draw()
        {
            base.Draw();

            // Recomputed every frame, so the home node shows as spent whenever it is not its
            // owner's turn; being set after base.Draw, it affects the next frame's outline.
            used = !(GameInterface.world.currentPlayer == owner);

            for (int i = 0; i < 5; i++)
            {
                if (owner == null)
                {
                    supplyGraphics[i].Draw(new Color(127, 127, 127));
                }
                else if (i < freeSupplies)
                {
                    supplyGraphics[i].Draw(owner.PlayerColor);
                }
                else
                {
                    Color faded = owner.PlayerColor * 0.4f;
                    // Multiplying dims alpha as well, so it is reset to opaque.
                    faded.A = 255;
                    supplyGraphics[i].Draw(faded);
                }
            }
        }
    }
}
