/*
 * Shared asset holding both combatants' battle stats, chosen skills, names and mission settings,
 * plus lookup tables keyed by string. Enemy writes Enemy_power and perfect_probability,
 * Gauge_controller reads attack, defence and stamina, and SkillManager reads the skill lists.
 * Those values must therefore be in place before a battle scene starts. Unity does not serialize
 * Dictionary fields, so every table starts empty each time the asset loads and holds only what is
 * added while the game runs.
 */
using UnityEngine;
using System.Collections.Generic;
[CreateAssetMenu]
public class Otogami_DATA : ScriptableObject
{

    public int My_Attack;
    public int My_Defence;
    public int My_Stamina;
    public int My_SP;
    /// <summary>
    /// Skill ids per slot, in order. SkillManager treats the string "0" as a slot with no skill and
    /// reads the level list at the same index, so the two lists must match in order and length.
    /// </summary>
    public List<string> My_set_skil_list;
    public List<string> My_set_skil_level_list;
    /// <summary>
    /// These initializers apply only to a newly created asset; values saved in the asset override
    /// them.
    /// </summary>
    public string My_Otogami_Name = "コマイヌ";
    public string My_Otogami_ID = "hhlihlj";
    public int Otogami_Level = 20;
    public int experience = 50;
    public int max_experience = 500;
    public int My_otogami_attributes;
	public string My_Icon_Frame_name = "sprite_frame_0";

    public string My_Otogami_Number;

    public int Enemy_Attack;
    public int Enemy_Defence;
    public int Enemy_Stamina;
    public int Enemy_SP;
    public int Enemy_Level;

    public List<string> Enemy_set_skil_list;
    public List<string> Enemy_set_skil_level_list;
    public int Enemy_otogami_attributes;

    /// <summary>
    /// Enemy.Start writes these per difficulty: a multiplier on the rival's success chance, and the
    /// share of successes graded 0.
    /// </summary>
    public float Enemy_power;
	public float perfect_probability;

    public string Enemy_Icon_Frame_name;

	public string Enemy_Otogami_Name;
	public int Enemy_Otogami_Number;

    public int mission_grope;
    public int mission_value;
       
    /// <summary>
    /// NonSerialized keeps these two fields out of the asset, so they take these initial values
    /// whenever it loads.
    /// </summary>
    [System.NonSerialized]
    public int Event_Otogami_Number = 30;
    [System.NonSerialized]
    public string Event_Otogami_name = "アプリス＆タイル";

    /// <summary>
    /// The _N, _H and _E tables below repeat each stat, skill slot, skill level and mission setting
    /// three times. This follows the same three-way split as the Normal, Hard and Expart score
    /// folders in PATH_DATA.
    /// </summary>
    public Dictionary<string, int> monster_number = new Dictionary<string, int>();
    public Dictionary<string, int> monster_rarity = new Dictionary<string, int>();
    public Dictionary<string, string> monster_rarity_img = new Dictionary<string, string>();
    public Dictionary<string, string> monster_name_dic = new Dictionary<string,string>();
    public Dictionary<string, int> encount = new Dictionary<string, int>();

    public Dictionary<string, int> monster_atk_N = new Dictionary<string, int>();
    public Dictionary<string, int> monster_def_N = new Dictionary<string, int>();
    public Dictionary<string, int> monster_stamina_N = new Dictionary<string, int>();

    public Dictionary<string, int> monster_atk_H = new Dictionary<string, int>();
    public Dictionary<string, int> monster_def_H = new Dictionary<string, int>();
    public Dictionary<string, int> monster_stamina_H = new Dictionary<string, int>();

    public Dictionary<string, int> monster_atk_E = new Dictionary<string, int>();
    public Dictionary<string, int> monster_def_E = new Dictionary<string, int>();
    public Dictionary<string, int> monster_stamina_E = new Dictionary<string, int>();

    public Dictionary<string, string> monster_skill_1_N = new Dictionary<string, string>();
    public Dictionary<string, string> monster_skill_2_N = new Dictionary<string, string>();
    public Dictionary<string, string> monster_skill_3_N = new Dictionary<string, string>();

    public Dictionary<string, string> monster_skill_1_H = new Dictionary<string, string>();
    public Dictionary<string, string> monster_skill_2_H = new Dictionary<string, string>();
    public Dictionary<string, string> monster_skill_3_H = new Dictionary<string, string>();

    public Dictionary<string, string> monster_skill_1_E = new Dictionary<string, string>();
    public Dictionary<string, string> monster_skill_2_E = new Dictionary<string, string>();
    public Dictionary<string, string> monster_skill_3_E = new Dictionary<string, string>();

    public Dictionary<string, string> monster_skill_level1_N = new Dictionary<string, string>();
    public Dictionary<string, string> monster_skill_level2_N = new Dictionary<string, string>();
    public Dictionary<string, string> monster_skill_level3_N = new Dictionary<string, string>();

    public Dictionary<string, string> monster_skill_level1_H = new Dictionary<string, string>();
    public Dictionary<string, string> monster_skill_level2_H = new Dictionary<string, string>();
    public Dictionary<string, string> monster_skill_level3_H = new Dictionary<string, string>();

    public Dictionary<string, string> monster_skill_level1_E = new Dictionary<string, string>();
    public Dictionary<string, string> monster_skill_level2_E = new Dictionary<string, string>();
    public Dictionary<string, string> monster_skill_level3_E = new Dictionary<string, string>();


    public Dictionary<string, int> mission_grope_N = new Dictionary<string, int>();
    public Dictionary<string, int> mission_value_N = new Dictionary<string, int>();
    public Dictionary<string, int> mission_grope_H = new Dictionary<string, int>();
    public Dictionary<string, int> mission_value_H = new Dictionary<string, int>();
    public Dictionary<string, int> mission_grope_E = new Dictionary<string, int>();
    public Dictionary<string, int> mission_value_E = new Dictionary<string, int>();

    /// <summary>
    /// Nine default entries; because the list is serialized, values saved in the asset replace
    /// them.
    /// </summary>
    public List<int> rare_otogamyes = new List<int> { 2, 3, 4, 10, 28, 29, 30, 35, 40 };

}
