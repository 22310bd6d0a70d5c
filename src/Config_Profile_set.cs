/*
 * On start, shows the user code and name from User_DATA; when lastlogin is not "0", it hides both
 * social-link buttons and shows the logout button instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class Config_Profile_set : MonoBehaviour {

    public User_DATA _User_DATA;
    public Text user_code,name;
    public GameObject Twitter_Button,Facebook_Button,Logout_Button;
	void Start () {
        user_code.text = "ID " + _User_DATA.user_code;
        name.text = _User_DATA.user_name;
        if (_User_DATA.lastlogin != "0"){
           Twitter_Button.SetActive(false);
           Facebook_Button.SetActive(false);
           Logout_Button.SetActive(true);
        }
	}
}
