using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Sends present requests to the game server and copies the JSON reply into PresentNode. Start asks
/// for the list at offset 0. get_Item sends a receive request for one present_id. Both go through
/// StartPost, which shows a loader, waits for Postrequests.Post, and passes the parsed reply to
/// set_parametor to rebuild the rows.
/// </summary>
public class Present_PostReqest : MonoBehaviour
{
    public PresentNode _PresentNode;
    public Postrequests post;
    public GameObject nowLoading;

    public SelectPost _SelectPost;

    // Start is called before the first frame update
    void Start()
    {
        post_make();
    }

    public void post_make()
    {
        _SelectPost.last_post = 5;
        //初期プレゼントリクエストを送るために用意する変数
        WWWForm form = new WWWForm();
        string url = "https://game-server.example/user/present/index";
        //httpリクエスト用のフィールド入力
        form.AddField("offset", 0);

        //文字列を変種するためにごにょごにょ
        byte[] rawpost = form.data;

        StartCoroutine(StartPost(rawpost, url));
    }

    /// <summary>
    /// プレゼントを受け取るリクエストを送る
    /// </summary>
    public void get_Item(string present_id)
    {
        // The rows are cleared before sending, so if this request fails the list stays empty.
        _PresentNode.reset_content();
        WWWForm form = new WWWForm();
        string url = "https://game-server.example/user/present/receive";
        form.AddField("present_id", present_id);
        byte[] rawpost = form.data;

        StartCoroutine(StartPost(rawpost, url));
    }
    //Postリクエストをしてくれるコルーチン
    IEnumerator StartPost(byte[] rawData, string url)
    {
        nowLoading.SetActive(true);

        //通信
        IEnumerator Post_Corutine = post.Post(rawData, url);
        yield return StartCoroutine(Post_Corutine);

        //JSONをもらう
        JsonData jsondata;
        try
        {
            // The last value Post yielded is read as the reply text. If it cannot be parsed, the
            // loader hides and the stored presents stay unchanged.
            jsondata = JsonMapper.ToObject((string)Post_Corutine.Current);
        }
        catch
        {
            nowLoading.SetActive(false);
            yield break;
        }

        set_parametor(jsondata);

        nowLoading.SetActive(false);
    }
    private void set_parametor(JsonData jsondata)
    {
        //プレゼントのやつを
        //一回リセットしてからPCにプレゼントを登録していく
        _PresentNode.Present_ID = new List<string> { };
        // New collections replace the old ones, so presents missing from this reply disappear.
        _PresentNode.item_id = new Dictionary<string, string> { };
        _PresentNode.item_name = new Dictionary<string, string> { };
        _PresentNode.item_type = new Dictionary<string, string> { };
        _PresentNode.stock = new Dictionary<string, string> { };
        _PresentNode.expire = new Dictionary<string, string> { };
        _PresentNode.subjects = new Dictionary<string, string> { };

        try
        {
            // If this read throws, message keeps its earlier value.
            _PresentNode.message = (string)jsondata["message"];
        }
        catch
        {

        }

        for (int i = 0; i < jsondata["present_list"].Count; i++)
        {
            //プレゼントIDは一応持っておく 一覧をとるために
            _PresentNode.Present_ID.Add((string)jsondata["present_list"][i]["present_id"]);
            // A repeated present_id makes Add throw, which stops the loop before make_nodes runs.
            _PresentNode.item_id.Add((string)jsondata["present_list"][i]["present_id"], (string)jsondata["present_list"][i]["item_id"]);
            _PresentNode.item_name.Add((string)jsondata["present_list"][i]["present_id"], (string)jsondata["present_list"][i]["item_name"]);
            _PresentNode.item_type.Add((string)jsondata["present_list"][i]["present_id"], (string)jsondata["present_list"][i]["item_type"]);
            _PresentNode.stock.Add((string)jsondata["present_list"][i]["present_id"], (string)jsondata["present_list"][i]["stock"]);
            _PresentNode.expire.Add((string)jsondata["present_list"][i]["present_id"], (string)jsondata["present_list"][i]["expire"]);
            _PresentNode.subjects.Add((string)jsondata["present_list"][i]["present_id"], (string)jsondata["present_list"][i]["subject"]);
        }

        //プレゼントオブジェクトを作成する
        _PresentNode.make_nodes();

    }

}
