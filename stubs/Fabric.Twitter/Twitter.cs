// Plain stand-in for Fabric's Twitter kit (Fabric.Twitter), written for this project from the
// scripts' calls. Sign-in services are not rebuilt: logging in opens a session on this machine
// with a token and secret made here, and logging out ends it.
using System;

namespace Fabric.Twitter
{
    public static class Twitter
    {
        public static TwitterSession Session { get; private set; }

        public static void LogIn(Action<TwitterSession> successCallback, Action<ApiError> failureCallback)
        {
            Session = new TwitterSession(new TwitterAuthToken(Guid.NewGuid().ToString("N"), Guid.NewGuid().ToString("N")));
            successCallback(Session);
        }

        public static void LogOut()
        {
            Session = null;
        }
    }

    public class TwitterSession
    {
        internal TwitterSession(TwitterAuthToken authToken) { this.authToken = authToken; }
        public TwitterAuthToken authToken { get; private set; }
    }

    public class TwitterAuthToken
    {
        internal TwitterAuthToken(string token, string secret) { this.token = token; this.secret = secret; }
        public string token { get; private set; }
        public string secret { get; private set; }
    }

    public class ApiError
    {
        public string message { get; private set; }
    }

    /// <summary>Named only by the SDK fragment src/Fabric/Internal/Twitter/ITwitter.cs.</summary>
    public class Card
    {
    }
}
