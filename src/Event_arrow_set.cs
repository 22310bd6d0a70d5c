/*
 * Once the event music's stage name has loaded, checks the first stage in Music_in_Stage_list. If
 * its purchase state is 0, shows Event_arrow and moves it to the front of its siblings; any other
 * state leaves the arrow as it was.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class Event_arrow_set : MonoBehaviour
{
    public World_Config _Config;
    public GameObject Event_arrow;

    // Use this for initialization
    void Start()
    {

        // Take(1) ends the per-frame check after the first match, so set_parametor runs only once.
        this.UpdateAsObservable()
            .Where(x => _Config._MUSIC_DATA.stage_name.ContainsKey(_Config._MUSIC_DATA.eventMusicID))
            .Take(1)
            .Subscribe(_ =>
            {
                set_parametor();
            }
        );
    }

    void set_parametor()
    {
        int first_stage_state = _Config._MUSIC_DATA.Stage_purchase[_Config._MUSIC_DATA.Music_in_Stage_list[0]];

        switch(first_stage_state)
        {
            case 0:
                Event_arrow.SetActive(true);
                Event_arrow.transform.SetAsFirstSibling();
                break;
        }   
        
    }
}
