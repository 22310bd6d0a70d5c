/*
 * Runs one play session of the music screen. Awake sets 60 fps, may mirror the layout, feeds the
 * chart text to the note manager, fills the title, difficulty and character icons, then fades in.
 * Start enters StartUp, which forwards to Play; that phase waits, shows the first label and starts
 * the music. The music manager later calls SetPhase("GameOver"), which shows a result label and
 * loads a result scene. SetPhase("POSE") and restart pause and resume through Time.timeScale, the
 * shared audio source and the music manager's playing flag, all reached through Game_Config.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;
using System.Text;
using UniRx;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    public Game_Config _Config;
    public Text title, difficult;
    public GameObject Noemal;
    public ChangeScenes _ChangeScenes;
    public LoadingAnimation _LoadingAnimation;
    public GameObject Pose;
    public Button button;
    public GameObject[] game_label;
    public GameObject Charactor, Score;
    public Slider Music_progress;
    public GameObject Character_BG;
    /// <summary>
    /// Set to "Play" in ShowReady once the music has been started.
    /// </summary>
    private string currentPhase = "StartUp";
    void Awake()
    {
        // Runs before Start, so the chart is parsed and the screen is filled before the phase
        // chain starts the lead-in.
        Application.targetFrameRate = 60;

        reverce();
        get_Music_resouce();
        Modesellect();
        set_Icons();
        _LoadingAnimation.FadeOut();
    }

    /// <summary>
    /// Acts only in Event mode, and then with even odds: Random.Range with int bounds excludes 2,
    /// so it returns 0 or 1. The flag is stored in _Config.reverce for other components. The
    /// character, score and background are moved to fixed positions, and the progress slider is
    /// flipped.
    /// </summary>
    void reverce()
    {
        if (_Config._MUSIC_DATA.now_selet_Mode == "Event" && UnityEngine.Random.Range(0, 2) == 1)
        {
            _Config.reverce = true;
            Debug.Log("反転");
            Charactor.transform.localPosition = new Vector3(830, 260, 0);
            Score.transform.localPosition = new Vector3(-800, 240, 0);
            Character_BG.transform.localPosition = new Vector3(-740, 260, 0);
            Music_progress.direction = Slider.Direction.RightToLeft;

        }
    }

    /// <summary>
    /// Waits 0.3 s of scaled time, so while Time.timeScale is 0 the popup stays visible until play
    /// resumes.
    /// </summary>
    IEnumerator waittime(GameObject popup)
    {
        yield return new WaitForSeconds(0.3f);
        popup.SetActive(false);
    }

    public void waitPopup(GameObject popup)
    {
        StartCoroutine(waittime(popup));
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Reacts only when the app goes to the background during live play. A timeScale of 1 means
        // the game is not already paused, and an audio time above 0 means the music has started.
        // It shows the pause panel and invokes the button's click listeners, then SetPhase("POSE")
        // freezes audio and time.
        if (pauseStatus && Time.timeScale == 1f && _Config._AudioSource.time > 0)
        {
            Pose.SetActive(true);
            button.onClick.Invoke();
            SetPhase("POSE");
            // OSがスリープ時に呼び出す処理
        }
        else
        {
            // Reached on resume and on any pause that fails the check above; nothing is resumed
            // here, restart does that.
            Debug.Log("applicationDidBecomeActive or onResume");
        }
    }

    void set_Icons()
    {
        // All frame sprites under the path are loaded once and searched by name; Array.Find gives
        // null when no sprite matches, leaving that Image without a sprite.
        var frames = Resources.LoadAll<Sprite>(_Config._PATH_DATA.Tex_Frame_Rearity);
        // Each load passes the character number as both the path suffix and the key;
        // Tex_Otogami_Thum paths feed the small icons, Tex_Otogami_Icon paths the image and
        // cut-in.
        AssetBundleCachingLoad.CallLoadSprite(_Config.My_Icon, _Config._PATH_DATA.Tex_Otogami_Thum + _Config._Otogami_DATA.My_Otogami_Number, "" + _Config._Otogami_DATA.My_Otogami_Number, 0, this);

        _Config.My_Icon_Frame.sprite = Array.Find(frames, sprite => sprite.name.Equals(_Config._Otogami_DATA.My_Icon_Frame_name));
        AssetBundleCachingLoad.CallLoadSprite(_Config.My_Image, _Config._PATH_DATA.Tex_Otogami_Icon + _Config._Otogami_DATA.My_Otogami_Number, "" + _Config._Otogami_DATA.My_Otogami_Number, 0, this);
        _Config.My_Otogami_Name.text = _Config._User_DATA.user_name;

        if (_Config._MUSIC_DATA.now_selet_Mode == "Battle")
        {
            AssetBundleCachingLoad.CallLoadSprite(_Config.My_CutIn, _Config._PATH_DATA.Tex_Otogami_Icon + _Config._Otogami_DATA.My_Otogami_Number, "" + _Config._Otogami_DATA.My_Otogami_Number, 0, this);
        
            AssetBundleCachingLoad.CallLoadSprite(_Config.Enemy_Icon, _Config._PATH_DATA.Tex_Otogami_Thum + _Config._Otogami_DATA.Enemy_Otogami_Number, "" + _Config._Otogami_DATA.Enemy_Otogami_Number, 0, this);

            // Picks the enemy frame by difficulty; MASTER or any other value leaves
            // Enemy_Icon_Frame as it was.
            switch (_Config._MUSIC_DATA.now_select_difficult)
            {
                case "NORMAL":
                    _Config.Enemy_Icon_Frame.sprite = Array.Find(frames, sprite => sprite.name.Equals("sprite_frame_0"));
                    break;
                case "HARD":
                    _Config.Enemy_Icon_Frame.sprite = Array.Find(frames, sprite => sprite.name.Equals("sprite_frame_1"));
                    break;
                case "EXPERT":
                    _Config.Enemy_Icon_Frame.sprite = Array.Find(frames, sprite => sprite.name.Equals("sprite_frame_2"));
                    break;
            }
            AssetBundleCachingLoad.CallLoadSprite(_Config.Enemy_Image, _Config._PATH_DATA.Tex_Otogami_Icon + _Config._Otogami_DATA.Enemy_Otogami_Number, "" + _Config._Otogami_DATA.Enemy_Otogami_Number, 0, this);

            _Config.Enemy_Otogami_Name.text = _Config._Otogami_DATA.Enemy_Otogami_Name;
            AssetBundleCachingLoad.CallLoadSprite(_Config.Enemy_CutIn, _Config._PATH_DATA.Tex_Otogami_Icon + _Config._Otogami_DATA.Enemy_Otogami_Number, "" + _Config._Otogami_DATA.Enemy_Otogami_Number, 0, this);
           
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        SetPhase("StartUp");
    }

    void Modesellect()
    {

        title.text = _Config._MUSIC_DATA._Music_Title;

        // Event mode turns the title white; other modes keep the colour already set on the Text.
        if (_Config._MUSIC_DATA.now_selet_Mode == "Event")
        {
            title.color = new Color(1f, 1f, 1f);
        }
        // Each known difficulty writes its own name to the label with a colour. EXPERT and MASTER
        // share one colour, and an unknown value only logs.
        switch (_Config._MUSIC_DATA.now_select_difficult)
        {
            case "NORMAL":
                difficult.text = _Config._MUSIC_DATA.now_select_difficult;
                difficult.color = new Color(0.0f / 255f, 200.0f / 255f, 83.0f / 255f);
                break;
            case "HARD":
                difficult.text = _Config._MUSIC_DATA.now_select_difficult;
                difficult.color = new Color(242.0f / 255f, 147.0f / 255f, 18.0f / 255f);
                break;
            case "EXPERT":
                difficult.text = _Config._MUSIC_DATA.now_select_difficult;
                difficult.color = new Color(255.0f / 255f, 64.0f / 255f, 129.0f / 255f);
                break;
            case "MASTER":
                difficult.text = _Config._MUSIC_DATA.now_select_difficult;
                difficult.color = new Color(255.0f / 255f, 64.0f / 255f, 129.0f / 255f);
                break;
            default:
                Debug.Log("missあるで");
                break;
        }
    }

    public void ReturnToSelect()
    {
        _ChangeScenes.ChangeScene("World");
    }
    /// <summary>
    /// Gives a 3.5 s lead-in of scaled time: 1 s before the first label shows, then 2.5 s more
    /// before the music starts.
    /// </summary>
    IEnumerator ShowReady()
    {
        yield return new WaitForSeconds(1f);
        game_label[0].SetActive(true);
        yield return new WaitForSeconds(2.5f);
        //ここから曲
        _Config._MusicManager.PlayMusicFromStart();
        currentPhase = "Play";
		yield break;
    }

    //ポーズ状態を戻す
    IEnumerator Restart()
    {
        // Reverses each step of SetPhase("POSE"): time scale, audio and the playing flag. The
        // single yield only makes this usable with StartCoroutine.
        Time.timeScale = 1f;
        _Config._AudioSource.UnPause();
        _Config._MusicManager.music_is_playing = true;
        yield return null;
    }

    public void restart()
    {
        StartCoroutine(Restart());
    }

    void get_Music_resouce()
    {
        // Needs a TextAsset at now_select_source_path. Its bytes are decoded as UTF-8 and wrapped
        // in a reader, and readCSV_flag is set only after ReadCSV returns.
        TextReader chart = new StringReader(Encoding.UTF8.GetString((Resources.Load(_Config._MUSIC_DATA.now_select_source_path) as TextAsset).bytes));


        _Config._NoteManager.ReadCSV(chart);
        _Config._NoteManager.readCSV_flag = true;
    }


    /// <summary>
    /// StartUp forwards straight to Play, while NowLoding and any unknown name do nothing. GameOver
    /// clears the playing flag but leaves the audio source alone. POSE also pauses the audio and
    /// sets Time.timeScale to 0.
    /// </summary>
    public void SetPhase(string nextPhase)
    {
        switch (nextPhase)
        {
            case "NowLoding":
                break;

            case "StartUp":
                SetPhase("Play");
                break;

            case "Play":
                StartCoroutine(ShowReady());
                break;

            case "POSE":

                _Config._AudioSource.Pause();
                _Config._MusicManager.music_is_playing = false;
                Time.timeScale = 0f;
                break;
            case "GameOver":
                _Config._MusicManager.music_is_playing = false;
                StartCoroutine(gameover());
                break;
        }
    }
    /// <summary>
    /// Shows game_label[1] when the scoring manager's full-combo flag is set, otherwise
    /// game_label[2]. After 2 s of scaled time, Battle mode goes to Battle_Result and every other
    /// mode to Result.
    /// </summary>
    IEnumerator gameover()
    {
        //クリア、FC処理
        if (_Config._ScoringManager.fullcombflag == true)
        {
            game_label[1].SetActive(true);
        }
        else
        {
            game_label[2].SetActive(true);
        }
        yield return new WaitForSeconds(2f);
        if (_Config._MUSIC_DATA.now_selet_Mode != "Battle")
            _ChangeScenes.ChangeScene("Result");
        else
            _ChangeScenes.ChangeScene("Battle_Result");
    }
}
