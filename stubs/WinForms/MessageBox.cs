// Stand-in for the few WinForms members this game calls (MessageBox.Show,
// SystemInformation.DoubleClickTime), which .NET on Linux does not have. A message box is
// written to standard error.
using System;

namespace System.Windows.Forms
{
    public enum MessageBoxButtons { OK }

    public enum MessageBoxIcon { Error }

    public static class MessageBox
    {
        public static void Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            Console.Error.WriteLine(caption + ": " + text);
        }
    }

    public static class SystemInformation
    {
        /// <summary>The usual double-click time, in milliseconds.</summary>
        public static int DoubleClickTime { get { return 500; } }
    }
}
