/*
 * Applies timed battle skills for two sides. skill_management takes an owner ("0" is the player's
 * side; the enemy side is tested as "1" or as "not 0" depending on the handler), a numeric skill
 * id and a level. It reads the skill's values and duration from _Skill_DATA, plays the cast
 * feedback, then starts the handler chosen by id. Most handlers are coroutines that change shared
 * fields on Otogami_DATA, Score_DATA or Game_Config, or on camera image effects, then wait out the
 * duration and undo the change. Raising skills act on the caster's side, while lowering, cut and
 * screen skills act on the other side.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using System.Collections;
using System.Collections.Generic;

public class Skills : MonoBehaviour {

	/// <summary>
	/// Sprite tinted by the darkening, flashing and lightning skills; each of them ends with the
	/// colour back at white, or stepped back to its start.
	/// </summary>
	public SpriteRenderer BackGround;
	/// <summary>
	/// Hidden by the darkening skill for its whole duration and shown again afterwards.
	/// </summary>
	public GameObject LaneDecision;
	/// <summary>
	/// Must carry every image-effect component the screen skills fetch with GetComponent; a missing
	/// one leaves a null reference when the skill fires.
	/// </summary>
	public Camera MainCamera;
	public Game_Config _Game_Config;
	public Otogami_DATA _Otogami_DATA;
	public Score_DATA _Score_DATA;
	public Skill_DATA _Skill_DATA;
	public SkillManager _SkillManager;
	/// <summary>
	/// Index 0 is shown while _Game_Config.skill_cut is set, and index 1 while Enemy_skill_cut is
	/// set.
	/// </summary>
	public GameObject[] skill_cut_image;

	private int My_deflut_attack;
	private int My_deflut_defense;

	private int Enemy_deflut_attack;
	private int Enemy_deflut_defense;

	public AudioSource _AudioSource;
	public AudioClip Skill_se;
	public AudioClip raisin_skill;
	/// <summary>
	/// Index 0 plays when the player casts, and index 1 when the enemy casts.
	/// </summary>
	public ParticleSystem[] Skill_particles;
	/// <summary>
	/// Indexed by the id passed to skill_management, so that id must be within the array's length.
	/// </summary>
	public ParticleSystem[] My_skill_effects;
	public ParticleSystem[] Enemy_skill_effects;
	/// <summary>
	/// Index 0 marks a raised stat or flag, and index 1 a lowered one; Enemy_buff_effects uses the
	/// same split.
	/// </summary>
	public ParticleSystem[] My_buff_effects;
	public ParticleSystem[] Enemy_buff_effects;
	public GameObject arasigami;

	/// <summary>
	/// Entry point for every skill. Owner "0" is the player; any other string takes the enemy
	/// branch here. skill_level must parse as an integer, or int.Parse throws. Only value_1 is
	/// checked for the id, so the other four tables are assumed to hold the same key. Ids with no
	/// matching case still get the cast particles, the sound and the effect coroutine.
	/// </summary>
	public void skill_management(string owner, string skill_id, string skill_level,int id){
		if (_Skill_DATA.value_1.ContainsKey (skill_id)) {
			// Table values are stored as hundredths, so a stored 30 becomes 0.3, which the
			// handlers use as a 30% factor.
			float value_1 = _Skill_DATA.value_1 [skill_id] / 100f;
			float value_2 = _Skill_DATA.value_2 [skill_id] / 100f;
			float value_3 = _Skill_DATA.value_3 [skill_id] / 100f;
			float value_4 = _Skill_DATA.value_4 [skill_id] / 100f;
			// Duration grows with the square of (level - 1) on top of a 4-second base. Example:
			// skill_time 50 at level 3 gives 0.5 * 2² + 4 = 6 seconds; level 1 always gives 4
			// seconds.
			float time = _Skill_DATA.skill_time [skill_id] / 100f * Mathf.Pow (int.Parse (skill_level) - 1, 2) + 4;

			if (owner == "0") {
				Skill_particles [0].Play ();
				_AudioSource.PlayOneShot (Skill_se);
				// The skill's own particle runs for the same duration as the effect, independent
				// of the handler started below.
				StartCoroutine (My_effect (id, time));
			} else {
				Skill_particles [1].Play ();
				_AudioSource.PlayOneShot (Skill_se);
				StartCoroutine (Enemy_effect (id, time));
			}

			// Ids come in groups of three that share a handler and differ only in their table
			// values; the exceptions are 18, 24, 25, 62 and 63, which each have their own handler.
			switch (skill_id) {
			case "1":
				StartCoroutine (Skill_ATK_UP (value_1, time, owner));
				break;
			case "2":
				StartCoroutine (Skill_ATK_UP (value_1, time, owner));
				break;
			case "3":
				StartCoroutine (Skill_ATK_UP (value_1, time, owner));
				break;

			case "4":
				StartCoroutine (Skill_ATK_Down (value_1, time, owner));
				break;
			case "5":
				StartCoroutine (Skill_ATK_Down (value_1, time, owner));
				break;
			case "6":
				StartCoroutine (Skill_ATK_Down (value_1, time, owner));
				break;

			case "7":
				StartCoroutine (Skill_DEF_UP (value_1, time, owner));
				break;
			case "8":
				StartCoroutine (Skill_DEF_UP (value_1, time, owner));
				break;
			case "9":
				StartCoroutine (Skill_DEF_UP (value_1, time, owner));
				break;

			case "10":
				StartCoroutine (Skill_DEF_Down (value_1, time, owner));
				break;
			case "11":
				StartCoroutine (Skill_DEF_Down (value_1, time, owner));
				break;
			case "12":
				StartCoroutine (Skill_DEF_Down (value_1, time, owner));
				break;

			case "15":
				StartCoroutine (decision_enhancement (value_1, time, owner));
				break;
			case "16":
				StartCoroutine (decision_enhancement (value_1, time, owner));
				break;
			case "17":
				StartCoroutine (decision_enhancement (value_1, time, owner));
				break;

			case "18":
				StartCoroutine (decision_enhancement_down (value_1, time, owner));
				break;

			case "19":
				StartCoroutine (Skill_Cut (time, owner));
				break;
			case "20":
				StartCoroutine (Skill_Cut (time, owner));
				break;
			case "21":
				StartCoroutine (Skill_Cut (time, owner));
				break;
			case "24":
				// Instant skills take no duration: the level scales their value linearly instead.
				recover_life (value_1 * int.Parse (skill_level), owner);
				break;
			case "25":
				combo_destruction (value_1 * int.Parse (skill_level), owner);
				break;

			case "26":
				StartCoroutine (Skill_Bloom_And_Flares (value_1, value_3, value_4, time, owner));
				break;
			case "27":
				StartCoroutine (Skill_Bloom_And_Flares (value_1, value_3, value_4, time, owner));
				break;
			case "28":
				StartCoroutine (Skill_Bloom_And_Flares (value_1, value_3, value_4, time, owner));
				break;

			case "29":
				StartCoroutine (Skill_Nois_And_Scratches (value_1, value_3, value_4, time, owner));
				break;
			case "30":
				StartCoroutine (Skill_Nois_And_Scratches (value_1, value_3, value_4, time, owner));
				break;
			case "31":
				StartCoroutine (Skill_Nois_And_Scratches (value_1, value_3, value_4, time, owner));
				break;

			case "32":
				StartCoroutine (Skill_Blur (value_1, value_3, value_4, time, owner));
				break;
			case "33":
				StartCoroutine (Skill_Blur (value_1, value_3, value_4, time, owner));
				break;
			case "34":
				StartCoroutine (Skill_Blur (value_1, value_3, value_4, time, owner));
				break;

			case "35":
				StartCoroutine (Skill_Twirl (value_1, value_2, value_3, value_4, time, owner));
				break;
			case "36":
				StartCoroutine (Skill_Twirl (value_1, value_2, value_3, value_4, time, owner));
				break;
			case "37":
				StartCoroutine (Skill_Twirl (value_1, value_2, value_3, value_4, time, owner));
				break;

			case "38":
				StartCoroutine (Skill_Dark (value_1, value_3, value_4, time, owner));
				break;
			case "39":
				StartCoroutine (Skill_Dark (value_1, value_3, value_4, time, owner));
				break;
			case "40":
				StartCoroutine (Skill_Dark (value_1, value_3, value_4, time, owner));
				break;

			case "41":
				StartCoroutine (Skill_Motion_Blur (value_1, value_3, value_4, time, owner));
				break;
			case "42":
				StartCoroutine (Skill_Motion_Blur (value_1, value_3, value_4, time, owner));
				break;
			case "43":
				StartCoroutine (Skill_Motion_Blur (value_1, value_3, value_4, time, owner));
				break;

			case "44":
				StartCoroutine (Skill_Flashing (value_1, value_3, value_4, time, owner));
				break;
			case "45":
				StartCoroutine (Skill_Flashing (value_1, value_3, value_4, time, owner));
				break;
			case "46":
				StartCoroutine (Skill_Flashing (value_1, value_3, value_4, time, owner));
				break;

			case "47":
				StartCoroutine (Skill_Vignette_And_Chromatic_Aberration (value_1, value_3, value_4, time, owner));
				break;
			case "48":
				StartCoroutine (Skill_Vignette_And_Chromatic_Aberration (value_1, value_3, value_4, time, owner));
				break;
			case "49":
				StartCoroutine (Skill_Vignette_And_Chromatic_Aberration (value_1, value_3, value_4, time, owner));
				break;

			case "50":
				StartCoroutine (Skill_Grayscale (value_3, value_4, time, owner));
				break;
			case "51":
				StartCoroutine (Skill_Grayscale (value_3, value_4, time, owner));
				break;
			case "52":
				StartCoroutine (Skill_Grayscale (value_3, value_4, time, owner));
				break;

			case "53":
				StartCoroutine (Skill_SepiaTone (value_3, value_4, time, owner));
				break;
			case "54":
				StartCoroutine (Skill_SepiaTone (value_3, value_4, time, owner));
				break;
			case "55":
				StartCoroutine (Skill_SepiaTone (value_3, value_4, time, owner));
				break;

			case "56":
				StartCoroutine (Skill_Tonemapping (value_1, value_3, value_4, time, owner));
				break;
			case "57":
				StartCoroutine (Skill_Tonemapping (value_1, value_3, value_4, time, owner));
				break;
			case "58":
				StartCoroutine (Skill_Tonemapping (value_1, value_3, value_4, time, owner));
				break;

			case "59":
				StartCoroutine (Skill_Fisheye (value_1, value_3, value_4, time, owner));
				break;
			case "60":
				StartCoroutine (Skill_Fisheye (value_1, value_3, value_4, time, owner));
				break;
			case "61":
				StartCoroutine (Skill_Fisheye (value_1, value_3, value_4, time, owner));
				break;

			case "62":
				StartCoroutine (arashigami (value_1, value_3, value_4, time, owner));
				break;
			case "63":
				StartCoroutine (raishin (value_1, value_3, value_4, time, owner));
				break;

			case "67":
				StartCoroutine(perfect(time, owner));
				break;
			case "68":
				StartCoroutine (perfect (time, owner));
				break;
			case "69":
				StartCoroutine (perfect (time, owner));
				break;
			}
		}
	}

	/// <summary>
	/// Raises the caster's attack by a fraction of its current value for `time` seconds. The bonus
	/// is computed from the snapshot ATK both times, so exactly the same amount is taken back even
	/// if other skills changed the stat in between. Example: ATK 200 with times 0.3 adds 60 and
	/// later removes 60; ATK 7 with times 0.3 truncates 2.1 to 2.
	/// </summary>
	private IEnumerator Skill_ATK_UP(float times, float time, string owner){
		if (owner == "0")
		{
			int ATK = _Otogami_DATA.My_Attack;
			_Otogami_DATA.My_Attack += (int)((float)ATK * times);

			My_buff_effects[0].Play();

			yield return new WaitForSeconds (time);
			My_buff_effects[0].Stop();

			_Otogami_DATA.My_Attack -= (int)((float)ATK * times);
		}
		else
		{
			int ATK = _Otogami_DATA.Enemy_Attack;
			_Otogami_DATA.Enemy_Attack += (int)((float)ATK * times);

			Enemy_buff_effects[0].Play();

			yield return new WaitForSeconds (time);
			Enemy_buff_effects[0].Stop();

			_Otogami_DATA.Enemy_Attack -= (int)((float)ATK * times);
		}
	}
	/// <summary>
	/// Lowers the opponent's attack, so owner "1" (the enemy) hits My_Attack and any other owner
	/// hits Enemy_Attack. It follows the same snapshot-and-restore pattern as Skill_ATK_UP.
	/// </summary>
	private IEnumerator Skill_ATK_Down(float times, float time, string owner){
		if (owner == "1")
		{
			int ATK = _Otogami_DATA.My_Attack;
			_Otogami_DATA.My_Attack -= (int)((float)ATK * times);

			My_buff_effects[1].Play();

			yield return new WaitForSeconds (time);
			My_buff_effects[1].Stop();

			_Otogami_DATA.My_Attack += (int)((float)ATK * times);
		}
		else
		{
			int ATK = _Otogami_DATA.Enemy_Attack;
			_Otogami_DATA.Enemy_Attack -= (int)((float)ATK * times);

			Enemy_buff_effects[1].Play();

			yield return new WaitForSeconds (time);
			Enemy_buff_effects[1].Stop();

			_Otogami_DATA.Enemy_Attack += (int)((float)ATK * times);
		}
	}
	/// <summary>
	/// Defence counterpart of Skill_ATK_UP: it uses the same snapshot, the same truncated delta and
	/// the same restore.
	/// </summary>
	private IEnumerator Skill_DEF_UP(float times, float time, string owner){
		if (owner == "0")
		{
			int DEF = _Otogami_DATA.My_Defence;
			_Otogami_DATA.My_Defence += (int)((float)DEF * times);

			My_buff_effects[0].Play();

			yield return new WaitForSeconds (time);
			My_buff_effects[0].Stop();

			_Otogami_DATA.My_Defence -= (int)((float)DEF * times);
		}
		else
		{
			int DEF = _Otogami_DATA.Enemy_Defence;
			_Otogami_DATA.Enemy_Defence += (int)((float)DEF * times);

			Enemy_buff_effects[0].Play();

			yield return new WaitForSeconds (time);
			Enemy_buff_effects[0].Stop();

			_Otogami_DATA.Enemy_Defence -= (int)((float)DEF * times);
		}
	}
	/// <summary>
	/// Lowers the opponent's defence: owner "1" reduces My_Defence, and any other owner reduces
	/// Enemy_Defence. The snapshot delta is added back after `time`.
	/// </summary>
	private IEnumerator Skill_DEF_Down(float times, float time, string owner){
		if (owner == "1")
		{
			int DEF = _Otogami_DATA.My_Defence;
			_Otogami_DATA.My_Defence -= (int)((float)DEF * times);

			My_buff_effects[1].Play();
			yield return new WaitForSeconds (time);
			My_buff_effects[1].Stop();

			_Otogami_DATA.My_Defence += (int)((float)DEF * times);
		}
		else
		{
			int DEF = _Otogami_DATA.Enemy_Defence;
			_Otogami_DATA.Enemy_Defence -= (int)((float)DEF * times);

			Enemy_buff_effects[1].Play();
			yield return new WaitForSeconds (time);
			Enemy_buff_effects[1].Stop();

			_Otogami_DATA.Enemy_Defence += (int)((float)DEF * times);
		}
	}
	/// <summary>
	/// Only toggles a flag on Game_Config for the duration. dicition_time is not read here, so the
	/// strength of the enhancement lives wherever the flag is checked.
	/// </summary>
	private IEnumerator decision_enhancement(float dicition_time, float time, string owner){
		if (owner == "0")
		{
			_Game_Config.My_decision_up = true;

			My_buff_effects[0].Play();
			yield return new WaitForSeconds (time);
			My_buff_effects[0].Stop();

			_Game_Config.My_decision_up = false;
		}
		else
		{
			_Game_Config.Enemy_decision_up = true;

			Enemy_buff_effects[0].Play();
			yield return new WaitForSeconds (time);
			Enemy_buff_effects[0].Stop();

			_Game_Config.Enemy_decision_up = false;
		}
	}
	/// <summary>
	/// Owner "1" widens every entry of _Game_Config.decision by dicition_time, then takes the same
	/// amount off each entry, so the array returns to its prior values.
	/// </summary>
	private IEnumerator decision_enhancement_down(float dicition_time, float time, string owner){
		if (owner == "1")
		{
			for(int i = 0;i < _Game_Config.decision.Length;i++)
			{
				_Game_Config.decision [i] += dicition_time;
			}

			My_buff_effects[1].Play();
			yield return new WaitForSeconds (time);
			My_buff_effects[1].Stop();

			for(int i = 0;i < _Game_Config.decision.Length;i++)
			{
				_Game_Config.decision [i] -= dicition_time;
			}
		}
		else
		{
			// The other side's penalty is 15% of perfect_probability taken off Enemy_power, not a
			// share of Enemy_power itself. The same amount is added back after the wait.
			float power = _Otogami_DATA.perfect_probability;
			_Otogami_DATA.Enemy_power -= power * 0.15f;

			Enemy_buff_effects[1].Play();
			yield return new WaitForSeconds (time);
			Enemy_buff_effects[1].Stop();

			_Otogami_DATA.Enemy_power += power * 0.15f;
		}
	}
	/// <summary>
	/// Owner "1" sets the player-side skill_cut flag and its image; any other owner sets the
	/// enemy-side flag and image 1. Both are cleared after `time`.
	/// </summary>
	private IEnumerator Skill_Cut(float time, string owner){
		if (owner == "1")
		{
			_Game_Config.skill_cut = true;
			skill_cut_image[0].SetActive(true);

			yield return new WaitForSeconds (time);
			skill_cut_image[0].SetActive(false);

			_Game_Config.skill_cut = false;
		}
		else
		{
			_Game_Config.Enemy_skill_cut = true;
			skill_cut_image[1].SetActive(true);

			yield return new WaitForSeconds (time);
			skill_cut_image[1].SetActive(false);

			_Game_Config.Enemy_skill_cut = false;
		}
	}
	/// <summary>
	/// Heals only the side that is behind, by its stamina times life, and caps the result at the
	/// leader's score so a heal can at most tie. Example: My_Stamina 1000 and life 0.2 (value_1
	/// 0.05 at level 4) add 200. If the player trails 500 to 600, the score is capped at 600.
	/// </summary>
	public void recover_life(float life,string owner){
		if (owner == "0")
		{
			if (_Score_DATA.battle_My_Score < _Score_DATA.battle_Enemy_Score)
			{
				_Score_DATA.battle_My_Score += _Otogami_DATA.My_Stamina * life;

				if (_Score_DATA.battle_My_Score > _Score_DATA.battle_Enemy_Score)
				{
					_Score_DATA.battle_My_Score = _Score_DATA.battle_Enemy_Score;
				}
			}
		}
		else
		{
			if (_Score_DATA.battle_My_Score > _Score_DATA.battle_Enemy_Score)
			{
				_Score_DATA.battle_Enemy_Score += _Otogami_DATA.Enemy_Stamina * life;

				if (_Score_DATA.battle_My_Score < _Score_DATA.battle_Enemy_Score)
				{
					_Score_DATA.battle_Enemy_Score = _Score_DATA.battle_My_Score;
				}
			}
		}
		// The gauge is redrawn on every call, even when neither score changed.
		_Game_Config._Gauge_controller.gauge();
	}
	/// <summary>
	/// Subtracts from the opponent's combo multiplier and floors it at 1. Example: a bonus of 1.5
	/// reduced by 0.8 gives 0.7, which is clamped to 1.
	/// </summary>
	private void combo_destruction(float times, string owner){
		if (owner == "0")
		{
			_Score_DATA.Enemy_Combo_Bounus -= times;

			if (_Score_DATA.Enemy_Combo_Bounus < 1)
			{
				_Score_DATA.Enemy_Combo_Bounus = 1;
			}
		}
		else
		{
			_Score_DATA.My_Combo_Bounus -= times;

			if (_Score_DATA.My_Combo_Bounus < 1)
			{
				_Score_DATA.My_Combo_Bounus = 1;
			}
		}
	}

	/// <summary>
	/// Owner "1" puts the visual on the player's camera. Any other owner instead weakens the enemy
	/// by the fractions enemy_times of Enemy_power and perfect_probability of its own current
	/// value, then restores both amounts from the snapshots.
	/// </summary>
	private IEnumerator Skill_Bloom_And_Flares(float times, float perfect_probability, float enemy_times, float time, string owner){
		if (owner == "1")
		{
			BloomAndFlares _BloomAndFlares = MainCamera.GetComponent<BloomAndFlares> ();
			_BloomAndFlares.enabled = true;

			// times * 100 steps, each waiting 1 / (times * 100) seconds, spread the ramp over
			// about one second whatever the strength. Each wait lasts at least a frame, so small
			// waits stretch the ramp. Example: times 0.5 gives 50 steps of 0.02 s, lowering the
			// threshold by 0.5 in total.
			for(int i = 0;i < times * 100;i++)
			{
				_BloomAndFlares.bloomThreshold -= 0.01f;
				yield return new WaitForSeconds(1f / (times * 100f));
			}
			// Holds for the rest of the duration, so the effect lasts about `time` seconds
			// counting the ramp.
			yield return new WaitForSeconds (time - 1f);
			// The threshold is reset to 1 rather than to its earlier value.
			_BloomAndFlares.bloomThreshold = 1;
			_BloomAndFlares.enabled = false;
		}
		else
		{
			float power = _Otogami_DATA.Enemy_power;
			float perfect = _Otogami_DATA.perfect_probability;
			_Otogami_DATA.Enemy_power -= power * enemy_times;
			_Otogami_DATA.perfect_probability -= perfect * perfect_probability;
			yield return new WaitForSeconds (time);
			_Otogami_DATA.Enemy_power += power * enemy_times;
			_Otogami_DATA.perfect_probability += perfect * perfect_probability;
		}
	}

	private IEnumerator Skill_Nois_And_Scratches(float times, float perfect_probability, float enemy_times, float time, string owner){
		if (owner == "1")
		{
			NoiseAndScratches _NoiseAndScratches = MainCamera.GetComponent<NoiseAndScratches> ();
			_NoiseAndScratches.enabled = true;

			// Same one-second ramp. Example: times 0.5 gives 50 steps, raising grain by 5 and
			// scratches by 10 before both drop to 0.
			for(int i = 0;i < times * 100;i++)
			{
				_NoiseAndScratches.grainIntensityMax += 0.1f;
				_NoiseAndScratches.grainIntensityMin += 0.1f;
				_NoiseAndScratches.scratchIntensityMax += 0.2f;
				_NoiseAndScratches.scratchIntensityMin += 0.2f;
				yield return new WaitForSeconds(1f / (times * 100f));
			}
			yield return new WaitForSeconds (time - 1f);
			_NoiseAndScratches.grainIntensityMax = 0;
			_NoiseAndScratches.grainIntensityMin = 0;
			_NoiseAndScratches.scratchIntensityMax = 0;
			_NoiseAndScratches.scratchIntensityMin = 0;
			_NoiseAndScratches.enabled = false;
		}
		else
		{
			float power = _Otogami_DATA.Enemy_power;
			float perfect = _Otogami_DATA.perfect_probability;
			_Otogami_DATA.Enemy_power -= power * enemy_times;
			_Otogami_DATA.perfect_probability -= perfect * perfect_probability;
			yield return new WaitForSeconds (time);
			_Otogami_DATA.Enemy_power += power * enemy_times;
			_Otogami_DATA.perfect_probability += perfect * perfect_probability;
		}
	}

	private IEnumerator Skill_Blur(float times, float perfect_probability, float enemy_times, float time, string owner){
		if (owner == "1")
		{
			Blur _Blur = MainCamera.GetComponent<Blur> ();
			_Blur.enabled = true;

			// Adds one blur iteration per step, so times 0.3 ends at 30 iterations before the
			// reset to 0.
			for(int i = 0;i < times * 100;i++)
			{
				_Blur.iterations++;
				yield return new WaitForSeconds(1f / (times * 100f));
			}
			yield return new WaitForSeconds (time - 1f);
			_Blur.iterations = 0;
			_Blur.enabled = false;
		}
		else
		{
			float power = _Otogami_DATA.Enemy_power;
			float perfect = _Otogami_DATA.perfect_probability;
			_Otogami_DATA.Enemy_power -= power * enemy_times;
			_Otogami_DATA.perfect_probability -= perfect * perfect_probability;
			yield return new WaitForSeconds (time);
			_Otogami_DATA.Enemy_power += power * enemy_times;
			_Otogami_DATA.perfect_probability += perfect * perfect_probability;
		}
	}

	private IEnumerator Skill_Twirl(float times, float r, float perfect_probability, float enemy_times, float time, string owner){
		if (owner == "1")
		{
			Twirl _Twirl = MainCamera.GetComponent<Twirl> ();
			_Twirl.enabled = true;
			// r comes from value_2, the only handler that reads it; the second radius component is
			// fixed at 0.3.
			_Twirl.radius = new Vector2 (r, 0.3f);

			for(int i = 0;i < times * 100;i++)
			{
				_Twirl.angle += 1f;
				yield return new WaitForSeconds(1f / (times * 100f));
			}
			yield return new WaitForSeconds (time - 1f);
			_Twirl.angle = 0;
			_Twirl.enabled = false;
		}
		else
		{
			float power = _Otogami_DATA.Enemy_power;
			float perfect = _Otogami_DATA.perfect_probability;
			_Otogami_DATA.Enemy_power -= power * enemy_times;
			_Otogami_DATA.perfect_probability -= perfect * perfect_probability;
			yield return new WaitForSeconds (time);
			_Otogami_DATA.Enemy_power += power * enemy_times;
			_Otogami_DATA.perfect_probability += perfect * perfect_probability;
		}
	}

	/// <summary>
	/// Darkens the background 0.1 per channel per step over about a second, then hides the lane
	/// markers for the full `time`. The whole effect therefore runs roughly one second longer than
	/// the duration before both are restored to white and visible.
	/// </summary>
	private IEnumerator Skill_Dark(float times, float perfect_probability, float enemy_times, float time, string owner){
		if (owner == "1")
		{
			Material Sprites_Default = BackGround.material;

			for(int i = 0;i < times * 100;i++)
			{
				BackGround.color -= new Color (0.1f, 0.1f, 0.1f, 0);
				yield return new WaitForSeconds(1f / (times * 100f));
			}
			LaneDecision.SetActive (false);
			yield return new WaitForSeconds (time);
			BackGround.color = new Color (1, 1, 1, 1);
			LaneDecision.SetActive (true);
		}
		else
		{
			float power = _Otogami_DATA.Enemy_power;
			float perfect = _Otogami_DATA.perfect_probability;
			_Otogami_DATA.Enemy_power -= power * enemy_times;
			_Otogami_DATA.perfect_probability -= perfect * perfect_probability;
			yield return new WaitForSeconds (time);
			_Otogami_DATA.Enemy_power += power * enemy_times;
			_Otogami_DATA.perfect_probability += perfect * perfect_probability;
		}
	}

	private IEnumerator Skill_Motion_Blur(float times, float perfect_probability, float enemy_times, float time, string owner){
		if (owner == "1")
		{
			MotionBlur _MotionBlur = MainCamera.GetComponent<MotionBlur> ();
			_MotionBlur.enabled = true;

			for(int i = 0;i < times * 100;i++)
			{
				_MotionBlur.blurAmount += 0.01f;
				yield return new WaitForSeconds(1f / (times * 100f));
			}
			yield return new WaitForSeconds (time - 1f);
			_MotionBlur.blurAmount = 0;
			_MotionBlur.enabled = false;
		}
		else
		{
			float power = _Otogami_DATA.Enemy_power;
			float perfect = _Otogami_DATA.perfect_probability;
			_Otogami_DATA.Enemy_power -= power * enemy_times;
			_Otogami_DATA.perfect_probability -= perfect * perfect_probability;
			yield return new WaitForSeconds (time);
			_Otogami_DATA.Enemy_power += power * enemy_times;
			_Otogami_DATA.perfect_probability += perfect * perfect_probability;
		}
	}

	/// <summary>
	/// Dims the background in 10 steps and brightens it in 10 equal steps, so each cycle ends at
	/// the colour it started with. Duration is only checked after a full cycle, so the last cycle
	/// can run past `time`.
	/// </summary>
	private IEnumerator Skill_Flashing(float times, float perfect_probability, float enemy_times, float time, string owner){
		if (owner == "1")
		{
			float start = Time.time;
			float elapsed = 0;
			// Scaled by 100 so each step waits 0.05 / times. Example: times 0.5 becomes 50, a
			// 0.001-second wait, which resolves to one frame per step.
			times *= 100;

			while (elapsed < time)
			{
				for(int i = 0;i < 10;i++)
				{
					BackGround.color -= new Color (0.1f, 0.1f, 0.1f, 0);
					yield return new WaitForSeconds(0.05f / times);
				}
				for(int i = 0;i < 10;i++)
				{
					BackGround.color += new Color (0.1f, 0.1f, 0.1f, 0);
					yield return new WaitForSeconds(0.05f / times);
				}
				elapsed = Time.time - start;
			}
		}
		else
		{
			float power = _Otogami_DATA.Enemy_power;
			float perfect = _Otogami_DATA.perfect_probability;
			_Otogami_DATA.Enemy_power -= power * enemy_times;
			_Otogami_DATA.perfect_probability -= perfect * perfect_probability;
			yield return new WaitForSeconds (time);
			_Otogami_DATA.Enemy_power += power * enemy_times;
			_Otogami_DATA.perfect_probability += perfect * perfect_probability;
		}
	}

	private IEnumerator Skill_Vignette_And_Chromatic_Aberration(float times, float perfect_probability, float enemy_times, float time, string owner){
		if (owner == "1")
		{
			VignetteAndChromaticAberration _VignetteAndChromaticAberration = MainCamera.GetComponent<VignetteAndChromaticAberration> ();
			_VignetteAndChromaticAberration.enabled = true;

			for(int i = 0;i < times * 100;i++)
			{
				// Intensity climbs 0.01 per step over the one-second ramp, then is reset to 0 when
				// the effect is disabled.
				_VignetteAndChromaticAberration.intensity += 0.01f;
				yield return new WaitForSeconds(1f / (times * 100f));
			}
			yield return new WaitForSeconds (time - 1f);
			_VignetteAndChromaticAberration.intensity = 0;
			_VignetteAndChromaticAberration.enabled = false;
		}
		else
		{
			float power = _Otogami_DATA.Enemy_power;
			float perfect = _Otogami_DATA.perfect_probability;
			_Otogami_DATA.Enemy_power -= power * enemy_times;
			_Otogami_DATA.perfect_probability -= perfect * perfect_probability;
			yield return new WaitForSeconds (time);
			_Otogami_DATA.Enemy_power += power * enemy_times;
			_Otogami_DATA.perfect_probability += perfect * perfect_probability;
		}
	}

	/// <summary>
	/// No ramp: the grayscale component is simply on for `time` seconds. The other side's branch
	/// uses the same weakening as the rest of the screen skills.
	/// </summary>
	private IEnumerator Skill_Grayscale(float perfect_probability, float enemy_times, float time, string owner){
		if (owner == "1")
		{
			Grayscale _Grayscale = MainCamera.GetComponent<Grayscale> ();
			_Grayscale.enabled = true;

			yield return new WaitForSeconds (time);
			_Grayscale.enabled = false;
		}
		else
		{
			float power = _Otogami_DATA.Enemy_power;
			float perfect = _Otogami_DATA.perfect_probability;
			_Otogami_DATA.Enemy_power -= power * enemy_times;
			_Otogami_DATA.perfect_probability -= perfect * perfect_probability;
			yield return new WaitForSeconds (time);
			_Otogami_DATA.Enemy_power += power * enemy_times;
			_Otogami_DATA.perfect_probability += perfect * perfect_probability;
		}
	}

	private IEnumerator Skill_SepiaTone(float perfect_probability, float enemy_times, float time, string owner){
		if (owner == "1")
		{
			SepiaTone _SepiaTone = MainCamera.GetComponent<SepiaTone> ();
			_SepiaTone.enabled = true;

			yield return new WaitForSeconds (time);
			_SepiaTone.enabled = false;
		}
		else
		{
			float power = _Otogami_DATA.Enemy_power;
			float perfect = _Otogami_DATA.perfect_probability;
			_Otogami_DATA.Enemy_power -= power * enemy_times;
			_Otogami_DATA.perfect_probability -= perfect * perfect_probability;
			yield return new WaitForSeconds (time);
			_Otogami_DATA.Enemy_power += power * enemy_times;
			_Otogami_DATA.perfect_probability += perfect * perfect_probability;
		}
	}

	private IEnumerator Skill_Tonemapping(float times, float perfect_probability, float enemy_times, float time, string owner){
		if (owner == "1")
		{
			Tonemapping _Tonemapping = MainCamera.GetComponent<Tonemapping> ();
			_Tonemapping.enabled = true;

			for(int i = 0;i < times * 100;i++)
			{
				// Exposure falls 0.1 per step. Example: times 0.2 gives 20 steps, a drop of 2.0.
				// Afterwards it is set back to a fixed 1.5.
				_Tonemapping.exposureAdjustment -= 0.1f;
				yield return new WaitForSeconds(1f / (times * 100f));
			}
			yield return new WaitForSeconds (time - 1f);
			_Tonemapping.exposureAdjustment = 1.5f;
			_Tonemapping.enabled = false;
		}
		else
		{
			float power = _Otogami_DATA.Enemy_power;
			float perfect = _Otogami_DATA.perfect_probability;
			_Otogami_DATA.Enemy_power -= power * enemy_times;
			_Otogami_DATA.perfect_probability -= perfect * perfect_probability;
			yield return new WaitForSeconds (time);
			_Otogami_DATA.Enemy_power += power * enemy_times;
			_Otogami_DATA.perfect_probability += perfect * perfect_probability;
		}
	}

	private IEnumerator Skill_Fisheye(float times, float perfect_probability, float enemy_times, float time, string owner){
		if (owner == "1")
		{
			Fisheye _Fisheye = MainCamera.GetComponent<Fisheye> ();
			_Fisheye.enabled = true;

			for(int i = 0;i < times * 100;i++)
			{
				// Only the horizontal strength is ramped and reset; strengthY is left as it was.
				_Fisheye.strengthX += 0.01f;
				yield return new WaitForSeconds(1f / (times * 100f));
			}
			yield return new WaitForSeconds (time - 1f);
			_Fisheye.strengthX = 0;
			_Fisheye.enabled = false;
		}
		else
		{
			float power = _Otogami_DATA.Enemy_power;
			float perfect = _Otogami_DATA.perfect_probability;
			_Otogami_DATA.Enemy_power -= power * enemy_times;
			_Otogami_DATA.perfect_probability -= perfect * perfect_probability;
			yield return new WaitForSeconds (time);
			_Otogami_DATA.Enemy_power += power * enemy_times;
			_Otogami_DATA.perfect_probability += perfect * perfect_probability;
		}
	}


	/// <summary>
	/// Shows the arasigami object while the elapsed time is counted in 2-second steps. The duration
	/// is rounded up to the next multiple of 2: a `time` of 5 runs three steps, 6 seconds.
	/// </summary>
	private IEnumerator arashigami(float count, float perfect_probability, float enemy_times, float time, string owner){
		if (owner == "1")
		{
			float elapsed = 0;

			arasigami.SetActive (true);

			while(elapsed < time)
			{
				elapsed += 2;
				yield return new WaitForSeconds (2f);
			}
			arasigami.SetActive (false);
		}
		else
		{
			float power = _Otogami_DATA.Enemy_power;
			float perfect = _Otogami_DATA.perfect_probability;
			_Otogami_DATA.Enemy_power -= power * enemy_times;
			_Otogami_DATA.perfect_probability -= perfect * perfect_probability;
			yield return new WaitForSeconds (time);
			_Otogami_DATA.Enemy_power += power * enemy_times;
			_Otogami_DATA.perfect_probability += perfect * perfect_probability;
		}
	}

	/// <summary>
	/// Lightning: each strike darkens the background for 0.1 s, restores white, plays the sound,
	/// then pauses a random k between 0 and count. Elapsed advances by k + 0.2, slightly more than
	/// the real 0.1 + k spent, so the loop ends a little before `time` of real waiting.
	/// </summary>
	private IEnumerator raishin(float count, float perfect_probability, float enemy_times, float time, string owner){
		if (owner == "1")
		{
			float elapsed = 0;

			while (elapsed < time) {
				BackGround.color = new Color (0.1f, 0.1f, 0.1f, 1);
				yield return new WaitForSeconds (0.1f);
				BackGround.color = new Color (1, 1, 1, 1);
				_AudioSource.PlayOneShot (raisin_skill);
				float k = Random.RandomRange (0f, count);
				elapsed += (k + 0.2f);
				yield return new WaitForSeconds (k);
			}

		}
		else
		{
			float power = _Otogami_DATA.Enemy_power;
			float perfect = _Otogami_DATA.perfect_probability;
			_Otogami_DATA.Enemy_power -= power * enemy_times;
			_Otogami_DATA.perfect_probability -= perfect * perfect_probability;
			yield return new WaitForSeconds (time);
			_Otogami_DATA.Enemy_power += power * enemy_times;
			_Otogami_DATA.perfect_probability += perfect * perfect_probability;
		}
	}

	/// <summary>
	/// Waits `count` times for a random 5 to 10 seconds each, with no other action between waits.
	/// </summary>
	private IEnumerator yanndere(int count){
		for(int i = 0;i < count;i++)
		{
			yield return new WaitForSeconds (Random.RandomRange(5f, 10f));
		}
	}

	/// <summary>
	/// Yields once and ends after a single frame; `time` is not read.
	/// </summary>
	private IEnumerator sagishi(float time){
		yield return 0;
	}

	/// <summary>
	/// Waits `count` times for a random 2 to 5 seconds each.
	/// </summary>
	private IEnumerator aragoto(int count){
		for(int i = 0;i < count;i++)
		{
			yield return new WaitForSeconds (Random.RandomRange(2f, 5f));
		}
	}

	/// <summary>
	/// Owner "1" sets perfect_flag and any other owner sets enemy_perfect_flag, so the flag lands
	/// on the side opposite the caster. It is cleared after `time`.
	/// </summary>
	private IEnumerator perfect(float time, string owner){
		if (owner == "1") {
			_Game_Config.perfect_flag = true;
			yield return new WaitForSeconds (time);
			_Game_Config.perfect_flag = false;
		} else {
			
			_Game_Config.enemy_perfect_flag = true;
			yield return new WaitForSeconds (time);
			_Game_Config.enemy_perfect_flag = false;
		}
	}

	/// <summary>
	/// Tests owner "0", so the protection flag is set on the caster's own side for `time` seconds.
	/// </summary>
	private IEnumerator Skill_combo_protection(float time, string owner){
		if (owner == "0") {
			_Game_Config.My_combo_protection = true;
			yield return new WaitForSeconds (time);
			_Game_Config.My_combo_protection = false;
		} else {
			_Game_Config.Enemy_combo_protection = true;
			yield return new WaitForSeconds (time);
			_Game_Config.Enemy_combo_protection = false;
		}
	}

	/// <summary>
	/// Runs the caster's per-skill particle in parallel with the skill itself; id indexes
	/// My_skill_effects directly.
	/// </summary>
	private IEnumerator My_effect(int id, float time){
		My_skill_effects [id].Play ();
		yield return new WaitForSeconds (time);
		My_skill_effects [id].Stop ();
	}
	private IEnumerator Enemy_effect(int id, float time){
		Enemy_skill_effects [id].Play ();
		yield return new WaitForSeconds (time);
		Enemy_skill_effects [id].Stop ();
	}
		
	/// <summary>
	/// Fires the skill whose id is the current _Skill_DATA.debag counter at level "10", then
	/// advances the counter, so repeated calls step through ids one by one. The enemy flag chooses
	/// which side casts. Level 10 gives a duration of skill_time/100 * 81 + 4 seconds. An id
	/// missing from value_1 does nothing except advance the counter.
	/// </summary>
	public void debag_skill(){
		if (!_Skill_DATA.enemy) {
			skill_management ("0", "" + _Skill_DATA.debag,"10",0);
			_Skill_DATA.debag += 1;
		} else {
			skill_management ("1", "" + _Skill_DATA.debag,"10",0);
			_Skill_DATA.debag += 1;
		}
	}
}
