/*
 * A projectile fired by an attack node: it travels in a straight line, breaks each enemy
 * connection it passes within 10 pixels of, and stops on reaching another node or leaving the play
 * area. While flying it leaves two trail particles per update, and on hitting a node it bursts
 * into 50 more. After stopping it stays in the world's Spits list until its last particle has
 * faded and removed itself through RemoveParticle.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace GrowthControl
{
    class Spit
    {
        Sprite graphics;
        Vector2 position;
        Vector2 velocity;
        NodeAttack attacker;
        Player owner;
        Color color;

        /// <summary>
        /// Trail and burst particles; they keep updating and drawing after the projectile stops.
        /// </summary>
        List<Particle> particles;

        /// <summary>
        /// Once set, the head stops moving and drawing and no new trail particles are made.
        /// </summary>
        bool collided;

        public Spit(NodeAttack setAttacker, Vector2 setVelocity)
        {
            position = setAttacker.Position;
            velocity = setVelocity;
            owner = setAttacker.Owner;
            attacker = setAttacker;
            graphics = new Sprite(GameServices.content);
            graphics.ChangeContent("Symbols");
            graphics.Source = new Rectangle(210, 60, 20, 20);
            // Lighter than the owner's colour; the int constructor clamps each channel to 255.
            color = new Color(owner.PlayerColor.R + 100, owner.PlayerColor.G + 100, owner.PlayerColor.B + 100);

            particles = new List<Particle>();

            // Runs one step at construction, so the projectile starts one frame's travel from the
            // node with a trail already begun.
            Update();
        }

        public void Update()
        {
            if (collided == false)
            {
                position += velocity * (float)GameServices.time.ElapsedGameTime.TotalSeconds;
                graphics.Position = position;
                CheckCollisions();
                // Seeded from the position product, so the jitter is the same for the same
                // position; rand.Next(200) − 100 gives offsets from −100 to 99 on each axis, in
                // pixels per second.
                Random rand = new Random((int)(position.X * position.Y));
                for (int i = 0; i < 2; i++)
                {
                    particles.Add(new Particle(position, velocity * 0.5f + new Vector2(-100 + rand.Next(200), -100 + rand.Next(200)), color, this));
                }
            }
            foreach (Particle particle in particles)
            {
                particle.Update();
            }
        }

        void CheckCollisions()
        {
            // Iterates a snapshot, so the loop is unaffected if Break changes the world's list.
            foreach (Connection connection in GameInterface.world.Connections.ToArray())
            {
                // t is the projection onto the link as a fraction of its length. Example: ends
                // (0,0) and (100,0), projectile at (50,8): t = 0.5, nearest point (50,0), distance
                // 8, under 10, so an enemy link breaks.
                float t = Vector2.Dot(position - connection.Node1.Position, connection.Node2.Position - connection.Node1.Position) /
                    Vector2.Dot(connection.Node2.Position - connection.Node1.Position, connection.Node2.Position - connection.Node1.Position);

                // Clamp t to the 0 to 1 range.
                if (t < 0)
                    t = 0;
                if (t > 1)
                    t = 1;

                // Find the projection from the input point to the line segment.
                Vector2 projection = connection.Node1.Position + t * (connection.Node2.Position - connection.Node1.Position);

                // Own links are never broken, and breaking one does not stop the projectile.
                if (owner != connection.Owner && Vector2.Distance(projection, position) < 10)
                {
                    connection.Break();
                }
            }

            foreach (Node node in GameInterface.world.Nodes)
            {
                // Any node but the firing one within its radius plus 10, 35 pixels for size 25,
                // stops the projectile; each such node found in the same check spawns its own
                // burst.
                if (Vector2.Distance(position, node.Position) < node.Size + 10 && node != attacker)
                {
                    collided = true;
                    Random rand = new Random((int)(position.X * position.Y));
                    for (int i = 0; i < 50; i++)
                    {
                        Vector2 randomDirection = new Vector2(-500 + rand.Next(1000), -500 + rand.Next(1000));
                        randomDirection.Normalize();
                        // Unit directions scaled by 0 to 999 pixels per second, so the burst
                        // spreads outward at varied speeds.
                        particles.Add(new Particle(position, randomDirection * rand.Next(1000), color, this));
                    }
                }
                // 30 pixels outside the 1920x1080 layout area the projectile stops without a
                // burst.
                if (position.X > 1950 || position.X < -30 || position.Y < -30 || position.Y > 1110)
                {
                    collided = true;
                }
            }
        }

        public void RemoveParticle(Particle particle)
        {
            particles.Remove(particle);
            if (particles.Count == 0)
            {
                // Removes the projectile itself once no particle remains, so it disappears only
                // after its effects fade.
                GameInterface.world.Spits.Remove(this);
            }
        }

        public void Draw()
        {
            if (collided == false)
            {
                graphics.Draw(color);
            }
            // A copy is needed because Particle.Draw may call RemoveParticle and shrink the list
            // mid-loop.
            foreach (Particle particle in particles.ToArray())
            {
                particle.Draw();
            }
        }
    }
}
