/*
 * Requests the ranking for the stage on the current scroll page, the selected music and the
 * selected difficulty, then hands the result to RankingNode. post_make builds the form and starts
 * StartPost, which shows nowLoading and waits for post.Post. StartPost then parses the result as
 * JSON, copies it with set_parametor and calls make_nodes. Rows are keyed by user_id, and each
 * successful response replaces the node's collections.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

/*
 * Ranking_PostReqest クラス
 * song select ranking のリクエストを送るクラス
 */
public class Ranking_PostReqest : MonoBehaviour {

    public World_Config _Config;
    public FixedScrollRect _FixedScrollRect;
    public RankingNode _RankingNode;
    public Postrequests post;   //通信をしているScriptの変数
    public GameObject nowLoading;   //ドーナツのスクイズをさせるObject
    public SelectPost _SelectPost;

    static Dictionary<string, int> js;

    /* ランキングのポスト用　*/
    public void post_make()
    {
        _SelectPost.last_post = 4;
        WWWForm wwwForm = new WWWForm();
        string url = "https://game-server.example//music/select/lanking";

        /* ランキング通信の際に必要な引数を換えるために */
        wwwForm.AddField("stage_id", _Config._MUSIC_DATA.Music_in_Stage_list[_FixedScrollRect.crrent_world]);
        wwwForm.AddField("music_id", _Config._MUSIC_DATA.now_select_Music);

        // NORMAL, HARD and EXPERT map to 0, 1 and 2; any other value adds no difficulty field to
        // the form.
        switch (_Config._MUSIC_DATA.now_select_difficult)
        {
            case "NORMAL":
                wwwForm.AddField("difficulty", 0);
                break;
            case "HARD":
                wwwForm.AddField("difficulty", 1);
                break;
            case "EXPERT":
                wwwForm.AddField("difficulty", 2);
                break;
        }
        

        byte[] rawData = wwwForm.data;

        StartCoroutine(StartPost(rawData, url));
    }

    /*	Post通信のコルーチン	*/
    IEnumerator StartPost(byte[] rawData, string url)
    {
        nowLoading.SetActive(true);
        IEnumerator Post_Corutine = post.Post(rawData, url);
        yield return StartCoroutine(Post_Corutine); //戻り値待ち

        // データのデコード
        JsonData jsondata;

        try
        {
            // A Current that fails the string cast and malformed JSON both go to the catch.
            jsondata = JsonMapper.ToObject((string)Post_Corutine.Current);
        }
        catch
        {
            // If the response can't be parsed, nowLoading is turned off and the rows are left
            // unchanged.
            nowLoading.SetActive(false);
            yield break;
        }

        set_parametor(jsondata);
        nowLoading.SetActive(false);
        // make_nodes runs after the data is copied and appends rows; it does not remove rows
        // already under Content.
        _RankingNode.make_nodes();
    }

    /* RankingNode クラスに　jsonData を渡す　*/
    void set_parametor(JsonData jsondata)
    {
        // Fresh collections keep the previous response from mixing in. Add throws on a repeated
        // user_id, so each user may appear only once per response.
        _RankingNode.Ranking_ID = new List<string>();
        _RankingNode.user_name = new Dictionary<string, string>();
        _RankingNode.score = new Dictionary<string, string>();
        _RankingNode.lank = new Dictionary<string, string>();
        _RankingNode.otogami_number = new Dictionary<string, string>();
        _RankingNode.otogami_rarity = new Dictionary<string, string>();

        // Each lanking entry needs user_id, user_name, score, rank, partner_otogami_number and
        // rarity, all read as strings.
        for (int i = 0; i < jsondata["lanking"].Count; i++)
        {
            _RankingNode.Ranking_ID.Add((string)jsondata["lanking"][i]["user_id"]);
            _RankingNode.user_name.Add((string)jsondata["lanking"][i]["user_id"], (string)jsondata["lanking"][i]["user_name"]);
            _RankingNode.score.Add((string)jsondata["lanking"][i]["user_id"], (string)jsondata["lanking"][i]["score"]);
            _RankingNode.lank.Add((string)jsondata["lanking"][i]["user_id"], (string)jsondata["lanking"][i]["rank"]);
            _RankingNode.otogami_number.Add((string)jsondata["lanking"][i]["user_id"], (string)jsondata["lanking"][i]["partner_otogami_number"]);
            _RankingNode.otogami_rarity.Add((string)jsondata["lanking"][i]["user_id"], (string)jsondata["lanking"][i]["rarity"]);
        }
    }
}
