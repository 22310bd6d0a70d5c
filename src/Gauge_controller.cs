/*
 * Drives a slider that shows the player's share of the total battle score. Start seeds both scores
 * from stamina. Each change_slider call adds damage scaled by attack over the opponent's defence
 * and by a per-grade factor, then redraws the slider.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
public class Gauge_controller : MonoBehaviour {

    public Otogami_DATA _Otogami_DATA;

    public Score_DATA _Score_DATA;

    List<float> damage = new List<float> { 1, 0.5f, 0.2f, 0.1f, 0 };

    public Slider ButtleGauge;

	// Use this for initialization
	void Start () {
        
        _Score_DATA.battle_My_Score = _Otogami_DATA.My_Stamina;

        _Score_DATA.battle_Enemy_Score = _Otogami_DATA.Enemy_Stamina;

        gauge();
	}

    public void change_slider(int char_kind,int dicision)
    {
        if(char_kind == 0)
        {
            // Example: attack 100, enemy defence 50, combo bonus 1 and grade 1 add 2 × 1 × 0.5 = 1
            // to the player's score.
            _Score_DATA.battle_My_Score += (_Otogami_DATA.My_Attack / (float)_Otogami_DATA.Enemy_Defence) * _Score_DATA.My_Combo_Bounus * damage[dicision];
        }
        else
        {
            _Score_DATA.battle_Enemy_Score += (_Otogami_DATA.Enemy_Attack / (float)_Otogami_DATA.My_Defence) * damage[dicision];
        }

        gauge();
    }


    public void gauge()
    {

        ButtleGauge.value = _Score_DATA.battle_My_Score / (_Score_DATA.battle_My_Score + _Score_DATA.battle_Enemy_Score);
    }
}
