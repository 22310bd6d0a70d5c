/*
 * Drives the animated post-battle result screen. Start fills in the fixed labels, and each step
 * method is run in turn by Battle_Result_Events.NextPhase. Every step ends its own turn by
 * scheduling NextPhase again, either after a fixed delay, at the end of a counting coroutine, or
 * directly. The responce_ fields hold the reward values that later steps animate toward and then
 * write into _User_DATA.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Battle_ResultController : MonoBehaviour {
    //各種データ
    public Score_DATA _Score_DATA;
    public MUSIC_DATA _MUSIC_DATA;
    public User_DATA _User_DATA;
    public Otogami_DATA _Otogami_DATA;
    public PATH_DATA _PATH_DATA;
    //フェーズ管理
    public Battle_Result_Events _Battle_Result_Events;
    //テキスト反映
    public Text Difficult;//難易度
    public Text Title;//曲名
    //SE
    public AudioSource[] _AudioSource;
    public AudioClip[] soundeffects;//効果音
    //Disitionの数を取得するテキスト
    public Text[] Disition;
    public Text[] Enemy_Disition;
    //結果用スライダー
    public Slider _Slider;
    //ラベル
    public GameObject[] Result_labels;
    public GameObject[] item_Result_labels;
    //最大コンボ数を取得するテキスト
    public NumSprite MaxCombo;
    public NumSprite Enemy_MaxCombo;
    //ポップアップ用
    public Popups Get_Item_Menu;
    public Slider User_EXP_Slider;
    public Text User_Rank;
    public Text Next_Rankup_EXP;
    public Text Get_User_EXP;
    public Text money;
    public Text get_money;
    public Text fragment;
    public Text get_fragment;
    public GameObject Otogami_Score;
    public GameObject[] Otogami_Score_parent;
    public Text Otogami_name;
    public Text Otogami_Level;
    public Slider Otogami_EXP_Slider;
    public Text Otogami_EXP;
    public Text Get_Otogami_EXP;
    public GameObject Return_Button;
    public GameObject NextPhaseButton;
    //responce
    public int responce_money;
    public int responce_get_experinece;
    public int responce_experinece;
    public int responce_experinece_next;
    public int responce_life;
    public int responce_rank;
    public int responce_fragment;
    public int responce_Otogami_get_experinece;
    public int responce_Otogami_experinece;
    public int responce_Otogami_experinece_next;
    public int responce_Otogami_level;
    public int responce_Otogami_level_delta;
    public string recipe_number;

// Use this for initialization
    void Start ()
    {
        //難易度に合わせて文字の表示を設定
        switch (_MUSIC_DATA.now_select_difficult)
        {
            // Each known difficulty shows its own name in its own color; any other value leaves
            // the label untouched and only logs.
            case "NORMAL":
                Difficult.text = _MUSIC_DATA.now_select_difficult;
                Difficult.color = new Color(0f,0.78431374f,0.3254902f);
                break;
            case "HARD":
                Difficult.text = _MUSIC_DATA.now_select_difficult; 
                Difficult.color = new Color(0.9490196f, 0.5764706f, 0.07058824f);
                break;
            case "EXPERT":
                Difficult.text = _MUSIC_DATA.now_select_difficult;
                Difficult.color = new Color(1f, 0.2509804f, 0.5058824f);
                break;
            default:
                Debug.Log("missあるで");
                break;
        }
        //曲名を取得
        Title.text = _MUSIC_DATA._Music_Title;
        //スライダー計算
        _Slider.value = _Score_DATA.battle_My_Score / (_Score_DATA.battle_My_Score + _Score_DATA.battle_Enemy_Score);
        //スライダーの判定を取る
        if (_Slider.value > 0.5)
        {
            //win
            Result_labels[0].SetActive(true);
            // Win, draw and lose use indices 0, 1 and 2 of both label arrays, chosen by whether
            // the player's share of the combined score is above, at or below one half.
            item_Result_labels[0].SetActive(true);
        }else if (_Slider.value == 0.5)
        {
            //draw
            Result_labels[1].SetActive(true);
            item_Result_labels[1].SetActive(true);
        }else if (_Slider.value < 0.5)
        {
            //lose
            Result_labels[2].SetActive(true);
            item_Result_labels[2].SetActive(true);
        }
        //スプライトの初期化
        MaxCombo.init(0);
        Enemy_MaxCombo.init(0);
        //ユーザーデータ
        User_Rank.text = "" + _User_DATA.rank;
        // Bars start at the stored experience ratio, for example 30 of 120 gives 0.25, and
        // CountSlider later fills from there.
        User_EXP_Slider.value = (float)_User_DATA.experience / (float)_User_DATA.max_experience;
        Next_Rankup_EXP.text = "";
        Get_User_EXP.text = "";
        money.text = "" + _User_DATA.money;
        get_money.text = "";
        fragment.text = "" + _User_DATA.piece;
        get_fragment.text = "";
        //from_notemusic
        Otogami_name.text = "" + _Otogami_DATA.My_Otogami_Name;
        Otogami_Level.text = "" + _Otogami_DATA.Otogami_Level;
        Otogami_EXP_Slider.value = (float)_Otogami_DATA.experience / (float)_Otogami_DATA.max_experience;
        Otogami_EXP.text = _Otogami_DATA.experience + "/" + _Otogami_DATA.max_experience;
        Get_Otogami_EXP.text = "";
    }
    /// <summary>
    /// Phase 1: shows both max combos at once, then advances after half a second.
    /// </summary>
    public void Combo_countUP()
    {
        MaxCombo.setnumber(_Score_DATA.Max_Combo);
        Enemy_MaxCombo.setnumber(_Score_DATA.Enemy_Max_Combo);
        dilay(0.5f);
    }
    /// <summary>
    /// Phase 0: rolls the player's and the enemy's judgement counts in parallel, but NextPhase
    /// fires after 0.5 s whether or not the rolls have finished, because CountUPDisition never
    /// calls it.
    /// </summary>
    public void Disition_countUP()
    {
        StartCoroutine(CountUPDisition(_Score_DATA.My_Decision_Count, Disition));
        StartCoroutine(CountUPDisition(_Score_DATA.Enemy_Decision_Count, Enemy_Disition));
        dilay(0.5f);
    }
    /// <summary>
    /// Phase 2: opens the item popup and advances after half a second without waiting for it.
    /// </summary>
    public void popUp_getitem()
    {
            Get_Item_Menu.OtherOpen();
            dilay(0.5f);
    }
    /// <summary>
    /// Phase 3: responce_life is passed as the number of times the bar wraps to a new rank, and
    /// CountSlider calls NextPhase when it is done.
    /// </summary>
    public void User_EXP_countUP()
    {
        StartCoroutine(CountSlider(responce_life, User_EXP_Slider, responce_experinece, responce_experinece_next, User_Rank, _User_DATA.rank));
    }
    /// <summary>
    /// Phase 4: copies the response rank and experience into _User_DATA and rolls the money text to
    /// old money plus the reward, computed before money is increased so the shown and stored totals
    /// agree.
    /// </summary>
    public void User_coin_countUP()
    {
        Next_Rankup_EXP.text = responce_experinece + "/" + responce_experinece_next;
        Get_User_EXP.text = "+" + responce_get_experinece;
        _User_DATA.rank = responce_rank;
        _User_DATA.experience = responce_experinece;
        _User_DATA.max_experience = responce_experinece_next;
        StartCoroutine(CountUP(_User_DATA.money + responce_money, money));
        _User_DATA.money += responce_money;
        get_money.text = "+ " + responce_money;
    }
    public void User_fragment_countUP()
    {
        StartCoroutine(CountUP(_User_DATA.piece + responce_fragment, fragment));
        _User_DATA.piece += responce_fragment;
        get_fragment.text = "+ " + responce_fragment;
    }
    /// <summary>
    /// Phase 6: the recipe image is created only when recipe_number matches the enemy's number as
    /// text, and because its sprite loads asynchronously, NextPhase runs at once.
    /// </summary>
    public void instantiate_recipe()
    {
        if(recipe_number == "" + _Otogami_DATA.Enemy_Otogami_Number)
        {
            GameObject instance_image = (GameObject)Instantiate(Otogami_Score, transform.position, Quaternion.identity);
            Image recipe_image = instance_image.GetComponent<Image>();
            // Parenting with worldPositionStays false and then zeroing localPosition centres the
            // copy on the first parent.
            instance_image.transform.SetParent(Otogami_Score_parent[0].transform, false);
            instance_image.transform.localPosition = new Vector3(0, 0, 0);
            AssetBundleCachingLoad.CallLoadSprite(recipe_image, _PATH_DATA.Tex_Otogami_recipe + recipe_number, ""+recipe_number,0,this);
        }   
        _Battle_Result_Events.NextPhase();
    }
    /// <summary>
    /// Phase 7: animates the Otogami level bar over responce_Otogami_level_delta wraps and reveals
    /// the next-phase button.
    /// </summary>
    public void popUp_getitem_EXP_countUP()
    {
        StartCoroutine(CountSlider(responce_Otogami_level_delta, Otogami_EXP_Slider, responce_Otogami_experinece, responce_Otogami_experinece_next, Otogami_Level, _Otogami_DATA.Otogami_Level));
        NextPhaseButton.SetActive(true);
    }
    /// <summary>
    /// Phase 8: a response level of 0 keeps the stored Otogami values on screen; any other value
    /// shows the response level and experience instead.
    /// </summary>
    public void return_button_On()
    {
        if(responce_Otogami_level == 0)
        {
            Otogami_Level.text = "" + _Otogami_DATA.Otogami_Level;
            Otogami_EXP.text = _Otogami_DATA.experience + "/" + _Otogami_DATA.max_experience;
        }
        else
        {
            Otogami_Level.text = "" + responce_Otogami_level;
            Otogami_EXP.text = responce_Otogami_experinece + "/" + responce_Otogami_experinece_next;
        }
        Get_Otogami_EXP.text = "+" + responce_Otogami_get_experinece;
    }
    /// <summary>
    /// Rolls each count place by place, one frame per unit of each digit, each frame showing a
    /// random number with that many digits. For 345 that is 5 frames in 1..8, then 4 frames in
    /// 10..98, then 3 frames in 100..998, and finally 345. A zero count goes straight to its final
    /// text.
    /// </summary>
    IEnumerator CountUPDisition(int[] num, Text[] text_int)
    {
        for (int j = 0; j < num.Length; j++)
        {
            float pow = 1;
            int out_put = 0;
            int remains = num[j];
            while (remains > 0)
            {
                // range is the current digit times its place value: with 340 remaining, 340 % 100
                // = 40, which at steps of 10 gives 4 frames.
                int range = remains % (int)Mathf.Pow(10, pow);
                for (int i = 0; i < range; i += (int)Mathf.Pow(10, pow) / 10)
                {
                    out_put += (int)Mathf.Pow(10, pow) / 10;
                    text_int[j].text = "" + Random.Range((int)Mathf.Pow(10, pow) / 10, (int)Mathf.Pow(10, pow) - 1);
                    // The tick restarts only after the previous one ends, so the sounds never
                    // stack.
                    if (!(_AudioSource[0].isPlaying)) { _AudioSource[0].PlayOneShot(soundeffects[0]); }
                    yield return 0;
                }
                pow++;
                remains -= range;
            }
            text_int[j].text = "" + num[j];
        }
        yield return new WaitForSeconds(0.5f);
    }
    /// <summary>
    /// After 0.5 s the bar gains 0.01 per frame. Each time it reaches 1 it resets to 0, shows the
    /// next level and counts one wrap, and once life wraps are done it fills to next/next_max. For
    /// life 1, a start of 0.7 and next 20 of 100, that is about 30 frames to the wrap and then
    /// about 20 more.
    /// </summary>
    IEnumerator CountSlider(int life, Slider _slider, int next, int next_max, Text level, int level_int)
    {
        yield return new WaitForSeconds(0.5f);
        int count = 0;
        while (count != life)
        {
            _slider.value += 0.01f;
            // The exact comparison works because Slider clamps its value to the upper limit, so
            // repeated steps land on it.
            if (_slider.value == 1)
            {
                _slider.value = 0;
                level_int++;
                level.text = "" + level_int;
                _AudioSource[0].PlayOneShot(soundeffects[1]);
                count++;
            }
            if (!(_AudioSource[1].isPlaying)) { _AudioSource[1].PlayOneShot(soundeffects[2]); }
            yield return 0;
        }
        level.text = "" + level_int;
        while (_slider.value < (float)next / (float)next_max)
        {
            _slider.value += 0.01f;
            if (!(_AudioSource[1].isPlaying)) { _AudioSource[1].PlayOneShot(soundeffects[2]); }
            yield return 0;
        }
        yield return new WaitForSeconds(0.5f);
        _Battle_Result_Events.NextPhase();
    }
    /// <summary>
    /// The same place-by-place roll as CountUPDisition for a single text, except that this one
    /// calls NextPhase half a second after showing the final value.
    /// </summary>
    IEnumerator CountUP(int num, Text text_int)
    {
        float pow = 1;
        int out_put = 0;
        int remains = num;
        while (remains > 0)
        {
            int range = remains % (int)Mathf.Pow(10, pow);
            for (int i = 0; i < range; i += (int)Mathf.Pow(10, pow) / 10)
            {
                out_put += (int)Mathf.Pow(10, pow) / 10;
                text_int.text = "" + Random.Range((int)Mathf.Pow(10, pow) / 10, (int)Mathf.Pow(10, pow)-1);
                if (!(_AudioSource[0].isPlaying)) { _AudioSource[0].PlayOneShot(soundeffects[0]); }
                yield return 0;
            }
            pow++;
            remains -= range;
        }
        text_int.text = "" + num;
        yield return new WaitForSeconds(0.5f);
        _Battle_Result_Events.NextPhase();
    }
    /// <summary>
    /// Used by the steps that do not end in a counting coroutine.
    /// </summary>
    public void dilay(float time)
    {
        StartCoroutine(dilay_col(time));
    }
    IEnumerator dilay_col(float time)
    {
        yield return new WaitForSeconds(time);
        _Battle_Result_Events.NextPhase();
    }
}
