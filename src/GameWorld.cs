/*
 * Holds one match: the nodes, connections and projectiles, the two players, whose turn it is and
 * the victory state. StartGame builds a fresh board with three starter nodes per home and then 80
 * random nodes, rejecting spots that crowd existing nodes. Each frame Update drives nodes on human
 * turns, moves links and projectiles, and in single player lets brown act on a frame timer through
 * PlayAI. EndTurn prunes the incoming player's cut-off nodes and resets their used flags. Draw
 * renders everything in three sprite batches under a 1080-tall scale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace GrowthControl
{
    class GameWorld
    {
        List<Node> nodes;
        List<Connection> connections;
        List<Spit> spits;
        Player playerGreen, playerBrown;
        /// <summary>
        /// Node chosen by the current human player. EndTurn clears it.
        /// </summary>
        Node selected;

        public List<Node> Nodes
        {
            get { return nodes; }
        }

        public List<Connection> Connections
        {
            get { return connections; }
        }

        public List<Spit> Spits
        {
            get { return spits; }
        }

        public Player PlayerGreen
        {
            get { return playerGreen; }
        }

        public Player PlayerBrown
        {
            get { return playerBrown; }
        }

        public Node Selected
        {
            get { return selected; }
            set { selected = value; }
        }

        /// <summary>
        /// Failed AI growth attempts this turn. Reaching 10000 ends the AI's turn.
        /// </summary>
        int AIFailures;
        /// <summary>
        /// Frame counter that paces AI actions. It is not reset between turns.
        /// </summary>
        float AITimer;

        public bool multiplayer;
        public bool hardmode;

        public Player currentPlayer;
        private Player victor;

        GameEnd victoryScreen;

        Sprite highlight;
        Sprite background;

        Sprite cantConnectSymbol;
        Sprite cantSupplySymbol;

        /// <summary>
        /// Both flags are cleared at the start of every Update, so a warning symbol shows only if
        /// something sets its flag during that frame.
        /// </summary>
        public bool cantConnect;
        public bool cantSupply;

        public bool instructionsShown;
        Instructions instructionsMenu;

        public int turns;

        /// <summary>
        /// The lists must exist before placement because each Connection adds itself to
        /// GameInterface.world.Connections, so this must run on that same instance. The homes go
        /// into nodes first so spacing checks avoid them. They sit near the bottom and top centre
        /// of the 1920 by 1080 field, and green moves first.
        /// </summary>
        public void StartGame(bool setMultiplayer, bool setHardmode)
        {
            multiplayer = setMultiplayer;
            hardmode = setHardmode;

            playerGreen = new Player(new Color(0.1f, 0.7f, 0.7f));
            playerBrown = new Player(new Color(0.7f, 0.2f, 0.1f));

            nodes = new List<Node>();
            nodes.Add(playerGreen.Home);
            nodes.Add(playerBrown.Home);

            connections = new List<Connection>();
            spits = new List<Spit>();

            playerGreen.Home.Position = new Vector2(960, 1000);
            playerBrown.Home.Position = new Vector2(960, 80);
            SetStarts();
            Populate();
            currentPlayer = playerGreen;
            GameInterface.inGame = true;
            victor = null;
            playerGreen.ShowSupplies();
            playerBrown.ShowSupplies();

            highlight = new Sprite(GameServices.content);
            highlight.ChangeContent("Symbols");
            highlight.Source = new Rectangle(0, 50, 200, 200);

            background = new Sprite(GameServices.content);
            background.ChangeContent("Background");
            background.Position = new Vector2(960, 540);

            cantConnectSymbol = new Sprite(GameServices.content);
            cantConnectSymbol.ChangeContent("Symbols");
            cantConnectSymbol.Source = new Rectangle(230, 200, 25, 25);
            cantSupplySymbol = new Sprite(GameServices.content);
            cantSupplySymbol.ChangeContent("Symbols");
            cantSupplySymbol.Source = new Rectangle(200, 200, 25, 25);

            turns = 1;

            instructionsMenu = new Instructions();
        }

        private void SetStarts()
        {
            PutClose(new NodeGrow(), playerGreen.Home);
            PutClose(new NodeMove(), playerGreen.Home);
            PutClose(new NodeAttack(), playerGreen.Home);

            PutClose(new NodeGrow(), playerBrown.Home);
            PutClose(new NodeMove(), playerBrown.Home);
            PutClose(new NodeAttack(), playerBrown.Home);
        }

        /// <summary>
        /// Places a node at random within 150 units of the home, then links it to the home.
        /// </summary>
        private void PutClose(Node node, NodeHome start)
        {
            // Next(300) minus 150 puts each axis from 150 below to 149 above the home. Tries
            // repeat until the spot is 80 clear of every node, the link to the home crosses
            // nothing, and Y stays between 30 and 1050.
            Random myRandom = new Random(DateTime.Now.Millisecond);
            do
            {
                node.Position = new Vector2(start.Position.X - 150 + myRandom.Next(300), start.Position.Y - 150 + myRandom.Next(300));
            } while (InvalidPosition(node.Position) || InvalidConnection(node, start) || node.Position.Y < 30 || node.Position.Y > 1050);
            // The node is not in nodes yet, so the checks never compare it with itself. Connecting
            // already copies the home's owner onto the unowned node.
            Connect(start, node);

            node.Owner = start.Owner;
            nodes.Add(node);
        }

        private void Populate()
        {
            Random myRandom = new Random(DateTime.Now.Millisecond);
            List<Node> extraNodes = new List<Node>();

            // Each of the 80 nodes is one of four kinds with equal odds. It is placed at least 30
            // from the field edges and 80 from every existing node.
            for (int i = 0; i < 80; i++)
            {
                int type = myRandom.Next(4);
                Node newNode;
                switch (type)
                {
                    case 0:
                        newNode = new NodeGrow();
                        break;
                    case 1:
                        newNode = new NodeMove();
                        break;
                    case 2:
                        newNode = new NodeAttack();
                        break;
                    default:
                        newNode = new NodeSupply();
                        break;
                }
                do
                {
                    newNode.Position = new Vector2(30 + myRandom.Next(1920 - 2 * 30), 30 + myRandom.Next(1080 - 2 * 30));
                } while (InvalidPosition(newNode.Position));
                extraNodes.Add(newNode);

                nodes.Add(newNode);

            }

            // In single player each extra node, nearest to the brown home first, is linked to the
            // brown-owned node closest to it and handed to brown. A node with no brown node to
            // link to stays unowned but is still removed, so the loop always ends.
            if (!multiplayer)
            {
                while (extraNodes.Count > 0)
                {
                    Node closestToBrown, closestToPlayer;

                    closestToBrown = null;
                    foreach (Node node in extraNodes)
                    {
                        if (closestToBrown == null)
                            closestToBrown = node;
                        if (Vector2.Distance(node.Position, playerBrown.Home.Position) < Vector2.Distance(playerBrown.Home.Position, closestToBrown.Position))
                            closestToBrown = node;
                    }
                    closestToPlayer = null;
                    foreach (Node node in playerBrown.Owned)
                    {
                        if (closestToPlayer == null)
                            closestToPlayer = node;
                        if (Vector2.Distance(node.Position, closestToBrown.Position) < Vector2.Distance(closestToPlayer.Position, closestToBrown.Position))
                            closestToPlayer = node;
                    }
                    if (closestToPlayer != null)
                    {
                        Connect(closestToBrown, closestToPlayer);
                        closestToBrown.Owner = playerBrown;
                    }
                    extraNodes.Remove(closestToBrown);
                }
            }

        }

        /// <summary>
        /// Default spacing check: any position closer than 80 to a node is invalid.
        /// </summary>
        public bool InvalidPosition(Vector2 position)
        {
            return InvalidPosition(position, null, 80);
        }

        /// <summary>
        /// Only distances strictly below tolerance count, and evaluated is skipped so a node being
        /// moved does not collide with itself. An empty list gives false.
        /// </summary>
        public bool InvalidPosition(Vector2 position, Node evaluated, int tolerance)
        {
            foreach (Node node in nodes)
            {
                if (Vector2.Distance(position, node.Position) < tolerance && node != evaluated)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True when the segment from node1 to node2 crosses an existing link that shares neither
        /// endpoint, or passes within Size of any other node. Links that meet at a shared node
        /// never count as crossing.
        /// </summary>
        public bool InvalidConnection(Node node1, Node node2)
        {
            foreach (Connection connection in connections)
            {
                if (node1 != connection.Node1 && node1 != connection.Node2 && node2 != connection.Node1 && node2 != connection.Node2)
                {
                    Vector2[] me = { node1.Position, node2.Position };
                    Vector2[] target = { connection.Node1.Position, connection.Node2.Position };
                    if (LineCollision(me, target) != Vector2.Zero)
                        return true;
                }
            }
            foreach (Node node in nodes)
            {
                if (node != node1 && node != node2)
                {
                    // This projects the node onto the segment and clamps t to 0..1 to find the
                    // nearest point. For a segment from (0,0) to (100,0) and a node at (50,10), t
                    // is 0.5, the nearest point is (50,0), and the gap of 10 blocks the link if
                    // Size exceeds 10.
                    float utemp = Vector2.Dot(node.Position - node1.Position, node2.Position - node1.Position) / Vector2.Dot(node2.Position - node1.Position, node2.Position - node1.Position);
                    if (utemp < 0)
                        utemp = 0;
                    if (utemp > 1)
                        utemp = 1;
                    Vector2 nearest = node1.Position + utemp * (node2.Position - node1.Position);
                    if (Vector2.Distance(nearest, node.Position) < node.Size)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Solves both segments parametrically and returns the crossing point. It returns
        /// Vector2.Zero when they are parallel (|B| under 0.001) or do not meet, and callers read
        /// Zero as no crossing. For (0,0)-(2,2) against (0,2)-(2,0), A1 and A2 are -4 and B is -8,
        /// so UA and UB are 0.5 and the result is (1,1).
        /// </summary>
        Vector2 LineCollision(Vector2[] line1, Vector2[] line2)
        {
            float A1 = (line2[1].X - line2[0].X) * (line1[0].Y - line2[0].Y) - (line2[1].Y - line2[0].Y) * (line1[0].X - line2[0].X);
            float A2 = (line1[1].X - line1[0].X) * (line1[0].Y - line2[0].Y) - (line1[1].Y - line1[0].Y) * (line1[0].X - line2[0].X);
            float B = (line2[1].Y - line2[0].Y) * (line1[1].X - line1[0].X) - (line2[1].X - line2[0].X) * (line1[1].Y - line1[0].Y);

            if (Math.Abs(B) < 0.001f)
                return Vector2.Zero;

            float UA = A1 / B;
            float UB = A2 / B;

            if (UA <= 1 && UA >= 0 && UB <= 1 && UB >= 0)
                return new Vector2(line1[0].X + UA * (line1[1].X - line1[0].X), line1[0].Y + UA * (line1[1].Y - line1[0].Y));
            else return Vector2.Zero;
        }

        public void Connect(Node node1, Node node2)
        {
            new Connection(node1, node2);
        }

        /// <summary>
        /// Fires a Spit from the attacker toward the target with a velocity of length 600, and
        /// marks the attacker used.
        /// </summary>
        public void Attack(NodeAttack attacker, Vector2 target)
        {
            Vector2 movement = target - attacker.Position;
            movement.Normalize();
            spits.Add(new Spit(attacker, movement * 600f));
            attacker.Used = true;
        }

        /// <summary>
        /// Walks breadth first from the player's home over every link, then takes the player's
        /// owned nodes that were not reached. Of those, only nodes with one link or none lose their
        /// owner and links. A node that drops to one link during this call is left for a later
        /// call, so a cut-off chain sheds one layer per call.
        /// </summary>
        public void CheckConnections(Player player)
        {
            List<Node> disconnected = new List<Node>(player.Owned);

            List<Node> queue = new List<Node>();
            queue.Add(player.Home);
            List<Node> checkedList = new List<Node>();
            while (queue.Count > 0)
            {
                foreach (Connection connection in queue[0].Connections)
                {
                    if (!(checkedList.Contains(connection.Node1) || queue.Contains(connection.Node1)))
                        queue.Add(connection.Node1);
                    if (!(checkedList.Contains(connection.Node2) || queue.Contains(connection.Node2)))
                        queue.Add(connection.Node2);
                }
                checkedList.Add(queue[0]);
                queue.RemoveAt(0);
            }

            foreach (Node node in checkedList)
            {
                disconnected.Remove(node);
            }

            List<Node> breakList = new List<Node>();
            foreach (Node node in disconnected)
            {
                if (node.Connections.Count <= 1)
                    breakList.Add(node);
            }

            foreach (Node node in breakList)
            {
                node.Owner = null;
                // This loops over a copy because Break removes the link from node.Connections.
                // Each Break can also end the game through CheckVictory.
                foreach (Connection connection in node.Connections.ToArray())
                    connection.Break();
                node.Used = false;
            }
        }

        /// <summary>
        /// This prunes the player about to move, so links cut during a turn take effect when that
        /// player's turn starts. turns rises only when brown hands back to green, so it counts full
        /// rounds.
        /// </summary>
        public void EndTurn()
        {
            if (currentPlayer == playerGreen)
            {
                CheckConnections(playerBrown);
                currentPlayer = playerBrown;
            }
            else
            {
                CheckConnections(playerGreen);
                currentPlayer = playerGreen;
                turns++;
            }
            foreach (Node node in currentPlayer.Owned)
                node.Used = false;
            selected = null;
            AIFailures = 0;
            playerGreen.ShowSupplies();
            playerBrown.ShowSupplies();
        }

        /// <summary>
        /// A home that has lost its owner gives the win to the other side, and the end screen then
        /// takes over Update and Draw.
        /// </summary>
        public void CheckVictory()
        {
            if (playerBrown.Home.Owner == null)
            {
                victor = playerGreen;
                victoryScreen = new GameEnd(true);
            }
            else if (playerGreen.Home.Owner == null)
            {
                victor = playerBrown;
                victoryScreen = new GameEnd(false);
            }
        }

        public void Update()
        {
            cantConnect = false;
            cantSupply = false;
            cantConnectSymbol.Position = InputController.MousePosition + new Vector2(40,40);
            cantSupplySymbol.Position = InputController.MousePosition + new Vector2(40, 40);
            // While shown, the instructions pause the board. After a victory only the end screen
            // updates.
            if (instructionsShown)
                instructionsMenu.Update();
            else
            {
                if (victor == null)
                {
                    // Nodes take input only on a human turn: green's turn in single player, or
                    // either turn in multiplayer.
                    if (currentPlayer == playerGreen || multiplayer)
                    {
                        foreach (Node node in nodes)
                        {
                            node.Update();
                        }
                    }
                    foreach (Connection connection in connections)
                        connection.Update();
                    // Updates a copy, so spits can leave the list during the loop.
                    foreach (Spit spit in spits.ToArray())
                        spit.Update();

                    if (!multiplayer && currentPlayer == playerBrown)
                    {
                        // Starting from 0, the timer first exceeds 30 on the 32nd AI frame, and
                        // dropping it by 30 then gives one action every 30 frames. With
                        // IsFixedTimeStep off, this pace follows the frame rate.
                        if (AITimer > 30f)
                        {
                            PlayAI();
                            AITimer -= 30f;
                        }
                        AITimer += 1f;
                    }
                }
                else
                    victoryScreen.Update();
            }

            // Escape returns to the main menu at any time, even over the instructions or the end
            // screen.
            if (InputController.KeyReleased(Keys.Escape))
            {
                GameInterface.inGame = false;
            }

            if (InputController.KeyReleased(Keys.F1))
            {
                instructionsShown = true;
            }
        }

        /// <summary>
        /// Takes one AI step: fire if an attack remains, otherwise try one growth. The turn ends
        /// once neither remains or failed attempts reach 10000. Random is reseeded from the game
        /// clock's milliseconds on each call.
        /// </summary>
        private void PlayAI() //AI MINION
        {
            Random myRandom = new Random(GameServices.time.TotalGameTime.Milliseconds);

            List<Node> available = new List<Node>();
            foreach (Node node in nodes)
            {
                if (node.Owner == null)
                    available.Add(node);
            }

            List<NodeAttack> attackers = new List<NodeAttack>();
            foreach (Node node in playerBrown.Owned)
            {
                if (node is NodeAttack && !node.Used)
                    attackers.Add(node as NodeAttack);
            }

            // The first unused attack node fires at a random point on the field, or in hard mode
            // at the midpoint of a random green link.
            if (playerBrown.Attacks > 0)
            {
                Vector2 target = new Vector2(myRandom.Next(1920), myRandom.Next(1080));
                if (hardmode)
                {
                    List<Connection> enemies = new List<Connection>();
                    foreach (Connection connection in connections)
                    {
                        if (connection.Owner == playerGreen)
                            enemies.Add(connection);
                    }
                    target = enemies[myRandom.Next(enemies.Count)].MidPoint;
                }

                attackers[0].RotateTo(target);
                Attack(attackers[0], target);
            }
            if (playerBrown.Attacks == 0 && playerBrown.Growths > 0)
            {
                // Each pass tries either to link a random owned node to a random unowned one (even
                // odds while unowned nodes exist) or to link two random owned nodes. The first
                // success ends this step, and failures carry over for the rest of the turn.
                while (AIFailures < 10000)
                {
                    if (available.Count > 0 && myRandom.Next(2) == 0)
                    {
                        Node target = available[myRandom.Next(available.Count)];
                        if (playerBrown.Owned[myRandom.Next(playerBrown.Owned.Count)].Connect(target))
                        {
                            available.Remove(target);
                            break;
                        }
                        else
                            AIFailures++;
                    }
                    else
                    {
                        if (playerBrown.Owned[myRandom.Next(playerBrown.Owned.Count)].Connect(playerBrown.Owned[myRandom.Next(playerBrown.Owned.Count)]))
                            break;
                        else
                            AIFailures++;
                    }
                }
            }
            // Because && binds tighter than ||, the turn ends when both counts are zero or when
            // failures reach 10000.
            if (playerBrown.Growths == 0 && playerBrown.Attacks == 0 || AIFailures >= 10000)
                EndTurn();
        }

        public void Draw()
        {
            // Sprites use 1920 by 1080 coordinates and this matrix scales by height, giving a
            // factor of 0.667 at 720p. Immediate mode draws in call order, so links sit under
            // nodes.
            Matrix spriteScale = Matrix.CreateScale(GameServices.resolution.Y / 1080f);
            GameServices.spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, null, null, null, null, spriteScale);

            background.Draw();

            if (instructionsShown)
            {
                instructionsMenu.Draw();
            }
            else
            {
                foreach (Connection connection in connections)
                    connection.Draw();

                foreach (Node node in nodes)
                    node.Draw();

                if (cantConnect)
                    cantConnectSymbol.Draw();
                if (cantSupply)
                    cantSupplySymbol.Draw();

                GameServices.spriteBatch.End();
                // Spits and owner highlights are drawn additively so they brighten what lies
                // below. The end screen then gets its own alpha-blended batch on top.
                GameServices.spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Additive, null, null, null, null, spriteScale);
                foreach (Spit spit in spits.ToArray())
                    spit.Draw();
                foreach (Node node in nodes)
                {
                    if (node.Owner != null)
                    {
                        highlight.Scale = 2f;
                        highlight.Position = node.Position;
                        highlight.Draw(node.Owner.PlayerColor);
                    }
                }


                GameServices.spriteBatch.End();
                GameServices.spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, null, null, null, null, spriteScale);

                if (victor != null)
                    victoryScreen.Draw();

            }

            GameServices.spriteBatch.End();
        }
    }
}
