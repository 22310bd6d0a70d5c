/*
 * Handles the battle start button. On the first press it marks the tutorial movie as played in the
 * saved "tutorial" JSON and plays the movie instead of a battle. On later presses, if the selected
 * organization slot has an otogami, it calls the stamina check and consume methods and sets the
 * enemy. It then copies that slot's data into _Otogami_DATA, using org_id as the index into each
 * parallel list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class Play_game : MonoBehaviour {
	public StaminaController _StaminaController;
	public Cheack_Stamina _Cheack_Stamina;
	public Attach_Music _Attach_Music;
	public set_Organization_Otogami _set_Organization_Otogami;
	public Tutorial _Tutorial;
	public Otogami_DATA _Otogami_DATA;
	public PATH_DATA _PATH_DATA;
	public MUSIC_DATA _MUSIC_DATA;

	/// <summary>
	/// Cleared on the first battle start and set back to true only in Start, so any later press in
	/// the same scene returns early.
	/// </summary>
	public bool flag = true;

	void Start(){
		flag = true;
	}

	public void Onclick () {
		string jsonstring = Save_Json.FileLoad ("tutorial");
		JsonData json = JsonMapper.ToObject (jsonstring);
		//チュートリアル未実施なら動画を入れる
		if (!(bool)json ["play_movie"] [0]) {
			json ["play_movie"] [0] = true;
			Save_Json.FileWrite ("tutorial", JsonMapper.ToJson (json));
			_Tutorial.movie_tutorial ();
			return;
		}

		//温羅未設定の場合バトルしない
		if(_set_Organization_Otogami.otogami_id[_set_Organization_Otogami.org_id] == "null")
		{
			return;
		}

		if(!flag) {
			return;
		}
		// The flag is cleared before the int.Parse calls below. If one of them throws, the flag
		// stays false and the button stays blocked.
		flag = false;

		//ゲーム開始一回で行うべき物
		_Cheack_Stamina.cheack_Stamina();

		//プレイヤー側の温羅を設定
		_StaminaController.consume_stamina ();
		_Attach_Music.enemy_set ();
		_Otogami_DATA.My_Otogami_Number = _set_Organization_Otogami.otogami_number[_set_Organization_Otogami.org_id];
		_Otogami_DATA.My_Icon_Frame_name = "sprite_frame_" + _set_Organization_Otogami.otogami_rank[_set_Organization_Otogami.org_id];
		_Otogami_DATA.My_Otogami_ID = _set_Organization_Otogami.otogami_id[_set_Organization_Otogami.org_id];
		_Otogami_DATA.My_Stamina = int.Parse(_set_Organization_Otogami.otogami_hp[_set_Organization_Otogami.org_id]);
		_Otogami_DATA.My_Attack = int.Parse(_set_Organization_Otogami.otogami_attak[_set_Organization_Otogami.org_id]);
		_Otogami_DATA.My_Defence = int.Parse(_set_Organization_Otogami.otogami_defense[_set_Organization_Otogami.org_id]);
		_Otogami_DATA.My_Otogami_Name = _set_Organization_Otogami.otogami_name[_set_Organization_Otogami.org_id];
		_Otogami_DATA.Otogami_Level = int.Parse (_set_Organization_Otogami.otogami_cur_lv [_set_Organization_Otogami.org_id]);
		_Otogami_DATA.experience = int.Parse (_set_Organization_Otogami.otogami_cur_exp [_set_Organization_Otogami.org_id]);
		_Otogami_DATA.max_experience = int.Parse (_set_Organization_Otogami.otogami_next_exp [_set_Organization_Otogami.org_id]);

		try
		{
			// Any exception in this block is swallowed. A failure at the first lookup leaves both
			// lists as new empty lists.
			_Otogami_DATA.My_set_skil_list = new List<string>();
			_Otogami_DATA.My_set_skil_level_list = new List<string> ();
			_Otogami_DATA.My_set_skil_list = _set_Organization_Otogami.otogami_skill_id[_set_Organization_Otogami.org_id];
			_Otogami_DATA.My_set_skil_level_list = _set_Organization_Otogami.otogami_skill_level[_set_Organization_Otogami.org_id];
		}catch
		{ }
	}
}
