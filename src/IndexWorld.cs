/*
 * Keeps the stage title, the buy button and the per-stage marker and lock icons in step with the
 * page FixedScrollRect shows. init must be called to start two watchers, one on the current page
 * index and one on the purchase state of that page's stage, and both rerun OnValueChanged. init
 * also sets the starting scroll offset, in steps of -2208 per page index, from the saved tutorial
 * flags and the last selected stage.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UniRx;
using UniRx.Triggers;

public class IndexWorld : MonoBehaviour {
    public Text World_title;
    public FixedScrollRect _FixedScrollRect;
    public World_Config _Config;

    public Image[] stage_icons;
    public Image[] crrent_stage_icons;
    public Image[] lock_icons;

    public GameObject Stage_Buy_Button;

    public string stageID;

    /* 　開始時に行う*/
    public void init()
    {

        /* 割り当て時に起動するFixedScrollRect.cs のcrrentWorldで起動する処理 */
        this.ObserveEveryValueChanged(_ => _FixedScrollRect.crrent_world)
            .Subscribe(_ => {
                OnValueChanged();
            });

        /* 料金が払われたときの処理 */
        this.ObserveEveryValueChanged(_ => _Config._MUSIC_DATA.Stage_purchase[_Config._MUSIC_DATA.Music_in_Stage_list[_FixedScrollRect.crrent_world]])
            .Subscribe(_ => {
                OnValueChanged();
            });

        /* _チュートリアル用の処理 */
        string Tutorial_FlagsJSON = Save_Json.FileLoad("tutorial");
        JsonData Tutorial_Flags = JsonMapper.ToObject(Tutorial_FlagsJSON);

        //曲セレ画面が開かれているか
        if (!(bool)Tutorial_Flags["play_song_select"][0])
        {
            _FixedScrollRect.AnchoredPosition = -2208;
            return;
        }

        /* ワールドを 最新のワールドに飛ばす処理 */
        try
        {
            if (_Config._MUSIC_DATA.Music_in_Stage_list.IndexOf(_Config._MUSIC_DATA.now_select_stage_id) != -1)
            {
                // Example: a stage at index 2 gives offset -4416; a stage not in the list, or any
                // exception here, gives -2208.
                _FixedScrollRect.AnchoredPosition = _Config._MUSIC_DATA.Music_in_Stage_list.IndexOf(_Config._MUSIC_DATA.now_select_stage_id) * -2208f;
            }
            else
            {
                _FixedScrollRect.AnchoredPosition = -2208;
            }
        }
        catch
        {
            _FixedScrollRect.AnchoredPosition = -2208;
        }
    }

    /* 値が帰られたときに実行する処理 */
    void OnValueChanged()
    {
        try
        {
            /* ステージ名を表示する */
            stageID = _Config._MUSIC_DATA.Music_in_Stage_list[_FixedScrollRect.crrent_world];
            // A stage ID missing from stage_name throws here, and the empty catch then skips the
            // rest of the update.
            World_title.text = _Config._MUSIC_DATA.stage_name[stageID];

            // The button is hidden for a purchased stage (state 1) or any stage ID of 100 or more:
            // "105" hides it whatever its state, while "3" with state 0 shows it. Because of the
            // ||, int.Parse only runs for unpurchased stages, where a non-numeric ID ends the
            // update in the catch.
            if (_Config._MUSIC_DATA.Stage_purchase[_Config._MUSIC_DATA.Music_in_Stage_list[_FixedScrollRect.crrent_world]] == 1 || int.Parse(_Config._MUSIC_DATA.Music_in_Stage_list[_FixedScrollRect.crrent_world]) >= 100)
            {
                Stage_Buy_Button.SetActive(false);
            }
            else
            {
                Stage_Buy_Button.SetActive(true);
            }

            /* セレクトマーカーの数と同じなので_Cofing.stage_nameは内容無し */
            for (int i = 0; i < stage_icons.Length; i++)
            {
                /* もし選択しているページだったらアイコンだけ置き換える*/
                if(i == _FixedScrollRect.crrent_world){
                    // On the current page, a purchased stage swaps to the current-stage marker; an
                    // unpurchased current page past index 0 keeps the markers an earlier call set.
                    // crrent_stage_icons, lock_icons and Music_in_Stage_list need at least as many
                    // entries as stage_icons, or the catch stops the update part-way.
                    if(_Config._MUSIC_DATA.Stage_purchase[_Config._MUSIC_DATA.Music_in_Stage_list[i]] == 1)
                    {
                        stage_icons[i].enabled = false;
                        crrent_stage_icons[i].enabled = true;
                    }

                    // Index 0 uses the opposite rule and overrides the check above: state 0 shows
                    // the current-stage marker, any other state the normal one.
                    if (i == 0)
                    {
                        if (_Config._MUSIC_DATA.Stage_purchase[_Config._MUSIC_DATA.Music_in_Stage_list[0]] == 0)
                        {
                            stage_icons[i].enabled = false;
                            crrent_stage_icons[i].enabled = true;
                        }
                        else
                        {
                            stage_icons[i].enabled = true;
                            crrent_stage_icons[i].enabled = false;
                        }
                    }
                }
                else
                {
                    // Every page other than the current one shows the normal marker.
                    stage_icons[i].enabled = true;
                    crrent_stage_icons[i].enabled = false;
                }

                /* Stageが_Config.Music_in_Stage_list[0]の場合は鍵を非表示 */
                if (i != 0)
                {
                    // Pages after the first show the lock unless their stage is purchased (state
                    // 1).
                    if (_Config._MUSIC_DATA.Stage_purchase[_Config._MUSIC_DATA.Music_in_Stage_list[i]] == 1)
                    {
                        lock_icons[i].enabled = false;
                    }
                    else
                    {
                        lock_icons[i].enabled = true;
                    }
                }
                else
                {
                    // The first page reverses this: state 0 hides the lock, so with state 1 the
                    // first stage shows a lock while later purchased stages don't.
                    if (_Config._MUSIC_DATA.Stage_purchase[_Config._MUSIC_DATA.Music_in_Stage_list[i]] == 0)
                    {
                        lock_icons[i].enabled = false;
                    }
                    else
                    {
                        lock_icons[i].enabled = true;
                    }
                }
            }
        }
        catch
        {

        }
    }
}
