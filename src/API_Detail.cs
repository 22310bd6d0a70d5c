/*
 * Provides an insert-or-overwrite helper for dictionaries and plain data classes for one monster's
 * detail reply: an integer result, stats kept as strings, and a list of skill id and level pairs.
 */
using UnityEngine;
using System.Collections.Generic;

public static class DictionaryExtensions {
    public static void AddOrReplace<TKey, TValue>(this Dictionary<TKey, TValue> self, TKey key, TValue value) {
        // Adds the key when it is absent and overwrites it when present, so a repeated key never
        // throws as a plain Add would.
        if (!self.TryGetValue(key, out _)) self.Add(key, value); else self[key] = value;
    }
}
 
public class API_Detail{

    public int result;
    public API_Detail_info otogami_info;
    public List<Skill_info> skill_list;

}

public class API_Detail_info{
	public string monster_number;
	public string monster_name;
	public string monster_type;
	public string monster_mold;
	public string monster_personal;
	public string rank;
	public string nextExp;
	public string curExp;
	public string attack;
	public string defense;
	public string hp;
	public string skill_point;
	public string flavor;
	public string protect;
	public string maxLv;
	public string curLv;
}

public class Skill_info{
    public string skill_id;
    public string skill_level;
}
