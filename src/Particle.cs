/*
 * A short-lived dot spawned by a Spit: each update it drifts by its velocity, slows, shrinks and
 * fades. Once its scale reaches zero, Draw asks the parent Spit to remove it instead of drawing
 * it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GrowthControl
{
    class Particle
    {
        Vector2 position;
        Vector2 velocity;
        Color color;

        Sprite graphics;

        Spit parent;

        public Particle(Vector2 setPosition, Vector2 setVelocity, Color setColor, Spit setParent)
        {
            position = setPosition;
            velocity = setVelocity;
            color = setColor;
            parent = setParent;

            graphics = new Sprite(GameServices.content);
            graphics.ChangeContent("Symbols");
            graphics.Source = new Rectangle(210, 60, 20, 20);
            graphics.Scale = 1;
        }

        public void Update()
        {
            position += velocity * (float)GameServices.time.ElapsedGameTime.TotalSeconds;
            // Damping is per update rather than per second, taking 10% of the speed each frame.
            velocity *= 0.9f;
            graphics.Position = position;
            // From scale 1 it reaches about zero after roughly 100 updates.
            graphics.Scale -= 0.01f;
            color *= 0.99f;
        }

        public void Draw()
        {
            if (graphics.Scale > 0)
            {
                graphics.Draw(color);
            }
            else
            {
                // Removal happens during drawing; Spit.Draw iterates a copy of its list, which
                // allows this.
                parent.RemoveParticle(this);
            }
        }
    }
}
