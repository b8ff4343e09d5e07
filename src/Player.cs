/*
 * Player: holds a colour and its own home node, and derives everything else on demand by scanning
 * the world's node list for nodes it owns. The node classes check the counts of unused move,
 * connection and attack nodes before acting. UseMove and UseGrowth spend one by marking the first
 * unused node of that kind. Supplies computes the remaining connection capacity and, as a side
 * effect, refreshes the lit triangle counts on the home and supply nodes.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GrowthControl
{
    class Player
    {
        NodeHome home;
        Color color;
        
        /// <summary>
        /// Counts owned move nodes not yet used; Growths and Attacks below do the same for their
        /// node types.
        /// </summary>
        public int Moves
        {
            get { int count = 0;
                foreach (Node node in Owned)
            {
                if (node is NodeMove && node.Used == false)
                {
                    count++;
                }
            }
                return count;
            }
        }
        public int Growths
        {
            get
            {
                int count = 0;
                foreach (Node node in Owned)
                {
                    if (node is NodeGrow && node.Used == false)
                    {
                        count++;
                    }
                }
                return count;
            }
        }
        public int Attacks
        {
            get
            {
                int count = 0;
                foreach (Node node in Owned)
                {
                    if (node is NodeAttack && node.Used == false)
                    {
                        count++;
                    }
                }
                return count;
            }
        }
        public int Supplies
        {
            get
            {
                int supplyCount = 0;
                // Capacity is home 5, plus 3 per supply node, minus 1 per other node; home, one
                // supply node and four others give 5 + 3 − 4 = 4.
                List<NodeSupply> supplyNodes = new List<NodeSupply>();
                foreach (Node node in Owned)
                {
                    if (node is NodeSupply)
                    {
                        supplyCount += 3;
                        supplyNodes.Add(node as NodeSupply);
                    }
                    else if (node is NodeHome)
                    {
                        supplyCount += 5;
                    }
                    else
                    {
                        supplyCount--;
                    }
                }
                // Reading Supplies therefore also updates the freeSupplies counts drawn by the
                // home and supply nodes.
                ShowSupplies(supplyNodes);
                return supplyCount;
            }
        }

        public NodeHome Home
        {
            get { return home; }
        }

        public Color PlayerColor
        {
            get { return color; }
        }

        /// <summary>
        /// Built fresh on each access by scanning all world nodes, so each call costs a full pass
        /// and returns a new list in world order.
        /// </summary>
        public List<Node> Owned
        {
            get
            {
                List<Node> nodes = new List<Node>();
                foreach (Node node in GameInterface.world.Nodes)
                {
                    if (node.Owner == this)
                    {
                        nodes.Add(node);
                    }
                }
                return nodes;
            }
        }

        public Player(Color setColor)
        {
            color = setColor;
            // The home is created and owned here; setting Owner also clears its used flag.
            home = new NodeHome();
            home.Owner = this;
        }

        public void UseGrowth()
        {
            // Spends the first unused connection node in world order; with none left it does
            // nothing.
            foreach (Node node in Owned)
            {
                if (node is NodeGrow && node.Used == false)
                {
                    node.Used = true;
                    break;
                }
            }
        }

        public void UseMove()
        {
            foreach (Node node in Owned)
            {
                if (node is NodeMove && node.Used == false)
                {
                    node.Used = true;
                    break;
                }
            }
        }

        public void ShowSupplies()
        {
            List<NodeSupply> nodes = new List<NodeSupply>();
            foreach (Node node in Owned)
            {
                if (node is NodeSupply) 
                {
                    nodes.Add(node as NodeSupply);
                }
            }
            ShowSupplies(nodes);
        }

        void ShowSupplies(List<NodeSupply> supplyNodes)
        {
            // Every owned node but one uses a slot, supply nodes included. Home slots fill first,
            // then each supply node's four in list order. Example: home, one supply node and four
            // others give 6 − 1 = 5 in use, so home shows 0 free, nothing remains, and the supply
            // node shows 4 free.
            int suppliesInUse = Owned.Count - 1;
            if (suppliesInUse >= 5)
            {
                home.freeSupplies = 0;
                suppliesInUse -= 5;
            }
            else if (suppliesInUse > 0)
            {
                home.freeSupplies = 5 - suppliesInUse;
                suppliesInUse = 0;
            }
            else
            {
                home.freeSupplies = 5;
            }

            // Slots in use beyond total capacity are shown nowhere; each later node just shows 0.
            foreach (NodeSupply supplyNode in supplyNodes)
            {
                if (suppliesInUse >= 4)
                {
                    supplyNode.freeSupplies = 0;
                    suppliesInUse -= 4;
                }
                else if (suppliesInUse > 0)
                {
                    supplyNode.freeSupplies = 4 - suppliesInUse;
                    suppliesInUse = 0;
                }
                else
                {
                    supplyNode.freeSupplies = 4;
                }
            }
        }
    }
}
