/*
 * Fetches the event ranking for the configured event and hands it to Event_Ranking_Node.
 * first_post requests only while the node's Rank list is empty. post_make builds the form and
 * starts StartPost, which shows nowLoading, waits for post.Post to finish, parses its result as
 * JSON and passes it to set_parametor. set_parametor replaces the node's collections, copies each
 * entry plus the player's own rank and points, then calls make_nodes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/*
 * EventRanking _Post クラス
 * 付属しているランキングの画面通信を取得する
 */

public class Event_Ranking_Post : MonoBehaviour {
    public World_Config _Config;
    public Postrequests post;   //通信をしているScriptの変数
    public GameObject nowLoading;   // ドーナツのスクイズをさせるObject
    public Event_Ranking_Node _Event_Ranking_Node;
    public SelectPost _SelectPost;

    /*	ランキングの初期通信　*/
    public void first_post(){
        // Rank stays non-empty once a response with entries has been copied, so later calls reuse
        // it. A response with no entries leaves Rank empty, and the next call requests again.
        if(_Event_Ranking_Node.Rank.Count != 0){
            return;
        }else{
            post_make();
        }
    }
    
    /* ランキングのポスト用　*/
    public void post_make()
    {
        // Set before the request starts, so it holds 32 even when the request later fails.
        _SelectPost.last_post = 32;
        WWWForm wwwForm = new WWWForm();
        string url = "https://game-server.example/music/select/event_lanking";

        wwwForm.AddField("event_id", _Config._MUSIC_DATA.event_id);
        // The form is sent as its encoded body bytes rather than as a WWWForm.
        byte[] rawData = wwwForm.data;

        StartCoroutine(StartPost(rawData, url));
    }

    /*	Post通信のコルーチン	*/
    IEnumerator StartPost(byte[] rawData, string url)
    {
        nowLoading.SetActive(true);
        // The inner enumerator is kept so its Current can be read as the response string once the
        // yield below has waited for it to finish.
        IEnumerator Post_Corutine = post.Post(rawData, url);
        yield return StartCoroutine(Post_Corutine); //戻り値待ち

        // データのデコード
        JsonData jsondata;

        try{
            // A Current that fails the string cast and malformed JSON both land in the catch.
            jsondata = JsonMapper.ToObject((string)Post_Corutine.Current);
        }catch{
            // On an unreadable response (a failed request included) the coroutine ends early, with
            // nowLoading turned off.
            nowLoading.SetActive(false);
            yield break;
        }

        set_parametor(jsondata);
        nowLoading.SetActive(false);
    }

    /* Json情報をEvent_Ranking_Node クラスに渡す*/
    void set_parametor(JsonData jsondata)
    {
        // Fresh collections drop the previous response's data. Because Add throws on a repeated
        // key, each rank string must appear only once per response.
        _Event_Ranking_Node.Rank = new List<string>();
        _Event_Ranking_Node.user_name = new Dictionary<string, string>();
        _Event_Ranking_Node.point = new Dictionary<string, string>();
        _Event_Ranking_Node.otogami_number = new Dictionary<string, string>();
        _Event_Ranking_Node.otogami_rarity = new Dictionary<string, string>();

        // Each lanking entry must carry rank, user_name, point, partner_otogami_number and rarity,
        // all read with (string) casts.
        for (int i = 0; i < jsondata["lanking"].Count; i++){
            _Event_Ranking_Node.Rank.Add((string)jsondata["lanking"][i]["rank"]);
            _Event_Ranking_Node.user_name.Add((string)jsondata["lanking"][i]["rank"], (string)jsondata["lanking"][i]["user_name"]);
            _Event_Ranking_Node.point.Add((string)jsondata["lanking"][i]["rank"], (string)jsondata["lanking"][i]["point"]);
            _Event_Ranking_Node.otogami_number.Add((string)jsondata["lanking"][i]["rank"], (string)jsondata["lanking"][i]["partner_otogami_number"]);
            _Event_Ranking_Node.otogami_rarity.Add((string)jsondata["lanking"][i]["rank"], (string)jsondata["lanking"][i]["rarity"]);
        }

        _Event_Ranking_Node.user_point = (string)jsondata["user_lanking"]["point"];
        _Event_Ranking_Node.user_rank =(string)jsondata["user_lanking"]["rank"];
        // The node rebuilds its rows only after every field, including the player's own rank and
        // points, is set.
        _Event_Ranking_Node.make_nodes();
    }
}
