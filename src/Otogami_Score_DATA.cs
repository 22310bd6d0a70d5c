/*
 * A shared asset that holds the scores as parallel dictionaries keyed by score id, with
 * sort_otogami_id giving their display order; removing a score means removing its id from each
 * collection. Unity does not serialize Dictionary, so those entries exist only at runtime.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Otogami_Score_DATA", fileName = "Otogami_Score_DATA")]
public class Otogami_Score_DATA : ScriptableObject {
    public string now_select_score_id;

    public Dictionary<string, int> monster_number = new Dictionary<string, int>();
    public Dictionary<string, string> recipe_name = new Dictionary<string, string>();
    public Dictionary<string, int> rank = new Dictionary<string, int>();
    public Dictionary<string, int> cost = new Dictionary<string, int>();
    public Dictionary<string, string> protect = new Dictionary<string, string>();
    public Dictionary<string, string> regdate = new Dictionary<string, string>();
    /// <summary>
    /// ソートされたオトガミの配列
    /// </summary>
    public List<string> sort_otogami_id = new List<string>();
}
