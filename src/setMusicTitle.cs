/*
 * Fills one music title entry and its lock icon once the title table contains this entry's
 * music_id. Start waits frame by frame for that key, then calls set_MusinTitle once. It also calls
 * ValueChanged once, which, for the first track of each group of five, waits for the group's stage
 * to be purchased and then refreshes the entry again. set_MusinTitle also reloads the otogami
 * thumbnail whenever its monster number changes. Exceptions from missing dictionary keys are
 * swallowed, leaving the entry as it was.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;
using System.Collections.Generic;
using LitJson;

using UniRx;
using UniRx.Triggers;

public class setMusicTitle : MonoBehaviour {
	public World_Config _Config;
	public Text this_title;
	public Image lock_icon;
	public int music_id;
	public Image encount_otogami;
	bool flag = false;
	/// <summary>
	/// Monster numbers in this list never get a thumbnail loaded here.
	/// </summary>
	List<int> rare_otogamis = new List<int>(){
		2,3,4,10,28,29,30,35,40
	};

	// Use this for initialization
	void Start () {
		this.UpdateAsObservable()
			.Where(_=>_Config._MUSIC_DATA.Music_Title.ContainsKey(music_id+""))
			.Take(1).Subscribe(_ =>
			{
				set_MusinTitle();
			});
		this.UpdateAsObservable()
			.Where(_=>_Config._MUSIC_DATA.Music_Title.ContainsKey(music_id+""))
			.Take(1).Subscribe(_ =>
			{
				ValueChanged();
			});
	}

	void ValueChanged(){
		// Only the first track of each group of five waits on a purchase. For music_id 6, the key
		// is 6/5+1 = "2"; for music_id 1, it is "1".
		if(music_id%5 == 1){
			this.UpdateAsObservable()
				.Where(_=>_Config._MUSIC_DATA.Stage_purchase[(music_id/5+1)+""]==1)
				.Take(1).Subscribe(_ =>
				{
					set_MusinTitle();
				});
		}
	}

	void set_otogami(){
		try{
			// For a rare monster, encount_otogami keeps its current sprite. A missing key throws
			// and is caught below.
			if(rare_otogamis.Contains(_Config._Otogami_DATA.monster_number[music_id+""])){
				return;
			}
			AssetBundleCachingLoad.CallLoadSprite(encount_otogami,_Config._PATH_DATA.Tex_Otogami_Thum + _Config._Otogami_DATA.monster_number[music_id+""],""+_Config._Otogami_DATA.monster_number[music_id+""],0,this);
		}catch{
		}
	}

	public void set_MusinTitle(){
		try{
		 this.ObserveEveryValueChanged(_ => _Config._Otogami_DATA.monster_number[music_id+""])
	         .Subscribe(_ =>
	             {
	                 set_otogami();
	             });
			this_title.text = _Config._MUSIC_DATA.Music_Title[music_id+""];

			// Every track except the first of its group unlocks once any of the six clear flags of
			// the previous id is nonzero; music 7 checks key "6".
			if(music_id%5!=1){
				if(_Config._MUSIC_DATA.standard_normal_clear_flag[(music_id-1)+""]==0 &&
					_Config._MUSIC_DATA.standard_hard_clear_flag[(music_id-1)+""]==0 &&
					_Config._MUSIC_DATA.standard_expert_clear_flag[(music_id-1)+""]==0 &&
					_Config._MUSIC_DATA.normal_clear_flag[(music_id-1)+""]==0 &&
					_Config._MUSIC_DATA.hard_clear_flag[(music_id-1)+""]==0 &&
					_Config._MUSIC_DATA.expert_clear_flag[(music_id-1)+""]==0 ){
					lock_icon.enabled = true;
				}else{
					lock_icon.enabled = false;
				}
			}else{
				// The first track of a group is unlocked only by a purchase value of exactly 1 for
				// its stage key.
				if(_Config._MUSIC_DATA.Stage_purchase[(music_id/5+1)+""]==1){
					lock_icon.enabled = false;
				}else{
					lock_icon.enabled = true;
				}
			}
		}catch{

		}
	}
}
