/*
 * Once the event music's stage name has loaded, fills the event partner icon and the total and
 * next-reward point texts. It also shows one overlay chosen by the first stage's purchase state.
 * The per-frame check stops after the first match, so these values are set once and this component
 * never refreshes them.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class Event_data_set : MonoBehaviour
{
    public World_Config _Config;
    public FixedScrollRect _FixedScrollRect;
    public int music_id;

    public Image event_Otogami;

    public Text point;

    public Text next_reward;
    
    public GameObject[] Status_Mask;

    public GameObject Event;

    public GameObject result_announcement;  //　楽曲後神戦発表用

    // Use this for initialization
    void Start()
    {

        /* Otogami icon の反映 */

        this.UpdateAsObservable()
            .Where(x => _Config._MUSIC_DATA.stage_name.ContainsKey(_Config._MUSIC_DATA.eventMusicID))
            .Take(1)
            .Subscribe(_ =>
            {
                set_parametor();
            });
    }

    void set_parametor(){
        AssetBundleCachingLoad.CallLoadSprite(event_Otogami, _Config._PATH_DATA.Tex_Otogami_Icon + _Config._Otogami_DATA.Event_Otogami_Number, _Config._Otogami_DATA.Event_Otogami_Number + "", 0, this);
        // Example: a total_point of 120 is shown as "120冊".
        point.text = _Config._MUSIC_DATA.total_point + "冊";
        next_reward.text = _Config._MUSIC_DATA.next_reward_point + "冊";

        // State 1 shows result_announcement, 2 shows Status_Mask[0], and 3 shows Status_Mask[1]
        // and hides Event; 0 and any other value change nothing. Status_Mask needs at least two
        // elements.
        switch (_Config._MUSIC_DATA.Stage_purchase[_Config._MUSIC_DATA.Music_in_Stage_list[0]])
        {
            case 0:
                break;
            case 1:
                result_announcement.SetActive(true);
                break;
            case 2:
                Status_Mask[0].SetActive(true);
                break;
            case 3:
                Status_Mask[1].SetActive(true);
                Event.SetActive(false);
                break;
        }
    }
}
