/*
 * Shows the count of held scores over the user's box limit, e.g. "12 / 10", and turns the text red
 * when the count exceeds the limit.
 */
using UnityEngine;
using UnityEngine.UI;

public class Score_boxlimit : MonoBehaviour {
    public User_DATA _User_DATA;
    public Otogami_Score_DATA _Otogami_Score_DATA;
    public Text box_lim;

    public void boxlimit()
    {
        int need_box = _Otogami_Score_DATA.sort_otogami_id.Count;
        int max_box = _User_DATA.box_limit;
        if (need_box > max_box)
        {
            box_lim.color = new Color(255,0,0);
        }
        box_lim.text = need_box + " / " + max_box;
    }
}
