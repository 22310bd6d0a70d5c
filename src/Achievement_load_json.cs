/*
 * Loads the local achievement JSON at start, then asks the server for the album list for this
 * user. It counts the entries marked registered and writes that count into the Otogami_kind
 * achievement. It then rebuilds the list through Achievement_create_node. The loading indicator
 * covers the whole request.
 */
using UnityEngine;
using LitJson;
using System.Collections;

public class Achievement_load_json : MonoBehaviour {
	public JsonData jsondata;
	public SelectPost _SelectPost;
	public GameObject nowLoading;
	public LoadingAnimation _LoadingAnimation;
	public Postrequests post;
	public Achievement_create_node _Achievement_create_node;

	void Start () {
		string json_text = Save_Json.FileLoad("Achievement");
		jsondata = JsonMapper.ToObject (json_text);
		post_make ();
	}

	//投げるpost
	public void post_make(){
		// A code that SelectPost keeps for the request in flight.
		_SelectPost.last_post = 27;
		WWWForm form = new WWWForm ();
		string Post_URL = "https://game-server.example/register/otogami_list/index";
		// Falls back to "1" when no user_id is stored.
		form.AddField ("user_id", PlayerPrefs.GetString ("user_id", "1"));
		byte[] rawData = form.data;
		StartCoroutine (StartPost (rawData, Post_URL));
	}

	// 処理の実行
	IEnumerator StartPost (byte[] rawData, string url) {
		nowLoading.SetActive (true);
		// コルーチンが戻ってくるまで待つ
		IEnumerator Post_Corutine = post.Post (rawData, url);
		// Once the inner coroutine ends, its Current holds the last value it yielded, read below
		// as the reply text.
		yield return StartCoroutine (Post_Corutine);

		JsonData json_data;
		try{
			// An unparsable reply (e.g. a failed request) ends the loading and the coroutine.
			json_data = JsonMapper.ToObject ((string)Post_Corutine.Current);
		}catch{
			nowLoading.SetActive (false);
			_LoadingAnimation.FadeOut ();
			yield break;
		}
		set_parametor (json_data);
		nowLoading.SetActive (false);
		_LoadingAnimation.FadeOut ();
	}

	//とってきたデータの整理
	private void set_parametor(JsonData json_data){ 
		int registered_count = 0;
		for (int i = 0; i < json_data ["otogami_list"].Count; i++) {
			// Only the exact string "1" counts; any other register value is skipped.
			if ((string)json_data ["otogami_list"] [i] ["register"] == "1") {
				registered_count++;
			}
		}
		jsondata ["Otogami_kind"] [0] ["value"] = registered_count;
		// The list is rebuilt here, after the count is written, so the node shows the new value.
		_Achievement_create_node.OnClick ();
	}
}
