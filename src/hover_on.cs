/*
 * Marks one selected button by enabling its hover icon and turning its label white. Start hides
 * every icon, then picks one from the config: arrays of more than two icons follow the chosen
 * difficulty, and shorter ones follow the chosen mode. Onclick resets all buttons and marks the
 * clicked one.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using Telviza;
using UnityEngine;
using UnityEngine.UI;


public class hover_on : MonoBehaviour
{
    public Image[] hover_icon;

    public Text[] difficult_text;


    public World_Config _Config;

    void Start()
    {
        for (var i = 0; i < hover_icon.Length; i++)
        {
            hover_icon[i].enabled = false;
        }

        if (hover_icon.Length > 2)
        {
            switch (_Config._MUSIC_DATA.now_select_difficult)
            {
                case "NORMAL":
                    hover_icon[0].enabled = true;
                    difficult_text[0].color = new Color(1, 1, 1);
                    break;
                case "HARD":
                    hover_icon[1].enabled = true;
                    difficult_text[1].color = new Color(1, 1, 1);
                    break;
                case "EXPERT":
                    hover_icon[2].enabled = true;
                    difficult_text[2].color = new Color(1, 1, 1);
                    break;
                case "MASTER":
                    // The fourth icon shows for MASTER only in Event mode, and no label color is
                    // changed for it.
                    if (_Config._MUSIC_DATA.now_selet_Mode == "Event")
                    {
                        hover_icon[3].enabled = true;
                    }
                    break;
            }
        }
        else
        {
            switch (_Config._MUSIC_DATA.now_selet_Mode)
            {
                case "Normal":
                    hover_icon[0].enabled = true;
                    break;
                case "Tune":
                    hover_icon[1].enabled = true;
                    break;
                // Event shares the first icon with Normal.
                case "Event":
                    hover_icon[0].enabled = true;
                    break;
            }
        }
    }

    public void Onclick(int button_number)
    {
        // The try blocks let difficult_text be shorter than hover_icon, so a missing label is
        // skipped. Labels reset to blue, except index 3, which resets to white. With four icons
        // and button 1, icon 1 is on and label 1 is white, labels 0 and 2 are blue, and label 3 is
        // white.
        for (var i = 0; i < hover_icon.Length; i++)
        {
            hover_icon[i].enabled = false;
            try
            {
                difficult_text[i].color = new Color(3.0f / 255.0f, 155.0f / 255.0f, 229.0f / 255.0f);
                if(i==3)
                {
                    difficult_text[i].color = new Color(1, 1, 1);
                }
            }
            catch { }

            if (i == button_number)
            {
                hover_icon[i].enabled = true;
                try
                {
                    difficult_text[i].color = new Color(1, 1, 1);
                }
                catch { }
            }
        }


    }

}
