/*
 * Lets the player step BGM and SE levels between 0 and 20, saves each level to PlayerPrefs and
 * applies the level divided by 20 as volume on the matching AudioSources. Both levels start from
 * their saved values and default to 5.
 */
using UnityEngine;
using UnityEngine.UI;

public class Config_Sound_Change : MonoBehaviour {

    int BGM;
    int SE;

    public Text BGM_text, SE_text;
    AudioSource GameBGM;
    public AudioSource taiming;
    public AudioSource Button_Click_SE;
    // Use this for initialization
    void Start()
    {
        PlayerPrefs.Save();

        SE = PlayerPrefs.GetInt("SE", 5);
        BGM = PlayerPrefs.GetInt("BGM", 5);

        BGM_text.text = "" + BGM;
        SE_text.text = "" + SE;

        try
        {
            GameBGM = GameObject.Find("GameBGM").GetComponent<AudioSource>();
        }
        catch
        {
            //なんもせえへん
        }
    }

    public void OnBGMChanged(int value){

        // These two guards keep the level within 0 to 20, so a step of +1 at 20 or -1 at 0 is
        // ignored; level 20 gives volume 20 / 20f = 1.0.
        if (BGM >= 20 && value == 1){
            return;
        }
        if (BGM <= 0 && value == -1){
            return;
        }
        BGM += value;
        BGM_text.text = "" + BGM;
		PlayerPrefs.SetInt ("BGM", BGM);

        // GameBGM stays null if it was not found in Start; the value is saved all the same.
        if (GameBGM != null) GameBGM.volume = PlayerPrefs.GetInt("BGM", 5) / 20f;
        // taiming always follows the BGM level; for example, level 5 gives 5 / 20f = 0.25.
        taiming.volume = PlayerPrefs.GetInt("BGM", 5) / 20f;
	}

	public void OnSEChanged(int value){

        // The SE level uses the same 0 to 20 clamp as BGM.
        if (SE >= 20 && value == 1){
            return;
        }
        if (SE <= 0 && value == -1){
            return;
        }
        SE += value;
        SE_text.text = "" + SE;
		PlayerPrefs.SetInt ("SE", SE);

        Button_Click_SE.volume = PlayerPrefs.GetInt("SE", 5) / 20f;
    }
}
