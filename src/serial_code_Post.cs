/*
 * Redeems the code typed in the input field: an empty entry returns without posting; otherwise the
 * code is posted, the reply's message is shown and a confirmation popup opens. Retry code 26 is
 * set only when a request is actually made.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;
using UnityEngine.UI;

public class serial_code_Post : MonoBehaviour {

	public SelectPost _SelectPost;
	public GameObject nowLoading;
	public Postrequests post;
	public InputField _serial_code;
	public Text serial_code_message;
	public Popups _serial_code_confirme;

    public void post_make(){
		if(_serial_code.text == string.Empty){
			return;
		}

		_SelectPost.last_post = 26;
		WWWForm form = new WWWForm();
		string url = "https://game-api.example/user/serial/index";

		form.AddField("code",_serial_code.text);

		byte[] rawData = form.data;
		StartCoroutine(StartPost(rawData, url));
	}

	private IEnumerator StartPost(byte[] rawData, string url){
		nowLoading.SetActive(true);
		IEnumerator Post_Corutine = post.Post(rawData, url);
		yield return StartCoroutine(Post_Corutine);
		JsonData jsondata = null;
		// If parsing fails, the loading overlay is hidden and no message is shown.
		try{//通信エラー対策
			jsondata = JsonMapper.ToObject((string)Post_Corutine.Current);
		}catch{
			nowLoading.SetActive(false);
			yield break;
		}
		set_parametor(jsondata);
		nowLoading.SetActive(false);
	}

	private void set_parametor(JsonData jsondata){
		// The cast expects "message" in the reply to hold a JSON string.
		serial_code_message.text = (string)jsondata["message"];

		_serial_code_confirme.OtherOpen();
	}
}
