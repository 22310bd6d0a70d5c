/*
 * Requests the initial download data and stores the skill table in Skill_DATA and the server data
 * version in User_DATA. It then compares the app version against that data version. If the app is
 * behind, an update popup opens with its return and retry buttons hidden; otherwise
 * app_version_cheack becomes true. A response that fails to parse ends the coroutine without any
 * message.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using LitJson;

public class first_download_Post : MonoBehaviour
{

	public Postrequests post;
	public User_DATA _User_DATA;
	public MUSIC_DATA _MUSIC_DATA;
	public Otogami_DATA _Otogami_DATA;
	public Score_DATA _Score_DATA;
	public Otogami_Score_DATA _Otogami_Score_DATA;
	public Skill_DATA _Skill_DATA;
	public Popups Retry;
	public GameObject _return;
	public GameObject _retry;
	public bool app_version_cheack = false;

	public void post_make ()
	{
		WWWForm form = new WWWForm ();
		string url = "https://game-server.example/user/download/index";

		form.AddField ("stage_id", "1");

		byte[] rawData = form.data;

		StartCoroutine (StartPost (rawData, url));
	}
	IEnumerator StartPost (byte[] rawData, string url)
	{
		// Running Post as a nested coroutine leaves its last yielded value in Current, which is
		// then read as the JSON text.
		var Post_Corutine = post.Post (rawData, url);
		yield return StartCoroutine (Post_Corutine);

		JsonData jsondata;

		try {
			jsondata = JsonMapper.ToObject ((string)Post_Corutine.Current);
		} catch {
			yield break;
		}

		set_parametor (jsondata);
	}

	void set_parametor (JsonData jsondata)
	{
		//ここからログインのではないデータ//

		_User_DATA.data_version = (string)jsondata ["url_info"] ["data_version"];

		for (int i = 0; i < jsondata["skill_info"].Count; i++) {
			_Skill_DATA.skill_name.AddOrReplace ((string)jsondata ["skill_info"][i] ["skill_id"], (string)jsondata ["skill_info"][i] ["skill_name"]);
			_Skill_DATA.rarity.AddOrReplace ((string)jsondata ["skill_info"][i] ["skill_id"], (string)jsondata ["skill_info"][i] ["rarity"]);
			_Skill_DATA.content.AddOrReplace ((string)jsondata ["skill_info"][i] ["skill_id"], (string)jsondata ["skill_info"][i] ["content"]);
			_Skill_DATA.level_max.AddOrReplace ((string)jsondata ["skill_info"][i] ["skill_id"], (string)jsondata ["skill_info"][i] ["level_max"]);

			// Every value_info entry of a skill writes to the same skill_id key in each table.
			for (int e = 0; e < jsondata["skill_info"][i]["value_info"].Count; e++) {
				_Skill_DATA.value_1.AddOrReplace ((string)jsondata ["skill_info"] [i] ["skill_id"], int.Parse ((string)jsondata ["skill_info"] [i] ["value_info"] [e] ["value_1"]));
				_Skill_DATA.value_2.AddOrReplace ((string)jsondata ["skill_info"] [i] ["skill_id"], int.Parse ((string)jsondata ["skill_info"] [i] ["value_info"] [e] ["value_2"]));
				_Skill_DATA.value_3.AddOrReplace ((string)jsondata ["skill_info"] [i] ["skill_id"], int.Parse ((string)jsondata ["skill_info"] [i] ["value_info"] [e] ["value_3"]));
				_Skill_DATA.value_4.AddOrReplace ((string)jsondata ["skill_info"] [i] ["skill_id"], int.Parse ((string)jsondata ["skill_info"] [i] ["value_info"] [e] ["value_4"]));
				_Skill_DATA.skill_time.AddOrReplace ((string)jsondata ["skill_info"] [i] ["skill_id"], int.Parse ((string)jsondata ["skill_info"] [i] ["value_info"] [e] ["skill_time"]));
			}
		}

		//アプリのバージョンを確認する//
		char[] splitToken = { '.' };
		string[] users_app_version = _User_DATA.app_version.Split (splitToken);
		string[] latest_version = _User_DATA.data_version.Split (splitToken);

		// Segments are compared as integers from left to right: 1.2.0 against 1.10.0 stops at 2 <
		// 10 and asks for an update, while 1.3 against 1.2.9 breaks at 3 > 2. Only the common
		// prefix is compared, so 1.2 against 1.2.1 counts as current.
		for (int i = 0; i < users_app_version.Length && i < latest_version.Length; i++) {
			// A non-numeric segment makes int.Parse throw, which leaves app_version_cheack false.
			if (int.Parse (users_app_version [i]) > int.Parse (latest_version [i])) {
				break;
			}
			if (int.Parse (users_app_version [i]) < int.Parse (latest_version [i])) {
				Text text = Retry.transform.FindChild ("Background/message").GetComponent<Text> ();
				text.text = "アプリの更新があります。アプリをアップデートしてください。";

				_return.SetActive (false);
				_retry.SetActive (false);

				Retry.OtherOpen ();
				return;
			}
		}

		// Reached when no segment was lower, including when the versions are equal.
		app_version_cheack = true;
	}
}
