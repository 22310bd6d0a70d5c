/*
 * Clicking the banner makes the event song the selected stage.
 */
using UnityEngine;

public class event_bunner_click : MonoBehaviour
{
    public MUSIC_DATA _MUSIC_DATA;

    public void Click()
    {
        _MUSIC_DATA.now_select_stage_id = _MUSIC_DATA.eventMusicID;
    }
}
