/*
 * Posts the user id and monster number 5 to the server while a loading indicator is shown. It then
 * records the returned monster_id as the user's Otogami, and sets the number, name and icon number
 * locally to match 5.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class get_Otogami_Post : MonoBehaviour
{

	public User_DATA _User_DATA;
	public Otogami_DATA _Otogami_DATA;
	public PATH_DATA _PATH_DATA;
	public SelectPost _SelectPost;

	public GameObject nowLoading;
	public Postrequests post;

	public void post_make ()
	{
		_SelectPost.last_post = 20;

		WWWForm form = new WWWForm ();
		string url = "https://game-server.example/myrecipe/tutorial/index";

		// Without a saved user_id, the request sends "1".
		form.AddField ("user_id", PlayerPrefs.GetString ("user_id", "1"));
		form.AddField ("monster_number", 5);


		byte[] rawData = form.data;

		StartCoroutine (StartPost (rawData, url));
	}

	IEnumerator StartPost (byte[] rawData, string url)
	{
		nowLoading.SetActive (true);

		var Post_Corutine = post.Post (rawData, url);
		yield return StartCoroutine (Post_Corutine);

		JsonData jsondata;

		try {
			jsondata = JsonMapper.ToObject ((string)Post_Corutine.Current);
		} catch {
			// On an unparsable response the coroutine ends here, before the loading indicator is
			// hidden.
			yield break;
		}

		set_parametor (jsondata);

		nowLoading.SetActive (false);
	}

	void set_parametor (JsonData jsondata)
	{
		//ここからログインのではないデータ//

		_Otogami_DATA.My_Otogami_ID = (string)jsondata ["monster_id"];
		_Otogami_DATA.My_Otogami_Number = "5";
		_Otogami_DATA.My_Otogami_Name = "ナミネ";
		_User_DATA.User_Icon_Otogami_Number = "5";
	}
}
