/*
 * Posts the social token, secret and account type to the profile-link endpoint, then records the
 * account type in the local save data and switches the link buttons. post_make sets retry code 29
 * first, so a retry resends whatever the three fields hold at that point; callers fill them before
 * calling.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;

public class profile_link_Post : MonoBehaviour {
	public SelectPost _SelectPost;

	public User_DATA _User_DATA;
	public GameObject nowLoading;
	public Postrequests post;

	/// <summary>
	/// NonSerialized keeps these values out of the inspector and scene data, so they exist only for
	/// the current run.
	/// </summary>
	[System.NonSerialized]
	public string access_token;
	[System.NonSerialized]
	public string access_secret;
	[System.NonSerialized]
	public string account_type;

	public GameObject[] buttons;

	public void post_make(){
		_SelectPost.last_post = 29;
		WWWForm form = new WWWForm();
		string url = "https://game-api.example/user/profile/link";

		form.AddField("access_token",access_token);
		form.AddField("access_secret",access_secret);
        form.AddField("account_type",account_type);

		byte[] rawData = form.data;

		StartCoroutine(StartPost(rawData, url));
	}

	private IEnumerator StartPost(byte[] rawData, string url){
		nowLoading.SetActive(true);
		IEnumerator Post_Corutine = post.Post(rawData, url);
		yield return StartCoroutine(Post_Corutine);
		JsonData jsondata = null;
		// If the reply is not valid JSON the coroutine stops here, hiding nowLoading and leaving
		// the save file untouched.
		try{//通信エラー対策
			jsondata = JsonMapper.ToObject((string)Post_Corutine.Current);
		}catch{
			nowLoading.SetActive(false);
			yield break;
		}
		set_parametor(jsondata);
		nowLoading.SetActive(false);
	}

	/// <summary>
	/// The reply's contents are never read; any valid JSON leads to the save update and the button
	/// change.
	/// </summary>
	private void set_parametor(JsonData jsondata){

		string jsonstring = Save_Json.FileLoad("savedata");
		JsonData user_save_data = JsonMapper.ToObject(jsonstring);

        user_save_data["type"] = account_type;

		Save_Json.FileWrite("savedata", JsonMapper.ToJson(user_save_data));

		buttons[0].SetActive(true);
		buttons[1].SetActive(false);
		buttons[2].SetActive(false);
	}
}
