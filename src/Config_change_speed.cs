/*
 * Adjusts a saved timing offset, stored in PlayerPrefs under "timing" with a default of 8, and
 * displays it shifted down by 8 so the default reads 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class Config_change_speed : MonoBehaviour {

    public Text Timing;
    int timing;

    void Start () {
        PlayerPrefs.Save();
        timing = PlayerPrefs.GetInt("timing", 8);

        Timing.text = "" + (timing - 8);
    }

    public void OnTimingChanged(int value){
        // Keeps the stored value between -12 and 28, which displays as -20 to 20.
        if (timing >= 28 && value == 1){
            return;
        }
        if (timing <= -12 && value == -1){
            return;
        }
        
        timing += value;
        Timing.text = "" +(timing - 8);
        PlayerPrefs.SetInt ("timing", timing);
    }
}
