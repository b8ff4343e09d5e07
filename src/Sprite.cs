/*
 * Loads a texture through a content manager and draws it centred on a position through a shared
 * sprite batch. It keeps a screen-space bounding rectangle in step with position, scale and source
 * region: the Source, Position and Scale setters each rebuild it, and Source also recentres the
 * origin. ChangeContent must run before Draw or GetPixelColor, since it sets the texture and a
 * full-texture source. GetPixelColor maps a screen point into the source region by way of that
 * rectangle.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace GrowthControl
{
    class Sprite
    {
        private Vector2 position;
        private Rectangle size;
        private float rotation;
        private float scale;
        private string assetName;
        private Vector2 origin;
        private Rectangle source;
        private Texture2D texture;
        private Color tint;
        private ContentManager content;

        /// <summary>
        /// Source starts empty, so Size has zero width and height until ChangeContent or Source
        /// sets a region.
        /// </summary>
        public Sprite(ContentManager contentManager)
        {
            this.content = contentManager;
            this.position = new Vector2(0, 0);
            this.scale = 1;
            this.tint = Color.White;
        }

        public Vector2 Position
        {
            get { return this.position; }
            set
            {
                this.position = value;
                // Size is centred on position: a 64x32 source at scale 2 and position (100,100)
                // gives the rectangle (36,68,128,64).
                this.size = new Rectangle(
                    (int)(this.position.X - (this.source.Width * this.scale / 2)),
                    (int)(this.position.Y - (this.source.Height * this.scale / 2)),
                    (int)(this.source.Width * this.scale),
                    (int)(this.source.Height * this.scale));
            }
        }

        public Rectangle Size
        {
            get { return this.size; }
        }

        public float Rotation
        {
            get { return this.rotation; }
            set { this.rotation = value; }
        }

        public float Scale
        {
            get { return this.scale; }
            set
            {
                this.scale = value;
                this.size = new Rectangle(
                    (int)(this.position.X - (this.source.Width * this.scale / 2)),
                    (int)(this.position.Y - (this.source.Height * this.scale / 2)),
                    (int)(this.source.Width * this.scale),
                    (int)(this.source.Height * this.scale));
            }
        }

        public Rectangle Source
        {
            get { return this.source; }
            set{
                this.source = value;

                this.size = new Rectangle(
                    (int)(this.position.X - (this.source.Width * this.scale / 2)),
                    (int)(this.position.Y - (this.source.Height * this.scale / 2)),
                    (int)(this.source.Width * this.scale),
                    (int)(this.source.Height * this.scale));

                // The origin sits at the source centre, so drawing at position centres the sprite
                // there, as Size assumes; a later Origin assignment does not update Size.
                this.origin = new Vector2(
                    this.source.Width / 2f,
                    this.source.Height / 2f);
            }
        }

        public Vector2 Origin
        {
            get { return this.origin; }
            set { this.origin = value; }
        }

        public Texture2D Texture
        {
            get { return this.texture; }
        }

        public void ChangeContent(string assetname)
        {
            this.assetName = assetname;
            this.texture = this.content.Load<Texture2D>(this.assetName);
            // Assigning through the property rather than the field recomputes both Size and Origin
            // for the new texture.
            this.Source = new Rectangle(0, 0, this.texture.Width, this.texture.Height);
        }

        public void Draw()
        {
            GameServices.spriteBatch.Draw(
                this.texture,
                this.position,
                this.source,
                this.tint,
                this.rotation,
                this.origin,
                this.scale,
                SpriteEffects.None,
                0);
        }

        /// <summary>
        /// The tint argument applies to this call only; the stored tint is left unchanged.
        /// </summary>
        public void Draw(Color tint)
        {
            GameServices.spriteBatch.Draw(
                this.texture,
                this.position,
                this.source,
                tint,
                this.rotation,
                this.origin,
                this.scale,
                SpriteEffects.None,
                0);
        }

        /// <summary>
        /// A vector scale stretches each axis on its own; Size still reflects the stored scale, not
        /// customScale.
        /// </summary>
        public void Draw(Vector2 customScale)
        {
            GameServices.spriteBatch.Draw(
                this.texture,
                this.position,
                this.source,
                this.tint,
                this.rotation,
                this.origin,
                customScale,
                SpriteEffects.None,
                0);
        }

        public void Draw(Vector2 customScale,Color tint)
        {
            GameServices.spriteBatch.Draw(
                this.texture,
                this.position,
                this.source,
                tint,
                this.rotation,
                this.origin,
                customScale,
                SpriteEffects.None,
                0);
        }

        public Color GetPixelColor(Vector2 position)
        {
            // Float coordinates are cast to int, which truncates toward zero.
            return GetPixelColor((int)position.X, (int)position.Y);
        }

        public Color GetPixelColor(int x, int y)
        {
            // The whole source region is copied out of the texture on every call.
            Color[] colorData = new Color[this.source.Height * this.source.Width];
            texture.GetData<Color>(0, this.source, colorData, 0, this.source.Width * this.source.Height);
            // Offsets from Size's top-left are used as texel offsets, row-major by source width:
            // with Size at (36,68), point (40,70) and width 64, the index is 4 + 2*64 = 132.
            // Points outside the region give an index outside the array.
            return colorData[(x - this.size.X) + ((y - this.size.Y) * this.source.Width)];

        }
    }
}
