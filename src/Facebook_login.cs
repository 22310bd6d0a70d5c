/*
 * Logs in to Facebook with public_profile and user_friends read permissions. Unless the login is
 * cancelled, it hands the token to profile_link_Post with account_type "1" and an empty secret to
 * link the profile.
 */
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine;

public class Facebook_login : MonoBehaviour {

    public profile_link_Post _profile_link_Post;

    public void OnFacebook()
    {
        List<string> permissions = new List<string>();
        permissions.Add("public_profile");
        permissions.Add("user_friends");
        FB.LogInWithReadPermissions(permissions, AuthCallBack);
    }
    private void AuthCallBack(ILoginResult result)
    {
        if (result.Cancelled){
            return;
        }
        // A login that is neither cancelled nor logged in is ignored.
        if (FB.IsLoggedIn)
        {
            _profile_link_Post.access_token = AccessToken.CurrentAccessToken.TokenString;
            _profile_link_Post.access_secret = string.Empty;
            _profile_link_Post.account_type = "1";
            _profile_link_Post.post_make();
        }
    }
}
