/*
 * Sends a level-up for the selected skill of the creature shown in DetailManager. On success it
 * updates the loaded detail, the skill point text and the level image, then shows a mask for one
 * second before switching from the detail view to the confirm view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class Skill_upgrade_post : MonoBehaviour {
	public set_skill_data _set_skill_data;
	public set_skill_detail _set_skill_detail;
	public DetailManager _DetailManager;
	public Postrequests post;
	public SelectPost _SelectPost;
	public Skill_DATA _Skill_DATA;
	public GameObject nowLoading;
	public GameObject Mask;
	public GameObject set_skill_detail_view;
	public GameObject set_skill_Confirm_view;
	public void post_make(){
		WWWForm form = new WWWForm();
		_SelectPost.last_post=35;
		string url = "https://game-server.example/myotogami/skill_detail/distribute";
		// The id comes from _DetailManager, while the skill data comes from the DetailManager held
		// by _set_skill_data.
		form.AddField("monster_id",_DetailManager.otogami_id);
		form.AddField("skill_id",_set_skill_data._DetailManager._API_Detail.skill_list[_set_skill_detail.select_skill_number].skill_id);
		// Sends the current level plus one, so level "2" sends 3.
		form.AddField("level",int.Parse(_set_skill_data._DetailManager._API_Detail.skill_list[_set_skill_detail.select_skill_number].skill_level)+1);
		byte[] rawData = form.data;
		StartCoroutine(StartPost(rawData,url));
    }
    IEnumerator StartPost(byte[] rawData,string url){
    	nowLoading.SetActive(true);
        IEnumerator Post_Corutine = post.Post(rawData,url);
        yield return StartCoroutine(Post_Corutine);
        JsonData jsondata;
        try{
            jsondata = JsonMapper.ToObject((string)Post_Corutine.Current);
        }catch{nowLoading.SetActive(false); yield break;}
        
        nowLoading.SetActive(false);
        // A nonzero result (too few points, or a level the server does not expect) changes nothing.
        if ((int)jsondata["result"] == 0)
        {
            set_parametor(jsondata);
        }
    }
    /// <summary>
    /// Applies the level-up the server accepted.
    /// </summary>
    private void set_parametor(JsonData jsondata)
    {
    	// The cost is the table entry at the current level minus one, so level 2 costs the table's
    	// second entry. This must run before the next line raises the level.
    	_set_skill_data._DetailManager._API_Detail.otogami_info.skill_point = ""+ (int.Parse(_set_skill_data._DetailManager._API_Detail.otogami_info.skill_point) - _Skill_DATA.skill_level_up_table[int.Parse(_set_skill_data._DetailManager._API_Detail.skill_list[_set_skill_detail.select_skill_number].skill_level)-1]);
		_set_skill_data._DetailManager._API_Detail.skill_list[_set_skill_detail.select_skill_number].skill_level = ""+(int.Parse(_set_skill_data._DetailManager._API_Detail.skill_list[_set_skill_detail.select_skill_number].skill_level)+1);
    	_set_skill_data._DetailManager.t_SP.text = _set_skill_data._DetailManager._API_Detail.otogami_info.skill_point;
    	// The level image is picked from the new level.
    	_set_skill_data._DetailManager.Skill_level[_set_skill_detail.select_skill_number].sprite = _set_skill_data._DetailManager.Skill_level_sprite[int.Parse(_set_skill_data._DetailManager._API_Detail.skill_list[_set_skill_detail.select_skill_number].skill_level)];
        _set_skill_data.set_skill_icon();
    	StartCoroutine (skill_level_up());
    }
    IEnumerator skill_level_up()
    {
    	Mask.SetActive(true);
    	// Mask stays up for one second before the views switch.
    	yield return new WaitForSeconds(1);
    	Mask.SetActive(false);
    	set_skill_detail_view.SetActive(false);
    	set_skill_Confirm_view.SetActive(true);

    }
}
