/*
 * Highlights the selected play mode and fills the description text from the mode and the selected
 * music and stage stored in the shared MUSIC_DATA. Start applies the stored mode when the scene
 * opens. OnClick first writes a new mode and then runs the same steps. OnselectMusic reapplies the
 * stored mode. The hovers array is read by position: 0 for Normal, 1 for Tune and 2 for Battle.
 * When the selected music number is a multiple of 5, a boss skill icon is shown and the
 * description is replaced with stage-specific text.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class setMode : MonoBehaviour {

	public MUSIC_DATA _MUSIC_DATA;
	public PATH_DATA _PATH_DATA;
	public Image[] hovers;
	public Text description;
	public Image Boss_skill;
	public GameObject get_mission;
	public GameObject Enemy_skills;

	// Use this for initialization
	void Start () {

		// 設定
		for (var i=0; i<hovers.Length; i++) {hovers[i].enabled = false; }
		// Every hover is cleared first, so at most one is lit afterward. A mode other than the
		// three listed leaves all hovers off and the description unchanged.
		switch (_MUSIC_DATA.now_selet_Mode) {
			case "Normal":
				hovers[0].enabled = true;
				description.text = string.Empty;
				break;
			case "Tune":
				hovers[1].enabled = true;
				description.text = "ゲームクリアで獲得できる「オトガミのかけら」を集めて、レシピのオトガミを演奏することができます。";
				break;
			case "Battle":
				hovers[2].enabled = true;
				description.text = "バトルに勝利し、ゲット条件を満たすと通常より強いオトガミの楽譜を獲得することができます。";
				break;
		}
		// int.Parse throws on a non-numeric music id. "10" takes the boss branch and "7" hides the
		// icon. In the boss branch the stage text overwrites the mode text, and stages 3 to 5
		// enable the icon without assigning a sprite, so it keeps whatever sprite it already had.
		if(int.Parse(_MUSIC_DATA.now_select_Music) % 5 == 0){//ボスのタイトルなら
			Boss_skill.enabled = true;
			switch (_MUSIC_DATA.now_select_stage_id) {
			case "1":
				description.text = "アラシガミの放つスキル「嵐の夜に」は、プレイ中に嵐のような轟音を鳴らすとても強力なスキルだ！連打などでこのスキルを食らうと手も足も出ないぞ。";
				Boss_skill.sprite = Resources.Load<Sprite>(_PATH_DATA.Tex_Skill + "62");
				break;
			case "2":
				description.text = "ライシンから繰り出されるスキル「雷鳴の如く」は降り注ぐカミナリのストロボと轟音がプレイを邪魔してくるスキルだ。油断して鼓膜を破られないように注意しよう。";
				Boss_skill.sprite = Resources.Load<Sprite>(_PATH_DATA.Tex_Skill + "63");
				break;
			case "3":
 				description.text = "バトルに勝利し、ゲット条件を満たすと通常より強いオトガミの楽譜を獲得することができます。";
				break;
			case "4":
 				description.text = "バトルに勝利し、ゲット条件を満たすと通常より強いオトガミの楽譜を獲得することができます。";
				break;
			case "5":
 				description.text = "バトルに勝利し、ゲット条件を満たすと通常より強いオトガミの楽譜を獲得することができます。";
				break;
			}
		}
		else{
			Boss_skill.enabled = false;
		}
	}

	/// <summary>
	/// Reruns OnClick with the mode already stored, so the panel refreshes after the selected music
	/// changes.
	/// </summary>
	public void OnselectMusic(){
 		OnClick(_MUSIC_DATA.now_selet_Mode);
	}

	/// <summary>
	/// Same display steps as Start, but the chosen mode is saved to MUSIC_DATA first so other
	/// readers see it.
	/// </summary>
	public void OnClick (string mode) {
		_MUSIC_DATA.now_selet_Mode = mode;
		// 設定
		for (var i=0; i<hovers.Length; i++) {hovers[i].enabled = false; }
		switch (_MUSIC_DATA.now_selet_Mode) {
			case "Normal":
				hovers[0].enabled = true;
				description.text = string.Empty;
				break;
			case "Tune":
				hovers[1].enabled = true;
				description.text = "ゲームクリアで獲得できる「オトガミのかけら」を集めて、レシピのオトガミを演奏することができます。";
				break;
			case "Battle":
				hovers[2].enabled = true;
				description.text = "バトルに勝利し、ゲット条件を満たすと通常より強いオトガミの楽譜を獲得することができます。";
				break;
		}
		if(int.Parse(_MUSIC_DATA.now_select_Music) % 5 == 0){//ボスのタイトルなら
			Boss_skill.enabled = true;
			switch (_MUSIC_DATA.now_select_stage_id) {
			case "1":
				description.text = "アラシガミの放つスキル「嵐の夜に」は、プレイ中に嵐のような轟音を鳴らすとても強力なスキルだ！連打などでこのスキルを食らうと手も足も出ないぞ。";
				Boss_skill.sprite = Resources.Load<Sprite>(_PATH_DATA.Tex_Skill + "62");
				break;
			case "2":
				description.text = "ライシンから繰り出されるスキル「雷鳴の如く」は降り注ぐカミナリのストロボと轟音がプレイを邪魔してくるスキルだ。油断して鼓膜を破られないように注意しよう。";
				Boss_skill.sprite = Resources.Load<Sprite>(_PATH_DATA.Tex_Skill + "63");
				break;
			case "3":
 				description.text = "バトルに勝利し、ゲット条件を満たすと通常より強いオトガミの楽譜を獲得することができます。";
				break;
			case "4":
 				description.text = "バトルに勝利し、ゲット条件を満たすと通常より強いオトガミの楽譜を獲得することができます。";
				break;
			case "5":
 				description.text = "バトルに勝利し、ゲット条件を満たすと通常より強いオトガミの楽譜を獲得することができます。";
				break;
			}
		}
		else{
			Boss_skill.enabled = false;
		}

	}
}
