// Skeleton
using System;

namespace NetworkStateManagement.Screens
{
    public class TextInput : IDisposable
    {
        public TextInput(IntPtr windowHandle) : this(windowHandle, false) { }
        public TextInput(IntPtr windowHandle, bool chat) { }
        public string Buffer { get { return ""; } }
        public bool BackSpace { get { return false; } }
        public bool SpacesAllowed { get; set; }
        public bool GameSpyChars { get; set; }
        public void clearBuffer() { }
        public void Dispose() { }
    }
}
