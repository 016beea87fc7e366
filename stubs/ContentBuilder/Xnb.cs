// Part of the stand-in for MonoGame's content pipeline: writes .xnb files in the layout that
// MonoGame's ContentManager and its Texture2D, SoundEffect and SpriteFont readers take.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.IO;

namespace ContentBuilder
{
    public static class Xnb
    {
        const string Texture2DReader = "Texture2DReader";

        /// <summary>
        /// Writes an uncompressed DesktopGL .xnb: header, the type readers the object uses (of Microsoft.Xna.Framework.Content), the count
        /// of shared resources (written after the object), then the object (reader 1) that
        /// <paramref name="writeObject"/> writes.
        /// </summary>
        public static void Write(string path, string[] readers, Action<BinaryWriter> writeObject, int sharedResources = 0)
        {
            var body = new MemoryStream();
            var w = new BinaryWriter(body);
            w.Write7BitEncodedInt(readers.Length);
            foreach (string reader in readers)
            {
                w.Write("Microsoft.Xna.Framework.Content." + reader);
                w.Write(0);
            }
            w.Write7BitEncodedInt(sharedResources);
            w.Write7BitEncodedInt(1);
            writeObject(w);
            w.Flush();
            using var file = new BinaryWriter(File.Create(path));
            file.Write("XNBd"u8);
            file.Write((byte)5);
            file.Write((byte)0);
            file.Write(10 + (int)body.Length);
            file.Write(body.ToArray());
        }

        /// <summary>A transparent texture of the given size with a one-pixel grey outline.</summary>
        public static void WriteTexture(string path, int width, int height)
        {
            // Only a size is taken, so every texture is a grey outline on transparent pixels,
            // where MonoGame's pipeline imports and processes the source image.
            var pixels = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    if (x == 0 || y == 0 || x == width - 1 || y == height - 1)
                        new byte[] { 128, 128, 128, 255 }.CopyTo(pixels, (y * width + x) * 4);
            Write(path, new[] { Texture2DReader }, w => WriteTextureData(w, width, height, pixels));
        }

        /// <summary>Texture2DReader data: SurfaceFormat.Color, one mip level of RGBA pixels.</summary>
        static void WriteTextureData(BinaryWriter w, int width, int height, byte[] rgba)
        {
            w.Write(0);
            w.Write(width);
            w.Write(height);
            w.Write(1);
            w.Write(rgba.Length);
            w.Write(rgba);
        }

        /// <summary>A silent 16-bit mono PCM sound of 50 ms.</summary>
        public static void WriteSound(string path)
        {
            // No source audio is read and every sound is the same silence, where the pipeline
            // encodes the asset's own audio.
            const int rate = 22050, samples = rate / 20;
            Write(path, new[] { "SoundEffectReader" }, w =>
            {
                w.Write(18);
                w.Write((short)1);
                w.Write((short)1);
                w.Write(rate);
                w.Write(rate * 2);
                w.Write((short)2);
                w.Write((short)16);
                w.Write((short)0);
                w.Write(samples * 2);
                w.Write(new byte[samples * 2]);
                w.Write(0);
                w.Write(samples);
                w.Write(samples * 1000 / rate);
            });
        }

        /// <summary>
        /// A SpriteFont of printable ASCII drawn from DejaVu Sans (as fontconfig finds it) at
        /// <paramref name="size"/> pixels: one cell a glyph (a line high and room for descenders),
        /// white premultiplied by coverage.
        /// </summary>
        public static void WriteFont(string path, int size, int spacing)
        {
            // The face is fixed to DejaVu Sans, where the pipeline renders the font named in the
            // .spritefont description.
            using var font = new Font("DejaVu Sans", size, GraphicsUnit.Pixel);
            if (font.Name != "DejaVu Sans")
                throw new InvalidOperationException("DejaVu Sans is missing (Debian package fonts-dejavu-core)");
            using var format = (StringFormat)StringFormat.GenericTypographic.Clone();
            format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            using var one = new Bitmap(1, 1);
            using var measure = Graphics.FromImage(one);
            int lineSpacing = (int)Math.Ceiling(font.GetHeight(measure));
            int cellHeight = lineSpacing + size / 8 + 2;

            const int textureWidth = 512;
            var cells = new List<Rectangle>();
            var advances = new List<int>();
            int x = 0, y = 0;
            for (char c = ' '; c <= '~'; c++)
            {
                int advance = (int)Math.Ceiling(measure.MeasureString(c.ToString(), font, PointF.Empty, format).Width);
                if (x + advance + 2 > textureWidth)
                {
                    x = 0;
                    y += cellHeight + 1;
                }
                cells.Add(new Rectangle(x, y, advance + 2, cellHeight));
                advances.Add(advance);
                x += advance + 3;
            }
            int textureHeight = y + cellHeight;

            using var bitmap = new Bitmap(textureWidth, textureHeight);
            using (var g = Graphics.FromImage(bitmap))
            {
                g.TextRenderingHint = TextRenderingHint.AntiAlias;
                g.Clear(Color.Transparent);
                for (int i = 0; i < cells.Count; i++)
                {
                    g.SetClip(cells[i]);
                    g.DrawString(((char)(' ' + i)).ToString(), font, Brushes.White, cells[i].X + 1, cells[i].Y, format);
                }
            }
            var pixels = new byte[textureWidth * textureHeight * 4];
            for (int py = 0; py < textureHeight; py++)
                for (int px = 0; px < textureWidth; px++)
                    pixels.AsSpan((py * textureWidth + px) * 4, 4).Fill(bitmap.GetPixel(px, py).A);

            Write(path, new[]
            {
                "SpriteFontReader",
                Texture2DReader,
                "ListReader`1[[Microsoft.Xna.Framework.Rectangle, MonoGame.Framework]]",
                "RectangleReader",
                "ListReader`1[[System.Char]]",
                "CharReader",
                "ListReader`1[[Microsoft.Xna.Framework.Vector3, MonoGame.Framework]]",
                "Vector3Reader",
            }, w =>
            {
                w.Write7BitEncodedInt(2);
                WriteTextureData(w, textureWidth, textureHeight, pixels);
                w.Write7BitEncodedInt(3);
                w.Write(cells.Count);
                foreach (Rectangle cell in cells)
                {
                    w.Write(cell.X);
                    w.Write(cell.Y);
                    w.Write(cell.Width);
                    w.Write(cell.Height);
                }
                w.Write7BitEncodedInt(3);
                w.Write(cells.Count);
                foreach (Rectangle cell in cells)
                {
                    w.Write(-1);
                    w.Write(0);
                    w.Write(cell.Width);
                    w.Write(cell.Height);
                }
                w.Write7BitEncodedInt(5);
                w.Write(cells.Count);
                for (int i = 0; i < cells.Count; i++)
                    w.Write((char)(' ' + i));
                w.Write(lineSpacing);
                w.Write((float)spacing);
                w.Write7BitEncodedInt(7);
                w.Write(cells.Count);
                foreach (int advance in advances)
                {
                    // Kerning is zero bearing on both sides with the rounded-up advance, where the
                    // pipeline takes each glyph's bearings from the font.
                    w.Write(0f);
                    w.Write((float)advance);
                    w.Write(0f);
                }
                // A default character of '?' is always written, where the pipeline sets one only
                // when the description names it.
                w.Write(true);
                w.Write('?');
            });
        }
    }
}
