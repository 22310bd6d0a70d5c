/*
 * Simulates the rival's play in a rhythm battle. Each Enemy_NoteDecison call rolls against a
 * success chance built from the passed difficulty and the Enemy_power set in Start, and grades the
 * note from 0 to 4. It then passes that grade, in order, to the combo display, the shared decision
 * counts, the rival skill gauge and the battle gauge. Start must run first, because it writes the
 * tuning that later calls read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
public class Enemy : MonoBehaviour {

    float sucsses_probability;

    float miss_probability;

    float enemy_input;

    public Game_Config _Config;

    public SkillManager _SkillManager;

    public Gauge_controller _Gauge_controller;

    int decision;

    int combo = 0;

    public GameObject comboObj;

    public NumSprite ComboLabel;

    Animator comboAnimator;

    public GameObject[] otogami_reaction;

    int reaction_timing;
	/// <summary>
	/// Resets the rival's best combo and picks tuning by difficulty name. Any other name leaves the
	/// stored Enemy_power and perfect_probability untouched and reaction_timing at zero.
	/// </summary>
	void Start () {
        comboAnimator = comboObj.GetComponent<Animator>();

        comboObj.SetActive(false);

        _Config._Score_DATA.Enemy_Max_Combo = 0;

        switch (_Config._MUSIC_DATA.now_select_difficult)
        {
            case "NORMAL":
                _Config._Otogami_DATA.Enemy_power = 0.97f;
                _Config._Otogami_DATA.perfect_probability = 0.75f;
            break;
            case "HARD":
                _Config._Otogami_DATA.Enemy_power = 0.98f;
                _Config._Otogami_DATA.perfect_probability = 0.75f;
            break;
            case "EXPERT":

                _Config._Otogami_DATA.Enemy_power = 0.99f;
				_Config._Otogami_DATA.perfect_probability = 0.8f;
            break;
        }

        switch(_Config._MUSIC_DATA.now_select_difficult)
        {
            case "NORMAL":
                reaction_timing = 20;
            break;
            case "HARD":
				reaction_timing = 30;
            break;
            case "EXPERT":
				reaction_timing = 50;
            break;
            default:
                Debug.Log("missあるで");
            break;
        }

	}
    public void Enemy_NoteDecison(float diffculty)
    {
        // Example: a difficulty of 1 on HARD gives a success chance of 0.98, so any roll from 0.98
        // upward is a miss.
        sucsses_probability = diffculty * _Config._Otogami_DATA.Enemy_power;

        miss_probability = 1 - sucsses_probability;

        enemy_input = Random.Range(0.0f, 1.0f);

        if(enemy_input < sucsses_probability)
        {
			// Grades are bands scaled from the success chance. With 0.98 and 0.75, a roll below
			// 0.735 gives 0, below 0.931 gives 1, below 0.9702 gives 2, and up to 0.98 gives 3.
			// When enemy_perfect_flag is set, every success outside the first band becomes grade 4
			// instead.
			if (enemy_input < sucsses_probability * _Config._Otogami_DATA.perfect_probability)
            {
                 decision = 0;
            }
			else if (_Config.enemy_perfect_flag)
			{
				decision = 4;
				
				_SkillManager.Enemy_OnClickSkill();
				
			}
			else if (enemy_input < sucsses_probability * 0.95f)
            {
                decision = 1;
            }
            else if (enemy_input < sucsses_probability * 0.99f)
            {
                decision = 2;
            }
            else if (enemy_input < sucsses_probability)
            {
                decision = 3;
            }
        }
        else
        {
            // Grade 4 also asks SkillManager to fire the rival's current skill, which happens only
            // if that slot's gauge is already empty.
            decision = 4;

            _SkillManager.Enemy_OnClickSkill();
        }

        // The boost moves grades 1 to 3 up one step; grade 0 is already the best and grade 4 is
        // left as it is.
        if (_Config.Enemy_decision_up && decision > 0 && decision != 4)
        {
            decision--;
        }

        // Grades 0 and 1 extend the combo and may raise the stored best; grades 2 to 4 hide the
        // counter and reset it to zero.
        if(decision < 2)
        {
            combo++;
            if(_Config._Score_DATA.Enemy_Max_Combo < combo)
            {
                _Config._Score_DATA.Enemy_Max_Combo = combo;

            }
        }
        else
        {
            comboObj.SetActive(false);
            combo = 0;
        }

        // The first hit shows the counter and later hits restart its animation. Every
        // reaction_timing-th hit, such as 20 or 40 on NORMAL, also shows a reaction.
        if(combo == 1)
        {
            ComboLabel.setnumber(combo);
            comboObj.SetActive(true);
        }
        else if(combo > 1)
        {
            ComboLabel.setnumber(combo);
            comboAnimator.Play("ComboAnimation", 0, 0);
            if(combo %reaction_timing == 0)
            {
                StartCoroutine(reaction());
            }
        }

        // The grade indexes this count array and both per-grade tables, so it must stay within 0
        // to 4.
        _Config._Score_DATA.Enemy_Decision_Count[decision]++;

        _SkillManager.Enemy_Skill_charge(decision);

        _Gauge_controller.change_slider(1, decision);
    }

    IEnumerator reaction()
    {
        // Integer Random.Range excludes the upper bound, so this picks index 0, 1 or 2.
        int label = Random.Range(0, 3);

        otogami_reaction[label].SetActive(true);

        yield return new WaitForSeconds(1.5f);

        otogami_reaction[label].SetActive(false);
    }
}
