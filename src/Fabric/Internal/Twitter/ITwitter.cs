/*
 * Contract for Twitter log in and log out, reading the current session, and using a session to
 * request an email or compose a card.
 */
using UnityEngine;

namespace Fabric.Internal.Twitter
{

    internal interface ITwitter
    {

        void LogIn();

        void LogOut();

        Fabric.Twitter.TwitterSession Session();

        void RequestEmail(Fabric.Twitter.TwitterSession session);

        void Compose(Fabric.Twitter.TwitterSession session, Fabric.Twitter.Card card, string[] hashtags);
    }
}
