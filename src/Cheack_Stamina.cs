/*
 * Lets the player enter a stage only when they have enough stamina, loading the Battle or Main
 * scene. It also refills stamina when the user holds at least one stone. When a check fails, a
 * numbered message is shown in the store popup.
 */
using UnityEngine;

public class Cheack_Stamina : MonoBehaviour {
	public User_DATA _User_Data;
	public MUSIC_DATA _MUSIC_DATA;
	public ChangeScenes _ChangeScenes;
	public Buy_stage_stamina_PostReqest _Set_massage;
	public Popups _Store;

	public void cheack_Stamina(){
		// The comparison is strictly less than, so stamina 5 against a loss_stamina of 5 still
		// proceeds.
		if (_User_Data.stamina < _MUSIC_DATA.loss_stamina) {
			_Set_massage.massage_button_onoff (7);
			_Store.OtherOpen ();
		} else {
			if(_MUSIC_DATA.now_selet_Mode == "Battle"){
				_ChangeScenes.ChangeScene ("Battle");
			}else{
				_ChangeScenes.ChangeScene ("Main");
			}
		}
	}

	public void stamina_recover(){
		if(_User_Data.stone < 1){
			_Set_massage.massage_button_onoff (4);
			_Store.OtherOpen ();
		}else{
			// Recovers stamina to full (max_stamina).
			_User_Data.stamina = _User_Data.max_stamina;
			_Set_massage.massage_button_onoff (5);
			_Store.OtherOpen ();
		}
	}
}
