/*
 * Unlocks chapter buttons by user rank and records how many are open in the saved Achievement
 * data.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using LitJson;

public class Story_lock_onoff : MonoBehaviour
{
	public GameObject[] lock_icons;
	public Button[] act_Buttons;
	public Image[] avaters;
	private List<int> open_rank = new List<int>(){1, 6, 11, 16, 21, 26, 31, 36, 41, 46, 51, 56, 62};
	public User_DATA _User_DATA;

	void Start ()
	{
		var json_text = Save_Json.FileLoad("Achievement");
        JsonData json_achie = JsonMapper.ToObject(json_text);
		for(int i = 0; i < open_rank.Count; i++){
			if( _User_DATA.rank >= open_rank[i]){
				lock_icons[i].SetActive(false);
				act_Buttons[i].enabled = true;
				avaters[i].color = new Color(255/255f, 255/255f, 255/255f);
				// open_rank ascends, so the last unlocked index wins; at rank 12, indexes 0 to 2
				// open and the stored value is 3.
				json_achie["Open_Story"][0]["value"] = i + 1;
			}
		}
		Save_Json.FileWrite("Achievement", JsonMapper.ToJson(json_achie));
	}
}
