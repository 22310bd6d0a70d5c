using System.Collections;
using LitJson;
using UnityEngine;

/// <summary>
/// Awakens the selected recipe into a creature, paying its cost in pieces, then plays the
/// awakening, which drops the recipe and rebuilds the list.
/// </summary>
public class Otogami_Awake_Post : MonoBehaviour
{
    public SelectPost _SelectPost;
    public User_DATA _User_DATA;
    public Otogami_Score_DATA _Otogami_Score_DATA;
    public Awake_anime _Awake_anime;
    public Postrequests post;
    public GameObject nowLoading;

    public void post_make()
    {
        _SelectPost.last_post = 17;
        WWWForm form = new WWWForm();
        string url = "https://game-server.example/myrecipe/awake/index";
        form.AddField("recipe_id", _Otogami_Score_DATA.now_select_score_id);
        byte[] rawData = form.data;
        StartCoroutine(StartPost(rawData, url, _Otogami_Score_DATA.now_select_score_id));
    }

    IEnumerator StartPost(byte[] rawData, string url, string score_id)
    {
        nowLoading.SetActive(true);
        IEnumerator Post_Corutine = post.Post(rawData, url);
        yield return StartCoroutine(Post_Corutine);
        JsonData jsondata;
        try
        {
            jsondata = JsonMapper.ToObject((string)Post_Corutine.Current);
        }
        catch
        {
            nowLoading.SetActive(false);
            yield break;
        }
        nowLoading.SetActive(false);
        // A nonzero result (too few pieces, or an unknown recipe) changes nothing.
        if ((int)jsondata["result"] == 0)
        {
            _User_DATA.piece -= _Otogami_Score_DATA.cost[score_id];
            _Awake_anime.awake_anime(score_id);
        }
    }
}
