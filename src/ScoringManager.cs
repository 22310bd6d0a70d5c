/*
 * Keeps score, combo and judgement counts for one play, writing them into the shared score data on
 * _Config. cal_Note_pra_socre, called from the chart load, counts the notes and sets the per-note
 * score. Each judged note then comes in through scoring with a decision index from 0 to 4, which
 * picks a weight and updates the combo, labels and animations. In Battle mode, scoring also passes
 * the result to the enemy, skill and gauge objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScoringManager : MonoBehaviour {

	public Game_Config _Config;

	public GameObject comboObj;
	public NumSprite ComboLabel;
	public NumSprite ComboBonus;
	public GameObject[] timing;
	Animator comboAnimator;
	public Animator timingAnimation;

	int combo;

	public GameObject[] otogami_reaction;

	/// <summary>
	/// Weight for each decision index: a note worth 1000000 / note_sum earns full value at 0 and
	/// nothing at 4.
	/// </summary>
	List<double> DecissionTimes = new List<double>{1f, 0.7f, 0.5f ,0.2f ,0f};

	double score = 0;

	double scorePerNote;
	int note_sum = 0;

	public bool fullcombflag = true;

	int reaction_timing;


	void Awake () {
		comboAnimator = comboObj.GetComponent<Animator>();

		_Config._Score_DATA.Max_Combo = 0;
		_Config._Score_DATA.My_Otogami_Bounus = 0;
		comboObj.SetActive (false);

		if(_Config._MUSIC_DATA.now_selet_Mode == "Battle"){
			_Config._Score_DATA.My_Combo_Bounus = 1.0f;
			ComboBonus.setnumber ((int)(_Config._Score_DATA.My_Combo_Bounus*10));
		}

		for (int i = 0; i < _Config._Score_DATA.My_Decision_Count.Length; i++) {
			_Config._Score_DATA.My_Decision_Count [i] = 0;
			_Config._Score_DATA.Enemy_Decision_Count [i] = 0;
		}

		switch(_Config._MUSIC_DATA.now_select_difficult){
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
			Debug.Log ("missあるで");
			break;
		}
	}

	public void cal_Note_pra_socre( List<Frame_score> Music_Frame_list){
		
		for (int i = 0; i < Music_Frame_list.Count; i++) {
			for(int v = 0; v < Music_Frame_list[i].note_type.Count; v++){
				switch (Music_Frame_list[i].note_type[v]) {
				case "Single":
					note_sum++;
					break;
				case "HoldStart":
					note_sum++;
					break;
				case "Slide":
					note_sum++;
					break;
				case "Perfect":
					note_sum++;
					break;
				default:
					break;
				}

			}
		}
		Debug.Log (note_sum);
		// With 400 counted notes each is worth 2500, so 400 decision-0 hits total 1000000; "none"
		// entries are not counted.
		scorePerNote = 1000000f / note_sum;
			

		if (_Config._MUSIC_DATA.now_selet_Mode == "Battle") {
			// Works out to 5 / note_sum, so 400 notes give 0.0125.
			_Config._SkillManager.skill_charge = 1 / ((float)note_sum / 5);
		}
	}

	public void scoring(int decision ,float diffculty)
	{
		// When My_decision_up is set, decisions 1 to 3 improve by one step; 0 is already the best
		// and 4 is left as is.
		if (_Config.My_decision_up && decision > 0 && decision != 4) {
			decision--;
		}
		_Config._Score_DATA.My_Decision_Count [decision]++;
		score += scorePerNote * DecissionTimes[decision];


		if (_Config._MUSIC_DATA.now_selet_Mode == "Event") {
			_Config._Score_DATA.My_Otogami_Bounus += (int)System.Math.Round(_Config._Otogami_DATA.My_Attack * 5 * DecissionTimes [decision]);
		}


		// Decisions 0 and 1 extend the combo; 2 to 4 reset it, hide the combo display and clear
		// fullcombflag.
		if (decision < 2) {
			combo++;
			if(_Config._Score_DATA.Max_Combo < combo){
				_Config._Score_DATA.Max_Combo = combo;
			}
		} else {
			combo = 0;

			if(_Config._MUSIC_DATA.now_selet_Mode == "Battle"){
				_Config._Score_DATA.My_Combo_Bounus = 1.0f;
				ComboBonus.setnumber ((int)(_Config._Score_DATA.My_Combo_Bounus*10));
			}

			comboObj.SetActive (false);
			fullcombflag = false;
		}

		if (combo == 1) {
			ComboLabel.setnumber (combo);
			comboObj.SetActive (true);
		} else if (combo > 1) {
			ComboLabel.setnumber (combo);
			comboAnimator.Play ("ComboAnimation", 0, 0f);
			if(_Config._MUSIC_DATA.now_selet_Mode == "Battle"){
				ComboBonus.setnumber ((int)(_Config._Score_DATA.My_Combo_Bounus*10));
			}

			// Every reaction_timing-th combo (20, 30 or 50 by difficulty) shows a reaction, and in
			// Battle raises the bonus by 0.1; the bonus shown above is the value before this
			// raise.
			if (combo % reaction_timing == 0) {
				StartCoroutine (reaction ());
				if (_Config._MUSIC_DATA.now_selet_Mode == "Battle") {
					_Config._Score_DATA.My_Combo_Bounus += 0.1f;
				}
			}

		}

		if(_Config._MUSIC_DATA.now_selet_Mode != "Battle"){
		
			// A sum of fractional per-note values can truncate to 999999 after a full run, so this
			// lifts it to the exact maximum.
			if ((int)score == 999999) {
				score = 1000000;
			}

			for (int i = 0; i < timing.Length; i++) {
				timing [i].SetActive (false);
			}

			_Config.ScoreLabel.setnumber ((int)score);
			timing [decision].SetActive (true);
			timingAnimation.Play ("TimingAnimation", 0, 0f);
			_Config._Score_DATA.My_Score = (int)score;


		}else{

			if ((int)score == 999999) {
				score = 1000000;
			}

			for (int i = 0; i < timing.Length; i++) {
				timing [i].SetActive (false);
			}

			_Config._Score_DATA.My_Score = (int)score;
			
			timing [decision].SetActive (true);
			timingAnimation.Play ("TimingAnimation", 0, 0f);
			_Config._Enemy.Enemy_NoteDecison(diffculty);
			_Config._SkillManager.Skill_charge (decision);
			_Config._Gauge_controller.change_slider(0,decision);
		}
	}

	IEnumerator reaction () {
		// Integer Random.Range excludes 3, so one of the first three reaction objects shows for
		// 1.5 seconds.
		int label = Random.Range (0, 3);
		otogami_reaction [label].SetActive (true);
		yield return new WaitForSeconds (1.5f);
		otogami_reaction [label].SetActive (false);
	}

}
