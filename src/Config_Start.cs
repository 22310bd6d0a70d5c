/*
 * On start, hides the serial code entry when data_version is "0.0.0", then fades out the loading
 * animation.
 */
using UnityEngine;

public class Config_Start : MonoBehaviour {

    public LoadingAnimation _LoadingAnimation;
    public User_DATA _User_DATA;
    public GameObject serial_code;

	void Start () {
        if (_User_DATA.data_version == "0.0.0"){
            serial_code.SetActive(false);
        }
        _LoadingAnimation.FadeOut();
	}
}
