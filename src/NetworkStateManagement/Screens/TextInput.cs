using System;
using System.Text;
using Microsoft.Xna.Framework;

namespace NetworkStateManagement.Screens
{
    /// <summary>
    /// Collects the characters typed into the game window until the buffer is cleared. Only the
    /// printable characters the game's fonts hold are kept; by default also none that a file
    /// name may not hold, as names typed here become song file names and nicknames.
    /// </summary>
    class TextInput : IDisposable
    {
        /// <summary>
        /// The game's window, set by the ScreenManager: MonoGame finds no window by its handle.
        /// </summary>
        internal static GameWindow Window;

        const string FileNameSymbols = "\\/:*?\"<>|";
        const string NicknameSymbols = "-_[]`^{}";

        readonly StringBuilder buffer = new StringBuilder();
        readonly bool anyCharacter;

        public TextInput(IntPtr windowHandle)
            : this(windowHandle, false)
        {
        }

        /// <param name="anyCharacter">Keeps every printable character, for chat.</param>
        public TextInput(IntPtr windowHandle, bool anyCharacter)
        {
            this.anyCharacter = anyCharacter;
            SpacesAllowed = true;
            Window.TextInput += OnTextInput;
        }

        public bool SpacesAllowed { get; set; }

        /// <summary>
        /// Keeps only letters, digits and the symbols a lobby nickname may hold.
        /// </summary>
        public bool GameSpyChars { get; set; }

        /// <summary>
        /// The characters typed since the last clearBuffer.
        /// </summary>
        public string Buffer
        {
            get { return buffer.ToString(); }
        }

        /// <summary>
        /// Whether backspace was pressed since the last clearBuffer.
        /// </summary>
        public bool BackSpace { get; private set; }

        public void clearBuffer()
        {
            buffer.Clear();
            BackSpace = false;
        }

        void OnTextInput(object sender, TextInputEventArgs e)
        {
            char c = e.Character;
            if (c == '\b')
                BackSpace = true;
            else if (c >= ' ' && c <= '~' && (SpacesAllowed || c != ' ') &&
                     (anyCharacter || FileNameSymbols.IndexOf(c) < 0) &&
                     (!GameSpyChars || char.IsLetterOrDigit(c) || NicknameSymbols.IndexOf(c) >= 0))
                buffer.Append(c);
        }

        public void Dispose()
        {
            Window.TextInput -= OnTextInput;
        }
    }
}
