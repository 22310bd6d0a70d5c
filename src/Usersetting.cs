/*
 * Fills the profile panel from User_DATA: name, rank, icon, frame, experience bar and currencies.
 * Start also reloads experience from the "stamina" save. change repaints from in-memory values
 * only, so it shows whatever experience other code has set.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// 4-11-004 オトカミ情報出力
/// </summary>
public class UserSetting : MonoBehaviour
{
	public Text UserName;
	public Text Rank;
	public Image User_Icon;
	public Image User_Icon_Frame;
	public User_DATA _User_DATA;
	public Otogami_DATA _Otogami_DATA;
	public PATH_DATA _PATH_DATA;
	public Text exp_text;
	public Slider exp_slider;
	public Text stone;
	public Text money;
	public Text piace;

	//起動時//
	void Start ()
	{
		Sprite[] frame = Resources.LoadAll<Sprite> (_PATH_DATA.Tex_Frame_Rearity);

		//ユーザーデータの出力//
		UserName.text = _User_DATA.user_name;

		Rank.text = "" + _User_DATA.rank;

		AssetBundleCachingLoad.CallLoadSprite (User_Icon, _PATH_DATA.Tex_Otogami_Thum + _User_DATA.User_Icon_Otogami_Number, "" + _User_DATA.User_Icon_Otogami_Number, 0, this);

		// The frame is picked by sprite name; if no sprite matches, Array.Find returns null and
		// the frame sprite is cleared.
		User_Icon_Frame.sprite = Array.Find (frame, (Sprite sprite) => {
			return sprite.name.Equals (_User_DATA.User_Icon_Frame_name);
		});

		string json = Save_Json.FileLoad ("stamina");

		JsonData Stamina = JsonMapper.ToObject (json);

		try{
			// Any exception while reading or parsing "exp" resets experience to 0.
			_User_DATA.experience = int.Parse ((string)Stamina ["exp"]);
		}catch{
			_User_DATA.experience = 0;
		}

		exp_text.text = _User_DATA.experience + "/" + _User_DATA.max_experience;

		// Uses float division, so 30 of 120 gives 0.25; a max_experience of 0 yields Infinity or
		// NaN instead of an exception.
		exp_slider.value = (float)_User_DATA.experience / (float)_User_DATA.max_experience;

		stone.text = "" + _User_DATA.stone;
		money.text = "" + _User_DATA.money;
		piace.text = "" + _User_DATA.piece;
	}

	public void change(){

		Sprite[] frame = Resources.LoadAll<Sprite> (_PATH_DATA.Tex_Frame_Rearity);

		//ユーザーデータの出力//
		UserName.text = _User_DATA.user_name;

		Rank.text = "" + _User_DATA.rank;

		AssetBundleCachingLoad.CallLoadSprite (User_Icon, _PATH_DATA.Tex_Otogami_Thum + _User_DATA.User_Icon_Otogami_Number, "" + _User_DATA.User_Icon_Otogami_Number, 0, this);

		User_Icon_Frame.sprite = Array.Find (frame, (Sprite sprite) => {
			return sprite.name.Equals (_User_DATA.User_Icon_Frame_name);
		});

		exp_text.text = _User_DATA.experience + "/" + _User_DATA.max_experience;

		exp_slider.value = (float)_User_DATA.experience / (float)_User_DATA.max_experience;

		stone.text = "" + _User_DATA.stone;
		money.text = "" + _User_DATA.money;
		piace.text = "" + _User_DATA.piece;
	}
}
