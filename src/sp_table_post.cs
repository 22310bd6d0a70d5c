/*
 * Fetches the skill-point table when the component starts and rebuilds
 * _Skill_DATA.skill_level_up_table from it. Skill_upgrade_post reads that table when it charges
 * for a level-up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class sp_table_post : MonoBehaviour {
	public Skill_DATA _Skill_DATA;
	public User_DATA _User_DATA;
	public Postrequests post;
	public SelectPost _SelectPost;
	public DetailManager _DetailManager;
	void Start () {
		post_make();
	}
	public void post_make(){
		WWWForm form = new WWWForm();
		_SelectPost.last_post=34;
		string url = "https://game-server.example/myotogami/skill_detail/sp_table";
		form.AddField("User_id",_User_DATA.user_id);
		byte[] rawData = form.data;
		StartCoroutine(StartPost(rawData,url));
    }
    IEnumerator StartPost(byte[] rawData,string url){
        IEnumerator Post_Corutine = post.Post(rawData,url);
        yield return StartCoroutine(Post_Corutine);
        JsonData jsondata;
        try{
            jsondata = JsonMapper.ToObject((string)Post_Corutine.Current);
        }catch{yield break;}

        set_parametor(jsondata);
    }
    private void set_parametor(JsonData jsondata)
    {
    	// The table is replaced, not appended to.
    	_Skill_DATA.skill_level_up_table = new List<int>();
    	// Reads keys "1" up to the entry count in order, so key "1" lands at index 0. A missing
    	// key or a non-numeric value throws partway through, leaving the table partly filled.
    	for(int i=1;i <= jsondata["sp_table"].Count;i++){
    		_Skill_DATA.skill_level_up_table.Add(int.Parse((string)jsondata["sp_table"][""+i]));
    	}
    }
}
