/*
 * Asset of skill lookup tables keyed by string: name, rarity, content and level_max strings, four
 * integer values and skill_time per key, plus a level-up table. Unity does not serialize
 * Dictionary fields, so only debag, the list and enemy are saved in the asset.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu]
public class Skill_DATA : ScriptableObject {

    public int debag;

    public Dictionary<string, string> skill_name = new Dictionary<string, string>();

    public Dictionary<string, string> rarity = new Dictionary<string, string>();

    public Dictionary<string, string> content = new Dictionary<string, string>();

    public Dictionary<string, string> level_max = new Dictionary<string, string>();

    public Dictionary<string,int> value_1 = new Dictionary<string, int>();

    public Dictionary<string, int> value_2 = new Dictionary<string, int>();

    public Dictionary<string, int> value_3 = new Dictionary<string, int>();

    public Dictionary<string, int> value_4 = new Dictionary<string, int>();

    public Dictionary<string, int> skill_time = new Dictionary<string, int>();

    public List<int> skill_level_up_table = new List<int>();

    public bool enemy;

}
