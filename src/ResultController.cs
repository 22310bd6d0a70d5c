/*
 * Runs the song results screen as a chain of timed steps. Start works out the rank from the score
 * and judgement counts, and fills the labels with the player's and companion's stored values. Each
 * public step then starts a count-up coroutine or a delay that ends by calling
 * _Result_Events.NextPhase, which stops every coroutine here and calls the next step.
 * now_coroutine keeps the last started animation. The responce_* fields carry reward values that
 * later steps show and write into _User_DATA, and event mode swaps the score panel for an event
 * panel and adds item rewards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sound;
using PostAPI;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using UnityEngine.Networking;
using Facebook.Unity;
using Story;

public class ResultController : MonoBehaviour {

    public Score_DATA _Score_DATA;

    public MUSIC_DATA _MUSIC_DATA;

    public User_DATA _User_DATA;

    public Otogami_DATA _Otogami_DATA;

    public PATH_DATA _PATH_DATA;

    public Result_Events _Result_Events;

    public Popups Get_Item_Menu;

    public Text Difficult;

    public Text Title;

    public Text Score;

    public Text HIScore;

    public Text[] Disition;

    public NumSprite MaxCombo;

    public GameObject[] Review;

    public GameObject FULL_combo;

    public GameObject PERF_FULL_combo;

    public GameObject New_Best;

    public GameObject NextPhaseButton;

    public Slider User_EXP_Slider;

    public Text User_Rank;

    public Text Next_Rankup_EXP;

    public Text Get_User_EXP;

    public Text money;

    public Text get_money;

    public Text fragment;

    public Text get_fragment;

    public GameObject Otogami_Score;

    public GameObject Event_Item;

    public GameObject[] Otogami_Score_parent;

    public Text Otogami_name;

    public Text Otogami_Level;

    public Slider Otogami_EXP_Slider;

    public Text Otogami_EXP;

    public Text Get_Otogami_EXP;

    public GameObject MAP_Button;

    public GameObject Return_Button;

    /// <summary>
    /// Index into Review, from 0 for no judgement but Perfect to 4 for a score under 800000 without
    /// a full combo.
    /// </summary>
    int Rank;

    /// <summary>
    /// Total notes, summed from the judgement counts in Start; a full combo means Max_Combo equals
    /// it.
    /// </summary>
    int Note_Num;

    /// <summary>
    /// Most recently started count-up coroutine; stop_coroutine stops all coroutines on this
    /// component, not only this one.
    /// </summary>
    public IEnumerator now_coroutine;

    /// <summary>
    /// Index 0 plays the count tick and the level-up sound, index 1 the slider fill sound.
    /// </summary>
    public AudioSource[] _AudioSource;

    /// <summary>
    /// Index 0 is the count tick, 1 the level-up sound, 2 the slider fill sound.
    /// </summary>
    public AudioClip[] soundeffects;

    public int responce_money;

    public int responce_get_experinece;

    public int responce_experinece;

    public int responce_experinece_next;

    /// <summary>
    /// Number of user level-ups that CountSlider animates before filling to the new experience.
    /// </summary>
    public int responce_life;

    public int responce_rank;

    public int responce_fragment;

    public int responce_Otogami_get_experinece;

    public int responce_Otogami_experinece;

    public int responce_Otogami_experinece_next;

    /// <summary>
    /// Zero makes return_button_On show the stored companion level and experience instead of these
    /// reward values.
    /// </summary>
    public int responce_Otogami_level;

    /// <summary>
    /// Number of companion level-ups that CountSlider animates.
    /// </summary>
    public int responce_Otogami_level_delta;

    /// <summary>
    /// An empty value means no recipe icon is placed in the first result slot.
    /// </summary>
    public string recipe_number;

    public bool otogami_get;

    public GameObject Otogami_Bounus_balloon;

    public NumSprite Otogami_Bounus_text;

    public GameObject Score_Panel;

    public GameObject Combo_Panel;

    public GameObject Event_Panel;

    public Text Event_Score;

    public Text TOScore;

    /// <summary>
    /// Each entry is parsed as an index into item_sprites, except "4", which becomes one icon per
    /// entry in recipes.
    /// </summary>
    public List<string> items = new List<string>();

    public List<string> recipes = new List<string>();

    public Popups _Store;

    public GameObject reward_parent;

    /// <summary>
    /// When true, return_button_On also opens _Store.
    /// </summary>
    public bool reward_get;

    public Sprite[] item_sprites;

    /// <summary>
    /// Companion level captured in Start and used as the starting count for the companion level-up
    /// animation.
    /// </summary>
    int level;

    /// <summary>
    /// Fills the screen before any step runs. The difficulty label is recoloured for NORMAL, HARD
    /// and EXPERT; any other value only logs and leaves the label's text and colour as they were.
    /// </summary>
    void Start()
    {
        switch (_MUSIC_DATA.now_select_difficult)
        {
            case "NORMAL":
                Difficult.text = _MUSIC_DATA.now_select_difficult;
                Difficult.color = new Color(0.0f, 200f / 255, 83f / 255);
                break;

            case "HARD":
                Difficult.text = _MUSIC_DATA.now_select_difficult;
                Difficult.color = new Color(242f / 255, 147f / 255, 18f / 255);
                break;

            case "EXPERT":
                Difficult.text = _MUSIC_DATA.now_select_difficult;
                Difficult.color = new Color(255f / 255, 64f / 255, 129f / 255);
                break;

            default:
                Debug.Log ("missあるで");
                break;

       }

        Title.text = _MUSIC_DATA._Music_Title;

        // Sums the first Disition.Length counts, so My_Decision_Count needs at least that many
        // entries; CountUPDisition indexes Disition by the count array's length, so the two
        // lengths must match.
        for (int i = 0; i < Disition.Length; i++)
        {
            Note_Num += _Score_DATA.My_Decision_Count[i];
        }

        // Later checks override earlier ones. 800000 gives 3, 900000 gives 2, and a full combo
        // gives 1 at any score, so 850000 with a full combo is rank 1 and 950000 without one is
        // rank 2.
        Rank = 4;
        if(_Score_DATA.My_Score >= 800000)
        {
            Rank = 3;
        }
        if (_Score_DATA.My_Score >= 900000)
        {
            Rank = 2;
        }
        if(_Score_DATA.Max_Combo == Note_Num)
        {
            Rank = 1;
        }
        // Rank 0 needs every judgement except Perfect to be zero, so it overrides the full combo
        // rank.
        if(_Score_DATA.My_Decision_Count[(int)Decision.Great] == 0
            && _Score_DATA.My_Decision_Count[(int)Decision.Miss] == 0
            && _Score_DATA.My_Decision_Count[(int)Decision.Bad] == 0
            && _Score_DATA.My_Decision_Count[(int)Decision.Good] == 0)
        {
            Rank = 0;
        }

        MaxCombo.init(0);
        Otogami_Bounus_text.init(0);

        // Labels start from stored values; the reward labels stay blank until their steps fill
        // them.
        User_Rank.text = "" + _User_DATA.rank;
        // The float cast keeps the ratio fractional, e.g. 30 of 100 gives 0.3 rather than the
        // integer 0.
        User_EXP_Slider.value = (float)_User_DATA.experience / _User_DATA.max_experience;
        Next_Rankup_EXP.text = "";
        Get_User_EXP.text = "";
        money.text = "" + _User_DATA.money;
        get_money.text = "";
        fragment.text = "" + _User_DATA.piece;
        get_fragment.text = "";
        Otogami_name.text = "" + _Otogami_DATA.My_Otogami_Name;
        Otogami_Level.text = "" + _Otogami_DATA.Otogami_Level;
        level = _Otogami_DATA.Otogami_Level;
        Otogami_EXP_Slider.value = (float)_Otogami_DATA.experience / _Otogami_DATA.max_experience;
        Otogami_EXP.text = _Otogami_DATA.experience + "/" + _Otogami_DATA.max_experience;
        Get_Otogami_EXP.text = "";

        // Event mode hides the score and combo panels; Score_countUP and instantiate_recipe test
        // the same mode string.
        if (_MUSIC_DATA.now_selet_Mode == "Event")
        {
            Score_Panel.SetActive(false);
            Combo_Panel.SetActive(false);
            Event_Panel.SetActive(true);
        }

    }

    /// <summary>
    /// Step 0 zeroes every judgement label, then counts each one up in turn; the coroutine calls
    /// NextPhase once all are done.
    /// </summary>
    public void Disition_countUP()
    {
        for (int i = 0; i < Disition.Length; i++)
        {
            Disition[i].text = "" + 0;
        }

        now_coroutine = CountUPDisition(_Score_DATA.My_Decision_Count, Disition);
        StartCoroutine(now_coroutine);

    }

    /// <summary>
    /// Step 1 shows the max combo at once and moves on after half a second.
    /// </summary>
    public void Combo_countUP()
    {
        MaxCombo.setnumber(_Score_DATA.Max_Combo);
        dilay(0.5f);
    }

    /// <summary>
    /// Step 2 counts the score up from 0. Outside event mode, New_Best appears when the score
    /// equals or beats the stored high score, so a tie counts as a best. In event mode the total
    /// with the companion bonus is shown at once, e.g. 700000 plus 50000 gives 750000, while
    /// Event_Score counts up.
    /// </summary>
    public void Score_countUP()
    {
        if(_MUSIC_DATA.now_selet_Mode != "Event")
        {
            Score.text = "" + 0;
            now_coroutine = CountUP(_Score_DATA.My_Score, Score);
            StartCoroutine(now_coroutine);
            HIScore.text = "" + _MUSIC_DATA.Hight_score;
            if (_MUSIC_DATA.Hight_score <= _Score_DATA.My_Score)
            {
                New_Best.SetActive(true);
            }
        }
        else
        {
            Event_Score.text = "0";
            now_coroutine = CountUP(_Score_DATA.My_Score, Event_Score);
            StartCoroutine(now_coroutine);
            
            Otogami_Bounus_balloon.SetActive(true);
            Otogami_Bounus_text.setnumber(_Score_DATA.My_Otogami_Bounus);

            TOScore.text = "" + (_Score_DATA.My_Score + _Score_DATA.My_Otogami_Bounus);
        }
    }


    /// <summary>
    /// Step 3 shows the rank badge, so Review needs five entries for ranks 0 to 4. Exactly 1000000
    /// shows the perfect badge; otherwise a full combo shows the full combo badge, never both.
    /// Moves on after two seconds.
    /// </summary>
    public void set_rank()
    {
        Review[Rank].SetActive(true);
        if(_Score_DATA.My_Score == 1000000)
        {
            PERF_FULL_combo.SetActive(true);
        }else if(Note_Num == _Score_DATA.Max_Combo)
        {
            FULL_combo.SetActive(true);
        }
        dilay (2.0f);
    }

    /// <summary>
    /// Step 4 opens the item popup and moves on after half a second.
    /// </summary>
    public void popUp_getitem()
    {
        Get_Item_Menu.OtherOpen();
        dilay(0.5f);

    }

    /// <summary>
    /// Step 5 animates the user level starting from _User_DATA.rank, which step 6 overwrites with
    /// responce_rank, so this step must run first.
    /// </summary>
    public void User_EXP_countUP()
    {
        now_coroutine = CountSlider(responce_life, User_EXP_Slider, responce_experinece, responce_experinece_next, User_Rank, _User_DATA.rank);
        StartCoroutine(now_coroutine);
    }

    /// <summary>
    /// Step 6 stores the new rank and experience, then counts money up to the old amount plus the
    /// reward before adding the reward. For example, 1200 and 300 count up to 1500, and 1500 is
    /// stored.
    /// </summary>
    public void User_coin_countUP()
    {
        Next_Rankup_EXP.text = responce_experinece + "/" + responce_experinece_next;
        Get_User_EXP.text = "+" + responce_get_experinece;
        _User_DATA.rank = responce_rank;
        _User_DATA.experience = responce_experinece;
        _User_DATA.max_experience = responce_experinece_next;
        now_coroutine = CountUP(_User_DATA.money + responce_money, money);
        StartCoroutine(now_coroutine);
        _User_DATA.money += responce_money;
        get_money.text = "+ " + responce_money;

    }

    /// <summary>
    /// Step 7 follows the money step's pattern for fragments: the display counts to the new total,
    /// then the total is stored.
    /// </summary>
    public void User_fragment_countUP()
    {
        now_coroutine = CountUP(_User_DATA.piece + responce_fragment, fragment);
        StartCoroutine(now_coroutine);
        _User_DATA.piece += responce_fragment;
        get_fragment.text = "+ " + responce_fragment;

    }

    /// <summary>
    /// Step 8 places the result icons and calls NextPhase straight away, with no delay or
    /// animation.
    /// </summary>
    public void instantiate_recipe()
    {
        if(recipe_number != string.Empty)
        {
            GameObject recipe = (GameObject)Instantiate(Otogami_Score, transform.position, Quaternion.identity);
            Image recipe_image = recipe.GetComponent<Image>();
            recipe.transform.SetParent(Otogami_Score_parent[0].transform, false);

            AssetBundleCachingLoad.CallLoadSprite(recipe_image, this._PATH_DATA.Tex_Otogami_recipe + recipe_number, "" + recipe_number,0,this);

        }

        // Event rewards are one slot item per difficulty tier, plus an icon for each rewarded item
        // under reward_parent.
        if(_MUSIC_DATA.now_selet_Mode == "Event")
        {
            int last_slot = 0;

            // Any other difficulty only logs and keeps last_slot at 0.
            switch (_MUSIC_DATA.now_select_difficult)
            {
                case "NORMAL":
                    last_slot = 0;
                    break;

                case "HARD":
                    last_slot = 1;
                    break;

                case "EXPERT":
                    last_slot = 2;
                    break;

                case "MASTER":
                    last_slot = 4;
                    break;

                default:
                    Debug.Log("missあるで");
                    break;

            }

            // A total of 500000 or less caps the reward at one slot. For example, HARD with 600000
            // fills slots 0 and 1, and HARD with 400000 fills only slot 0.
            if(_Score_DATA.My_Score + _Score_DATA.My_Otogami_Bounus <= 500000)
            {
                last_slot = 0;
            }

            // Uses <= so last_slot + 1 items are placed, one per slot; last_slot 4 on MASTER needs at
            // least five entries in Otogami_Score_parent.
            for (int i = 0; i <= last_slot; i++)
            {
                GameObject item = (GameObject)Instantiate(Event_Item, transform.position, Quaternion.identity);
                Image item_image = item.GetComponent<Image>();
                item.transform.SetParent(Otogami_Score_parent[i].transform, false);

                item_image.sprite = Resources.Load<Sprite>("Texture/image/World/events/event_item_result_2");

            }

            for (int i = 0; i < items.Count; i++)
            {
                // Other entries must be numeric and within item_sprites, since int.Parse throws on
                // non-numeric text.
                if(items[i] != "4")
                {
                    GameObject item = (GameObject)Instantiate(Event_Item, transform.position, Quaternion.identity);
                    Image item_image = item.GetComponent<Image>();
                    item.transform.SetParent(reward_parent.transform, false);

                    item_image.sprite = item_sprites[int.Parse(items[i])];
                }
                else
                {
                    // The "4" entry expands to one icon per recipe; an empty recipes list adds
                    // nothing for it.
                    for (int j = 0; j < recipes.Count; j++)
                    {
                        GameObject recipe = (GameObject)Instantiate(Event_Item, transform.position, Quaternion.identity);
                        Image recipe_image = recipe.GetComponent<Image>();
                        recipe.transform.SetParent(reward_parent.transform, false);

                        AssetBundleCachingLoad.CallLoadSprite(recipe_image, this._PATH_DATA.Tex_Otogami_recipe + recipes[j], "" + recipes[j],0,this);
                    }
                }
            }

        }
        _Result_Events.NextPhase();
    }

    /// <summary>
    /// Step 9 animates the companion level from the level captured in Start; the next phase button
    /// appears at once, not after the animation.
    /// </summary>
    public void popUp_getitem_EXP_countUP()
    {
        now_coroutine = CountSlider(responce_Otogami_level_delta, Otogami_EXP_Slider, responce_Otogami_experinece, responce_Otogami_experinece_next, Otogami_Level, level);
        StartCoroutine(now_coroutine);
        NextPhaseButton.SetActive(true);
    }

    /// <summary>
    /// Step 10 is the last: it does not call NextPhase, so the chain ends here.
    /// </summary>
    public void return_button_On()
    {
        if (responce_Otogami_level == 0)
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

        if (reward_get)
        {
            _Store.OtherOpen();
        }

        MAP_Button.SetActive(true);
        // Return is offered only when no companion was obtained and never in event mode, because
        // the next line hides it again.
        if (!otogami_get){ Return_Button.SetActive(true); }
        if (_MUSIC_DATA.now_selet_Mode == "Event") { Return_Button.SetActive(false); }

    }



    /// <summary>
    /// Fills the slider by 0.01 per frame. Each time the value reaches 1, it wraps to 0 and the
    /// level text goes up by one, until life level-ups have been shown, so life must be zero or
    /// more. It then fills to next over next_max (45 of 100 stops near 0.45), waits half a second
    /// and calls NextPhase.
    /// </summary>
    IEnumerator CountSlider(int life, Slider _slider, int next,int next_max, Text level, int level_int)
    {
        yield return new WaitForSeconds(0.5f);

        int count = 0;
        while (count != life)
        {
            _slider.value += 0.01f;
            if (_slider.value == 1)
            {
                _slider.value = 0;
                level_int++;
                level.text = "" + level_int;
                _AudioSource[0].PlayOneShot(soundeffects[1]);
                count++;
            }
            if (!_AudioSource[1].isPlaying)
            {
                _AudioSource[1].PlayOneShot(soundeffects[2]);
            }
            yield return 0;
        }
        level.text = "" + level_int;

        // This loop is skipped if the slider already sits at or above the target ratio.
        while(_slider.value < (float)next / next_max)
        {
            _slider.value += 0.01f;
            if (!_AudioSource[1].isPlaying)
            {
                _AudioSource[1].PlayOneShot(soundeffects[2]);
            }
            yield return 0;
        }
        yield return new WaitForSeconds(0.5f);

        _Result_Events.NextPhase();

    }

    /// <summary>
    /// Animates a count-up one digit at a time from the lowest. range is remains modulo 10^pow, the
    /// current digit times its place, and the inner loop runs once per unit of that digit, each
    /// frame showing a random number with pow digits. For 305 it runs five frames of 1 to 8
    /// (Random.Range excludes its int maximum), none for the tens, then three frames of 100 to 998.
    /// A value of zero shows at once.
    /// </summary>
    IEnumerator CountUP(int num , Text text_int)
    {

        float pow = 1;
        int out_put = 0;
        int remains = num;

        while (remains > 0)
        {
            int range = remains % (int)Mathf.Pow(10, pow);
            for(int i = 0; i < range; i += (int)Mathf.Pow(10, pow) / 10)
            {
                out_put += (int)Mathf.Pow(10, pow) / 10;
                text_int.text = "" + UnityEngine.Random.Range((int)Mathf.Pow(10, pow) / 10, (int)Mathf.Pow(10, pow) - 1);
                if (!_AudioSource[0].isPlaying)
                {
                    _AudioSource[0].PlayOneShot(soundeffects[0]);
                }
                yield return 0;

            }

            pow += 1;
            remains -= range;

        }
        // The random frames never show the real value; only this line does.
        text_int.text = "" + num;
        yield return new WaitForSeconds(0.5f);

        _Result_Events.NextPhase();

    }

    /// <summary>
    /// Runs the same digit animation as CountUP for each judgement count in order, with a single
    /// NextPhase after the last one.
    /// </summary>
    IEnumerator CountUPDisition(int[] num, Text[] text_int)
    {
        for (int i = 0; i < num.Length; i++)
        {
            float pow = 1;
            int out_put = 0;
            int remains = num[i];

            while (remains > 0)
            {
                int range = remains % (int)Mathf.Pow(10, pow);
                for (int j = 0; j < range; j += (int)Mathf.Pow(10, pow) / 10)
                {
                    out_put += (int)Mathf.Pow(10, pow) / 10;
                    text_int[i].text = "" + UnityEngine.Random.Range((int)Mathf.Pow(10, pow) / 10, (int)Mathf.Pow(10, pow) - 1);
                    if (!_AudioSource[0].isPlaying)
                    {
                        _AudioSource[0].PlayOneShot(soundeffects[0]);
                    }
                    yield return 0;
                }

                pow += 1;
                remains -= range;

            }
            text_int[i].text = "" + num[i];

        }
        yield return new WaitForSeconds(0.5f);

        _Result_Events.NextPhase();

    }

    /// <summary>
    /// General wait step; because NextPhase stops all coroutines first, an early advance cancels a
    /// pending delay.
    /// </summary>
    public void dilay(float time)
    {
        StartCoroutine(dilay_col(time));
    }

    IEnumerator dilay_col(float time)
    {
        yield return new WaitForSeconds(time);
        _Result_Events.NextPhase();
    }

    /// <summary>
    /// Called by NextPhase before each step, so any running count-up or delay on this component
    /// stops.
    /// </summary>
    public void stop_coroutine()
    {
        StopAllCoroutines();
    }

}
