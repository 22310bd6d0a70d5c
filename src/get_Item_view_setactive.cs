/*
 * On start, shows label for any mode other than Normal and titles the ranking after the current
 * difficulty. NORMAL, HARD and EXPERT are matched exactly; any other value leaves the title as the
 * scene set it.
 */
using UnityEngine;
using UnityEngine.UI;

public class get_Item_view_setactive : MonoBehaviour
{

    public MUSIC_DATA _MUSIC_DATA;
    public GameObject label;
    public Text ranking_title;
    // Start is called before the first frame update
    void Start()
    {
        if (_MUSIC_DATA.now_selet_Mode != "Normal")
        {
            label.SetActive(true);
        }

        switch (_MUSIC_DATA.now_select_difficult)
        {
            case "NORMAL":
                ranking_title.text = "NORMAL - RANKING";
                break;
            case "HARD":
                ranking_title.text = "HARD - RANKING";
                break;
            case "EXPERT":
                ranking_title.text = "EXPERT - RANKING";
                break;
        }
    }
}
