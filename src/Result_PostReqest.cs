/*
 * Sends a finished play's result to the game server and applies the reply to shared data objects
 * and local save files. On Start, Result_PostReqest checks the mission for Tune and Battle modes
 * and shows its text and clear marker. It then builds a form whose endpoint and fields depend on
 * mode and difficulty, and posts it through Postrequests in a coroutine. When the reply parses as
 * JSON, set_parametor copies rewards into ResultController, updates high scores, achievement
 * counters, stamina, clear flags, recipe, enemy and event data, and the screen then advances. Once
 * the partner fields have parsed, Update_orgOtogami requests the partner's details and writes them
 * into the saved organization file.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using UnityEngine.UI;

/// <summary>
/// Drives the result screen. The mission check must run before post_make, because post_make sends
/// the capture value that the check writes.
/// </summary>
public class Result_PostReqest : MonoBehaviour
{
    public MUSIC_DATA _MUSIC_DATA;
    public Score_DATA _Score_DATA;
    public User_DATA _User_DATA;
    public PATH_DATA _PATH_DATA;
    public Otogami_DATA _Otogami_DATA;
    public Otogami_Score_DATA _Otogami_Score_DATA;
    public Update_orgOtogami _Update_orgOtogami;
    public SelectPost _SelectPost;
    public ResultController _ResultController;


    /// <summary>
    /// Request helper whose Post coroutine is started here; its last yielded value is read
    /// afterwards as the reply text.
    /// </summary>
    public Postrequests post;
    public LoadingAnimation _LoadingAnimation;
    public GameObject nowLoading;
    public GameObject Mission_Panel;
    public Text Mission_Text;

    /// <summary>
    /// Mission markers: index 0 is shown when the mission was met and index 1 when it was not, so
    /// the array needs at least two elements.
    /// </summary>
    public GameObject[] clear;

    // Start is called before the first frame update
    void Start()
    {
        // Only Tune and Battle modes check and show a mission; every other mode goes straight to
        // post_make.
        if (_MUSIC_DATA.now_selet_Mode == "Tune" || _MUSIC_DATA.now_selet_Mode == "Battle")
        {
            //依頼モードならミッションのチャックを行う
            chack_capture();
            Mission_Panel.SetActive(true);
            // Uses the same group numbers as chack_capture: 0 score, 1 combo, 2 PERFECT rate, 3
            // MISS limit, 4 full combo. Group 5 only sets text and has no check. Any other value
            // leaves the text as it was.
            switch (_Otogami_DATA.mission_grope)
            {
                case 0:
                    Mission_Text.text = "スコア" + _Otogami_DATA.mission_value + "点以上";
                    break;
                case 1:
                    Mission_Text.text = _Otogami_DATA.mission_value + "コンボ以上";
                    break;
                case 2:
                    Mission_Text.text = "PERFECT率" + _Otogami_DATA.mission_value+"%以上";
                    break;
                case 3:
                    Mission_Text.text = "MISS" + _Otogami_DATA.mission_value + "回以下";
                    break;
                case 4:
                    Mission_Text.text = "フルコンボ";
                    break;
                case 5:
                    Mission_Text.text = "バトルモードで入手可能";
                    break;
            }
            // capture was just written by chack_capture, so group 5 or an unknown group always
            // shows clear[1].
            if (_Score_DATA.capture==1)
            {
                clear[0].SetActive(true);
            }
            else
            {
                clear[1].SetActive(true);
            }
        }
        // Runs for every mode, with or without a mission.
        post_make();
    }

    //ミッションキャプチャー
    void chack_capture()
    {
        // Reset first, so capture ends as 1 only when the selected group's condition holds. Group
        // 5 and unknown groups leave it 0.
        _Score_DATA.capture = 0;
        switch (_Otogami_DATA.mission_grope)
        {
            case 0:
                if (_Score_DATA.My_Score >= _Otogami_DATA.mission_value)
                {
                    _Score_DATA.capture = 1;
                }
                break;
            case 1:
                if (_Score_DATA.Max_Combo >= _Otogami_DATA.mission_value)
                {
                    _Score_DATA.capture = 1;
                }
                break;
            case 2:
                // PERFECT rate is My_Decision_Count[0] * 100 / (sum of all counts). For counts
                // {90,5,3,1,1} the total is 100 and the rate 90, so mission_value 90 is met. With
                // all counts zero, 0/0 gives NaN, the comparison is false and capture stays 0.
                float total = 0;
                for (int i = 0; i < _Score_DATA.My_Decision_Count.Length; i++)
                {
                    total += _Score_DATA.My_Decision_Count[i];
                }
                if (_Score_DATA.My_Decision_Count[0] * 100f / total >= _Otogami_DATA.mission_value)
                {
                    _Score_DATA.capture = 1;
                }
                break;
            case 3:
                // Index 4 is the count compared against the MISS limit, and the limit itself
                // passes. With 3 misses and mission_value 3 the mission is met.
                if (_Score_DATA.My_Decision_Count[4] <= _Otogami_DATA.mission_value)
                {
                    _Score_DATA.capture = 1;
                }
                break;
            case 4:
                // A full combo requires indices 2, 3 and 4 to all be zero; any counts in indices 0
                // and 1 still pass. For {500,40,0,0,0} it is met, while one entry in index 3 fails
                // it.
                if (_Score_DATA.My_Decision_Count[2] == 0 && _Score_DATA.My_Decision_Count[3] == 0 && _Score_DATA.My_Decision_Count[4] == 0)
                {
                    _Score_DATA.capture = 1;
                }
                    break;
        }
    }

    public void post_make()
    {
        // Stores 15 in the shared SelectPost before sending; Update_orgOtogami stores 28 for its
        // own request.
        _SelectPost.last_post = 15;
        WWWForm form = new WWWForm();
        // Default endpoint, replaced below for Tune/Battle or Event.
        string url = "https://game-server.example/music/result/normal";
        form.AddField("stage_id", _MUSIC_DATA.now_select_stage_id);
        form.AddField("music_id", _MUSIC_DATA.now_select_Music);
        form.AddField("monster_id", _Otogami_DATA.My_Otogami_ID);
        // Maps difficulty to rank 0–3. An unmatched difficulty sends no rank field. MASTER is sent
        // as 3, but the later high-score, play-count and clear-flag switches in set_parametor have
        // no MASTER case.
        switch (_MUSIC_DATA.now_select_difficult)
        {
            case "NORMAL":
                form.AddField("rank",0);
                break;
            case "HARD":
                form.AddField("rank", 1);
                break;
            case "EXPERT":
                form.AddField("rank", 2);
                break;
            case "MASTER":
                form.AddField("rank", 3);
                break;
        }
        // Mission modes also send the capture result and the enemy number to the tune endpoint.
        if (_MUSIC_DATA.now_selet_Mode=="Tune" || _MUSIC_DATA.now_selet_Mode == "Battle")
        {
            form.AddField("capture", _Score_DATA.capture);
            form.AddField("monster_number",_Otogami_DATA.Enemy_Otogami_Number);
            url = "https://game-server.example/music/result/tune";
        }
        // This if/else is separate from the mission check. Event sends the score plus the partner
        // bonus, e.g. 800000 + 50000 = 850000, to the event endpoint. Every other mode, Tune and
        // Battle included, sends My_Score alone.
        if (_MUSIC_DATA.now_selet_Mode == "Event")
        {
            form.AddField("event_id", _MUSIC_DATA.event_id);
            form.AddField("score", _Score_DATA.My_Score + _Score_DATA.My_Otogami_Bounus);
            url = "https://game-server.example/music/result/event_stage";
        }
        else
        {
            form.AddField("score", _Score_DATA.My_Score);
        }
        // Only the encoded body bytes and the URL are handed to the coroutine.
        byte[] rawData = form.data;
        // コルーチン実行
        StartCoroutine(StartPost(rawData, url));
    }

    /// <summary>
    /// サーバへリクエストを行う
    /// </summary>
    /// <param name="rawData">リクエストするデータ</param>
    private IEnumerator StartPost(byte[] rawData, string url)
    {
        // The indicator stays on until the reply is handled or the parse fails. Yielding the
        // started coroutine waits for Post to finish before coroutine2.Current is read.
        nowLoading.SetActive(true);
        // 結果出力用のコルーチン処理
        var coroutine2 = post.Post(rawData, url);
        // コルーチン
        var coroutine = StartCoroutine(coroutine2);
        // コルーチンの終了待ち
        yield return coroutine;

        // 結果出力
        //通信失敗時
        // Nullもあり得る
        JsonData jsondata;
        // If the reply is missing or is not valid JSON, parsing throws. The coroutine then stops
        // with the loading indicator hidden, and the result screen is not advanced.
        try
        {
            // コルーチン処理の結果を出力する
            jsondata = LitJson.JsonMapper.ToObject((string)coroutine2.Current);
        }
        catch
        {
            // サーバから応答なし
            nowLoading.SetActive(false);
            // The fade also runs on failure, so the screen is not left covered, but dilay is not
            // called.
            _LoadingAnimation.FadeOut();
            yield break;
        }

        // サーバから応答あり
        set_parametor(jsondata);
        // Reached only when set_parametor returns normally, so ResultController already holds
        // every reward value by the time dilay(0) runs.
        nowLoading.SetActive(false);
        _LoadingAnimation.FadeOut();
        _ResultController.dilay(0);
    }

    /// <summary>
    /// Every reply value is read as a JSON string and parsed. The reward fields at the top are
    /// outside any try, so a missing or non-numeric one throws out of this method and StartPost
    /// stops. Each later try block stops at its first bad field, keeps the assignments already made
    /// and moves on.
    /// </summary>
    void set_parametor(JsonData jsondata)
    {
        _ResultController.responce_rank = int.Parse((string)jsondata["reward"]["rank"]);//ユーザーランク
        _ResultController.responce_money = int.Parse((string)jsondata["reward"]["money"]);//精霊の欠片
        _ResultController.responce_get_experinece = int.Parse((string)jsondata["reward"]["get_experience"]);//獲得経験値
        _ResultController.responce_experinece = int.Parse((string)jsondata["reward"]["experience"]);//現在の経験値（累積）
        _ResultController.responce_experinece_next = int.Parse((string)jsondata["reward"]["experience_next"]);//次レベルまでの経験値
        _ResultController.responce_life = int.Parse((string)jsondata["reward"]["life"]);//何キャラ分LIFEを増やしたか
        //それようのデータを保存しておく
        // ハイスコア更新処理
        try
        {
            // Writes the reply's high score into the array for the current difficulty. Hight_score
            // is set afterwards, whatever the difficulty, and the Score_num update below compares
            // against it.
            switch (_MUSIC_DATA.now_select_difficult)
            {
                case "NORMAL":
                    _MUSIC_DATA.Normal_Hight_Score[_MUSIC_DATA.now_select_Music] = int.Parse((string)jsondata["reward"]["high_score"]);
                    break;
                case "HARD":
                    _MUSIC_DATA.Hard_Hight_Score[_MUSIC_DATA.now_select_Music] = int.Parse((string)jsondata["reward"]["high_score"]);
                    break;
                case "EXPERT":
                    _MUSIC_DATA.Expert_Hight_Score[_MUSIC_DATA.now_select_Music] = int.Parse((string)jsondata["reward"]["high_score"]);
                    break;
            }
            // If the reply lacks high_score, this line is skipped and Hight_score keeps its
            // previous value for the comparison below.
            _MUSIC_DATA.Hight_score = int.Parse((string)jsondata["reward"]["high_score"]);
        }
        catch
        {

        }
        //------------->実績システム用の動的セーブ.
        JsonData Achievement_jd = LitJson.JsonMapper.ToObject(Save_Json.FileLoad("Achievement"));
        // Play_count entries 0, 1 and 2 count NORMAL, HARD and EXPERT plays in the loaded
        // Achievement save; other difficulties add nothing.
        switch (_MUSIC_DATA.now_select_difficult)
        {
            case "NORMAL":
                Achievement_jd["Play_count"][0]["value"] = 1 + (int)Achievement_jd["Play_count"][0]["value"];
                break;
            case "HARD":
                Achievement_jd["Play_count"][1]["value"] = 1 + (int)Achievement_jd["Play_count"][1]["value"];
                break;
            case "EXPERT":
                Achievement_jd["Play_count"][2]["value"] = 1 + (int)Achievement_jd["Play_count"][2]["value"];
                break;
        }
        if (_MUSIC_DATA.now_selet_Mode != "Event")
        {//イベント中は実績解放なし
            // Adds the gap between this play and Hight_score to Score_num: Hight_score 700000 and
            // My_Score 750000 adds 50000. Nothing is added when the play does not exceed it.
            if (_MUSIC_DATA.Hight_score < _Score_DATA.My_Score)
            {
                switch (_MUSIC_DATA.now_select_difficult)
                {
                    case "NORMAL":
                        Achievement_jd["Score_num"][0]["value"] = (int)Achievement_jd["Score_num"][0]["value"] - _MUSIC_DATA.Hight_score + _Score_DATA.My_Score;
                        break;
                    case "HARD":
                        Achievement_jd["Score_num"][1]["value"] = (int)Achievement_jd["Score_num"][1]["value"] - _MUSIC_DATA.Hight_score + _Score_DATA.My_Score;
                        break;
                    case "EXPERT":
                        Achievement_jd["Score_num"][2]["value"] = (int)Achievement_jd["Score_num"][2]["value"] - _MUSIC_DATA.Hight_score + _Score_DATA.My_Score;
                        break;
                }
            }
        }
        //ここから次の更新データをセーブしておく(プレイヤーランク)
        if (_ResultController.responce_life != 0)
        {
            // User_rank is updated only when the reply reported a nonzero life increase.
            Achievement_jd["User_rank"][0]["value"] = _ResultController.responce_rank;
        }
        //ここまで
        if (int.Parse(_MUSIC_DATA.now_select_Music) < 100&& int.Parse(_MUSIC_DATA.now_select_Music)%5==0&& _MUSIC_DATA.standard_normal_clear_flag[_MUSIC_DATA.now_select_Music] == 0 && _MUSIC_DATA.standard_hard_clear_flag[_MUSIC_DATA.now_select_Music] == 0 && _MUSIC_DATA.standard_expert_clear_flag[_MUSIC_DATA.now_select_Music] == 0 && _MUSIC_DATA.normal_clear_flag[_MUSIC_DATA.now_select_Music] == 0&& _MUSIC_DATA.hard_clear_flag[_MUSIC_DATA.now_select_Music] == 0 && _MUSIC_DATA.expert_clear_flag[_MUSIC_DATA.now_select_Music] == 0)
        {
            // Counted only for music IDs below 100 that are multiples of 5 and have none of the
            // six clear flags set. Because the flags are set further down, only a first clear
            // counts: "45" qualifies, while "47" and "100" do not.
            Achievement_jd["Clear_stage"][0]["value"] = 1 + (int)Achievement_jd["Clear_stage"][0]["value"];
        }
        // The achievement JSON is written back whole, including the changes above.
        Save_Json.FileWrite("Achievement", LitJson.JsonMapper.ToJson(Achievement_jd));
        ///<summary>人形のログインクエスト用のデータ保存.
        ///ログインクエストの条件にはなし
        for (int i = 0; i < _ResultController.responce_life; i++)
        {
            // Repeats once per life step: max stamina rises by 1 and stamina is raised to it when
            // below. Stamina 10, max 20 and life 2 end as max 22 and stamina 22. Stamina already
            // above the new max is left unchanged.
            _User_DATA.max_stamina += 1;
            if(_User_DATA.stamina< _User_DATA.max_stamina)
            {
                _User_DATA.stamina = _User_DATA.max_stamina;

            }
        }
        Dictionary<string, string> Quest;
        // Both values are stored as strings; exp is the cumulative player experience from the
        // reply.
        Quest = new Dictionary<string, string>
                {
                    { "stamina",""+_User_DATA.stamina},
                    { "exp", ""+_ResultController.responce_experinece}
                };
        // Overwrites the "stamina" save with just these two keys.
        Save_Json.FileWrite("stamina", LitJson.JsonMapper.ToJson(Quest));
        //ここまで
        ///<summary>人形追加報酬判定保存
        if (_MUSIC_DATA.now_selet_Mode == "Normal")
        {
            switch (_MUSIC_DATA.now_select_difficult)
            {
                case "NORMAL":
                    _MUSIC_DATA.standard_normal_clear_flag[_MUSIC_DATA.now_select_Music] = 1;
                    break;
                case "HARD":
                    _MUSIC_DATA.standard_hard_clear_flag[_MUSIC_DATA.now_select_Music] = 1;
                    break;
                case "EXPERT":
                    _MUSIC_DATA.standard_expert_clear_flag[_MUSIC_DATA.now_select_Music] = 1;
                    break;
            }
        }
        if (_MUSIC_DATA.now_selet_Mode == "Tune")
        {
            switch (_MUSIC_DATA.now_select_difficult)
            {
                case "NORMAL":
                    _MUSIC_DATA.normal_clear_flag[_MUSIC_DATA.now_select_Music] = 1;
                    break;
                case "HARD":
                    _MUSIC_DATA.hard_clear_flag[_MUSIC_DATA.now_select_Music] = 1;
                    break;
                case "EXPERT":
                    _MUSIC_DATA.expert_clear_flag[_MUSIC_DATA.now_select_Music] = 1;
                    break;
            }
        }
        //****************************
        //***獲得人形解析処理***
        //*****************
        try
        {
            // The recipe ID is appended before the other recipe fields are parsed, so if a later
            // field fails the list still holds the ID.
            _Otogami_Score_DATA.sort_otogami_id.Add((string)jsondata["recipe_info"]["recipe_id"]);
            // AddOrReplace overwrites data already stored for a recipe. sort_otogami_id uses
            // plain Add, so earning the same recipe twice adds the ID twice.
            _Otogami_Score_DATA.monster_number.AddOrReplace((string)jsondata["recipe_info"]["recipe_id"],int.Parse((string)jsondata["recipe_info"]["monster_number"]));
            // The name comes from the locally held enemy name, not from the reply.
            _Otogami_Score_DATA.recipe_name.AddOrReplace((string)jsondata["recipe_info"]["recipe_id"], _Otogami_DATA.Enemy_Otogami_Name);
            _Otogami_Score_DATA.rank.AddOrReplace((string)jsondata["recipe_info"]["recipe_id"], int.Parse((string)jsondata["recipe_info"]["rank"]));
            _Otogami_Score_DATA.cost.AddOrReplace((string)jsondata["recipe_info"]["recipe_id"], int.Parse((string)jsondata["recipe_info"]["cost"]));
            
            // Kept as the raw string from the reply.
            _ResultController.recipe_number = (string)jsondata["recipe_info"]["monster_number"];

            //音步破片の獲得数を動的Saveしておく
            _ResultController.responce_fragment = int.Parse((string)jsondata["reward"]["otogami_piece"]);
            try{
                // Assigning through the indexer is tried first. If it throws, AddOrReplace stores
                // the value instead, so this monster number ends marked 1 either way.
                _Otogami_DATA.encount[(string)jsondata["recipe_info"]["monster_number"]] = 1;
            }
            catch{
                _Otogami_DATA.encount.AddOrReplace((string)jsondata["recipe_info"]["monster_number"], 1);
            }
        }
        catch
        {
            ///<summary>敵人形Fragment表示..SCOREモードでない場合は終了
            if (_MUSIC_DATA.now_selet_Mode == "Tune")
            {
                // Reached when recipe data is absent or partly unparsable. Tune mode still reads
                // the fragment count here, outside any try, so a missing otogami_piece leaves
                // set_parametor.
                _ResultController.responce_fragment = int.Parse((string)jsondata["reward"]["otogami_piece"]);
            }
        }
        //****************
        //***人形経験値表示処理***
        //****************
        try
        {
                // The partner refresh further down runs only when all five partner fields parse; a
                // reply without partner_info skips it.
                _ResultController.responce_Otogami_get_experinece = int.Parse((string)jsondata["partner_info"]["get_experience"]);//獲得経験値
                _ResultController.responce_Otogami_experinece = int.Parse((string)jsondata["partner_info"]["experience"]);//現在の経験値(累計) 
                _ResultController.responce_Otogami_experinece_next = int.Parse((string)jsondata["partner_info"]["next_experience"]);//次レベルまでの経験値
                _ResultController.responce_Otogami_level = int.Parse((string)jsondata["partner_info"]["level"]);//現在のレベル
                _ResultController.responce_Otogami_level_delta = int.Parse((string)jsondata["partner_info"]["level_delta"]);

                //然る後にデータの更新
                _Update_orgOtogami.post_make();


        }
        catch
        {
            //idがなし
        }

        //****************
        //***新曲解放条件判定処理***
        //****************
        try
        {
            // A new_enemy block overwrites all three difficulty high scores and mission settings
            // for the current music. otogami_get becomes true only if every field, encount
            // included, parses.
            _MUSIC_DATA.Normal_Hight_Score[_MUSIC_DATA.now_select_Music] = int.Parse((string)jsondata["new_enemy"]["normal"]["score"]);
            _Otogami_DATA.mission_grope_N[_MUSIC_DATA.now_select_Music] = int.Parse((string)jsondata["new_enemy"]["normal"]["mission_group"]);
            _Otogami_DATA.mission_value_N[_MUSIC_DATA.now_select_Music] = int.Parse((string)jsondata["new_enemy"]["normal"]["mission_value"]);
            _MUSIC_DATA.Hard_Hight_Score[_MUSIC_DATA.now_select_Music] = int.Parse((string)jsondata["new_enemy"]["hard"]["score"]);
            _Otogami_DATA.mission_grope_H[_MUSIC_DATA.now_select_Music] = int.Parse((string)jsondata["new_enemy"]["hard"]["mission_group"]);
            _Otogami_DATA.mission_value_H[_MUSIC_DATA.now_select_Music] = int.Parse((string)jsondata["new_enemy"]["hard"]["mission_value"]);
            _MUSIC_DATA.Expert_Hight_Score[_MUSIC_DATA.now_select_Music] = int.Parse((string)jsondata["new_enemy"]["expert"]["score"]);
            _Otogami_DATA.mission_grope_E[_MUSIC_DATA.now_select_Music] = int.Parse((string)jsondata["new_enemy"]["expert"]["mission_group"]);
            _Otogami_DATA.mission_value_E[_MUSIC_DATA.now_select_Music] = int.Parse((string)jsondata["new_enemy"]["expert"]["mission_value"]); ;
            _Otogami_DATA.monster_number[_MUSIC_DATA.now_select_Music] = int.Parse((string)jsondata["new_enemy"]["enemy_info"]["monster_number"]);
            _Otogami_DATA.monster_name_dic[_MUSIC_DATA.now_select_Music] = (string)jsondata["new_enemy"]["enemy_info"]["monster_name"];
            _Otogami_DATA.monster_rarity[_MUSIC_DATA.now_select_Music] = int.Parse((string)jsondata["new_enemy"]["enemy_info"]["monster_rarity"]);
            //EncounteredOtogami(使い回したい)
            try{
                // Same indexer-then-AddOrReplace fallback as for the earned recipe, but storing
                // the encount value from the reply.
                _Otogami_DATA.encount[(string)jsondata["new_enemy"]["enemy_info"]["monster_number"]] = int.Parse((string)jsondata["new_enemy"]["enemy_info"]["encount"]);
            }
            catch{
                _Otogami_DATA.encount.AddOrReplace((string)jsondata["new_enemy"]["enemy_info"]["monster_number"], int.Parse((string)jsondata["new_enemy"]["enemy_info"]["encount"]));
            }
            
            _ResultController.otogami_get = true;
        }
        catch
        {

        }
        //new後取得ステータス処理
        try
        {
            // Count of an empty new_enemy object is 0, which skips all stat parsing; a missing
            // new_enemy key throws into the empty catch instead.
            if(jsondata["new_enemy"].Count != 0)
            {
                // Attack, defense and hp are stored per difficulty in the _N, _H and _E arrays,
                // keyed by the current music ID.
                _Otogami_DATA.monster_atk_N[_MUSIC_DATA.now_select_Music] = int.Parse((string)jsondata["new_enemy"]["enemy_info"]["normal"]["enemy_param"]["attack"]);
                _Otogami_DATA.monster_def_N[_MUSIC_DATA.now_select_Music] = int.Parse((string)jsondata["new_enemy"]["enemy_info"]["normal"]["enemy_param"]["defense"]);
                _Otogami_DATA.monster_stamina_N[_MUSIC_DATA.now_select_Music] = int.Parse((string)jsondata["new_enemy"]["enemy_info"]["normal"]["enemy_param"]["hp"]);
                // An empty skill slot object stores "0" for both skill ID and level, so every slot
                // always gets a value.
                if(jsondata["new_enemy"]["enemy_info"]["normal"]["skill_list"]["slot_1"].Count != 0)
                {
                    _Otogami_DATA.monster_skill_1_N[_MUSIC_DATA.now_select_Music] = (string)jsondata["new_enemy"]["enemy_info"]["normal"]["skill_list"]["slot_1"]["skill_id"];
                    _Otogami_DATA.monster_skill_level1_N[_MUSIC_DATA.now_select_Music] = (string)jsondata["new_enemy"]["enemy_info"]["normal"]["skill_list"]["slot_1"]["skill_level"];
                }else{
                    _Otogami_DATA.monster_skill_1_N[_MUSIC_DATA.now_select_Music] = "0";
                    _Otogami_DATA.monster_skill_level1_N[_MUSIC_DATA.now_select_Music] = "0";
                }
                if(jsondata["new_enemy"]["enemy_info"]["normal"]["skill_list"]["slot_2"].Count != 0)
                {
                    _Otogami_DATA.monster_skill_2_N[_MUSIC_DATA.now_select_Music] = (string)jsondata["new_enemy"]["enemy_info"]["normal"]["skill_list"]["slot_2"]["skill_id"];
                    _Otogami_DATA.monster_skill_level2_N[_MUSIC_DATA.now_select_Music] = (string)jsondata["new_enemy"]["enemy_info"]["normal"]["skill_list"]["slot_2"]["skill_level"];
                }else{
                    _Otogami_DATA.monster_skill_2_N[_MUSIC_DATA.now_select_Music] = "0";
                    _Otogami_DATA.monster_skill_level2_N[_MUSIC_DATA.now_select_Music] = "0";
                }
                if(jsondata["new_enemy"]["enemy_info"]["normal"]["skill_list"]["slot_3"].Count != 0)
                {
                    _Otogami_DATA.monster_skill_3_N[_MUSIC_DATA.now_select_Music] = (string)jsondata["new_enemy"]["enemy_info"]["normal"]["skill_list"]["slot_3"]["skill_id"];
                    _Otogami_DATA.monster_skill_level3_N[_MUSIC_DATA.now_select_Music] = (string)jsondata["new_enemy"]["enemy_info"]["normal"]["skill_list"]["slot_3"]["skill_level"];
                }else{
                    _Otogami_DATA.monster_skill_3_N[_MUSIC_DATA.now_select_Music] = "0";
                    _Otogami_DATA.monster_skill_level3_N[_MUSIC_DATA.now_select_Music] = "0";
                }
                // Same layout as the normal block, read from the hard section into the _H arrays.
                _Otogami_DATA.monster_atk_H[_MUSIC_DATA.now_select_Music] = int.Parse((string)jsondata["new_enemy"]["enemy_info"]["hard"]["enemy_param"]["attack"]);
                _Otogami_DATA.monster_def_H[_MUSIC_DATA.now_select_Music] = int.Parse((string)jsondata["new_enemy"]["enemy_info"]["hard"]["enemy_param"]["defense"]);
                _Otogami_DATA.monster_stamina_H[_MUSIC_DATA.now_select_Music] = int.Parse((string)jsondata["new_enemy"]["enemy_info"]["hard"]["enemy_param"]["hp"]);
                if(jsondata["new_enemy"]["enemy_info"]["hard"]["skill_list"]["slot_1"].Count != 0)
                {
                    _Otogami_DATA.monster_skill_1_H[_MUSIC_DATA.now_select_Music] = (string)jsondata["new_enemy"]["enemy_info"]["hard"]["skill_list"]["slot_1"]["skill_id"];
                    _Otogami_DATA.monster_skill_level1_H[_MUSIC_DATA.now_select_Music] = (string)jsondata["new_enemy"]["enemy_info"]["hard"]["skill_list"]["slot_1"]["skill_level"];
                }
                else{
                    _Otogami_DATA.monster_skill_1_H[_MUSIC_DATA.now_select_Music] = "0";
                    _Otogami_DATA.monster_skill_level1_H[_MUSIC_DATA.now_select_Music] = "0";
                }

                if(jsondata["new_enemy"]["enemy_info"]["hard"]["skill_list"]["slot_2"].Count != 0)
                {
                    _Otogami_DATA.monster_skill_2_H[_MUSIC_DATA.now_select_Music] = (string)jsondata["new_enemy"]["enemy_info"]["hard"]["skill_list"]["slot_2"]["skill_id"];
                    _Otogami_DATA.monster_skill_level2_H[_MUSIC_DATA.now_select_Music] = (string)jsondata["new_enemy"]["enemy_info"]["hard"]["skill_list"]["slot_2"]["skill_level"];
                }else{
                    _Otogami_DATA.monster_skill_2_H[_MUSIC_DATA.now_select_Music] = "0";
                    _Otogami_DATA.monster_skill_level2_H[_MUSIC_DATA.now_select_Music] = "0";
                }
                if(jsondata["new_enemy"]["enemy_info"]["hard"]["skill_list"]["slot_3"].Count != 0)
                {
                    _Otogami_DATA.monster_skill_3_H[_MUSIC_DATA.now_select_Music] = (string)jsondata["new_enemy"]["enemy_info"]["hard"]["skill_list"]["slot_3"]["skill_id"];
                    _Otogami_DATA.monster_skill_level3_H[_MUSIC_DATA.now_select_Music] = (string)jsondata["new_enemy"]["enemy_info"]["hard"]["skill_list"]["slot_3"]["skill_level"];
                }else{
                    _Otogami_DATA.monster_skill_3_H[_MUSIC_DATA.now_select_Music] = "0";
                    _Otogami_DATA.monster_skill_level3_H[_MUSIC_DATA.now_select_Music] = "0";
                }

                // Same layout again, read from the expert section into the _E arrays.
                _Otogami_DATA.monster_atk_E[_MUSIC_DATA.now_select_Music] = int.Parse((string)jsondata["new_enemy"]["enemy_info"]["expert"]["enemy_param"]["attack"]);
                _Otogami_DATA.monster_def_E[_MUSIC_DATA.now_select_Music] = int.Parse((string)jsondata["new_enemy"]["enemy_info"]["expert"]["enemy_param"]["defense"]);
                _Otogami_DATA.monster_stamina_E[_MUSIC_DATA.now_select_Music] = int.Parse((string)jsondata["new_enemy"]["enemy_info"]["expert"]["enemy_param"]["hp"]);
                if(jsondata["new_enemy"]["enemy_info"]["expert"]["skill_list"]["slot_1"].Count != 0)
                {
                    _Otogami_DATA.monster_skill_1_E[_MUSIC_DATA.now_select_Music] = (string)jsondata["new_enemy"]["enemy_info"]["expert"]["skill_list"]["slot_1"]["skill_id"];
                    _Otogami_DATA.monster_skill_level1_E[_MUSIC_DATA.now_select_Music] = (string)jsondata["new_enemy"]["enemy_info"]["expert"]["skill_list"]["slot_1"]["skill_level"];
                }else{
                    _Otogami_DATA.monster_skill_1_E[_MUSIC_DATA.now_select_Music] = "0";
                    _Otogami_DATA.monster_skill_level1_E[_MUSIC_DATA.now_select_Music] = "0";
                }
                if(jsondata["new_enemy"]["enemy_info"]["expert"]["skill_list"]["slot_2"].Count != 0)
                {
                    _Otogami_DATA.monster_skill_2_E[_MUSIC_DATA.now_select_Music] = (string)jsondata["new_enemy"]["enemy_info"]["expert"]["skill_list"]["slot_2"]["skill_id"];
                    _Otogami_DATA.monster_skill_level2_E[_MUSIC_DATA.now_select_Music] = (string)jsondata["new_enemy"]["enemy_info"]["expert"]["skill_list"]["slot_2"]["skill_level"];
                }
                else{
                    _Otogami_DATA.monster_skill_2_E[_MUSIC_DATA.now_select_Music] = "0";
                    _Otogami_DATA.monster_skill_level2_E[_MUSIC_DATA.now_select_Music] = "0";
                }
                if(jsondata["new_enemy"]["enemy_info"]["expert"]["skill_list"]["slot_3"].Count != 0)
                {
                    _Otogami_DATA.monster_skill_3_E[_MUSIC_DATA.now_select_Music] = (string)jsondata["new_enemy"]["enemy_info"]["expert"]["skill_list"]["slot_3"]["skill_id"];
                    _Otogami_DATA.monster_skill_level3_E[_MUSIC_DATA.now_select_Music] = (string)jsondata["new_enemy"]["enemy_info"]["expert"]["skill_list"]["slot_3"]["skill_level"];
                }
                else{
                    _Otogami_DATA.monster_skill_3_E[_MUSIC_DATA.now_select_Music] = "0";
                    _Otogami_DATA.monster_skill_level3_E[_MUSIC_DATA.now_select_Music] = "0";
                }
            }
        }
        //new後取得ステータス処理
        catch
        {

        }
        //***********************
        //***イベントポイント獲得処理***
        //*******************
        if (_MUSIC_DATA.now_selet_Mode == "Event")
        {
            //ポイント維持をstaticな場所に
            _MUSIC_DATA.point = int.Parse((string)jsondata["reward"]["point"]);
            // Only point is parsed to int; total, ranking and next reward are kept as strings.
            // These reads are unguarded, so a missing key in Event mode leaves set_parametor.
            _MUSIC_DATA.total_point = (string)jsondata["reward"]["total_point"];
            _MUSIC_DATA.ranking = (string)jsondata["reward"]["ranking"];
            _MUSIC_DATA.next_reward_point = (string)jsondata["reward"]["next_reward_point"];
            _ResultController.responce_fragment = int.Parse((string)jsondata["reward"]["otogami_piece"]);
            //イベントポイント報酬
            try
            {
                // reward_get is set for any non-empty reward list. Item types are added to items
                // once each, and entries with item_type "4" also add their monster_number to
                // recipes, where duplicates are kept.
                if (jsondata["total_event_point_reward"].Count != 0)
                {
                    _ResultController.reward_get = true;
                }
                for (int i = 0; i < jsondata["total_event_point_reward"].Count; i++)
                {
                    string item = (string)jsondata["total_event_point_reward"][i]["item_type"];
                    if (!_ResultController.items.Contains(item))
                    {
                        _ResultController.items.Add(item);
                    }
                    if (item == "4")
                    {
                        _ResultController.recipes.Add((string)jsondata["total_event_point_reward"][i]["monster_number"]);
                    }
                }
            }
            catch
            {
                //イベントリワードあったかどうか！
            }
        }
    }
}

/// <summary>
/// Fetches the current detail of the player's partner and stores it in both the per-user
/// organization save and Otogami_DATA. Its post_make starts the request and returns at once.
/// </summary>
public class Update_orgOtogami : MonoBehaviour
{
    public SelectPost _SelectPost;
    public Otogami_DATA _Otogami_DATA;
    public User_DATA _User_DATA;
    public GameObject nowLoading;
    public Postrequests post;
    public void post_make()
    {
        // Stores 28 in the shared SelectPost for this request.
        _SelectPost.last_post = 28;
        WWWForm form = new WWWForm();
        string url = "https://game-server.example/myotogami/detail/index";
        form.AddField("monster_id", _Otogami_DATA.My_Otogami_ID);
        byte[] rawData = form.data;
        // コルーチン実行
        StartCoroutine(StartPost(rawData, url));
    }

    /// <summary>
    /// サーバへリクエストを行う
    /// </summary>
    /// <param name="rawData">リクエストするデータ</param>
    private IEnumerator StartPost(byte[] rawData, string url)
    {
        // Unlike the result request, there is no fade-out here, and on failure nothing is saved.
        nowLoading.SetActive(true);
        // 結果出力用のコルーチン処理
        var coroutine2 = post.Post(rawData, url);
        // コルーチン
        var coroutine = StartCoroutine(coroutine2);
        // コルーチンの終了待ち
        yield return coroutine;

        // 結果出力
        //通信失敗時
        // Nullもあり得る
        API_Detail jsondata;
        // On a failed or unreadable reply, the coroutine stops before anything is saved and the
        // loading indicator is hidden.
        try
        {
            // コルーチン処理の結果を出力する
            jsondata = JsonMapper.ToObject<API_Detail>((string)coroutine2.Current);
        }
        catch
        {
            // サーバから応答なし
            nowLoading.SetActive(false);
            // Stops here when the reply is missing or does not map onto API_Detail.
            yield break;
        }
        // サーバから応答あり
        set_parametor(jsondata);
        nowLoading.SetActive(false);
    }

    /// <summary>
    /// Loads the organization save for the current user_id, replaces the entry for My_Otogami_ID
    /// with the whole reply and copies its stats into Otogami_DATA. The file is written last, so a
    /// parse failure in between leaves the saved file unchanged.
    /// </summary>
    void set_parametor(API_Detail json_data)
    {
        Organization organization = JsonMapper.ToObject<Organization>(Save_Json.FileLoad("Otogami_organization_"+_User_DATA.user_id));
        organization.organization[_Otogami_DATA.My_Otogami_ID] = json_data;
        // Stats arrive as strings in otogami_info and are parsed to int.
        _Otogami_DATA.My_Attack = int.Parse(json_data.otogami_info.attack);//アタック
        _Otogami_DATA.My_Defence = int.Parse(json_data.otogami_info.defense);//デフェンス
        _Otogami_DATA.My_Stamina = int.Parse(json_data.otogami_info.hp);//体力
        _Otogami_DATA.Otogami_Level = int.Parse(json_data.otogami_info.curLv);//レベル
        /////現在の経験値を音化神に代入
        _Otogami_DATA.experience = int.Parse(json_data.otogami_info.curExp);

        // nextExp is stored as max_experience, next to the current experience.
        _Otogami_DATA.max_experience = int.Parse(json_data.otogami_info.nextExp);
        
        // Writes back the full organization object, including every other partner's entry that was
        // loaded.
        Save_Json.FileWrite("Otogami_organization_" + _User_DATA.user_id, JsonMapper.ToJson(organization));
    }
}
