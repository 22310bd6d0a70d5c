/*
 * Builds a five-slot team view from the organization JSON saved for the current user. Start copies
 * each slot's otogami fields into string dictionaries keyed by slot index 0 to 4, and writes
 * placeholder values for any slot it cannot read. It then sets the list image, avatar and rarity
 * frame for each slot. After that it watches the FixedScrollRect's crrent_world and calls
 * id_isChanced with it. id_isChanced fills the detail panel for that slot, scales and tints the
 * slot nodes, and calls skill_icon_set for the skill row. load_flag keeps id_isChanced idle until
 * the tables are filled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;
using UniRx;
using UniRx.Triggers;

public class set_Organization_Otogami : MonoBehaviour {

	public PATH_DATA _PATH_DATA;
	public Otogami_DATA _Otogami_DATA;
	public User_DATA _User_DATA;

	/// <summary>
	/// These tables all share the slot index as key and hold the JSON values as strings; numeric
	/// fields are parsed only when shown.
	/// </summary>
	public Dictionary<int,string> otogami_id = new Dictionary<int, string>();
	public Dictionary<int,string> otogami_name = new Dictionary<int, string>();
	public Dictionary<int,string> otogami_max_lv = new Dictionary<int, string>();
	public Dictionary<int,string> otogami_cur_lv = new Dictionary<int, string>();
	public Dictionary<int,string> otogami_next_exp = new Dictionary<int, string>();
	public Dictionary<int,string> otogami_cur_exp = new Dictionary<int, string>();
	public Dictionary<int,string> otogami_number = new Dictionary<int, string>();
	public Dictionary<int,string> otogami_attak = new Dictionary<int, string>();
	public Dictionary<int,string> otogami_defense = new Dictionary<int, string>();
	public Dictionary<int,string> otogami_hp = new Dictionary<int, string>();
	public Dictionary<int,string> otogami_skill_point = new Dictionary<int, string>();
	public Dictionary<int,string> otogami_rank = new Dictionary<int, string>();
	public Dictionary<int,string> otogami_type = new Dictionary<int, string>();
	/// <summary>
	/// Skill ids and skill levels are parallel lists, so index j in one matches index j in the
	/// other.
	/// </summary>
	public Dictionary<int,List<string>> otogami_skill_id= new Dictionary<int, List<string>>();
 	public Dictionary<int,List<string>> otogami_skill_level= new Dictionary<int, List<string>>();

	public Image[] Otogami_image;
	public Image Otogami_Icon_Avater;
	public Image Otogami_Icon_frame;
	public Image[] Organization_Icon_Avater;
	public Image[] Organization_Icon_frame;

	public Text otogami_HP;
	public Text otogami_SP;
	public Text otogami_ATK;
	public Text otogami_DEF;
	public Text Otogami_name;
	public Text Otogami_type;
	public Text Otogami_level;

	public FixedScrollRect _Otogami_view_Mask;

	public GameObject[] OrgNode;

	/// <summary>
	/// Stays -1 until the scroll observer first reports a slot.
	/// </summary>
	public int org_id = -1;
	bool load_flag = false;
	Sprite[] Icon_Frame;

    public Slider otogamiEXP;
	public Image[] Skill_icons;
	public Image[] Skill_level;
	public Sprite[] Skill_level_sprite;

	public Sprite[] dummy_icon;

	public GameObject _Otogami_view_Mask_obj;
	// Use this for initialization
	void Start () {

		// The save file name is suffixed with the user id, and JsonMapper maps its text onto
		// Organization.
		string jsonString = Save_Json.FileLoad("Otogami_organization_" + _User_DATA.user_id);
		Organization _Organization = JsonMapper.ToObject<Organization>(jsonString);

		// Exactly five slots are read. An otogami_list shorter than i+1, or an id missing from
		// organization, throws into the catch for that slot.
		for(int i=0;i<5;i++){
			try{
				// AddOrReplace overwrites a key, so a slot half filled before an exception gets
				// placeholders in every table.
				otogami_id.AddOrReplace(i, _Organization.otogami_list[i]);
				otogami_name.AddOrReplace(i, _Organization.organization[_Organization.otogami_list[i]].otogami_info.monster_name);
				otogami_max_lv.AddOrReplace(i, _Organization.organization[_Organization.otogami_list[i]].otogami_info.maxLv);
				otogami_cur_lv.AddOrReplace(i, _Organization.organization[_Organization.otogami_list[i]].otogami_info.curLv);
				otogami_number.AddOrReplace(i, _Organization.organization[_Organization.otogami_list[i]].otogami_info.monster_number);
				otogami_attak.AddOrReplace(i, _Organization.organization[_Organization.otogami_list[i]].otogami_info.attack);
				otogami_defense.AddOrReplace(i, _Organization.organization[_Organization.otogami_list[i]].otogami_info.defense);
				otogami_hp.AddOrReplace(i, _Organization.organization[_Organization.otogami_list[i]].otogami_info.hp);
				otogami_skill_point.AddOrReplace(i, _Organization.organization[_Organization.otogami_list[i]].otogami_info.skill_point);
				otogami_rank.AddOrReplace(i, _Organization.organization[_Organization.otogami_list[i]].otogami_info.rank);
				otogami_type.AddOrReplace(i, _Organization.organization[_Organization.otogami_list[i]].otogami_info.monster_type);
				otogami_next_exp.AddOrReplace(i, _Organization.organization[_Organization.otogami_list[i]].otogami_info.nextExp);
				otogami_cur_exp.AddOrReplace(i, _Organization.organization[_Organization.otogami_list[i]].otogami_info.curExp);
				List<string> skill_ids = new List<string>();
				List<string> skill_levels = new List<string>();
				for(int j=0;j<_Organization.organization[_Organization.otogami_list[i]].skill_list.Count;j++){
					skill_ids.Add(_Organization.organization[_Organization.otogami_list[i]].skill_list[j].skill_id);
					skill_levels.Add(_Organization.organization[_Organization.otogami_list[i]].skill_list[j].skill_level);
				}
				otogami_skill_id.AddOrReplace(i,skill_ids);
				otogami_skill_level.AddOrReplace(i,skill_levels);
			}catch{
				// The string "null" marks an empty slot for the checks in the loop below and in
				// id_isChanced. Rank "3" picks sprite_frame_3, and type "5" blanks the type label.
				otogami_id.AddOrReplace(i, "null");
				otogami_name.AddOrReplace(i,"");
				otogami_max_lv.AddOrReplace(i,"0");
				otogami_cur_lv.AddOrReplace(i,"0");
				otogami_number.AddOrReplace(i,"0");
				otogami_attak.AddOrReplace(i,"0");
				otogami_defense.AddOrReplace(i,"0");
				otogami_hp.AddOrReplace(i,"0");
				otogami_skill_point.AddOrReplace(i,"0");
				otogami_rank.AddOrReplace(i,"3");
				otogami_type.AddOrReplace(i,"5");
				otogami_next_exp.AddOrReplace(i,"0");
				otogami_cur_exp.AddOrReplace(i,"0");

				List<string> skill_ids = new List<string>();
				List<string> skill_levels = new List<string>();
				otogami_skill_level.AddOrReplace(i,skill_levels);
				otogami_skill_id.AddOrReplace(i,skill_ids);
			}
		}
		// id_isChanced does nothing until this flag is set.
		load_flag = true;

		// All frame sprites are loaded once and searched by the name "sprite_frame_" plus rank.
		// Array.Find returns null when no name matches, so that frame image gets no sprite.
		Icon_Frame = Resources.LoadAll<Sprite>(_PATH_DATA.Tex_Frame_Rearity);
		for(int j=0;j<5;j++){
			if(otogami_id[j] != "null"){
				// The list icon and the avatar thumbnail both use the monster number as the path
				// suffix and as the sprite name.
				AssetBundleCachingLoad.CallLoadSprite(Otogami_image[j],_PATH_DATA.Tex_Otogami_Icon + otogami_number[j],""+otogami_number[j],0,this);
				AssetBundleCachingLoad.CallLoadSprite(Organization_Icon_Avater[j],_PATH_DATA.Tex_Otogami_Thum + otogami_number[j],""+otogami_number[j],0,this);
				Organization_Icon_frame[j].sprite = System.Array.Find<Sprite>(Icon_Frame, (Sprite sprite) => sprite.name.Equals("sprite_frame_"+otogami_rank[j]));
			}else{
				// Empty slots show dummy_icon[0] in the list and dummy_icon[1] as the avatar, with
				// the frame for placeholder rank "3".
				Otogami_image[j].sprite = dummy_icon[0];
				Organization_Icon_Avater[j].sprite = dummy_icon[1];
				Organization_Icon_frame[j].sprite = System.Array.Find<Sprite>(Icon_Frame, (Sprite sprite) => sprite.name.Equals("sprite_frame_"+otogami_rank[j]));

			}
		}

		// The mask object is activated before the observer starts. ObserveEveryValueChanged checks
		// crrent_world each frame and reports the starting value too, so the panel is filled
		// without any scrolling.
		_Otogami_view_Mask_obj.SetActive(true);
		this.ObserveEveryValueChanged(_ => _Otogami_view_Mask.crrent_world)
			.Subscribe(_ =>
			{
				id_isChanced(_Otogami_view_Mask.crrent_world);
			});
	}

	/// <summary>
	/// id is used directly as a table key, so a value outside 0 to 4 throws KeyNotFoundException.
	/// </summary>
	void id_isChanced(int id){
		if(load_flag){
			org_id = id;
			if(otogami_id[org_id] != "null"){
				AssetBundleCachingLoad.CallLoadSprite(Otogami_Icon_Avater,_PATH_DATA.Tex_Otogami_Thum + otogami_number[org_id],""+otogami_number[org_id],0,this);
				Otogami_Icon_frame.sprite = System.Array.Find<Sprite>(Icon_Frame, (Sprite sprite) => sprite.name.Equals("sprite_frame_"+otogami_rank[org_id]));
			}else{
				Otogami_Icon_Avater.sprite = dummy_icon[1];
 				Otogami_Icon_frame.sprite = System.Array.Find<Sprite>(Icon_Frame, (Sprite sprite) => sprite.name.Equals("sprite_frame_"+otogami_rank[org_id]));
 			}
			otogami_HP.text = otogami_hp[org_id];
			otogami_SP.text = otogami_skill_point[org_id];
			otogami_ATK.text = otogami_attak[org_id];
			otogami_DEF.text = otogami_defense[org_id];
			Otogami_name.text = otogami_name[org_id];
			Otogami_level.text = "Lv " + otogami_cur_lv[org_id]+"/"+otogami_max_lv[org_id];
            // The slider shows the share of experience toward the next level: current 30 and next
            // 120 give 0.25.
            otogamiEXP.value = float.Parse(otogami_cur_exp[org_id])/float.Parse(otogami_next_exp[org_id]);

			// Codes "0" to "4" set both the label and its colour. "5" clears only the text, so the
			// colour stays from the slot shown before. Any other code leaves both unchanged.
			switch (otogami_type[org_id]) {
				case "0":
					Otogami_type.color = new Color(3/255f,144/255f,229/255f);
					Otogami_type.text = "TENOR";
					break;
				case "1":
					Otogami_type.color = new Color(255/255f, 64/255f,129/255f);
					Otogami_type.text = "ALTO";
					break;
				case "2":
					Otogami_type.color = new Color(242/255f, 147/255f,18/255f);
					Otogami_type.text = "SOPRANO";
					break;
				case "3":
					Otogami_type.color = new Color(0f, 200/255f, 83/255f);
					Otogami_type.text = "BASS";
					break;
				case "4":
					Otogami_type.color = new Color(0/255f, 0/255f, 0/255f);
					Otogami_type.text = "BOSS";
					break;
				case "5":
					Otogami_type.text = string.Empty;
					break;
				}
			// The selected node is scaled to 1.2 and drawn at full white. The others return to
			// scale 1 and are dimmed to 0.9 grey for the avatar and 0.8 for the frame. FindChild
			// looks up children named "Avater" and "frame".
			for (var i=0; i<5; i++) {
				Image avater_img = OrgNode[i].transform.FindChild("Avater").GetComponent<Image>();
				Image frame_img = OrgNode[i].transform.FindChild("frame").GetComponent<Image>();
				if (i ==org_id) {	
					OrgNode[i].transform.localScale = new Vector3(1.2f, 1.2f, 1f);
					avater_img.color = new Color(255/255f,255/255f,255/255f,255/255f);
					frame_img.color = new Color(255/255f,255/255f,255/255f,255/255f);
				}else{
					OrgNode[i].transform.localScale = new Vector3(1f, 1f, 1f);
					avater_img.color = new Color(0.9f,0.9f,0.9f,255/255f);
					frame_img.color = new Color(0.8f,0.8f,0.8f,255/255f);}
			}
			skill_icon_set(org_id);
		}
	}

	/// <summary>
	/// Fills three skill slots from the slot's skill lists. The level string is parsed as an index
	/// into Skill_level_sprite, so level "2" uses Skill_level_sprite[2]. Positions past the skill
	/// count show skill sprite "0" and hide the level badge.
	/// </summary>
	void skill_icon_set(int org_id){
		for(int i=0;i<3;i++){
			if(otogami_skill_id[org_id].Count>i){
				Skill_icons[i].sprite = Resources.Load<Sprite>(_PATH_DATA.Tex_Skill + otogami_skill_id[org_id][i]);
				Skill_level[i].sprite = Skill_level_sprite[int.Parse(otogami_skill_level[org_id][i])];
				Skill_level[i].enabled = true;
			}else{
				Skill_icons[i].sprite = Resources.Load<Sprite>(_PATH_DATA.Tex_Skill + "0");
				Skill_level[i].sprite = Skill_level_sprite[1];
				Skill_level[i].enabled = false;
			}
		}
	}

}
