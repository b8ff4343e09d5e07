/*
 * Base for every node on the board: it keeps position, owner, the used flag and the connection
 * list, and handles the shared per-frame input for the current player's nodes. Update moves the
 * three sprites to the node. On the current player's turn it handles press-and-release selection,
 * a move mode that follows the mouse and is confirmed or cancelled on release, and connection
 * attempts on right release that go through Connect. Subclass constructors must assign the three
 * sprites and the connections list before Update or Draw runs, and overrides call base.Update and
 * base.Draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;

namespace GrowthControl
{
    abstract class Node
    {
        protected Sprite graphics;
        protected Sprite outline;
        protected Sprite selection;
        
        /// <summary>
        /// Radius used for hover and collision tests; it also gives the 80-pixel clearance for a
        /// move, (int)25 * 2 + 30.
        /// </summary>
        protected float size = 25;
        
        protected Vector2 position;
        /// <summary>
        /// Position before entering move mode, restored on cancel or on a rejected drop.
        /// </summary>
        protected Vector2 oldPosition;

        protected Player owner;

        protected Color color = new Color(0.5f, 0.5f, 0.5f);

        protected bool unmovable;
        /// <summary>
        /// Marks this node's action as spent; Player counts only unused nodes as available moves,
        /// growths and attacks, and Draw dims the symbol.
        /// </summary>
        protected bool used;
        /// <summary>
        /// Set by a left press over the node, so selection needs both the press and the release on
        /// it.
        /// </summary>
        protected bool preselected;

        protected List<Connection> connections;

        protected bool moveMode;

        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }

        public Player Owner
        {
            get { return owner; }
            // Changing owner also makes the node available again for its new owner.
            set { owner = value; used = false; }
        }

        public float Size
        {
            get { return size; }
        }

        public bool Used
        {
            get { return used; }
            set { used = value; }
        }

        public bool Selected
        {
            get { return (GameInterface.world.Selected == this); }
        }

        public bool MouseHover
        {
            // Mouse within the node's radius: with size 25, a cursor 24 pixels from the centre
            // counts and one at 25 does not.
            get { return Vector2.Distance(InputController.MousePosition, Position) < size; }
        }

        public List<Connection> Connections
        {
            get { return connections; }
        }

        /// <summary>
        /// Assigns a new list rather than clearing, so a list previously obtained through
        /// Connections keeps its old contents.
        /// </summary>
        public void ResetConnections()
        {
            connections = new List<Connection>();
        }

        

        /// <summary>
        /// Allows a link only to a neutral or same-owner node, never to itself, only when the world
        /// reports no invalid crossing and no such link exists yet. A neutral non-supply target
        /// also needs owner.Supplies above 0; links between one's own nodes or to a supply node
        /// need none. On success it constructs the Connection and spends one growth via UseGrowth;
        /// Connect does not check Growths itself, Update does before calling it.
        /// </summary>
        public bool Connect(Node target)
        {
            if (target.owner == null || target.owner == owner)
            {
                if (this != target && GameInterface.world.InvalidConnection(this, target) == false && ConnectionExists(this, target) == false)
                {
                    if (owner.Supplies > 0 || target.owner == owner || target is NodeSupply)
                    {
                        new Connection(this, target);
                        owner.UseGrowth();
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Scans only node1's list and matches the pair in either orientation, so A–B and B–A count
        /// as the same link.
        /// </summary>
        bool ConnectionExists(Node node1, Node node2)
        {
            foreach (Connection connection in node1.connections)
            {
                if ((connection.Node1 == node1 && connection.Node2 == node2) || (connection.Node1 == node2 && connection.Node2 == node1))
                {
                    return true;
                }
            }
            return false;
        }

        public virtual void Update()
        {
            outline.Position = position;
            graphics.Position = position;
            selection.Position = position;

            // Spins the selection ring by 0.01 radians per update, whether or not it is drawn.
            selection.Rotation += 0.01f;

            if (GameInterface.inGame == true)
            {
                if (GameInterface.world.currentPlayer == owner)
                {
                    if (moveMode == true)
                    {
                        selection.Scale = 1.9f;

                        // In move mode the node follows the cursor each frame, so the checks below
                        // test the proposed position.
                        position = InputController.MousePosition;
                        if (InputController.RightRelease() == true)
                        {
                            moveMode = false;
                            position = oldPosition;
                        }
                        else if (InputController.LeftRelease() == true)
                        {
                            bool wouldDisconnectOthers = false;

                            // Re-checks each existing link from the proposed spot; any one flagged
                            // invalid rejects the move.
                            foreach (var c in connections)
                            {
                                if (GameInterface.world.InvalidConnection(c.Node1, c.Node2))
                                {
                                    wouldDisconnectOthers = true;
                                }
                            }

                            // A rejected drop restores oldPosition without spending a move; only
                            // an accepted one calls UseMove.
                            if (GameInterface.world.InvalidPosition(position, this, (int)size * 2 + 30) || wouldDisconnectOthers == true)
                            {
                                position = oldPosition;
                            }
                            else
                            {
                                owner.UseMove();
                            }
                            moveMode = false;
                        }
                    }
                    else
                    {
                        selection.Scale = 1f;

                        if (MouseHover && InputController.LeftPress())
                        {
                            preselected = true;
                        }

                        // This runs before the reset below, so a release over the node still sees
                        // preselected set; a release elsewhere just clears it.
                        if (MouseHover && InputController.LeftRelease() && preselected == true)
                        {
                            GameInterface.world.Selected = this;
                        }

                        if (preselected == true && InputController.LeftRelease())
                        {
                            preselected = false;
                        }

                        if (Selected && InputController.RightRelease())
                        {
                            // A right release on the selected node itself starts moving it if it
                            // is not the home node and the player has any unused move node;
                            // otherwise the first hovered node in world order is tried as a
                            // connection target, provided a growth is left.
                            if (unmovable == false && MouseHover == true && owner.Moves > 0)
                            {
                                moveMode = true;
                                oldPosition = position;
                            }
                            else foreach (Node node in GameInterface.world.Nodes)
                                {
                                    if (node.MouseHover == true && owner.Growths > 0)
                                    {
                                        Connect(node);
                                        break;
                                    }
                                }
                        }
                    }
                }
            }

            // Hint flags for a neutral node under the cursor while something is selected, matching
            // Connect's limits: no growth left sets cantConnect and returns, no supply left sets
            // cantSupply unless this is a supply node.
            if (owner == null && MouseHover == true && GameInterface.world.Selected != null)
            {
                if (GameInterface.world.currentPlayer.Growths == 0)
                {
                    GameInterface.world.cantConnect = true;
                    return;
                }

                if (GameInterface.world.currentPlayer.Supplies == 0 && !(this is NodeSupply))
                {
                    GameInterface.world.cantSupply = true;
                }
            }
        }
        public virtual void Draw()
        {
            Color fillColor = new Color(127, 127, 127);
            Color outlineColor = new Color(127, 127, 127);

            if (owner != null)
            {
                fillColor = owner.PlayerColor;
                outlineColor = owner.PlayerColor;
            }

            if (MouseHover == true)
            {
                // Color's int constructor clamps each channel to 255, so adding 150 lightens
                // toward white; grey 127 becomes 255.
                fillColor = new Color(fillColor.R + 150, fillColor.G + 150, fillColor.B + 150);
            }

            if (used)
            {
                // Multiplying scales alpha too, so the next line restores it to opaque.
                outlineColor *= 0.3f;
            }
            outlineColor.A = 255;


            // The outline sprite takes the fill colour and the symbol sprite the dimmable one.
            outline.Draw(fillColor);
            graphics.Draw(outlineColor);

            if (GameInterface.inGame == true)
            {
                if (Selected)
                {
                    selection.Draw(fillColor);
                }
            }
        }
    }
}
