/*
 * Links the player's Twitter account by reusing an existing session or starting a login. On
 * success, the session token and secret go to profile_link_Post with account_type "2". A failed
 * login is only logged.
 */
using UnityEngine;
using Fabric.Twitter;

public class Twitter_login : MonoBehaviour {

    public profile_link_Post _profile_link_Post;

    public void OnTwitter(){

		var session = Twitter.Session;
		if(session != null) {
			OnTwitterLoginSuccess(session);
		} else {
			Twitter.LogIn(OnTwitterLoginSuccess, OnTwitterLoginFailure);
		}

    }

    private void OnTwitterLoginSuccess(TwitterSession session)
    {
		_profile_link_Post.access_token = session.authToken.token;
		_profile_link_Post.access_secret = session.authToken.secret;
		_profile_link_Post.account_type = "2";

		_profile_link_Post.post_make();
    }

    private void OnTwitterLoginFailure(ApiError error)
    {
        Debug.Log("ng");
        Debug.Log(error.message);
    }
}
