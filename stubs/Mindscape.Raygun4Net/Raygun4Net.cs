// A plain stand-in for the Raygun crash-reporting service (Mindscape.Raygun4Net), written for building
// and running the program on Linux: it keeps what it is given and sends nothing.
using System;

namespace Mindscape.Raygun4Net
{
    public class RaygunClient
    {
        private static RaygunClient _current;

        public static RaygunClient Current
        {
            get { return _current ?? (_current = new RaygunClient()); }
        }

        public Messages.RaygunIdentifierMessage UserInfo { get; set; }

        // Sends nothing: there is no crash-reporting service here.
        public void SendInBackground(Exception exception)
        {
        }
    }
}

namespace Mindscape.Raygun4Net.Messages
{
    public class RaygunIdentifierMessage
    {
        public RaygunIdentifierMessage(string user)
        {
            Identifier = user;
        }

        public string Identifier { get; set; }

        public bool IsAnonymous { get; set; }

        public string FullName { get; set; }

        public string FirstName { get; set; }

        public string Email { get; set; }
    }
}

namespace Mindscape.Raygun4Net.Xamarin.Mac
{
    // The code imports this namespace; nothing in it is called.
    internal static class Namespace
    {
    }
}
