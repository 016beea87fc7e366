/*
 * Event payload carrying one chat message string, fixed once at construction.
 */
using System;

namespace NetworkStateManagement.GSNet
{
    class ChatEventArgs : EventArgs
    {
        public string Message { get; private set; }

        public ChatEventArgs(string message)
        {
            // Stored as given, including null or empty strings.
            Message = message;
        }
    }
}
