/*
 * Tests the game by driving its static GameInterface and GameWorld directly, without a real window
 * loop. A single GameFixture creates Game1 and runs one frame. Every test class in the "Game"
 * collection shares that fixture, so each test first resets the board with StartGame or
 * FixedBoard. Frames simulates play by setting GameServices.time and calling GameInterface.Update.
 * The reflection helpers Field, Get and Set read and write private state, such as the keyboard
 * states, the computer's failure count and the victory screen.
 */
using System;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace GrowthControl.Tests
{
    /// <summary>
    /// Starts the game as Program.Main does and runs its first frame, so LoadContent and
    /// GameInterface.Init have run. The game's state is static, so every test shares this one.
    /// </summary>
    public class GameFixture
    {
        /// <summary>
        /// Public so a test can check that GameInterface.game refers to this same instance.
        /// </summary>
        public Game1 game = new Game1();

        public GameFixture()
        {
            game.RunOneFrame();
        }
    }

    /// <summary>
    /// xUnit creates GameFixture once for every class marked [Collection("Game")], and tests in one
    /// collection do not run in parallel with each other, which the shared static state relies on.
    /// </summary>
    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }

    [Collection("Game")]
    public class GameTests
    {
        GameFixture fixture;

        public GameTests(GameFixture setFixture)
        {
            fixture = setFixture;
        }

        /// <summary>
        /// Read from GameInterface.world on every access rather than cached, so it always reflects
        /// whatever world GameInterface currently holds.
        /// </summary>
        static GameWorld world
        {
            get { return GameInterface.world; }
        }

        /// <summary>
        /// A private field of an object, or a static one of a type.
        /// </summary>
        static FieldInfo Field(object target, string name)
        {
            // Passing typeof(X) selects the static fields of X, and any other object uses its
            // runtime type. The field must be declared on that exact type, since GetField does not
            // return private fields of base types.
            Type type = target as Type ?? target.GetType();
            return type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
        }

        static object Get(object target, string name)
        {
            // Static fields are read with a null instance, and instance fields with the object
            // itself.
            return Field(target, name).GetValue(target is Type ? null : target);
        }

        static void Set(object target, string name, object value)
        {
            // Same instance rule as Get: null for a static field, the object for an instance
            // field.
            Field(target, name).SetValue(target is Type ? null : target, value);
        }

        /// <summary>
        /// Runs game frames of 1/60 s through GameInterface.Update until done is true.
        /// </summary>
        static void Frames(int count, Func<bool> done = null)
        {
            // done is checked before each frame, so no frame runs if it is already true, and count
            // caps the wait.
            for (int i = 0; i < count && (done == null || !done()); i++)
            {
                // Frame i reports a total time of i*17 ms, for example 34 ms on the third frame,
                // and an elapsed time of 1/60 s. So 100 frames advance the game by about 1.67 s.
                GameServices.time = new GameTime(TimeSpan.FromMilliseconds(i * 17), TimeSpan.FromSeconds(1 / 60.0));
                GameInterface.Update();
            }
        }

        /// <summary>
        /// One frame in which the key comes up.
        /// </summary>
        static void ReleaseKey(Keys key)
        {
            // The key is held in the previous state and absent from the current one, which is the
            // released edge for the frame that follows.
            Set(typeof(InputController), "previousKeyboardState", new KeyboardState(key));
            Set(typeof(InputController), "keyboardState", new KeyboardState());
            Frames(1);
            // Clearing the previous state afterwards keeps later frames from seeing the key come
            // up again.
            Set(typeof(InputController), "previousKeyboardState", new KeyboardState());
        }

        /// <summary>
        /// A two-player board with the start nodes at fixed spots and no neutral nodes.
        /// Cyan: home (960,1000), grow (860,900), move (960,880), attack (1060,900).
        /// Red: home (960,80), grow (860,180), move (960,200), attack (1060,180).
        /// </summary>
        static void FixedBoard()
        {
            // The later indices depend on StartGame's order: Nodes[0] is cyan home, Nodes[1] is
            // red home, Nodes[2..4] are cyan grow, move and attack, and Nodes[5..7] are the red
            // ones.
            world.StartGame(true, false);
            world.Nodes.RemoveAll(n => n.Owner == null);
            float[] xs = { 860, 960, 1060 };
            for (int i = 0; i < 3; i++)
            {
                // xs gives the left, middle and right columns. The middle node sits 20 units
                // further from its home's row than the side nodes do.
                world.Nodes[2 + i].Position = new Vector2(xs[i], i == 1 ? 880 : 900);
                world.Nodes[5 + i].Position = new Vector2(xs[i], i == 1 ? 200 : 180);
            }
            // Lets one update run with the nodes at their new positions.
            Frames(1);
        }

        static Node Add(Node node, float x, float y)
        {
            node.Position = new Vector2(x, y);
            world.Nodes.Add(node);
            return node;
        }

        /// <summary>
        /// Returns a count rather than a bool, so tests can require exactly one link and catch
        /// duplicates.
        /// </summary>
        static int Links(Node node1, Node node2)
        {
            return node1.Connections.Count(c => c.Node1 == node2 || c.Node2 == node2);
        }

        [Fact]
        public void Start_LoadsFontsAndBuildsTheMainMenu()
        {
            Assert.Same(fixture.game, GameInterface.game);
            Assert.NotNull(GameInterface.menuFont);
            Assert.NotNull(GameInterface.titleFont);
            Assert.NotNull(GameInterface.smallFont);
            Assert.NotNull(GameInterface.mainMenu);
            Assert.NotNull(GameInterface.world);
            // OnResize hands the window size to the mouse mapping and draw scaling.
            Assert.Equal(new Vector2(1280, 720), GameServices.resolution);
            // A 4:3 back buffer is fitted to its width and letter-boxed.
            AcceptableViewport viewport = new AcceptableViewport(1024, 768, true);
            // A 1024x768 buffer keeps its width, and the 16:9 height is 1024*9/16 = 576. That
            // leaves 768-576 = 192 rows, split evenly, so Y = 96.
            Assert.Equal(new Rectangle(0, 96, 1024, 576), new Rectangle(viewport.X, viewport.Y, viewport.Width, viewport.Height));
        }

        [Fact]
        public void OnePlayerEasy_LaysOutTheBoardAndHandsTheRestToTheComputer()
        {
            world.StartGame(false, false);

            Assert.Equal(new Vector2(960, 1000), world.PlayerGreen.Home.Position);
            Assert.Equal(new Vector2(960, 80), world.PlayerBrown.Home.Position);
            // The 88 nodes are 2 homes, 6 start nodes and 80 field nodes; the two-player test
            // counts the same 80 as neutral.
            Assert.Equal(88, world.Nodes.Count);
            for (int i = 0; i < 6; i++)
            {
                Node start = world.Nodes[2 + i];
                NodeHome home = i < 3 ? world.PlayerGreen.Home : world.PlayerBrown.Home;
                // i%3 picks grow, move or attack in that order, and i<3 picks the cyan home.
                Assert.IsType(new[] { typeof(NodeGrow), typeof(NodeMove), typeof(NodeAttack) }[i % 3], start);
                Assert.Same(home.Owner, start.Owner);
                Assert.Equal(1, Links(home, start));
                Assert.InRange(start.Position.X - home.Position.X, -150, 150);
                Assert.InRange(start.Position.Y - home.Position.Y, -150, 150);
            }
            foreach (Node node in world.Nodes)
                Assert.DoesNotContain(world.Nodes, other => other != node && Vector2.Distance(node.Position, other.Position) < 80);
            foreach (Node node in world.Nodes.Skip(8))
            {
                // In one-player mode every field node after the first eight belongs to red and is
                // already linked.
                Assert.Same(world.PlayerBrown, node.Owner);
                Assert.NotEmpty(node.Connections);
            }
            // Cyan moves first and the turn count starts at 1.
            Assert.Same(world.PlayerGreen, world.currentPlayer);
            Assert.Equal(1, world.turns);
            Assert.False(world.multiplayer);
        }

        [Fact]
        public void OnePlayerHard_ComputerAimsAtTheMiddleOfACyanLink()
        {
            world.StartGame(false, true);
            world.EndTurn();
            // Ending cyan's turn hands control to the computer. Up to 100 frames are run until its
            // first spit appears.
            Frames(100, () => world.Spits.Count > 0);

            Spit spit = Assert.Single(world.Spits);
            Vector2 velocity = (Vector2)Get(spit, "velocity");
            NodeAttack attacker = (NodeAttack)Get(spit, "attacker");
            // The spit speed must be 600 to two decimal places.
            Assert.Equal(600f, velocity.Length(), 2);
            // Both directions are normalized, so a distance under 0.001 means the shot points at
            // the midpoint of some cyan link.
            Assert.Contains(world.Connections, c => c.Owner == world.PlayerGreen &&
                Vector2.Distance(Vector2.Normalize(c.MidPoint - attacker.Position), Vector2.Normalize(velocity)) < 0.001f);
        }

        [Fact]
        public void TwoPlayers_LeavesTheFieldNeutralAndNoComputerMoves()
        {
            world.StartGame(true, false);

            Assert.Equal(80, world.Nodes.Count(n => n.Owner == null));
            // Red owns only its home and its three start nodes.
            Assert.Equal(4, world.PlayerBrown.Owned.Count);
            world.EndTurn();
            Frames(100);
            Assert.Same(world.PlayerBrown, world.currentPlayer);
            // With no computer player the turn stays with red and nothing is fired in 100 frames.
            Assert.Empty(world.Spits);
        }

        [Fact]
        public void HowToPlay_F1ShowsInstructionsAndHoldsTheGameUntilBack()
        {
            world.StartGame(false, false);
            ReleaseKey(Keys.F1);
            Assert.True(world.instructionsShown);

            world.EndTurn();
            // While the instructions are shown, the computer's turn does not advance far enough to
            // fire.
            Frames(100);
            Assert.Empty(world.Spits);
            // What Back does in a game.
            world.instructionsShown = false;
            Frames(100, () => world.Spits.Count > 0);
            Assert.NotEmpty(world.Spits);
        }

        [Fact]
        public void SelectAndConnect_ClaimsANeutralNodeAndSpendsAGrowth()
        {
            FixedBoard();
            Node grow = world.Nodes[2];
            Node target = Add(new NodeMove(), 760, 820);
            // Connect is called with the grow node selected, as when the player has picked it.
            world.Selected = grow;

            Assert.True(grow.Connect(target));
            Assert.Same(world.PlayerGreen, target.Owner);
            Assert.Equal(1, Links(grow, target));
            // FixedBoard starts cyan with one growth, and the new link spends it.
            Assert.Equal(0, world.PlayerGreen.Growths);
            // Home and four other nodes: one of its five supply triangles is still lit.
            Assert.Equal(1, world.PlayerGreen.Home.freeSupplies);
        }

        [Fact]
        public void Connect_RefusesWhatTheRulesForbid()
        {
            FixedBoard();
            Node home = world.Nodes[0], grow = world.Nodes[2];
            Node across = Add(new NodeGrow(), 1060, 990);
            int links = world.Connections.Count;

            // Refused in turn: a node to itself, a node to a red start node, and home to grow,
            // which are already linked.
            Assert.False(grow.Connect(grow));
            Assert.False(grow.Connect(world.Nodes[5]));
            Assert.False(home.Connect(grow));
            // Crosses the cyan links from home.
            Assert.False(grow.Connect(across));
            // Refused connects add no link and spend no growth.
            Assert.Equal(links, world.Connections.Count);
            Assert.Equal(1, world.PlayerGreen.Growths);
        }

        [Fact]
        public void Connect_WithoutSupplyTakesOnlySupplyNodesAndOwnNodes()
        {
            FixedBoard();
            Player green = world.PlayerGreen;
            Node grow = world.Nodes[2];
            // world.Connect links the nodes without the checks of Node.Connect. Cyan then owns
            // home plus five other nodes, so its 5 supplies are used up.
            world.Connect(grow, Add(new NodeMove(), 760, 840));
            world.Connect(grow, Add(new NodeMove(), 860, 780));
            Assert.Equal(0, green.Supplies);

            // With no supplies, a new grow node is refused. Linking two nodes cyan already owns,
            // the move and the attack node, is allowed, and so is claiming a supply node.
            Assert.False(grow.Connect(Add(new NodeGrow(), 760, 980)));
            Assert.True(world.Nodes[3].Connect(world.Nodes[4]));
            Assert.True(grow.Connect(Add(new NodeSupply(), 700, 900)));
        }

        [Fact]
        public void Supplies_CountHomeAndSupplyNodesAndLightTheFreeTriangles()
        {
            FixedBoard();
            Player green = world.PlayerGreen;
            NodeSupply supply = (NodeSupply)Add(new NodeSupply(), 760, 840);
            world.Connect(world.Nodes[2], supply);

            // Home 5 plus supply 3 less the 3 other nodes; 4 of home's 5 slots in use.
            Assert.Equal(5, green.Supplies);
            Assert.Equal(1, green.Home.freeSupplies);
            // A supply node adds 3 slots and shows 4 lit.
            Assert.Equal(4, supply.freeSupplies);

            world.Connect(supply, Add(new NodeGrow(), 660, 840));
            world.Connect(supply, Add(new NodeGrow(), 760, 740));
            world.Connect(supply, Add(new NodeGrow(), 660, 740));
            // 8 owned nodes: 7 in use, so home shows 0 free and the supply node 2.
            Assert.Equal(2, green.Supplies);
            Assert.Equal(0, green.Home.freeSupplies);
            Assert.Equal(2, supply.freeSupplies);
        }

        [Fact]
        public void InvalidConnection_LetsLinksMeetAtAnEndButNotPassANode()
        {
            FixedBoard();
            Node home = world.Nodes[0], grow = world.Nodes[2], move = world.Nodes[3];

            // Links that share an end may meet there.
            Assert.False(world.InvalidConnection(grow, move));
            // Straight up from home through the cyan move node.
            Assert.True(world.InvalidConnection(home, world.Nodes[6]));
        }

        [Fact]
        public void Move_KeepsASpotClearOfNodesWithValidLinksAndSpendsAMoveNode()
        {
            FixedBoard();
            Node move = world.Nodes[3];

            // The node passed in is ignored, so its own spot is clear. (900,880) is about 45 units
            // from the grow node at (860,900), which is inside the 80-unit spacing.
            Assert.False(world.InvalidPosition(move.Position, move, 80));
            Assert.True(world.InvalidPosition(new Vector2(900, 880), move, 80));
            // From (760,800) the link to home would pass through the grow node.
            move.Position = new Vector2(760, 800);
            Assert.False(world.InvalidPosition(move.Position, move, 80));
            // InvalidPosition checks spacing only, so the node's links are checked separately with
            // InvalidConnection.
            Assert.True(world.InvalidConnection(move.Connections[0].Node1, move.Connections[0].Node2));

            move.Position = new Vector2(960, 780);
            Assert.False(world.InvalidPosition(move.Position, move, 80));
            Assert.False(world.InvalidConnection(move.Connections[0].Node1, move.Connections[0].Node2));
            // Spending the move marks the move node used and drops cyan's single move to 0.
            world.PlayerGreen.UseMove();
            Assert.True(move.Used);
            Assert.Equal(0, world.PlayerGreen.Moves);
        }

        [Fact]
        public void Attack_BreaksRedLinksOnItsPathAndSparesCyanOnes()
        {
            FixedBoard();
            NodeAttack attacker = (NodeAttack)world.Nodes[4];
            Node redHome = world.Nodes[1], redAttack = world.Nodes[7];

            // Aimed at the middle of red's home-attack link, clear of every node.
            world.Attack(attacker, new Vector2(1010, 130));
            // The attacker is marked used as soon as it fires, before the spit lands.
            Assert.True(attacker.Used);
            // 200 frames give the spit time to cross the board.
            Frames(200);

            Assert.Equal(0, Links(redHome, redAttack));
            // Losing its only link leaves red's attack node neutral. Red home keeps its grow and
            // move links, and all three cyan home links survive.
            Assert.Null(redAttack.Owner);
            Assert.Equal(2, redHome.Connections.Count);
            Assert.Equal(3, world.Nodes[0].Connections.Count);
        }

        [Fact]
        public void Attack_StopsAtTheFirstNode()
        {
            FixedBoard();
            Node redHome = world.Nodes[1], redAttack = world.Nodes[7];

            // Straight up into red's attack node; its link to home lies just behind it.
            world.Attack((NodeAttack)world.Nodes[4], new Vector2(1060, 0));
            Frames(200);

            // The spit hits red's attack node first, so the link behind it is left whole.
            Assert.Equal(1, Links(redHome, redAttack));
        }

        [Fact]
        public void EndTurn_PassesTheTurnAndCountsItAfterRed()
        {
            FixedBoard();
            Node grow = world.Nodes[2];
            // The grow node is marked used so the test can check that a full round resets it.
            grow.Used = true;
            world.Selected = grow;

            world.EndTurn();
            Assert.Same(world.PlayerBrown, world.currentPlayer);
            // Ending a turn clears the selection. The turn count rises only when play returns to
            // cyan.
            Assert.Null(world.Selected);
            Assert.Equal(1, world.turns);
            world.EndTurn();
            Assert.Same(world.PlayerGreen, world.currentPlayer);
            Assert.Equal(2, world.turns);
            Assert.False(grow.Used);
        }

        [Fact]
        public void CheckConnections_FreesCutOffNodesFromTheEnds()
        {
            FixedBoard();
            Node home = world.Nodes[0], grow = world.Nodes[2];
            Node a = Add(new NodeGrow(), 760, 820), b = Add(new NodeGrow(), 660, 820), c = Add(new NodeGrow(), 560, 820);
            world.Connect(grow, a);
            world.Connect(a, b);
            world.Connect(b, c);
            // Breaking home's link to grow leaves the chain grow, a, b, c cut off from home.
            home.Connections.First(l => l.Node1 == grow || l.Node2 == grow).Break();

            // The first call frees the chain's two ends, grow and c, which have one link each, and
            // keeps a and b. The move node stays because it is still linked to home.
            world.CheckConnections(world.PlayerGreen);
            Assert.Null(grow.Owner);
            Assert.Null(c.Owner);
            Assert.Same(world.PlayerGreen, a.Owner);
            Assert.Same(world.PlayerGreen, b.Owner);
            Assert.Same(world.PlayerGreen, world.Nodes[3].Owner);

            // A second call frees the next layer, a and b, which are now ends. Home keeps its move
            // and attack links.
            world.CheckConnections(world.PlayerGreen);
            Assert.Null(a.Owner);
            Assert.Null(b.Owner);
            Assert.Equal(2, home.Connections.Count);
        }

        [Fact]
        public void ComputerTurn_FiresThenGrowsThenEndsItsTurn()
        {
            world.StartGame(false, false);
            int links = world.Connections.Count(c => c.Owner == world.PlayerBrown);
            int growths = world.PlayerBrown.Growths;
            // Tries used up in an earlier turn or game must not carry over.
            Set(world, "AIFailures", 10000);
            world.EndTurn();

            // The computer fires first and still holds the turn. It is then given up to 20000
            // frames to grow and pass the turn back.
            Frames(200, () => world.Spits.Count > 0);
            Assert.Same(world.PlayerBrown, world.currentPlayer);
            Frames(20000, () => world.currentPlayer == world.PlayerGreen);

            Assert.Same(world.PlayerGreen, world.currentPlayer);
            Assert.Equal(2, world.turns);
            Assert.Equal(0, world.PlayerBrown.Attacks);
            // By the end of its turn the computer has spent all its attacks and some growths, and
            // has added links.
            Assert.True(world.PlayerBrown.Growths < growths);
            Assert.True(world.Connections.Count(c => c.Owner == world.PlayerBrown) > links);
        }

        [Fact]
        public void Victory_WhenAHomeLosesItsLastLink()
        {
            FixedBoard();
            Connection[] links = world.Nodes[0].Connections.ToArray();
            links[0].Break();
            links[1].Break();
            // With two of three home links broken there is no victor yet.
            Assert.Null(Get(world, "victor"));
            links[2].Break();
            // Breaking the last link decides the game at once, with no frame run. greenWins false
            // means the red screen is shown.
            Assert.Same(world.PlayerBrown, Get(world, "victor"));
            Assert.False((bool)Get(Get(world, "victoryScreen"), "greenWins"));

            // Play again: the same mode from the start.
            world.StartGame(world.multiplayer, world.hardmode);
            Assert.Null(Get(world, "victor"));
            // StartGame resets the victor and keeps two-player mode.
            Assert.True(world.multiplayer);
        }

        [Fact]
        public void CheckVictory_CyanWinsWhenRedHomeIsCut()
        {
            FixedBoard();
            foreach (Connection link in world.Nodes[1].Connections.ToArray())
                link.Break();
            Assert.Same(world.PlayerGreen, Get(world, "victor"));
            // Cutting every link of red home makes cyan the victor and sets greenWins.
            Assert.True((bool)Get(Get(world, "victoryScreen"), "greenWins"));
        }

        [Fact]
        public void Leave_EscapeReturnsToTheMainMenu()
        {
            world.StartGame(true, false);
            ReleaseKey(Keys.Escape);
            // Releasing Escape during a game leaves it, so inGame becomes false.
            Assert.False(GameInterface.inGame);
        }
    }
}
