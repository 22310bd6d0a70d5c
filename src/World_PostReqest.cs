/*
 * Keeps the world screen's song, stage and enemy tables in the shared World_Config current, along
 * with the saved achievement score totals. Start reuses the cached tables when the last fetch
 * began under ten minutes ago and both the composer and hard mission tables are filled. Otherwise
 * it calls post_make, which posts the user id and starts StartPost. StartPost waits for the reply,
 * parses it and hands it to set_parametor before calling _IndexWorld.init, so init sees the
 * refreshed tables. Both the cached path and set_parametor end by rewriting the three difficulty
 * totals in the Achievement file from the high score tables.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using Telviza;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class World_PostReqest : MonoBehaviour
{
    /// <summary>
    /// Receives last_post = 1 each time a fetch is started.
    /// </summary>
    public SelectPost _SelectPost;
    public LoadingAnimation _LoadingAnimation;

    /// <summary>
    /// Shown while a request is in flight, and hidden on both the success path and the failure path
    /// of StartPost.
    /// </summary>
    public GameObject nowLoading;

    /// <summary>
    /// Shared store read and written here. _MUSIC_DATA and _Otogami_DATA hold the fetched tables,
    /// _User_DATA supplies the posted user id, and _PATH_DATA gives the folders that score, demo
    /// and rarity image paths are built under.
    /// </summary>
    public World_Config _Config;

    public IndexWorld _IndexWorld;
    /// <summary>
    /// Supplies the coroutine that sends the request; its final Current value is read as the reply
    /// text.
    /// </summary>
    public Postrequests post;
    // Start is called before the first frame update
    private void Start()
    {
        Application.targetFrameRate = 60;
        // Measured from the time the previous fetch was started, because lastAcsses is stamped
        // right after post_make is called.
        TimeSpan timeDifference = DateTime.Now - _Config._MUSIC_DATA.lastAcsses;
        // The cast truncates, so 9.98 minutes counts as 9 and the cache is reused, while 10.0
        // refetches. An empty composer or hard mission table means no fetch has filled them yet,
        // which forces a fetch whatever the elapsed time.
        if ((int)timeDifference.TotalMinutes >= 10 || _Config._MUSIC_DATA.compoer.Count == 0 || _Config._Otogami_DATA.mission_grope_H.Count == 0)
        {
            post_make();
            // Stamped when the request starts, not when its reply arrives. A reply that fails to
            // parse therefore still pushes the next time-based refetch ten minutes out, unless one
            // of the checked tables is still empty.
            _Config._MUSIC_DATA.lastAcsses = DateTime.Now;
        }
        else
        {
            // The cached tables are used as they are, so the index can be built and the fade
            // started at once.
            _IndexWorld.init();
            _LoadingAnimation.FadeOut();

            // Recomputes the totals from the cached high scores so the saved file matches them.
            // The same steps close set_parametor, so a change to one copy belongs in the other.
            var JsonString = Save_Json.FileLoad("Achievement");
            JsonData data = JsonMapper.ToObject(JsonString);
            // Score_num slot 2 takes the expert total, slot 1 the hard total and slot 0 the normal
            // total. For expert scores of 900000 and 850000 the slot gets 1750000; an empty table
            // writes 0.
            var score_total = 0;
            foreach (var i in _Config._MUSIC_DATA.Expert_Hight_Score.Keys)
            {
                score_total += _Config._MUSIC_DATA.Expert_Hight_Score[i];
            }
            data["Score_num"][2]["value"] = score_total;
            score_total = 0;
            foreach (var i in _Config._MUSIC_DATA.Hard_Hight_Score.Keys)
            {
                score_total += _Config._MUSIC_DATA.Hard_Hight_Score[i];
            }
            data["Score_num"][1]["value"] = score_total;
            score_total = 0;
            foreach (var i in _Config._MUSIC_DATA.Normal_Hight_Score.Keys)
            {
                score_total += _Config._MUSIC_DATA.Normal_Hight_Score[i];
            }
            data["Score_num"][0]["value"] = score_total;
            // Overwrites the whole Achievement file with the edited document; its other fields
            // keep the values they were loaded with.
            Save_Json.FileWrite("Achievement", JsonMapper.ToJson(data));
        }
    }


    /// <summary>
    /// Starts a fetch and returns at once; the tables are filled later, when the StartPost
    /// coroutine has the reply.
    /// </summary>
    public void post_make()
    {
        //ラストポスト
        _SelectPost.last_post = 1;
        // The form carries only user_id, sent as the url-encoded bytes taken from form.data.
        WWWForm form = new WWWForm();

        var url = "https://game-api.example/music/select/index";

        form.AddField("user_id", _Config._User_DATA.user_id);

        var rawData = form.data;
        // The coroutine runs on this component, so disabling or destroying its object stops the
        // reply handling midway.
        StartCoroutine(StartPost(rawData, url));
    }



    /// <summary>
    /// Drives one request: it turns the loading view on, waits for post.Post to finish, parses and
    /// applies the reply, then builds the index and hides the loading view.
    /// </summary>
    IEnumerator StartPost(byte[] rawData, string url)
    {
        IEnumerator Post_Corutine;


        nowLoading.SetActive(true);
        // Only creates the enumerator; nothing is sent until it is started below.
        Post_Corutine = post.Post(rawData, url);


        // Waiting on the started coroutine lets the nested request run to its end before Current is
        // read.
        yield return StartCoroutine(Post_Corutine);

        JsonData jsondata;
        try
        {
            // The reply must be JSON text. A Current that is not a string fails the cast and takes
            // the same path as unparsable text.
            jsondata = JsonMapper.ToObject((string)Post_Corutine.Current);
        }
        catch
        {
            // On an unreadable reply (a failed request included) the coroutine stops here: the
            // loading ends as on success, but init does not run until a retry loads the data.
            nowLoading.SetActive(false);
            _LoadingAnimation.FadeOut();
            yield break;
        }

        // Runs before init so that the index is built from the new tables.
        set_parametor(jsondata);

        _IndexWorld.init();
        nowLoading.SetActive(false);
        _LoadingAnimation.FadeOut();
    }


    /// <summary>
    /// Copies the response into _MUSIC_DATA and _Otogami_DATA. Most tables use AddOrReplace, so a
    /// key already present takes the refetched value.
    /// </summary>
    void set_parametor(JsonData jsondata)
    {

        // A new list is made on every fetch, so the stage order is exactly this reply's: event
        // stages first, then regular stages. The keyed tables are not cleared, so entries for
        // songs missing from the reply stay from earlier fetches.
        _Config._MUSIC_DATA.Music_in_Stage_list = new List<string>();

        // Any exception while the event section is read drops to the fallback below. Entries added
        // before the exception stay, and the fallback stage is appended after them.
        try
        {
            for (var i = 0; i < jsondata["event_stage"].Count; i++)
            {
                // event_id, eventMusicID and the user point fields each hold a single value, so
                // with several event stages the last one wins.
                _Config._MUSIC_DATA.event_id = (string)jsondata["event_stage"][i]["event_id"];
                _Config._MUSIC_DATA.Music_in_Stage_list.Add((string)jsondata["event_stage"][i]["stage_id"]);
                // Event stages read their state from status, while regular stages read it from
                // purchase.
                _Config._MUSIC_DATA.Stage_purchase.AddOrReplace((string)jsondata["event_stage"][i]["stage_id"], Int32.Parse((string)jsondata["event_stage"][i]["status"]));

                _Config._MUSIC_DATA.stage_name.AddOrReplace((string)jsondata["event_stage"][i]["stage_id"], (string)jsondata["event_stage"][i]["stage_name"]);

                _Config._MUSIC_DATA.eventMusicID = (string)jsondata["event_stage"][i]["music"]["music_id"];

                _Config._MUSIC_DATA.Expert_Music_Score_Path.AddOrReplace((string)jsondata["event_stage"][i]["music"]["music_id"], Path.Combine(_Config._PATH_DATA.Score_E, (string)jsondata["event_stage"][i]["music"]["game_title"]));
                _Config._MUSIC_DATA.Hard_Music_Score_Path.AddOrReplace((string)jsondata["event_stage"][i]["music"]["music_id"], Path.Combine(_Config._PATH_DATA.Score_H, (string)jsondata["event_stage"][i]["music"]["game_title"]));
                _Config._MUSIC_DATA.Normal_Music_Score_Path.AddOrReplace((string)jsondata["event_stage"][i]["music"]["music_id"], Path.Combine(_Config._PATH_DATA.Score_N, (string)jsondata["event_stage"][i]["music"]["game_title"]));

                _Config._MUSIC_DATA.Music_Title.AddOrReplace((string)jsondata["event_stage"][i]["music"]["music_id"], (string)jsondata["event_stage"][i]["music"]["music_title"]);
                _Config._MUSIC_DATA.Music_Audio_name.AddOrReplace((string)jsondata["event_stage"][i]["music"]["music_id"], (string)jsondata["event_stage"][i]["music"]["game_title"]);
                _Config._MUSIC_DATA.Music_Demo_Path.AddOrReplace((string)jsondata["event_stage"][i]["music"]["music_id"], Path.Combine(_Config._PATH_DATA.Sounds_demo, (string)jsondata["event_stage"][i]["music"]["game_title"] + "_short"));
                // Event songs carry their difficulty directly under expert, hard and normal,
                // whereas regular songs nest it as difficulty next to score. Event songs set no
                // high score or clear flags here.
                _Config._MUSIC_DATA.Expert_Difficulty.AddOrReplace((string)jsondata["event_stage"][i]["music"]["music_id"], Int32.Parse((string)jsondata["event_stage"][i]["music"]["expert"]));
                _Config._MUSIC_DATA.Hard_difficulty.AddOrReplace((string)jsondata["event_stage"][i]["music"]["music_id"], Int32.Parse((string)jsondata["event_stage"][i]["music"]["hard"]));
                _Config._MUSIC_DATA.Normal_difficulty.AddOrReplace((string)jsondata["event_stage"][i]["music"]["music_id"], Int32.Parse((string)jsondata["event_stage"][i]["music"]["normal"]));
                _Config._MUSIC_DATA.compoer.AddOrReplace((string)jsondata["event_stage"][i]["music"]["music_id"], (string)jsondata["event_stage"][i]["music"]["composer"]);

                // The user's event standing; next_reward_point keeps its earlier value when the
                // fallback runs.
                _Config._MUSIC_DATA.total_point = (string)jsondata["event_stage"][i]["user"]["point"];
                _Config._MUSIC_DATA.ranking = (string)jsondata["event_stage"][i]["user"]["ranking"];
                _Config._MUSIC_DATA.next_reward_point = (string)jsondata["event_stage"][i]["user"]["next_reward_point"];

            }
            // With no event stages the list still gets one event entry. It is keyed by whatever
            // eventMusicID held before this call, named EVENT STAGE with state 3, and its point
            // and ranking are shown as a dash.
            if(jsondata["event_stage"].Count == 0)
            {
                _Config._MUSIC_DATA.Music_in_Stage_list.Add(_Config._MUSIC_DATA.eventMusicID);

                _Config._MUSIC_DATA.stage_name.AddOrReplace(_Config._MUSIC_DATA.eventMusicID, "EVENT STAGE");
                _Config._MUSIC_DATA.Stage_purchase.AddOrReplace(_Config._MUSIC_DATA.eventMusicID, 3);

                _Config._MUSIC_DATA.total_point = "-";
                _Config._MUSIC_DATA.ranking = "-";

            }
        }
        catch
        {
            // The same fallback as the empty case, reached when the event section cannot be read.
            _Config._MUSIC_DATA.Music_in_Stage_list.Add(_Config._MUSIC_DATA.eventMusicID);

            _Config._MUSIC_DATA.stage_name.AddOrReplace(_Config._MUSIC_DATA.eventMusicID, "EVENT STAGE");
            _Config._MUSIC_DATA.Stage_purchase.AddOrReplace(_Config._MUSIC_DATA.eventMusicID, 3);

            _Config._MUSIC_DATA.total_point = "-";
            _Config._MUSIC_DATA.ranking = "-";
        }


        // Unlike the event section, nothing here is caught. A missing or non-numeric field ends
        // set_parametor, and the remaining songs and the achievement totals are not written.
        for (var i = 0; i < jsondata["stage"].Count; i++)
        {
            // Stage tables are keyed by stage_id, while the per-song tables below are keyed by
            // music_id.
            _Config._MUSIC_DATA.Music_in_Stage_list.Add((string)jsondata["stage"][i]["stage_id"]);
            _Config._MUSIC_DATA.Stage_purchase.AddOrReplace((string)jsondata["stage"][i]["stage_id"], Int32.Parse((string)jsondata["stage"][i]["purchase"]));

            _Config._MUSIC_DATA.stage_name.AddOrReplace((string)jsondata["stage"][i]["stage_id"], (string)jsondata["stage"][i]["stage_name"]);

            for (var o = 0; o < jsondata["stage"][i]["music"].Count; o++)
            {
                _Config._MUSIC_DATA.Expert_Music_Score_Path.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], Path.Combine(_Config._PATH_DATA.Score_E, (string)jsondata["stage"][i]["music"][o]["game_title"]));
                _Config._MUSIC_DATA.Hard_Music_Score_Path.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], Path.Combine(_Config._PATH_DATA.Score_H, (string)jsondata["stage"][i]["music"][o]["game_title"]));
                _Config._MUSIC_DATA.Normal_Music_Score_Path.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], Path.Combine(_Config._PATH_DATA.Score_N, (string)jsondata["stage"][i]["music"][o]["game_title"]));

                _Config._MUSIC_DATA.Music_Title.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], (string)jsondata["stage"][i]["music"][o]["music_title"]);
                _Config._MUSIC_DATA.Music_Audio_name.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], (string)jsondata["stage"][i]["music"][o]["game_title"]);
                _Config._MUSIC_DATA.Music_Demo_Path.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], Path.Combine(_Config._PATH_DATA.Sounds_demo, (string)jsondata["stage"][i]["music"][o]["game_title"] + "_short"));
                _Config._MUSIC_DATA.Expert_Hight_Score.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], Int32.Parse((string)jsondata["stage"][i]["music"][o]["expert"]["score"]));
                _Config._MUSIC_DATA.Expert_Difficulty.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], Int32.Parse((string)jsondata["stage"][i]["music"][o]["expert"]["difficulty"]));
                _Config._MUSIC_DATA.Hard_Hight_Score.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], Int32.Parse((string)jsondata["stage"][i]["music"][o]["hard"]["score"]));
                _Config._MUSIC_DATA.Hard_difficulty.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], Int32.Parse((string)jsondata["stage"][i]["music"][o]["hard"]["difficulty"]));
                _Config._MUSIC_DATA.Normal_Hight_Score.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], Int32.Parse((string)jsondata["stage"][i]["music"][o]["normal"]["score"]));
                _Config._MUSIC_DATA.Normal_difficulty.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], Int32.Parse((string)jsondata["stage"][i]["music"][o]["normal"]["difficulty"]));
                _Config._MUSIC_DATA.compoer.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], (string)jsondata["stage"][i]["music"][o]["composer"]);


                // Concatenating with an empty string turns the JsonData into text whether the
                // server sent a number or a string, so Int32.Parse accepts both; a (string) cast
                // needs a JSON string. A clear value of 1 or "1" stores 1 either way.
                _Config._MUSIC_DATA.normal_clear_flag.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], Int32.Parse("" + jsondata["stage"][i]["music"][o]["normal"]["clear"]));
                _Config._MUSIC_DATA.hard_clear_flag.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], Int32.Parse("" + jsondata["stage"][i]["music"][o]["hard"]["clear"]));
                _Config._MUSIC_DATA.expert_clear_flag.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], Int32.Parse("" + jsondata["stage"][i]["music"][o]["expert"]["clear"]));


                _Config._MUSIC_DATA.standard_normal_clear_flag.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], Int32.Parse("" + jsondata["stage"][i]["music"][o]["normal"]["clear_normal"]));
                _Config._MUSIC_DATA.standard_hard_clear_flag.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], Int32.Parse("" + jsondata["stage"][i]["music"][o]["hard"]["clear_normal"]));
                _Config._MUSIC_DATA.standard_expert_clear_flag.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], Int32.Parse("" + jsondata["stage"][i]["music"][o]["expert"]["clear_normal"]));

                _Config._Otogami_DATA.monster_number.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], Int32.Parse("" + jsondata["stage"][i]["music"][o]["enemy_info"]["monster_number"]));
                _Config._Otogami_DATA.monster_rarity.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], Int32.Parse("" + jsondata["stage"][i]["music"][o]["enemy_info"]["monster_rarity"]));
                _Config._Otogami_DATA.monster_atk_N.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], Int32.Parse("" + jsondata["stage"][i]["music"][o]["enemy_info"]["normal"]["enemy_param"]["attack"]));
                _Config._Otogami_DATA.monster_def_N.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], Int32.Parse("" + jsondata["stage"][i]["music"][o]["enemy_info"]["normal"]["enemy_param"]["defense"]));
                _Config._Otogami_DATA.monster_stamina_N.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], Int32.Parse("" + jsondata["stage"][i]["music"][o]["enemy_info"]["normal"]["enemy_param"]["hp"]));
                

                // Each difficulty's skills sit in their own try, so a missing slot stops only that
                // difficulty's remaining slots. With slot_1 present and slot_2 absent, slot 1's id
                // and level are written, while slots 2 and 3 keep any value from an earlier fetch
                // for that song. Ids and levels are stored as raw strings.
                try
                {
                    _Config._Otogami_DATA.monster_skill_1_N.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], (string)jsondata["stage"][i]["music"][o]["enemy_info"]["normal"]["skill_list"]["slot_1"]["skill_id"]);
                    _Config._Otogami_DATA.monster_skill_level1_N.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], (string)jsondata["stage"][i]["music"][o]["enemy_info"]["normal"]["skill_list"]["slot_1"]["skill_level"]);
                    _Config._Otogami_DATA.monster_skill_2_N.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], (string)jsondata["stage"][i]["music"][o]["enemy_info"]["normal"]["skill_list"]["slot_2"]["skill_id"]);
                    _Config._Otogami_DATA.monster_skill_level2_N.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], (string)jsondata["stage"][i]["music"][o]["enemy_info"]["normal"]["skill_list"]["slot_2"]["skill_level"]);
                    _Config._Otogami_DATA.monster_skill_3_N.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], (string)jsondata["stage"][i]["music"][o]["enemy_info"]["normal"]["skill_list"]["slot_3"]["skill_id"]);
                    _Config._Otogami_DATA.monster_skill_level3_N.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], (string)jsondata["stage"][i]["music"][o]["enemy_info"]["normal"]["skill_list"]["slot_3"]["skill_level"]);
                }
                catch { }
                _Config._Otogami_DATA.monster_atk_H.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], Int32.Parse("" + jsondata["stage"][i]["music"][o]["enemy_info"]["hard"]["enemy_param"]["attack"]));
                _Config._Otogami_DATA.monster_def_H.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], Int32.Parse("" + jsondata["stage"][i]["music"][o]["enemy_info"]["hard"]["enemy_param"]["defense"]));
                _Config._Otogami_DATA.monster_stamina_H.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], Int32.Parse("" + jsondata["stage"][i]["music"][o]["enemy_info"]["hard"]["enemy_param"]["hp"]));

                try
                {
                    _Config._Otogami_DATA.monster_skill_1_H.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], (string)jsondata["stage"][i]["music"][o]["enemy_info"]["hard"]["skill_list"]["slot_1"]["skill_id"]);
                    _Config._Otogami_DATA.monster_skill_level1_H.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], (string)jsondata["stage"][i]["music"][o]["enemy_info"]["hard"]["skill_list"]["slot_1"]["skill_level"]);
                    _Config._Otogami_DATA.monster_skill_2_H.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], (string)jsondata["stage"][i]["music"][o]["enemy_info"]["hard"]["skill_list"]["slot_2"]["skill_id"]);
                    _Config._Otogami_DATA.monster_skill_level2_H.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], (string)jsondata["stage"][i]["music"][o]["enemy_info"]["hard"]["skill_list"]["slot_2"]["skill_level"]);
                    _Config._Otogami_DATA.monster_skill_3_H.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], (string)jsondata["stage"][i]["music"][o]["enemy_info"]["hard"]["skill_list"]["slot_3"]["skill_id"]);
                    _Config._Otogami_DATA.monster_skill_level3_H.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], (string)jsondata["stage"][i]["music"][o]["enemy_info"]["hard"]["skill_list"]["slot_3"]["skill_level"]);
                }
                catch { }
                _Config._Otogami_DATA.monster_atk_E.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], Int32.Parse("" + jsondata["stage"][i]["music"][o]["enemy_info"]["expert"]["enemy_param"]["attack"]));
                _Config._Otogami_DATA.monster_def_E.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], Int32.Parse("" + jsondata["stage"][i]["music"][o]["enemy_info"]["expert"]["enemy_param"]["defense"]));
                _Config._Otogami_DATA.monster_stamina_E.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], Int32.Parse("" + jsondata["stage"][i]["music"][o]["enemy_info"]["expert"]["enemy_param"]["hp"]));
                try
                {
                    _Config._Otogami_DATA.monster_skill_1_E.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], (string)jsondata["stage"][i]["music"][o]["enemy_info"]["expert"]["skill_list"]["slot_1"]["skill_id"]);
                    _Config._Otogami_DATA.monster_skill_level1_E.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], (string)jsondata["stage"][i]["music"][o]["enemy_info"]["expert"]["skill_list"]["slot_1"]["skill_level"]);
                    _Config._Otogami_DATA.monster_skill_2_E.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], (string)jsondata["stage"][i]["music"][o]["enemy_info"]["expert"]["skill_list"]["slot_2"]["skill_id"]);
                    _Config._Otogami_DATA.monster_skill_level2_E.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], (string)jsondata["stage"][i]["music"][o]["enemy_info"]["expert"]["skill_list"]["slot_2"]["skill_level"]);
                    _Config._Otogami_DATA.monster_skill_3_E.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], (string)jsondata["stage"][i]["music"][o]["enemy_info"]["expert"]["skill_list"]["slot_3"]["skill_id"]);
                    _Config._Otogami_DATA.monster_skill_level3_E.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], (string)jsondata["stage"][i]["music"][o]["enemy_info"]["expert"]["skill_list"]["slot_3"]["skill_level"]);
                }
                catch { }
                // Keyed by monster_number, not music_id. Songs that share a monster share one
                // encount entry, and the last song read sets it.
                _Config._Otogami_DATA.encount.AddOrReplace("" + jsondata["stage"][i]["music"][o]["enemy_info"]["monster_number"], Int32.Parse("" + jsondata["stage"][i]["music"][o]["enemy_info"]["encount"]));
                // The explicit string cast means monster_rarity must arrive as a JSON string here,
                // even though the line that fills monster_rarity also accepts a number.
                _Config._Otogami_DATA.monster_rarity_img.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], Path.Combine(_Config._PATH_DATA.Tex_Frame_Rearity, (string)jsondata["stage"][i]["music"][o]["enemy_info"]["monster_rarity"]));

                _Config._Otogami_DATA.monster_name_dic.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], (string)jsondata["stage"][i]["music"][o]["enemy_info"]["monster_name"]);

                // Filling mission_grope_H is what lets Start skip the fetch on a later visit
                // within ten minutes.
                _Config._Otogami_DATA.mission_grope_N.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], Int32.Parse("" + jsondata["stage"][i]["music"][o]["normal"]["mission_group"]));
                _Config._Otogami_DATA.mission_value_N.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], Int32.Parse("" + jsondata["stage"][i]["music"][o]["normal"]["mission_value"]));
                _Config._Otogami_DATA.mission_grope_H.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], Int32.Parse("" + jsondata["stage"][i]["music"][o]["hard"]["mission_group"]));
                _Config._Otogami_DATA.mission_value_H.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], Int32.Parse("" + jsondata["stage"][i]["music"][o]["hard"]["mission_value"]));
                _Config._Otogami_DATA.mission_grope_E.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], Int32.Parse("" + jsondata["stage"][i]["music"][o]["expert"]["mission_group"]));
                _Config._Otogami_DATA.mission_value_E.AddOrReplace((string)jsondata["stage"][i]["music"][o]["music_id"], Int32.Parse("" + jsondata["stage"][i]["music"][o]["expert"]["mission_value"]));
            }
        }
        // Totals are taken over every key in the high score tables, including songs kept from
        // earlier fetches, not only the songs in this reply.
        var JsonString = Save_Json.FileLoad("Achievement");
        JsonData data = JsonMapper.ToObject(JsonString);
        var score_total = 0;
        foreach (var i in _Config._MUSIC_DATA.Expert_Hight_Score.Keys)
        {
            score_total += _Config._MUSIC_DATA.Expert_Hight_Score[i];
        }
        data["Score_num"][2]["value"] = score_total;
        score_total = 0;
        foreach (var i in _Config._MUSIC_DATA.Hard_Hight_Score.Keys)
        {
            score_total += _Config._MUSIC_DATA.Hard_Hight_Score[i];
        }
        data["Score_num"][1]["value"] = score_total;
        score_total = 0;
        foreach (var i in _Config._MUSIC_DATA.Normal_Hight_Score.Keys)
        {
            score_total += _Config._MUSIC_DATA.Normal_Hight_Score[i];
        }
        data["Score_num"][0]["value"] = score_total;
        // Written after the tables are filled, so the saved totals include this reply's scores.
        Save_Json.FileWrite("Achievement",JsonMapper.ToJson(data));

    }


}
