/*
 * Signs the player out by clearing the user id, last login and common key on the shared User_DATA,
 * deleting the local save file, and ending any Twitter or Facebook session.
 */
using UnityEngine;
using Fabric.Twitter;

public class Config_LogOut : MonoBehaviour {

    public User_DATA _User_DATA;

	public void Onclick () {
        _User_DATA.user_id = string.Empty;
        _User_DATA.lastlogin = string.Empty;
        _User_DATA.user_common_key = string.Empty;

        System.IO.File.Delete(Application.persistentDataPath + "/Database/savedata.json");
        if (Twitter.Session != null){
            Twitter.LogOut();
        }

        if(Facebook.Unity.FB.IsLoggedIn)
        {
            Facebook.Unity.FB.LogOut();
        }
    }
}
