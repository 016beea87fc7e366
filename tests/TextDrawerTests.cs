/*
 * Tests TextDrawer.WrapWord with a fixed-width font built in memory, so every character measures
 * 10 pixels and the expected line breaks can be worked out by hand. The cases cover wrapping at a
 * space, keeping an over-wide word whole, and leaving text alone when it fits.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Influence.Tests
{
    public class TextDrawerTests
    {
        // A font whose glyphs are all 10 pixels wide, with no texture (MeasureString needs none).
        static SpriteFont MonoFont()
        {
            var bounds = new List<Rectangle>();
            var cropping = new List<Rectangle>();
            var chars = new List<char>();
            var kerning = new List<Vector3>();
            // Covers printable ASCII from space to tilde.
            for (char c = ' '; c <= '~'; c++)
            {
                chars.Add(c);
                bounds.Add(new Rectangle(0, 0, 10, 12));
                cropping.Add(new Rectangle(0, 0, 10, 12));
                // Kerning holds left bearing, width and right bearing, so each glyph advances
                // exactly 10 pixels.
                kerning.Add(new Vector3(0, 10, 0));
            }
            // Line spacing 12, no extra spacing between glyphs, '?' as the default character.
            return new SpriteFont(null, bounds, cropping, chars, 12, 0, kerning, '?');
        }

        [Fact]
        public void WrapsAtTheLastSpaceBeforeTheWidth()
        {
            // "aaa bbb" measures 70 and fits in 75; adding " ccc" makes 110, so the break falls at
            // the last space.
            string wrapped = TextDrawer.TextDrawer.WrapWord("aaa bbb ccc", MonoFont(), new Rectangle(0, 0, 75, 100)).ToString();
            Assert.Equal("aaa bbb\r\nccc", wrapped);
        }

        [Fact]
        public void AWordWiderThanTheBoundsIsKeptWhole()
        {
            Rectangle bounds = new Rectangle(0, 0, 50, 100);
            // A 100-pixel word in a 50-pixel box is never split; in the second case "aa" (20) ends
            // the line and "bbbbbbbb" (80) stands alone.
            Assert.Equal("abcdefghij", TextDrawer.TextDrawer.WrapWord("abcdefghij", MonoFont(), bounds).ToString());
            Assert.Equal("aa\r\nbbbbbbbb", TextDrawer.TextDrawer.WrapWord("aa bbbbbbbb", MonoFont(), bounds).ToString());
        }

        [Fact]
        public void TextThatFitsIsLeftAlone()
        {
            // At 70 pixels in a 500-pixel box, no break is inserted.
            Assert.Equal("aaa bbb", TextDrawer.TextDrawer.WrapWord("aaa bbb", MonoFont(), new Rectangle(0, 0, 500, 100)).ToString());
        }
    }
}
