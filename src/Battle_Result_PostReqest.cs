/*
 * Sends a finished play's result to the game server and applies the reply to the shared data
 * components. Start decides win, and in Battle mode the capture flag, before post_make builds the
 * form, because both values are posted. StartPost runs the request coroutine, parses its text as
 * JSON and hands it to set_parametor. set_parametor fills the result controller, high scores,
 * stamina, clear flags, recipe and partner data, and the next enemy's stats. Optional reply
 * sections sit in try blocks, but the reward values and the enemy stat block are read without one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Battle_Result_PostReqest : MonoBehaviour
{
	public MUSIC_DATA _MUSIC_DATA;
	public Score_DATA _Score_DATA;
	public User_DATA _User_DATA;
	public PATH_DATA _PATH_DATA;
	public Otogami_DATA _Otogami_DATA;
	public Otogami_Score_DATA _Otogami_Score_DATA;
	public Update_orgOtogami _Update_orgOtogami;
	public SelectPost _SelectPost;
	public Battle_ResultController _ResultController;
	public Postrequests post;
	public LoadingAnimation _LoadingAnimation;

	public GameObject nowLoading;

	/// <summary>
	/// 1 when the player's share of the combined battle score is above one half, else 0. It is set
	/// in Start and read by post_make and by the clear-flag check in set_parametor.
	/// </summary>
	private int win;

	private void Start()
	{
		if(_Score_DATA.battle_My_Score / (_Score_DATA.battle_My_Score + _Score_DATA.battle_Enemy_Score)> 0.5)win = 1;
		else win = 0;
		// Outside Battle mode capture is not recomputed here, so post_make sends whatever value
		// _Score_DATA.capture already holds.
		if(_MUSIC_DATA.now_selet_Mode == "Battle")chack_capture();
		post_make ();

	}

	/// <summary>
	/// Sets _Score_DATA.capture to 1 when the current mission's test against
	/// _Otogami_DATA.mission_value passes, with the kind of test chosen by mission_grope. Capture
	/// is cleared first so a value from an earlier play cannot carry over. A group outside 0 to 5
	/// leaves it at 0.
	/// </summary>
	private void chack_capture(){
		_Score_DATA.capture = 0;
		switch(_Otogami_DATA.mission_grope){
		case 0:
			if (_Score_DATA.My_Score >= _Otogami_DATA.mission_value) _Score_DATA.capture = 1;
			break;
		case 1:
			if (_Score_DATA.Max_Combo >= _Otogami_DATA.mission_value) _Score_DATA.capture = 1;
			break;
		case 2:
			// Percentage of all My_Decision_Count entries held at index 0. Example: counts 80, 10,
			// 5, 3, 2 give a total of 100, so 80 * 100 / 100 = 80, which captures when
			// mission_value is 80 or less. An all-zero array gives 0 / 0 = NaN, which fails the
			// comparison.
			float total = 0;
			for (int i = 0; i < _Score_DATA.My_Decision_Count.Length; i++) {
				total += _Score_DATA.My_Decision_Count [i];
			}
			if (_Score_DATA.My_Decision_Count [0] * 100f / total >= _Otogami_DATA.mission_value) _Score_DATA.capture = 1;
			break;
		case 3:
			// Passes when the count at index 4 does not exceed mission_value, so a mission_value
			// of 0 requires that count to be zero.
			if (_Score_DATA.My_Decision_Count [4] <= _Otogami_DATA.mission_value) _Score_DATA.capture = 1;
			break;
		case 4:
			// Requires the counts at indices 2, 3 and 4 all to be zero; mission_value plays no
			// part in this group.
			if (_Score_DATA.My_Decision_Count [2] == 0 && _Score_DATA.My_Decision_Count [3] == 0 && _Score_DATA.My_Decision_Count [4] == 0)
				_Score_DATA.capture = 1;
			break;
		case 5:
			// Same score-share test that Start uses for win.
			if(_Score_DATA.battle_My_Score / (_Score_DATA.battle_My_Score + _Score_DATA.battle_Enemy_Score)> 0.5)_Score_DATA.capture = 1;
			break;
		}
	}

	/// <summary>
	/// Builds the result form and starts StartPost; win and _Score_DATA.capture must already be
	/// set, since their current values are posted.
	/// </summary>
	public void post_make(){
		_SelectPost.last_post = 33;
		
		WWWForm form = new WWWForm ();
		
		string post_url = "https://game-server.example/music/result/battle";
		form.AddField ("stage_id", _MUSIC_DATA.now_select_stage_id);
		form.AddField ("music_id", _MUSIC_DATA.now_select_Music);		
		form.AddField ("monster_id",_Otogami_DATA.My_Otogami_ID);
		
		// Maps difficulty to rank 0 to 3, from NORMAL to MASTER; any other string adds no rank
		// field at all.
		switch (_MUSIC_DATA.now_select_difficult) {
		case "NORMAL":
			form.AddField ("rank", 0);			
			break;
		case "HARD":
			form.AddField ("rank", 1);			
			break;
		case "EXPERT":
			form.AddField ("rank", 2);			
			break;
		case "MASTER":
			form.AddField ("rank", 3);			
			break;
		}
		form.AddField ("win", win);		
		form.AddField ("capture", _Score_DATA.capture);
		form.AddField ("monster_number", _Otogami_DATA.Enemy_Otogami_Number);
		// Score is sent as a string, while the other numeric fields go through the int overload of
		// AddField.
		form.AddField ("score", _Score_DATA.My_Score.ToString());

		byte[] rawData = form.data;
		StartCoroutine (StartPost(rawData,post_url));
		
	}

	/// <summary>
	/// Shows the loading overlay, waits for the post, then applies the reply. If the reply does not
	/// parse as JSON the coroutine stops here: the loading ends, and no result is shown.
	/// </summary>
	IEnumerator StartPost(byte[] rawData,string url){
		nowLoading.SetActive (true);
		// Holding the enumerator, and not only the Coroutine handle, lets the code read its
		// Current after the wait. That last yielded value is cast to string and parsed as the
		// reply.
		IEnumerator Post_Corutine = post.Post (rawData,url);
		Coroutine Post_coroutine = StartCoroutine (Post_Corutine);
		yield return Post_coroutine;
		LitJson.JsonData jsondata;
		try{
			jsondata   = LitJson.JsonMapper.ToObject ((string)Post_Corutine.Current);
		}catch{
			nowLoading.SetActive (false);
			_LoadingAnimation.FadeOut ();
			yield break;
		}
		// set_parametor runs before the overlay is hidden and dilay is called, so an exception
		// thrown inside it ends this coroutine before those three calls.
		set_parametor (jsondata);
		nowLoading.SetActive (false);
		_LoadingAnimation.FadeOut ();
		_ResultController.dilay (0);
	}

	/// <summary>
	/// Copies the parsed reply into the result controller and the shared data components. The six
	/// reward values at the start and the new_enemy stat block at the end are read outside any try,
	/// so a missing key or a non-numeric string there ends the method with an exception. Every
	/// other section is wrapped; a failure inside one skips only the rest of that section and keeps
	/// any writes it already made.
	/// </summary>
	private void set_parametor(LitJson.JsonData jsondata){
		//result
		_ResultController.responce_rank       = int.Parse ((string)jsondata ["reward"] ["rank"]);
		_ResultController.responce_money      = int.Parse ((string)jsondata ["reward"] ["money"]);
		_ResultController.responce_get_experinece = int.Parse ((string)jsondata ["reward"] ["get_experience"]);
		_ResultController.responce_experinece = int.Parse ((string)jsondata ["reward"] ["experience"]);
		_ResultController.responce_experinece_next = int.Parse ((string)jsondata ["reward"] ["experience_next"]);
		_ResultController.responce_life       = int.Parse ((string)jsondata ["reward"] ["life"]);
		// Stores the reply's high_score under the selected music for NORMAL, HARD or EXPERT;
		// MASTER updates only Hight_score. If the reply has no usable high_score, nothing in this
		// block changes.
		try{
			switch (_MUSIC_DATA.now_select_difficult) {
			case "NORMAL":
				_MUSIC_DATA.Normal_Hight_Score[_MUSIC_DATA.now_select_Music] =int.Parse ((string)jsondata ["reward"] ["high_score"]);
				break;
			case "HARD":
				_MUSIC_DATA.Hard_Hight_Score[_MUSIC_DATA.now_select_Music] = int.Parse ((string)jsondata ["reward"] ["high_score"]);

				break;
			case "EXPERT":
				_MUSIC_DATA.Expert_Hight_Score[_MUSIC_DATA.now_select_Music] = int.Parse ((string)jsondata ["reward"] ["high_score"]);

				break;
			}
			_MUSIC_DATA.Hight_score =int.Parse ((string)jsondata ["reward"] ["high_score"]);
		}catch{
		}

		// Each life point adds 1 to max_stamina and lifts stamina to the new maximum if it is
		// below it. Example: life 2, max 10 and stamina 4 give max 11 and stamina 11, then max 12
		// and stamina 12. A life of 0 or less changes nothing.
		for (int i = 0; i < _ResultController.responce_life; i++) {
			_User_DATA.max_stamina += 1;
			if (_User_DATA.stamina < _User_DATA.max_stamina)_User_DATA.stamina = _User_DATA.max_stamina;
		}

		// Saved after the stamina loop so the file holds the refilled value. It is written as a
		// JSON object under the name stamina, together with the experience from the reply.
		var json_dic = new Dictionary<string, string> {
			{"stamina",_User_DATA.stamina.ToString()},
			{"exp",_ResultController.responce_experinece.ToString()}
		};
		Save_Json.FileWrite("stamina", LitJson.JsonMapper.ToJson(json_dic));


		// Clear flags are set only for a Battle win, and MASTER has no flag array here.
		if(_MUSIC_DATA.now_selet_Mode == "Battle" && win == 1){
			switch (_MUSIC_DATA.now_select_difficult) {
			case "NORMAL":
				_MUSIC_DATA.normal_clear_flag[_MUSIC_DATA.now_select_Music]= 1;
				break;
			case "HARD":
				_MUSIC_DATA.hard_clear_flag[_MUSIC_DATA.now_select_Music]= 1;
				break;
			case "EXPERT":
				_MUSIC_DATA.expert_clear_flag[_MUSIC_DATA.now_select_Music]= 1;
				break;
			}
		}

		// Recipe data is keyed by recipe_id. The id is added to sort_otogami_id first, so if a
		// later read throws, that addition stays while the remaining writes are skipped.
		try{
			_Otogami_Score_DATA.sort_otogami_id.Add((string)jsondata ["recipe_info"] ["recipe_id"]);
			_Otogami_Score_DATA.monster_number.AddOrReplace((string)jsondata ["recipe_info"] ["recipe_id"],int.Parse((string)jsondata ["recipe_info"] ["monster_number"]));
			_Otogami_Score_DATA.recipe_name.AddOrReplace((string)jsondata ["recipe_info"] ["recipe_id"],_Otogami_DATA.Enemy_Otogami_Name);
			_Otogami_Score_DATA.rank.AddOrReplace((string)jsondata ["recipe_info"] ["recipe_id"],int.Parse((string)jsondata ["recipe_info"] ["rank"]));
			_Otogami_Score_DATA.cost.AddOrReplace((string)jsondata ["recipe_info"] ["recipe_id"],int.Parse((string)jsondata ["recipe_info"] ["cost"]));
			_ResultController.recipe_number  = (string)jsondata ["recipe_info"] ["monster_number"];
			_ResultController.responce_fragment   = int.Parse ((string)jsondata ["reward"]["otogami_piece"]);
			// If the indexer assignment throws, AddOrReplace sets the entry to 1 instead.
			try{
				_Otogami_DATA.encount[(string)jsondata ["recipe_info"] ["monster_number"]] = 1;
			}catch{
				_Otogami_DATA.encount.AddOrReplace((string)jsondata ["recipe_info"] ["monster_number"],1);
			}
		}catch{
			// Without usable recipe_info, a Battle play still reads otogami_piece. This read has
			// no try around it, so a failure here ends set_parametor.
			if(_MUSIC_DATA.now_selet_Mode == "Battle"){
				_ResultController.responce_fragment   = int.Parse ((string)jsondata ["reward"]["otogami_piece"]);
			}
		}

		// Partner experience and level are optional, and _Update_orgOtogami.post_make is called
		// only when all five values parse.
		try{
			_ResultController.responce_Otogami_get_experinece  = int.Parse ((string)jsondata ["partner_info"] ["get_experience"]);
			_ResultController.responce_Otogami_experinece       = int.Parse ((string)jsondata ["partner_info"] ["experience"]);
			_ResultController.responce_Otogami_experinece_next  = int.Parse ((string)jsondata ["partner_info"] ["next_experience"]);
			_ResultController.responce_Otogami_level            = int.Parse ((string)jsondata ["partner_info"] ["level"]);
			_ResultController.responce_Otogami_level_delta      = int.Parse ((string)jsondata ["partner_info"] ["level_delta"]);
			_Update_orgOtogami.post_make();
		}catch{
		}

		//新たなmission
		try{
			_MUSIC_DATA.Normal_Hight_Score[_MUSIC_DATA.now_select_Music] = int.Parse ((string)jsondata ["new_enemy"]["normal"] ["score"]);
			_Otogami_DATA.mission_grope_N[_MUSIC_DATA.now_select_Music]  = int.Parse ((string)jsondata ["new_enemy"]["normal"] ["mission_group"]);
			_Otogami_DATA.mission_value_N[_MUSIC_DATA.now_select_Music]  = int.Parse ((string)jsondata ["new_enemy"]["normal"] ["mission_value"]);


			_MUSIC_DATA.Hard_Hight_Score[_MUSIC_DATA.now_select_Music] = int.Parse ((string)jsondata ["new_enemy"]["hard"] ["score"]);
			_Otogami_DATA.mission_grope_H[_MUSIC_DATA.now_select_Music]  = int.Parse ((string)jsondata ["new_enemy"]["hard"] ["mission_group"]);
			_Otogami_DATA.mission_value_H[_MUSIC_DATA.now_select_Music]  = int.Parse ((string)jsondata ["new_enemy"]["hard"] ["mission_value"]);

			_MUSIC_DATA.Expert_Hight_Score[_MUSIC_DATA.now_select_Music] = int.Parse ((string)jsondata ["new_enemy"]["expert"] ["score"]);
			_Otogami_DATA.mission_grope_E[_MUSIC_DATA.now_select_Music] = int.Parse ((string)jsondata ["new_enemy"]["expert"] ["mission_group"]);
			_Otogami_DATA.mission_value_E[_MUSIC_DATA.now_select_Music] = int.Parse ((string)jsondata ["new_enemy"]["expert"] ["mission_value"]);


			_Otogami_DATA.monster_number[_MUSIC_DATA.now_select_Music]        = int.Parse ((string)jsondata ["new_enemy"] ["enemy_info"] ["monster_number"]);
			_Otogami_DATA.monster_name_dic[_MUSIC_DATA.now_select_Music]      = (string)jsondata ["new_enemy"] ["enemy_info"] ["monster_name"];
			_Otogami_DATA.monster_rarity[_MUSIC_DATA.now_select_Music]        = int.Parse ((string)jsondata ["new_enemy"] ["enemy_info"] ["monster_rarity"]);
			// Same fallback as for recipe_info: AddOrReplace is used when the indexer assignment
			// throws.
			try{
				_Otogami_DATA.encount[(string)jsondata ["new_enemy"] ["enemy_info"] ["monster_number"]] = int.Parse ((string)jsondata ["new_enemy"] ["enemy_info"] ["encount"]);
			}catch{
				_Otogami_DATA.encount.AddOrReplace((string)jsondata ["new_enemy"] ["enemy_info"] ["monster_number"],int.Parse ((string)jsondata ["new_enemy"] ["enemy_info"] ["encount"]));
			}

		}catch{
		}
		
		//通常
		if(jsondata["new_enemy"].Count != 0){
			_Otogami_DATA.monster_atk_N[_MUSIC_DATA.now_select_Music]      = int.Parse ((string)jsondata ["new_enemy"] ["enemy_info"] ["normal"] ["enemy_param"] ["attack"]);
			_Otogami_DATA.monster_def_N[_MUSIC_DATA.now_select_Music]      = int.Parse ((string)jsondata ["new_enemy"] ["enemy_info"] ["normal"] ["enemy_param"] ["defense"]);
			_Otogami_DATA.monster_stamina_N[_MUSIC_DATA.now_select_Music]  = int.Parse ((string)jsondata ["new_enemy"] ["enemy_info"] ["normal"] ["enemy_param"] ["hp"]);


			// An empty skill slot stores "0" as both the skill id and the level; the same rule
			// repeats for every slot and difficulty below.
			if(jsondata ["new_enemy"] ["enemy_info"] ["normal"]["skill_list"]["slot_1"].Count != 0){
				_Otogami_DATA.monster_skill_1_N[_MUSIC_DATA.now_select_Music]        	   = (string)jsondata ["new_enemy"] ["enemy_info"] ["normal"]["skill_list"]["slot_1"]["skill_id"];
				_Otogami_DATA.monster_skill_level1_N[_MUSIC_DATA.now_select_Music]         = (string)jsondata ["new_enemy"] ["enemy_info"] ["normal"]["skill_list"]["slot_1"]["skill_level"];
			}else{
				_Otogami_DATA.monster_skill_1_N[_MUSIC_DATA.now_select_Music]              = "0";
				_Otogami_DATA.monster_skill_level1_N[_MUSIC_DATA.now_select_Music]         = "0";
			}

			if(jsondata ["new_enemy"] ["enemy_info"] ["normal"]["skill_list"]["slot_2"].Count != 0){
				_Otogami_DATA.monster_skill_2_N[_MUSIC_DATA.now_select_Music]              = (string)jsondata ["new_enemy"] ["enemy_info"] ["normal"]["skill_list"]["slot_2"]["skill_id"];
				_Otogami_DATA.monster_skill_level2_N[_MUSIC_DATA.now_select_Music]         = (string)jsondata ["new_enemy"] ["enemy_info"] ["normal"]["skill_list"]["slot_2"]["skill_level"];
			}else{
				_Otogami_DATA.monster_skill_2_N[_MUSIC_DATA.now_select_Music]              =  "0";
				_Otogami_DATA.monster_skill_level2_N[_MUSIC_DATA.now_select_Music]         = "0";
			}

			if(jsondata ["new_enemy"] ["enemy_info"] ["normal"]["skill_list"]["slot_3"].Count != 0){
				_Otogami_DATA.monster_skill_3_N[_MUSIC_DATA.now_select_Music]              = (string)jsondata ["new_enemy"] ["enemy_info"] ["normal"]["skill_list"]["slot_3"]["skill_id"];
				_Otogami_DATA.monster_skill_level3_N[_MUSIC_DATA.now_select_Music]        	   = (string)jsondata ["new_enemy"] ["enemy_info"] ["normal"]["skill_list"]["slot_3"]["skill_level"];
			}else{
				_Otogami_DATA.monster_skill_3_N[_MUSIC_DATA.now_select_Music]              = "0";
				_Otogami_DATA.monster_skill_level3_N[_MUSIC_DATA.now_select_Music]         = "0";
			}
			
			_Otogami_DATA.monster_atk_H[_MUSIC_DATA.now_select_Music]      = int.Parse ((string)jsondata ["new_enemy"] ["enemy_info"] ["hard"] ["enemy_param"] ["attack"]);
			_Otogami_DATA.monster_def_H[_MUSIC_DATA.now_select_Music]      = int.Parse ((string)jsondata ["new_enemy"] ["enemy_info"] ["hard"] ["enemy_param"] ["defense"]);
			_Otogami_DATA.monster_stamina_H[_MUSIC_DATA.now_select_Music]  = int.Parse ((string)jsondata ["new_enemy"] ["enemy_info"] ["hard"] ["enemy_param"] ["hp"]);
			
			if(jsondata ["new_enemy"] ["enemy_info"] ["hard"]["skill_list"]["slot_1"].Count != 0){
				_Otogami_DATA.monster_skill_1_H[_MUSIC_DATA.now_select_Music]              = (string)jsondata ["new_enemy"] ["enemy_info"] ["hard"]["skill_list"]["slot_1"]["skill_id"];
				_Otogami_DATA.monster_skill_level1_H[_MUSIC_DATA.now_select_Music]         = (string)jsondata ["new_enemy"] ["enemy_info"] ["hard"]["skill_list"]["slot_1"]["skill_level"];
			}else{
				_Otogami_DATA.monster_skill_1_H[_MUSIC_DATA.now_select_Music]              = "0";
				_Otogami_DATA.monster_skill_level1_H[_MUSIC_DATA.now_select_Music]         = "0";
			}
			
			if(jsondata ["new_enemy"] ["enemy_info"] ["hard"]["skill_list"]["slot_2"].Count != 0){
				_Otogami_DATA.monster_skill_2_H[_MUSIC_DATA.now_select_Music]              = (string)jsondata ["new_enemy"] ["enemy_info"] ["hard"]["skill_list"]["slot_2"]["skill_id"];
				_Otogami_DATA.monster_skill_level2_H[_MUSIC_DATA.now_select_Music]         = (string)jsondata ["new_enemy"] ["enemy_info"] ["hard"]["skill_list"]["slot_2"]["skill_level"];
			}else{
				_Otogami_DATA.monster_skill_2_H[_MUSIC_DATA.now_select_Music]              = "0";
				_Otogami_DATA.monster_skill_level2_H[_MUSIC_DATA.now_select_Music]         = "0";
			}
			
			if(jsondata ["new_enemy"] ["enemy_info"] ["hard"]["skill_list"]["slot_3"].Count != 0){
				_Otogami_DATA.monster_skill_3_H[_MUSIC_DATA.now_select_Music]              = (string)jsondata ["new_enemy"] ["enemy_info"] ["hard"]["skill_list"]["slot_3"]["skill_id"];
				_Otogami_DATA.monster_skill_level3_H[_MUSIC_DATA.now_select_Music]        	   = (string)jsondata ["new_enemy"] ["enemy_info"] ["hard"]["skill_list"]["slot_3"]["skill_level"];
			}else{
				_Otogami_DATA.monster_skill_3_H[_MUSIC_DATA.now_select_Music]              = "0";
				_Otogami_DATA.monster_skill_level3_H[_MUSIC_DATA.now_select_Music]         = "0";
			}
			
			_Otogami_DATA.monster_atk_E[_MUSIC_DATA.now_select_Music]      = int.Parse ((string)jsondata ["new_enemy"] ["enemy_info"] ["expert"] ["enemy_param"] ["attack"]);
			_Otogami_DATA.monster_def_E[_MUSIC_DATA.now_select_Music]      = int.Parse ((string)jsondata ["new_enemy"] ["enemy_info"] ["expert"] ["enemy_param"] ["defense"]);
			_Otogami_DATA.monster_stamina_E[_MUSIC_DATA.now_select_Music]  = int.Parse ((string)jsondata ["new_enemy"] ["enemy_info"] ["expert"] ["enemy_param"] ["hp"]);
			
			if(jsondata ["new_enemy"] ["enemy_info"] ["expert"]["skill_list"]["slot_1"].Count != 0){
				_Otogami_DATA.monster_skill_1_E[_MUSIC_DATA.now_select_Music]              = (string)jsondata ["new_enemy"] ["enemy_info"] ["expert"]["skill_list"]["slot_1"]["skill_id"];
				_Otogami_DATA.monster_skill_level1_E[_MUSIC_DATA.now_select_Music]         = (string)jsondata ["new_enemy"] ["enemy_info"] ["expert"]["skill_list"]["slot_1"]["skill_level"];
			}else{
				_Otogami_DATA.monster_skill_1_E[_MUSIC_DATA.now_select_Music]              = "0";
				_Otogami_DATA.monster_skill_level1_E[_MUSIC_DATA.now_select_Music]         = "0";
			}
			
			if(jsondata ["new_enemy"] ["enemy_info"] ["expert"]["skill_list"]["slot_2"].Count != 0){
				_Otogami_DATA.monster_skill_2_E[_MUSIC_DATA.now_select_Music]              = (string)jsondata ["new_enemy"] ["enemy_info"] ["expert"]["skill_list"]["slot_2"]["skill_id"];
				_Otogami_DATA.monster_skill_level2_E[_MUSIC_DATA.now_select_Music]         = (string)jsondata ["new_enemy"] ["enemy_info"] ["expert"]["skill_list"]["slot_2"]["skill_level"];
			}else{
				_Otogami_DATA.monster_skill_2_E[_MUSIC_DATA.now_select_Music]              = "0";
				_Otogami_DATA.monster_skill_level2_E[_MUSIC_DATA.now_select_Music]         = "0";
			}
			
			if(jsondata ["new_enemy"] ["enemy_info"] ["expert"]["skill_list"]["slot_3"].Count != 0){
				_Otogami_DATA.monster_skill_3_E[_MUSIC_DATA.now_select_Music]              = (string)jsondata ["new_enemy"] ["enemy_info"] ["expert"]["skill_list"]["slot_3"]["skill_id"];
				_Otogami_DATA.monster_skill_level3_E[_MUSIC_DATA.now_select_Music]         = (string)jsondata ["new_enemy"] ["enemy_info"] ["expert"]["skill_list"]["slot_3"]["skill_level"];
			}else{
				_Otogami_DATA.monster_skill_3_E[_MUSIC_DATA.now_select_Music]              = "0";
				_Otogami_DATA.monster_skill_level3_E[_MUSIC_DATA.now_select_Music]         = "0";
			}
		}
	}
}
