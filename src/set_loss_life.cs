/*
 * Shows the stamina each mode costs at the selected difficulty. It also keeps
 * MUSIC_DATA.loss_stamina, the cost of the current mode, in step with the labels. Start only fills
 * the labels. set_tune recomputes them and writes loss_stamina for the stored mode.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UniRx;
using UniRx.Triggers;

public class set_loss_life : MonoBehaviour {
	public Text loss_tune;
	public Text loss_battle;
	public Text loss_otogami_org;
	public MUSIC_DATA _MUSIC_DATA;

	// Use this for initialization
	void Start () {
		// A failed parse is swallowed, and an unknown difficulty leaves the labels unchanged. The
		// stored cost is still shown after that.
		try{
		// The surcharge grows by 5 for each position within a group of five: music 1 gives 0,
		// music 3 gives 10, music 5 gives 20 and music 6 gives 0. So NORMAL battle for music 3
		// costs 10 + 10 = 20.
		int battle_surcharge = 5*((int.Parse(_MUSIC_DATA.now_select_Music)-1)%5);
		switch(_MUSIC_DATA.now_select_difficult){
		case "NORMAL":
			loss_tune.text = "- " + 5;
			loss_battle.text = "- " + (10+battle_surcharge);
			break;
		case "HARD":
			loss_tune.text = "- " + 10;
			loss_battle.text = "- " + (20+battle_surcharge);
			break;
		case "EXPERT":
			loss_tune.text = "- " + 20;
			loss_battle.text = "- " + (30+battle_surcharge);
			break;
		}
		}catch{}
		loss_otogami_org.text = "- " + _MUSIC_DATA.loss_stamina;
	}

	public void set_tune(){
		// Unlike Start, there is no try here, so a non-numeric music id throws out of set_tune.
		int battle_surcharge = 5*((int.Parse(_MUSIC_DATA.now_select_Music)-1)%5);
		switch(_MUSIC_DATA.now_select_difficult){
		case "NORMAL":
			loss_tune.text = "- " + 5;
			loss_battle.text = "- " + (10+battle_surcharge);
			break;
		case "HARD":
			loss_tune.text = "- " + 10;
			loss_battle.text = "- " + (20+battle_surcharge);
			break;
		case "EXPERT":
			loss_tune.text = "- " + 20;
			loss_battle.text = "- " + (30+battle_surcharge);
			break;
		}

		// Tune costs 5, 10 or 20. Battle costs 10, 20 or 30 plus the surcharge, matching the
		// labels above.
		if(_MUSIC_DATA.now_selet_Mode == "Tune"){
			switch(_MUSIC_DATA.now_select_difficult){
			case "NORMAL":
				_MUSIC_DATA.loss_stamina = 5;
				break;
			case "HARD":
				_MUSIC_DATA.loss_stamina = 10;
				break;
			case "EXPERT":
				_MUSIC_DATA.loss_stamina = 20;
				break;
			}
		}
		if(_MUSIC_DATA.now_selet_Mode == "Battle"){
			switch(_MUSIC_DATA.now_select_difficult){
			case "NORMAL":
				_MUSIC_DATA.loss_stamina = 10+battle_surcharge;
				break;
			case "HARD":
				_MUSIC_DATA.loss_stamina = 20+battle_surcharge;
				break;
			case "EXPERT":
				_MUSIC_DATA.loss_stamina = 30+battle_surcharge;
				break;
			}
		}

		// Event has its own costs, 20 to 30, including MASTER. Only the tune label is overwritten,
		// so the battle label keeps the surcharge value.
		if(_MUSIC_DATA.now_selet_Mode == "Event"){//イベント
			switch(_MUSIC_DATA.now_select_difficult){
			case "NORMAL":
				_MUSIC_DATA.loss_stamina = 20;
				loss_tune.text = "- " + 20;
				break;
			case "HARD":
				_MUSIC_DATA.loss_stamina = 25;
				loss_tune.text = "- " + 25;
				break;
			case "EXPERT":
				_MUSIC_DATA.loss_stamina = 30;
				loss_tune.text = "- " + 30;
				break;
			case "MASTER":
				_MUSIC_DATA.loss_stamina = 30;
				loss_tune.text = "- " + 30;
				break;
			}
		}

		// Normal costs nothing. Any mode not listed leaves loss_stamina at its previous value.
		if(_MUSIC_DATA.now_selet_Mode == "Normal"){//通常
			_MUSIC_DATA.loss_stamina = 0;

		}
		loss_otogami_org.text = "- " + _MUSIC_DATA.loss_stamina;
	}

}
