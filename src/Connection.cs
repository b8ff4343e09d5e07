/*
 * Visible link between two nodes that also keeps the world's ownership records. Creating one
 * registers it with the world and both nodes and gives an unowned end the other end's owner.
 * Breaking one unregisters it, frees any node left with no links and runs a victory check. Each
 * frame Update aims the sprite from the first node toward the second, and Draw stretches it across
 * the gap in a darkened owner colour.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GrowthControl
{
    class Connection
    {
        Node node1, node2;
        Sprite graphics;
        /// <summary>
        /// Fraction of the full length that is drawn. It starts small and Draw eases it toward 1,
        /// so a new link grows out of the first node.
        /// </summary>
        float animationLength;

        public Node Node1
        {
            get { return node1; }
        }

        public Node Node2
        {
            get { return node2; }
        }

        public Vector2 MidPoint
        {
            get { return node1.Position + (node2.Position - node1.Position) * .5f; }
        }

        public Player Owner
        {
            get { return node1.Owner; }
        }

        public Connection(Node setNode1, Node setNode2)
        {
            node1 = setNode1;
            node2 = setNode2;

            graphics = new Sprite(GameServices.content);
            graphics.ChangeContent("Symbols");
            graphics.Source = new Rectangle(200, 60, 1, 5);
            // The origin sits halfway down the 5-pixel source, so the line is centred on node1.
            graphics.Origin = new Vector2(0, 2.5f);
            animationLength = 0.05f;

            GameInterface.world.Connections.Add(this);
            node1.Connections.Add(this);
            node2.Connections.Add(this);
            if (node1.Owner == null)
                node1.Owner = node2.Owner;
            if (node2.Owner == null)
                node2.Owner = node1.Owner;
            Owner.ShowSupplies();
        }

        public void Break()
        {
            node1.Connections.Remove(this);
            node2.Connections.Remove(this);
            GameInterface.world.Connections.Remove(this);
            if (node1.Connections.Count == 0)
                node1.Owner = null;
            if (node2.Connections.Count == 0)
                node2.Owner = null;
            GameInterface.world.CheckVictory();
        }

        public void Update()
        {
            graphics.Position = node1.Position;
            graphics.Rotation = (float)Math.Atan2(node2.Position.Y - node1.Position.Y, node2.Position.X - node1.Position.X);
        }

        public void Draw()
        {
            Color dark = new Color((int)(node1.Owner.PlayerColor.R * .5f), (int)(node1.Owner.PlayerColor.G * .5f), (int)(node1.Owner.PlayerColor.B * .5f));
            float distance = Vector2.Distance(node1.Position, node2.Position);
            // Closes 5% of the remaining gap on each draw: 0.05 becomes 0.0975, then about 0.143.
            animationLength += (1 - animationLength) * 0.05f;
            // The source is one pixel wide, so the X scale is the drawn length in pixels.
            graphics.Draw(new Vector2(distance * animationLength, 1.5f), dark);
        }
    }
}
