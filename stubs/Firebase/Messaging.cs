// Stand-in for Firebase Cloud Messaging (Firebase.Messaging): the event argument types the game's
// handlers take. No message ever comes. Not the maker's code.
using System;

namespace Firebase.Messaging
{
    public class TokenReceivedEventArgs : EventArgs
    {
    }

    public class MessageReceivedEventArgs : EventArgs
    {
    }
}
