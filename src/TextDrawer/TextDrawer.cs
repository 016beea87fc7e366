using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TextDrawer
{
    public class TextDrawer
    {
        public static char[] NewLine = { '\r', '\n' };

        /// <summary>
        /// Take any string of any length and insert newline characters. This
        /// returns a new string.
        /// </summary>
        public static StringBuilder WrapWord(string original, SpriteFont font, Rectangle bounds)
        {
            // Only bounds.Width is used. When the text measured so far grows wider than that, the
            // last whitespace not yet wrapped becomes "\r\n"; a word with none before it stays whole.
            StringBuilder workingString = new StringBuilder();
            int lastWhiteSpace = -1;
            for(int i = 0; i < original.Length; i++)
            {
                char currentCharacter = original[i];
                if (char.IsWhiteSpace(currentCharacter))
                    lastWhiteSpace = workingString.Length;

                workingString.Append(currentCharacter);

                Vector2 textBounds = font.MeasureString(workingString);

                if (textBounds.X > bounds.Width && lastWhiteSpace >= 0)
                {
                    workingString.Insert(lastWhiteSpace, NewLine);
                    // The whitespace now sits NewLine.Length further on. For example, "ab cd" with
                    // its space at 2 becomes "ab\r\ncd", one character longer.
                    workingString.Remove(lastWhiteSpace + NewLine.Length, 1);
                    lastWhiteSpace = -1;
                }
            }
                    
            return workingString;
        }
    }
}
